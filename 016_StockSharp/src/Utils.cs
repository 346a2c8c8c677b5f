/*
 * Helpers for a DevExpress WPF UI: loose converters that turn DateTime, DateTimeOffset or string
 * values into one date type, a Position view that keeps a copy of its source and batches change
 * notifications, and mask settings for text editors.
 */
using System;

using Ecng.Common;
using StockSharp.Algo;
using StockSharp.Localization;
using StockSharp.BusinessEntities;
using StockSharp.Messages;

using DevExpress.Data.Mask;
using DevExpress.Xpf.Editors;

static class DateTimeConverter
{
	public static object ToDateTimeOffset(object value)
	{
		if (value is DateTimeOffset)
			return value;

		// A DateTime goes through the DateTimeOffset constructor, so its Kind decides the offset.
		if (value is DateTime dt)
			return new DateTimeOffset(dt);

		var s = value as string;

		if (s.IsEmpty())
			return null;

		// Unparsable text yields null rather than throwing.
		return DateTimeOffset.TryParse(s, out var dto) ? dto : default(DateTimeOffset?);
	}

	public static object ToLocalDateTime(object value)
	{
		if (value is DateTime)
			return value;

		// Converts to the local clock time, e.g. 10:00+03:00 becomes 07:00 on a UTC machine.
		if (value is DateTimeOffset dto)
			return dto.LocalDateTime;

		var s = value as string;

		if (s.IsEmpty())
			return null;
		
		return DateTimeOffset.TryParse(s, out var dto1) ? dto1.LocalDateTime : default(DateTime?);
	}

	public static object ToDateTime(object value)
	{
		if (value is DateTime)
			return value;

		// Drops the offset and keeps the wall-clock time: 10:00+03:00 becomes 10:00.
		if (value is DateTimeOffset dto)
			return dto.DateTime;

		var s = value as string;

		if (s.IsEmpty())
			return null;

		return DateTime.TryParse(s, out var dt) ? dt : default(DateTime?);
	}
}

sealed class PortfolioPosition : Position, IPortfolioPositionView
{
	private readonly Portfolio _pf;
	private readonly Action<PortfolioPosition> _changed;
    private bool _hasChanges;
    private readonly SyncObject _changedLock = new SyncObject();
	private readonly string _portfolioName;
	private readonly string _securityName;
	private readonly string _orderableName;
	private readonly Position _position;
    private ExchangeBoard _board;
    private PortfolioStates? _state;

    public PortfolioPosition(Position position, Action<PortfolioPosition> changed)
	{
		_position = position ?? throw new ArgumentNullException(nameof(position));
		_changed = changed ?? throw new ArgumentNullException(nameof(changed));
		// A Portfolio is itself a Position; in that case the portfolio's own name is used and the
		// row shows the money label.
		_pf = position as Portfolio;

		if (_pf == null)
		{
			_portfolioName = position.Portfolio.Name;
			_securityName = position.Security.Id.ToSecurityId().IsMoney() ? LocalizedStrings.Str1543 : position.Security.Id;
		}
		else
		{
			_portfolioName = _pf.Name;
			_securityName = LocalizedStrings.Str1543;
		}

		StrategyId = position.StrategyId;
		// Must follow the name assignments above, since Name and PortfolioName read those fields.
		_orderableName = Name + " " + PortfolioName + " ";
		OrderableUpdate();

		// Only the first change after a flush calls the callback; later changes just keep the flag
		// set until FlushChanges clears it.
		position.PropertyChanged += (s, p) =>
		{
			// если обновления уже были и их еще не обработали, то смысла посылать новый вызов Invoke нет
			bool changed;
			lock (_changedLock)
			{
				changed = _hasChanges;
				_hasChanges = true;
			}
			
            if (!changed)
				_changed(this);
		};
	}

	public static explicit operator Portfolio(PortfolioPosition position)
	{
		if (position == null)
			return null;
		
		// Null for positions that are not portfolios.
		return position._pf;
	}


	public string PortfolioName => _portfolioName;

    public string Name => _securityName;

    public string GetFullName()
	{
		return _orderableName;
	}

	public Position Position => _position;

    public ExchangeBoard Board
    {
        get { return _board; }
        set
        {
            if (_board == value)
                return;

            _board = value;
            NotifyChanged(nameof(Board));
        }
    }

    public PortfolioStates? State
    {
        get { return _state; }
        set
        {
            if (_state == value)
                return;

            _state = value;
            NotifyChanged(nameof(State));
        }
    }

    public void FlushChanges()
	{
		// The flag is cleared before copying, so a change during the copy raises a new callback.
		lock (_changedLock)
		{
			if (!_hasChanges)
				return;

			_hasChanges = false;
		}

		OrderableUpdate();
	}

    /// <summary>
    /// The Board and State setters raise notifications only when the value actually differs.
    /// </summary>
    private void OrderableUpdate()
	{
		_position.CopyTo(this);
        LastChangeTime = _position.LastChangeTime;
		LocalTime = _position.LocalTime;
        if (_pf != null)
        {
        	Board = _pf.Board;
        	State = _pf.State;
        }
	}

    public override string ToString()
    {
        return Position.ToString();
    }
}

sealed class EditMaskSettings : TextInputMaskSettings
{
	public EditMaskSettings(TextEdit edit)
		: base(edit)
	{
	}

	protected override MaskManager CreateDefaultMaskManager()
	{
		// Falls back to the current culture and an empty mask when the editor sets none.
		var cultureInfo = ((TextEdit)OwnerEdit).MaskCulture ?? System.Globalization.CultureInfo.CurrentCulture;
		return new TextEditMaskManager(((TextEdit)OwnerEdit).Mask ?? string.Empty, cultureInfo, OwnerEdit.AllowNullInput);
	}
}

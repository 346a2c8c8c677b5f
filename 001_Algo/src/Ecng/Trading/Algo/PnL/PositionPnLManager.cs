namespace Ecng.Trading.Algo.PnL
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;

	using Ecng.Common;
	using Ecng.Trading.Algo.Positions;
	using Ecng.Trading.BusinessEntities;

	/// <summary>
	/// Класс позволяющий определять текущую прибыль-убыток по позиции.
	/// Значение обновляется при каждом изменении позиции.
	/// </summary>
	public class PositionPnLManager : BasePnLManager
	{
		/// <summary>
		/// A shared empty array, used only to raise PnLChanged through the base without adding
		/// positions.
		/// </summary>
		private readonly static MyTrade[] _trades = new MyTrade[0];

		/// <summary>
		/// Позиция, для которой считается PnL.
		/// </summary>
		public Position Position { get; private set; }

		/// <summary>
		/// Создать <see cref="PositionPnLManager"/>.
		/// </summary>
		/// <param name="position">Позиция, для которой считается PnL.</param>
		public PositionPnLManager(Position position)
		{
			if (position == null)
				throw new ArgumentNullException("position");

			Position = position;
			((INotifyPropertyChanged)Position).PropertyChanged += PositionOnPropertyChanged;
		}

		/// <summary>
		/// Все сделки.
		/// </summary>
		public override IEnumerable<MyTrade> Trades
		{
			get { return _trades; }
		}

		/// <summary>
		/// Позиция.
		/// </summary>
		public override IPositionManager PositionManager
		{
			// This class has no position manager; its Init does not reach this property.
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Обработать события.
		/// </summary>
		public override void Init()
		{
			// PnL is read from the position, so there is no position manager to initialize.
			OnNewMyTrades(Trades);
		}

		/// <summary>
		/// Прибыль или убыточность позиции.
		/// </summary>
		public override double PnL
		{
			// PnL is read from the position and ignores the totals accumulated in the base class.
			get { return Position.GetPnL(); }
		}

		private void PositionOnPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Every property change on the position is reported as a PnL change.
			OnNewMyTrades(_trades);
		}

		/// <summary>
		/// Отписать события.
		/// </summary>
		protected override void DisposeManaged()
		{
			((INotifyPropertyChanged)Position).PropertyChanged -= PositionOnPropertyChanged;
			base.DisposeManaged();
		}
	}
}

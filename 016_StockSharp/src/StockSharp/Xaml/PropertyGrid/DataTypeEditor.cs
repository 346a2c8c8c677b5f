/*
 * Provides combo-box settings for choosing one data type from a fixed list, with typing-based
 * completion and filtering.
 */
namespace StockSharp.Xaml.PropertyGrid
{
	using System;

	using DevExpress.Xpf.Editors.Settings;

	using StockSharp.Messages;

	/// <summary>
	/// Редактирование типа информации.
	/// </summary>
	public sealed class DataTypeEditor : ComboBoxEditSettings
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataTypeEditor"/>.
		/// </summary>
		public DataTypeEditor()
		{
			// The list is fixed at twelve entries, with candles offered only at 1, 5, 15 and 30
			// minutes and 1 hour.
			ItemsSource = new[]
			{
				DataType.Level1,
				DataType.Ticks,
				DataType.MarketDepth,
				DataType.TimeFrame(TimeSpan.FromMinutes(1)),
				DataType.TimeFrame(TimeSpan.FromMinutes(5)),
				DataType.TimeFrame(TimeSpan.FromMinutes(15)),
				DataType.TimeFrame(TimeSpan.FromMinutes(30)),
				DataType.TimeFrame(TimeSpan.FromHours(1)),
				DataType.OrderLog,
				DataType.News,
				DataType.Transactions,
				DataType.PositionChanges
			};

			// These let typed text complete and filter the list as it opens.
			AutoComplete = true;
			ImmediatePopup = true;
			IncrementalFiltering = true;
		}
	}
}

namespace StockSharp.Xaml.GridControl
{
	using System;
	using System.Linq;

	using DevExpress.Utils;
	using DevExpress.Xpf.Grid;

	using Ecng.Serialization;

	/// <summary>
	/// A data grid that saves its columns' layout.
	/// </summary>
	public class BaseGridControl : DevExpress.Xpf.Grid.GridControl, IPersistable
	{
		private int _updateLevel;

		/// <summary>Runs the action as one batch update; the rows are refreshed once at the end.</summary>
		public void BeginEndUpdate(Action action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			_updateLevel++;

			try
			{
				action();
			}
			finally
			{
				if (--_updateLevel == 0)
					RefreshData();
			}
		}

		/// <summary>Loads the columns' grouping and sorting flags, by field name.</summary>
		public void Load(SettingsStorage storage)
		{
			if (storage == null)
				return;

			foreach (var column in Columns.Where(c => c.FieldName != null && storage.ContainsKey(c.FieldName)))
			{
				var s = storage.GetValue<SettingsStorage>(column.FieldName);
				column.GroupIndex = s.GetValue(nameof(column.GroupIndex), column.GroupIndex);
				column.AllowSorting = s.GetValue(nameof(column.AllowSorting), column.AllowSorting);
			}
		}

		/// <summary>Saves the columns' grouping and sorting flags, by field name.</summary>
		public void Save(SettingsStorage storage)
		{
			foreach (var column in Columns.Where(c => c.FieldName != null))
			{
				storage.SetValue(column.FieldName, new SettingsStorage()
					.SetValue(nameof(column.GroupIndex), column.GroupIndex)
					.SetValue(nameof(column.AllowSorting), column.AllowSorting));
			}
		}
	}
}

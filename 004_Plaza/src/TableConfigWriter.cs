/*
 * Builds the table-set text that PlazaStreamAdapter loads with InitFromIni2. The text has a header
 * with the stream's Lifenum and one Tables line per table, then a section for each table listing
 * every column name with its PlazaType.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Ecng.Common;

using StockSharp.Plaza;
using StockSharp.Plaza.Metadata;

sealed class TableConfigWriter
{
	private static void WriteTablesList(StringBuilder builder, PlazaStream stream, IEnumerable<PlazaTable> tables)
	{
		builder.AppendLine("Lifenum = {0}".Put(stream.GetStatusText()));

		foreach (var table in tables)
			builder.AppendLine("Tables = {0}".Put(table.Name));
	}

	public void WriteConfig(PlazaStream stream, IEnumerable<PlazaTable> tables)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");

		var config = new StringBuilder();
		WriteTablesList(config, stream, tables);

		foreach (var plazaTable in tables)
		{
			config.AppendLine()
				.AppendLine("Tables = {0} {1}".Put(plazaTable.GetStream().GetStatusText(), plazaTable.Name));

			foreach (var plazaColumn in plazaTable.Columns)
				config.AppendLine("\t{0} {1}".Put(plazaColumn.Name, plazaColumn.PlazaType));
		}

		// Replaces any existing file at ConfigFileName. tables is enumerated twice, so it must
		// yield the same items both times.
		File.WriteAllText(stream.ConfigFileName, config.ToString());
	}
}

/*
 * Writes a text configuration file for a stream. It starts with a header naming the stream's
 * schema and one line per table, then adds a section for each table that lists every column with
 * its Plaza type. The result is saved to the stream's ConfigFileName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Ecng.Common;

using StockSharp.Plaza;
using StockSharp.Plaza.Metadata;

sealed class StreamConfigWriter
{
	public void WriteConfigFile(PlazaStream stream, IEnumerable<PlazaTable> tables)
	{
		if (stream == null)
			throw new ArgumentNullException(ResourceStrings.DecodeString(1600615358));

		var text = new StringBuilder();
		text.AppendLine(ResourceStrings.DecodeString(1600608231).Put(stream.GetSchemaName()));

		foreach (var table in tables)
		{
			text.AppendLine(ResourceStrings.DecodeString(1600608208).Put(table.Name));
		}

		// Second pass over tables, so the sequence must yield the same items each time it is
		// enumerated. A null tables argument already throws when the first loop starts.
		foreach (var table in tables)
		{
			text.AppendLine();
			text.AppendLine(ResourceStrings.DecodeString(1600608192).Put(table.GetStream().GetSchemaName(), table.Name));

			foreach (PlazaColumn column in table.Columns)
			{
				text.AppendLine(ResourceStrings.DecodeString(1600608058).Put(column.Name, column.PlazaType));
			}
		}

		// WriteAllText creates the file or overwrites an existing one at that path.
		File.WriteAllText(stream.ConfigFileName, text.ToString());
	}
}

// Stand-in for the wire of the Plaza II gateway router: the line protocol that stubs/P2ClientGate
// (the client) and stubs/P2Router (the router) speak over loopback TCP. This file is compiled into both.
//
// Every message is one UTF-8 line of tab-separated fields; inside a field '\' escapes itself, a tab (\t)
// and line ends (\n, \r). A value is written "code:text", the code naming the boxed type the gateway
// hands out: i1 sbyte, u1 byte, i4 int, i8 long, d decimal, s string, t ulong time stamp
// (YYYYMMDDhhmmssfff), n null. A named value (a row's column, a message's field) is "name=code:text";
// the name ends at the first '='.
//
// client -> router
//   LOGIN <app> <login>                          answer: LOGIN OK
//   OPEN <sid> <stream> <lifenum> <table>=<rev>… open a data stream; sid is the client's stream number,
//                                                rev the first revision wanted of each table (0: all)
//   CLOSE <sid>
//   MSG <userId> <name> <field>=<value>…         a business message; answer:
//                                                REPLY <userId> <error code> <field>=<value>…
// router -> client, for an open stream
//   LIFENUM <sid> <n>                            the stream's life number differs: the client drops its data
//   BEGIN <sid>, END <sid>                       a block of rows
//   ROW <sid> <table> <column>=<value>…
//   CLEAR <sid> <table> <rev>                    rows below the revision are deleted
//   ONLINE <sid>                                 the snapshot is sent; new rows follow in blocks
namespace P2Wire
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Text;

	/// <summary>
	/// Encoding of lines, fields and typed values.
	/// </summary>
	internal static class Wire
	{
		public static string Join(IEnumerable<string> fields) => string.Join("\t", fields.Select(Escape));

		public static string[] Split(string line) => line.Split('\t').Select(Unescape).ToArray();

		private static string Escape(string text) => (text ?? string.Empty).Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		private static string Unescape(string text)
		{
			if (text.IndexOf('\\') < 0)
				return text;

			var builder = new StringBuilder();

			for (var i = 0; i < text.Length; i++)
			{
				var c = text[i];

				if (c == '\\' && i + 1 < text.Length)
				{
					c = text[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}

				builder.Append(c);
			}

			return builder.ToString();
		}

		public static string Encode(object value)
		{
			var inv = CultureInfo.InvariantCulture;

			switch (value)
			{
				case null: return "n:";
				case sbyte v: return "i1:" + v.ToString(inv);
				case byte v: return "u1:" + v.ToString(inv);
				case int v: return "i4:" + v.ToString(inv);
				case long v: return "i8:" + v.ToString(inv);
				case decimal v: return "d:" + v.ToString(inv);
				case ulong v: return "t:" + v.ToString(inv);
				case DateTime v: return "t:" + v.ToString("yyyyMMddHHmmssfff", inv);
				case string v: return "s:" + v;
				default: throw new ArgumentException(value.GetType().Name, nameof(value));
			}
		}

		public static object Decode(string text)
		{
			var inv = CultureInfo.InvariantCulture;
			var colon = text.IndexOf(':');

			if (colon < 0)
				throw new FormatException(text);

			var value = text.Substring(colon + 1);

			switch (text.Substring(0, colon))
			{
				case "n": return null;
				case "i1": return sbyte.Parse(value, inv);
				case "u1": return byte.Parse(value, inv);
				case "i4": return int.Parse(value, inv);
				case "i8": return long.Parse(value, inv);
				case "d": return decimal.Parse(value, NumberStyles.Number, inv);
				case "t": return ulong.Parse(value, inv);
				case "s": return value;
				default: throw new FormatException(text);
			}
		}

		public static string Named(string name, object value) => name + "=" + Encode(value);

		public static KeyValuePair<string, object> ParseNamed(string field)
		{
			var eq = field.IndexOf('=');

			if (eq < 0)
				throw new FormatException(field);

			return new KeyValuePair<string, object>(field.Substring(0, eq), Decode(field.Substring(eq + 1)));
		}

		/// <summary>
		/// The named values of the fields from the given index on.
		/// </summary>
		public static Dictionary<string, object> ParseNamed(string[] fields, int start)
		{
			return fields.Skip(start).Where(f => f.Length > 0).Select(ParseNamed).ToDictionary(p => p.Key, p => p.Value);
		}
	}
}

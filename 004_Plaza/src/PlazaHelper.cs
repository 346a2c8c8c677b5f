/*
 * Translates COM error codes from the native gateway into message text and creates the session and
 * feed objects behind ITransactionConnector. GetErrorMessage masks a COMException's ErrorCode into
 * a category and a detail index. It picks a list from the static table by category and a string
 * from that list by index. When either lookup misses, it falls back to one of two formatted texts
 * carrying the raw code. ConnectionFactory writes two configuration files on construction if they
 * are absent, then chooses the session class by process bitness and creates a fresh
 * TransactionAdapter for each feed request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using Ecng.Common;

using StockSharp.Plaza;

/// <summary>
/// Holds the lookup table and its one extension method. The table is filled once by the static
/// initializer and only read afterwards. Keys run from 0 to 16 and from 18 to 21, and 17 has no
/// entry. The masking below yields a category from 0 to 31, so codes landing on 17 or on 22 to 31
/// get the generic text. List lengths vary by category, from 2 entries under key 19 to 48 under key
/// 8.
/// </summary>
static class ErrorMessages
{
	/// <summary>
	/// The key is the category taken from bits 12-16 of the error code. The position of a string in
	/// its list is the detail code from bits 0-11. Order inside each list is the mapping itself:
	/// inserting or removing an entry shifts the message of every later detail code in that
	/// category. Gaps between keys are allowed, and codes whose category is not a key get the
	/// generic text instead.
	/// </summary>
	private static readonly Dictionary<int, List<string>> _messagesByCategory = new()
	{
		{
			0,
			new()
			{
				StringDecoder.DecodeString(-1919189514),
				StringDecoder.DecodeString(-1919189529),
				StringDecoder.DecodeString(-1919189758),
				StringDecoder.DecodeString(-1919189721),
				StringDecoder.DecodeString(-1919189691),
				StringDecoder.DecodeString(-1919189861),
				StringDecoder.DecodeString(-1919189832),
				StringDecoder.DecodeString(-1919189805),
				StringDecoder.DecodeString(-1919189769),
				StringDecoder.DecodeString(-1919190005),
				StringDecoder.DecodeString(-1919189984),
				StringDecoder.DecodeString(-1919189901),
				StringDecoder.DecodeString(-1919189091),
				StringDecoder.DecodeString(-1919189058),
				StringDecoder.DecodeString(-1919189028),
				StringDecoder.DecodeString(-1919189000),
				StringDecoder.DecodeString(-1919189230),
				StringDecoder.DecodeString(-1919189199),
				StringDecoder.DecodeString(-1919189174),
				StringDecoder.DecodeString(-1919189141),
				StringDecoder.DecodeString(-1919189368),
				StringDecoder.DecodeString(-1919189343),
				StringDecoder.DecodeString(-1919189290),
				StringDecoder.DecodeString(-1919189260),
				StringDecoder.DecodeString(-1919189491),
				StringDecoder.DecodeString(-1919189470),
				StringDecoder.DecodeString(-1919189425),
				StringDecoder.DecodeString(-1919190629),
				StringDecoder.DecodeString(-1919190605)
			}
		},
		{
			1,
			new()
			{
				StringDecoder.DecodeString(-1919190565),
				StringDecoder.DecodeString(-1919190533),
				StringDecoder.DecodeString(-1919190755),
				StringDecoder.DecodeString(-1919190732),
				StringDecoder.DecodeString(-1919190697),
				StringDecoder.DecodeString(-1919190665)
			}
		},
		{
			2,
			new()
			{
				StringDecoder.DecodeString(-1919190886),
				StringDecoder.DecodeString(-1919190907),
				StringDecoder.DecodeString(-1919190878),
				StringDecoder.DecodeString(-1919190845),
				StringDecoder.DecodeString(-1919190803),
				StringDecoder.DecodeString(-1919191027),
				StringDecoder.DecodeString(-1919191000),
				StringDecoder.DecodeString(-1919190956),
				StringDecoder.DecodeString(-1919190922),
				StringDecoder.DecodeString(-1919190127),
				StringDecoder.DecodeString(-1919190093),
				StringDecoder.DecodeString(-1919190051),
				StringDecoder.DecodeString(-1919190024),
				StringDecoder.DecodeString(-1919190247),
				StringDecoder.DecodeString(-1919190214),
				StringDecoder.DecodeString(-1919190236),
				StringDecoder.DecodeString(-1919190201),
				StringDecoder.DecodeString(-1919190172),
				StringDecoder.DecodeString(-1919190337),
				StringDecoder.DecodeString(-1919190317),
				StringDecoder.DecodeString(-1919190293),
				StringDecoder.DecodeString(-1919190507),
				StringDecoder.DecodeString(-1919190480),
				StringDecoder.DecodeString(-1919190442),
				StringDecoder.DecodeString(-1919190423),
				StringDecoder.DecodeString(-1919191671),
				StringDecoder.DecodeString(-1919191633),
				StringDecoder.DecodeString(-1919191602),
				StringDecoder.DecodeString(-1919191572),
				StringDecoder.DecodeString(-1919191807)
			}
		},
		{
			3,
			new()
			{
				StringDecoder.DecodeString(-1919191765),
				StringDecoder.DecodeString(-1919191728),
				StringDecoder.DecodeString(-1919191690),
				StringDecoder.DecodeString(-1919191934),
				StringDecoder.DecodeString(-1919191890),
				StringDecoder.DecodeString(-1919191867),
				StringDecoder.DecodeString(-1919192038)
			}
		},
		{
			4,
			new()
			{
				StringDecoder.DecodeString(-1919192061),
				StringDecoder.DecodeString(-1919192029),
				StringDecoder.DecodeString(-1919191985),
				StringDecoder.DecodeString(-1919191957),
				StringDecoder.DecodeString(-1919191157),
				StringDecoder.DecodeString(-1919191116),
				StringDecoder.DecodeString(-1919191095)
			}
		},
		{
			5,
			new()
			{
				StringDecoder.DecodeString(-1919191044),
				StringDecoder.DecodeString(-1919191267),
				StringDecoder.DecodeString(-1919191234),
				StringDecoder.DecodeString(-1919191204),
				StringDecoder.DecodeString(-1919191183)
			}
		},
		{
			6,
			new()
			{
				StringDecoder.DecodeString(-1919191196),
				StringDecoder.DecodeString(-1919191367),
				StringDecoder.DecodeString(-1919191330),
				StringDecoder.DecodeString(-1919191299),
				StringDecoder.DecodeString(-1919191524),
				StringDecoder.DecodeString(-1919191547),
				StringDecoder.DecodeString(-1919191514),
				StringDecoder.DecodeString(-1919191488),
				StringDecoder.DecodeString(-1919191456),
				StringDecoder.DecodeString(-1919192645),
				StringDecoder.DecodeString(-1919192615),
				StringDecoder.DecodeString(-1919192578),
				StringDecoder.DecodeString(-1919192805),
				StringDecoder.DecodeString(-1919192830),
				StringDecoder.DecodeString(-1919192787),
				StringDecoder.DecodeString(-1919192759),
				StringDecoder.DecodeString(-1919192713),
				StringDecoder.DecodeString(-1919192941),
				StringDecoder.DecodeString(-1919192904),
				StringDecoder.DecodeString(-1919192867),
				StringDecoder.DecodeString(-1919192833),
				StringDecoder.DecodeString(-1919193057),
				StringDecoder.DecodeString(-1919193028),
				StringDecoder.DecodeString(-1919192995),
				StringDecoder.DecodeString(-1919192962),
				StringDecoder.DecodeString(-1919192164),
				StringDecoder.DecodeString(-1919192141),
				StringDecoder.DecodeString(-1919192105),
				StringDecoder.DecodeString(-1919192080),
				StringDecoder.DecodeString(-1919192291)
			}
		},
		{
			7,
			new()
			{
				StringDecoder.DecodeString(-1919192319),
				StringDecoder.DecodeString(-1919192229),
				StringDecoder.DecodeString(-1919192200),
				StringDecoder.DecodeString(-1919192418),
				StringDecoder.DecodeString(-1919192387),
				StringDecoder.DecodeString(-1919192368),
				StringDecoder.DecodeString(-1919192330),
				StringDecoder.DecodeString(-1919192566),
				StringDecoder.DecodeString(-1919192541),
				StringDecoder.DecodeString(-1919192500),
				StringDecoder.DecodeString(-1919218277),
				StringDecoder.DecodeString(-1919218248),
				StringDecoder.DecodeString(-1919218224),
				StringDecoder.DecodeString(-1919218200)
			}
		},
		{
			8,
			new()
			{
				StringDecoder.DecodeString(-1919218409),
				StringDecoder.DecodeString(-1919218371),
				StringDecoder.DecodeString(-1919218343),
				StringDecoder.DecodeString(-1919218364),
				StringDecoder.DecodeString(-1919218329),
				StringDecoder.DecodeString(-1919218504),
				StringDecoder.DecodeString(-1919218469),
				StringDecoder.DecodeString(-1919218488),
				StringDecoder.DecodeString(-1919218443),
				StringDecoder.DecodeString(-1919218666),
				StringDecoder.DecodeString(-1919218653),
				StringDecoder.DecodeString(-1919218609),
				StringDecoder.DecodeString(-1919218590),
				StringDecoder.DecodeString(-1919217734),
				StringDecoder.DecodeString(-1919217708),
				StringDecoder.DecodeString(-1919217686),
				StringDecoder.DecodeString(-1919217918),
				StringDecoder.DecodeString(-1919217879),
				StringDecoder.DecodeString(-1919217849),
				StringDecoder.DecodeString(-1919218022),
				StringDecoder.DecodeString(-1919217994),
				StringDecoder.DecodeString(-1919217979),
				StringDecoder.DecodeString(-1919217946),
				StringDecoder.DecodeString(-1919218171),
				StringDecoder.DecodeString(-1919218144),
				StringDecoder.DecodeString(-1919218110),
				StringDecoder.DecodeString(-1919218067),
				StringDecoder.DecodeString(-1919219311),
				StringDecoder.DecodeString(-1919219268),
				StringDecoder.DecodeString(-1919219245),
				StringDecoder.DecodeString(-1919219201),
				StringDecoder.DecodeString(-1919219432),
				StringDecoder.DecodeString(-1919219452),
				StringDecoder.DecodeString(-1919219417),
				StringDecoder.DecodeString(-1919219334),
				StringDecoder.DecodeString(-1919219556),
				StringDecoder.DecodeString(-1919219529),
				StringDecoder.DecodeString(-1919219517),
				StringDecoder.DecodeString(-1919219483),
				StringDecoder.DecodeString(-1919219661),
				StringDecoder.DecodeString(-1919219637),
				StringDecoder.DecodeString(-1919219613),
				StringDecoder.DecodeString(-1919218757),
				StringDecoder.DecodeString(-1919218725),
				StringDecoder.DecodeString(-1919218694),
				StringDecoder.DecodeString(-1919218920),
				StringDecoder.DecodeString(-1919218903),
				StringDecoder.DecodeString(-1919218867)
			}
		},
		{
			9,
			new()
			{
				StringDecoder.DecodeString(-1919218831),
				StringDecoder.DecodeString(-1919219051),
				StringDecoder.DecodeString(-1919219027),
				StringDecoder.DecodeString(-1919218999)
			}
		},
		{
			10,
			new()
			{
				StringDecoder.DecodeString(-1919218957),
				StringDecoder.DecodeString(-1919219170),
				StringDecoder.DecodeString(-1919219150),
				StringDecoder.DecodeString(-1919219120),
				StringDecoder.DecodeString(-1919219090),
				StringDecoder.DecodeString(-1919220338),
				StringDecoder.DecodeString(-1919220300),
				StringDecoder.DecodeString(-1919220283),
				StringDecoder.DecodeString(-1919220462),
				StringDecoder.DecodeString(-1919220431),
				StringDecoder.DecodeString(-1919220398),
				StringDecoder.DecodeString(-1919220364),
				StringDecoder.DecodeString(-1919220591),
				StringDecoder.DecodeString(-1919220557),
				StringDecoder.DecodeString(-1919220513),
				StringDecoder.DecodeString(-1919220538),
				StringDecoder.DecodeString(-1919220719)
			}
		},
		{
			11,
			new()
			{
				StringDecoder.DecodeString(-1919220677),
				StringDecoder.DecodeString(-1919220704),
				StringDecoder.DecodeString(-1919220669),
				StringDecoder.DecodeString(-1919220627),
				StringDecoder.DecodeString(-1919219829),
				StringDecoder.DecodeString(-1919219789),
				StringDecoder.DecodeString(-1919219750),
				StringDecoder.DecodeString(-1919219713),
				StringDecoder.DecodeString(-1919219947),
				StringDecoder.DecodeString(-1919219913)
			}
		},
		{
			12,
			new()
			{
				StringDecoder.DecodeString(-1919219885),
				StringDecoder.DecodeString(-1919219847),
				StringDecoder.DecodeString(-1919220074),
				StringDecoder.DecodeString(-1919220046),
				StringDecoder.DecodeString(-1919220002),
				StringDecoder.DecodeString(-1919219971),
				StringDecoder.DecodeString(-1919220206),
				StringDecoder.DecodeString(-1919220173),
				StringDecoder.DecodeString(-1919220143),
				StringDecoder.DecodeString(-1919220109),
				StringDecoder.DecodeString(-1919221345),
				StringDecoder.DecodeString(-1919221319),
				StringDecoder.DecodeString(-1919221286),
				StringDecoder.DecodeString(-1919221253)
			}
		},
		{
			13,
			new()
			{
				StringDecoder.DecodeString(-1919221267),
				StringDecoder.DecodeString(-1919221495),
				StringDecoder.DecodeString(-1919221451),
				StringDecoder.DecodeString(-1919221419),
				StringDecoder.DecodeString(-1919221385),
				StringDecoder.DecodeString(-1919221609),
				StringDecoder.DecodeString(-1919221584),
				StringDecoder.DecodeString(-1919221547),
				StringDecoder.DecodeString(-1919221525),
				StringDecoder.DecodeString(-1919221746),
				StringDecoder.DecodeString(-1919221706),
				StringDecoder.DecodeString(-1919221679),
				StringDecoder.DecodeString(-1919221641),
				StringDecoder.DecodeString(-1919220844),
				StringDecoder.DecodeString(-1919220817),
				StringDecoder.DecodeString(-1919220788)
			}
		},
		{
			14,
			new()
			{
				StringDecoder.DecodeString(-1919220752),
				StringDecoder.DecodeString(-1919220989),
				StringDecoder.DecodeString(-1919220959),
				StringDecoder.DecodeString(-1919220925),
				StringDecoder.DecodeString(-1919220883),
				StringDecoder.DecodeString(-1919221108),
				StringDecoder.DecodeString(-1919221073),
				StringDecoder.DecodeString(-1919221034),
				StringDecoder.DecodeString(-1919221003),
				StringDecoder.DecodeString(-1919221228),
				StringDecoder.DecodeString(-1919221205),
				StringDecoder.DecodeString(-1919221156),
				StringDecoder.DecodeString(-1919221133),
				StringDecoder.DecodeString(-1919214179)
			}
		},
		{
			15,
			new()
			{
				StringDecoder.DecodeString(-1919214203),
				StringDecoder.DecodeString(-1919214119),
				StringDecoder.DecodeString(-1919214083),
				StringDecoder.DecodeString(-1919214312),
				StringDecoder.DecodeString(-1919214278),
				StringDecoder.DecodeString(-1919214299),
				StringDecoder.DecodeString(-1919214269),
				StringDecoder.DecodeString(-1919214230),
				StringDecoder.DecodeString(-1919214443),
				StringDecoder.DecodeString(-1919214412),
				StringDecoder.DecodeString(-1919214378)
			}
		},
		{
			16,
			new()
			{
				StringDecoder.DecodeString(-1919214343),
				StringDecoder.DecodeString(-1919214573),
				StringDecoder.DecodeString(-1919214543),
				StringDecoder.DecodeString(-1919214508),
				StringDecoder.DecodeString(-1919214485),
				StringDecoder.DecodeString(-1919213687),
				StringDecoder.DecodeString(-1919213656),
				StringDecoder.DecodeString(-1919213624),
				StringDecoder.DecodeString(-1919213588)
			}
		},
		{
			18,
			new()
			{
				StringDecoder.DecodeString(-1919213804),
				StringDecoder.DecodeString(-1919213771),
				StringDecoder.DecodeString(-1919213739)
			}
		},
		{
			19,
			new()
			{
				StringDecoder.DecodeString(-1919213698),
				StringDecoder.DecodeString(-1919213933)
			}
		},
		{
			20,
			new()
			{
				StringDecoder.DecodeString(-1919213902),
				StringDecoder.DecodeString(-1919213863),
				StringDecoder.DecodeString(-1919213886)
			}
		},
		{
			21,
			new()
			{
				StringDecoder.DecodeString(-1919213836),
				StringDecoder.DecodeString(-1919214073),
				StringDecoder.DecodeString(-1919213992),
				StringDecoder.DecodeString(-1919213955),
				StringDecoder.DecodeString(-1919215210),
				StringDecoder.DecodeString(-1919215190),
				StringDecoder.DecodeString(-1919215165),
				StringDecoder.DecodeString(-1919215130),
				StringDecoder.DecodeString(-1919215297),
				StringDecoder.DecodeString(-1919215280),
				StringDecoder.DecodeString(-1919215239),
				StringDecoder.DecodeString(-1919215460),
				StringDecoder.DecodeString(-1919215436),
				StringDecoder.DecodeString(-1919215421),
				StringDecoder.DecodeString(-1919215591),
				StringDecoder.DecodeString(-1919215568)
			}
		}
	};

	/// <summary>
	/// Gets the text through two mask steps and up to two lookups, and a null exception throws
	/// ArgumentNullException before anything is read. There are three outcomes: the table string
	/// itself, a fallback for a known category whose detail is past the end of its list, and a
	/// different fallback for an unknown category. Both fallbacks insert the full, unmasked
	/// ErrorCode. Example: 0x9003 gives category 9 and detail 3, the last of the four category-9
	/// strings. 0x9004 gives detail 4, past the end, so the first fallback is returned.
	/// </summary>
	public static string GetErrorMessage(this COMException ex)
	{
		if (ex is null)
			throw new ArgumentNullException(StringDecoder.DecodeString(-1919215528));

		// ErrorCode is a signed HRESULT, so failure codes with the top bit set arrive as negative
		// ints. The masks below work on the bit pattern, so the sign never reaches category or
		// detail. The unmasked value stays in code for the fallback texts.
		var code = ex.ErrorCode;
		// Only the low 17 bits count, so the sign and upper facility bits of the HRESULT are dropped.
		// Example: 0x80041003 & 0x1FFFF = 0x1003, which gives category 1 and detail 3.
		var category = (code & 0x1FFFF) >> 12;
		// The 0xFFF mask keeps only bits 0 to 11, so detail lies between 0 and 4095 and is never
		// negative. That is why the length check below needs no lower bound.
		var detail = code & 0xFFF;

		// Example: a masked code of 0x11005 shifts to category 17, which is not a key. Control
		// therefore skips to the final return, even though detail 5 would be a valid index in many
		// other lists.
		if (_messagesByCategory.ContainsKey(category))
		{
			var messages = _messagesByCategory[category];

			// Lengths differ by category, so one detail can be valid in one list and out of range
			// in another. Detail 2 is the last entry under key 18, which has three strings, but it
			// is past the end under key 19, which has two.
			if (detail >= messages.Count)
				return StringDecoder.DecodeString(-1919215531).Put(code);

			// The matched text is returned as stored, with no code added, unlike the two
			// fallbacks.
			return messages[detail];
		}

		// Reached for categories 17 and 22 to 31. It uses a different template from the
		// out-of-range case above, and Put fills in the full ErrorCode.
		return StringDecoder.DecodeString(-1919215511).Put(code);
	}
}
/// <summary>
/// Implements ITransactionConnector as a factory whose only field is the static bitness flag. It
/// keeps no reference to the sessions or feeds it returns, so disposing of them is up to the
/// caller. Constructing it creates any missing configuration files before a session can be
/// requested through this instance.
/// </summary>
sealed class ConnectionFactory : Disposable, ITransactionConnector
{
	/// <summary>
	/// Each file is written only when File.Exists reports it missing, so an existing file, edited
	/// or not, is not replaced here. The two checks are independent: if only one file is absent,
	/// only that one is written. Encoding.Default is the system ANSI code page on .NET Framework
	/// and UTF-8 on .NET Core and later. Any I/O exception escapes the constructor, and no factory
	/// is returned.
	/// </summary>
	public ConnectionFactory()
	{
		if (!File.Exists(StringDecoder.DecodeString(-1919196498)))
			File.WriteAllText(StringDecoder.DecodeString(-1919196498), ConfigTemplates.GetAssemblyConfig(), Encoding.Default);

		if (!File.Exists(StringDecoder.DecodeString(-1919195790)))
			File.WriteAllText(StringDecoder.DecodeString(-1919195790), ConfigTemplates.GetPlazaConfig(), Encoding.Default);
	}
	/// <summary>
	/// Computed once when the type is initialized. A running process cannot change bitness, so
	/// every CreateSession call in the process picks the same session class. True means a 32-bit
	/// process.
	/// </summary>
	private static readonly bool _isX86 = !Environment.Is64BitProcess;
	/// <summary>
	/// Returns false no matter which sessions this factory has created, since it keeps no link to
	/// them.
	/// </summary>
	bool ITransactionConnector.IsConnected() => false;
	/// <summary>
	/// Each call builds a new session from the given settings. Example: in a 32-bit process _isX86
	/// is true and a PlazaConnection is returned. In a 64-bit process the result is a
	/// P2ClientConnection, which wraps the CP2ConnectionClass from P2ClientGateMTA64.
	/// </summary>
	IStreamSession ITransactionConnector.CreateSession(IConnectionSettings settings)
	{
		if (_isX86)
			return new PlazaConnection(settings);
		else
			return new P2ClientConnection(settings);
	}
	/// <summary>
	/// Builds a new adapter on every call from the settings and manager passed in. Nothing is
	/// cached, so two calls give two separate adapter objects that share only what the caller
	/// passed.
	/// </summary>
	ITransactionFeed ITransactionConnector.CreateTransactionFeed(IConnectionSettings settings, TransactionManager manager)
	{
		return new TransactionAdapter(settings, manager);
	}

}

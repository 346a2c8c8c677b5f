/// <summary>
/// Resolves integer ids to strings held in an embedded manifest resource and caches each result,
/// all under a lock on the cache. On the first uncached lookup it opens the resource and reads a
/// header that gives either one shared key or a key-length rule. It also fetches the assembly's
/// public key token, while a running state value is built from call-stack checks. Each lookup seeks
/// to an offset derived from the id and reads the entry's key and flagged length. It then XORs the
/// bytes, optionally decompresses them, builds the string and interns it. Once 388 strings are
/// cached, the reader and keys are released.
/// </summary>
internal static class StringPool
{
	#region Static Fields

	private static System.IO.BinaryReader reader;
	/// <summary>
	/// The capacity equals the entry count at which the reader is closed.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<int, string> cache = new System.Collections.Generic.Dictionary<int, string>(388);
	private static byte[] sharedKey;
	private static short keyLength;
	private static int state;
	private static byte[] publicKeyToken;

	#endregion

	#region Methods

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	internal static string ResolveString(int id)
	{
		string result;
		System.Reflection.Assembly assembly;
		System.IO.Stream stream;
		int frameIndex;
		System.Diagnostics.StackTrace stackTrace;
		System.Diagnostics.StackFrame frame;
		System.Reflection.MethodBase method;
		System.Type callerType;
		bool isSuspicious;
		short header;
		System.Reflection.AssemblyName assemblyName;
		int position;
		byte[] key;
		short entryKeyLength;
		int length;
		bool isAnsi, isCompressed;
		byte[] data;
		int index;
		byte mask;
		int check;
		byte[] text;
		int textLength;
		char[] chars;
		int charIndex;

		lock (cache)
		{
			// Repeated ids return the cached string without touching the stream.
			if (cache.TryGetValue(id, out result))
			{
				return result;
			}
			// Setup runs on the first uncached lookup, and again if a new id arrives after the
			// reader was released.
			if (reader == null)
			{
				assembly = System.Reflection.Assembly.GetExecutingAssembly();
				state = 1610370;
				stream = assembly.GetManifestResourceStream("\u2004\u2005\u2000\u2000\u2003\u2009\u2001\u2001\u200A");
				frameIndex = 1;
				stackTrace = new System.Diagnostics.StackTrace(frameIndex, false);
				state = state ^ (6470 | frameIndex);
				--frameIndex;
				frame = stackTrace.GetFrame(frameIndex);
				method = frame == null ? null : frame.GetMethod();
				state = state ^ (frameIndex + 128);
				callerType = (method == null ? null : method.DeclaringType);
				if (frame == null)
				{
					state = state ^ 219315;
				}
				isSuspicious = callerType == typeof(System.RuntimeMethodHandle);
				state = state ^ 160;
				if (!isSuspicious)
				{
					isSuspicious = callerType == null;
					if (isSuspicious)
					{
						state = state ^ 219283;
					}
				}
				if (isSuspicious != (stackTrace != null))
				{
					state = state ^ 32;
				}
				state = state ^ (6502 | (frameIndex + 1));
				reader = new System.IO.BinaryReader(stream);
				// A zero header means keys are read per entry, either of a fixed length or, when
				// keyLength is -1, with each entry giving its own length. Otherwise the header is
				// the length of one shared key.
				header = (short) (reader.ReadInt16() ^ 4774);
				if (header == 0)
				{
					keyLength = (short) (reader.ReadInt16() ^ 1320);
				}
				else
				{
					sharedKey = reader.ReadBytes(header);
				}
				try
				{
					assemblyName = assembly.GetName();
				}
				catch
				{
					assemblyName = new System.Reflection.AssemblyName(assembly.FullName);
				}
				publicKeyToken = assemblyName.GetPublicKeyToken();
				if (publicKeyToken != null && publicKeyToken.Length == 0)
				{
					publicKeyToken = null;
				}
				state = (state & 268435314) ^ 6788;
			}
			// The stream offset is derived from the id, and the same offset also feeds the
			// key-length and length decoding below.
			position = id ^ 1215172460;
			reader.BaseStream.Position = position;
			if (sharedKey != null)
			{
				key = sharedKey;
			}
			else
			{
				if (keyLength == -1)
				{
					entryKeyLength = (short) (reader.ReadInt16() ^ 19038 ^ position);
				}
				else
				{
					entryKeyLength = keyLength;
				}
				if (entryKeyLength == 0)
				{
					key = null;
				}
				else
				{
					key = reader.ReadBytes(entryKeyLength);
				}
			}
			// In the decoded length word, the top bit flags single-byte characters, the next bit
			// flags compression, and the low 30 bits give the byte count.
			length = reader.ReadInt32() ^ position ^ -1826222593;
			isAnsi = (length & int.MinValue) != 0;
			isCompressed = (length & 1073741824) != 0;
			length = length & 1073741823;
			data = ByteCipher.XorWithKeystream(key, reader.ReadBytes(length));
			// Whether a second XOR pass runs depends on the public key token and the state; it
			// cycles through the first 8 token bytes, each rotated left by 3 bits.
			if ((publicKeyToken != null) != (state != 1607814))
			{
				for (index = 0; index < length; ++index)
				{
					mask = publicKeyToken[index & 7];
					mask = (byte) (mask << 3 | (mask >> 5));
					data[index] = (byte) (data[index] ^ mask);
				}
			}
			check = state - 12;
			if (!isCompressed)
			{
				text = data;
				textLength = length;
			}
			else
			{
				// A compressed entry starts with 4 bytes of uncompressed length in a mixed byte
				// order, followed by the compressed data from offset 4.
				textLength = data[2] | (data[0] << 16) | (data[3] << 8) | (data[1] << 24);
				text = new byte[textLength];
				Decompress(data, 4, text);
			}
			// Single-byte text maps each byte straight to a char; otherwise the bytes are read as
			// little-endian UTF-16.
			if (isAnsi && check == 1607802)
			{
				chars = new char[textLength];
				for (charIndex = 0; charIndex < textLength; ++charIndex)
				{
					chars[charIndex] = (char) text[charIndex];
				}
				result = new string(chars);
			}
			else
			{
				result = System.Text.Encoding.Unicode.GetString(text, 0, text.Length);
			}
			check += (127 + (check & 3)) << 5;
			// When the state check fails, a hex string computed from id and length is returned in
			// place of the decoded text.
			if (check != 1611930)
			{
				result = ((id + length) ^ 936568 ^ (check & 1293)).ToString("X");
			}
			result = string.Intern(result);
			cache.Add(id, result);
			// At 388 cached strings the stream and keys are released; later lookups of cached ids
			// still work.
			if (cache.Count == 388)
			{
				reader.Close();
				reader = null;
				publicKeyToken = null;
				sharedKey = null;
			}
			return result;
		}
	}
	
	/// <summary>
	/// Decodes an LZ-style stream. Each flag byte controls the next eight items, lowest bit first.
	/// A set bit means a 2-byte back-reference with count (first byte &gt;&gt; 2) + 3 and a 10-bit
	/// distance; a clear bit means a literal byte. For example, bytes 0x08 0x05 copy 5 bytes from 5
	/// back. It returns -1 if a reference points before the output start, and 0 once the output is
	/// full.
	/// </summary>
	private static int Decompress(byte[] source, int offset, byte[] output)
	{
		int written = 0, flags = 0, flagMask = 128;
		int outputLength = output.Length;
		while (written < outputLength)
		{
			if ((flagMask = flagMask << 1) == 256)
			{
				flagMask = 1;
				flags = source[offset++];
			}
			if ((flags & flagMask) != 0)
			{
				int count = (source[offset] >> 2) + 3;
				int distance = (source[offset] << 8 | source[offset + 1]) & 1023;
				offset = offset + 2;
				int from = written - distance;
				if (from < 0)
				{
					return -1;
				}
				while (((count = count - 1) >= 0) && written < outputLength)
				{
					output[written++] = output[from++];
				}
			}
			else
			{
				output[written++] = source[offset++];
			}
		}
		return 0;
	}

	#endregion
}

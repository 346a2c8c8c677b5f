/// <summary>
/// Changes msg in place and returns that same array. Each byte is XORed with key[1], with the
/// previous input byte plus 3, and with a byte from a linear congruential generator seeded from
/// key[0], key[2] and the length.
/// </summary>
static class PacketCipher
{
	public static byte[] ApplyCipher(byte[] key, byte[] msg)
	{
		int count = msg.Length;
		byte k1 = key[1];
		byte k3 = (byte)((count + 11) ^ (k1 + 7));
		uint C = (uint)key[0] | (((uint)key[2]) << 8);
		C += (((uint)k3) << 3);
		ushort hi = 0;
		for (int i = 0; i < count; ++i)
		{
			if ((i & 1) == 0)
			{
				C = (C * 214013 + 2531011) & 0xffffffff;
				hi = (ushort)(C >> 16);
			}
			byte hisrc = (byte)hi; hi >>= 8;
			byte msgsrc = msg[i];
			msg[i] = (byte)(msgsrc ^ k1 ^ ((byte)(k3 + 3)) ^ hisrc); k3 = msgsrc;
		}
		return msg;
	}
}

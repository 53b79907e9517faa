internal static class StreamCipher
{
    public static byte[] Transform(byte[] seed, byte[] data)
	{
		byte salt = seed[1];
		int length = data.Length;
		byte previous = (byte)(length + 11 ^ salt + 7);
		uint state = (seed[0] | (uint)seed[2] << 8) + ((uint)previous << 3);
		ushort bits = 0;
		for (int i = 0; i < length; i++)
		{
			if ((i & 1) == 0)
			{
				state = state * 214013u + 2531011u;
				bits = (ushort)(state >> 16);
			}
			byte mask = (byte)bits;
			bits >>= 8;
			byte value = data[i];
			data[i] = (byte)(value ^ salt ^ previous + 3 ^ mask);
			previous = value;
		}
		return data;
	}
}

using System;
using System.Text;
using System.Windows.Forms;

internal sealed class PasswordCodec
{
	private static string keyText = StringTable.Get(283140380);

	internal static string Encode(string text)
	{
		return Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(text)));
	}

	internal static string Decode(string text)
	{
		return Encoding.UTF8.GetString(Transform(Convert.FromBase64String(text)));
	}

	/// <summary>
	/// XOR against the key repeated over the data; applying it twice restores the bytes, so Encode
	/// and Decode share it.
	/// </summary>
	private static byte[] Transform(byte[] data)
	{
		byte[] key = Encoding.UTF8.GetBytes(keyText);
		for (int i = 0; i < data.Length; i++)
		{
			data[i] ^= key[i % key.Length];
		}
		return data;
	}
}

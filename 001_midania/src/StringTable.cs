using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

internal static class StringTable
{
    private static BinaryReader reader;
	private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(53);
	private static byte[] buffer;
	private static short count;
	private static int offset;
	private static byte[] key;
}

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

	// Stand-in: the encrypted table these ids point into is not part of this source, so Get
	// returns a name made from the id alone ("s" and the number) and decodes nothing.
	internal static string Get(int id)
	{
		return "s" + id;
	}
}

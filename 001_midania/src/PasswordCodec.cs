using System.Windows.Forms;

internal sealed class PasswordCodec
{
	private static string keyText = StringTable.Get(283140380);
}

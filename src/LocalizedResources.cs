using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCode]
internal sealed class LocalizedResources
{
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal static ResourceManager GetResourceManager()
    {
        if (ReferenceEquals(resourceMan, null))
        {
            resourceMan = new ResourceManager("Global.Resources.Resource1", typeof(LocalizedResources).Assembly);
        }
        return resourceMan;
    }

    internal static CultureInfo GetCulture() => resourceCulture;

    internal static void SetCulture(CultureInfo culture) => resourceCulture = culture;

    internal static Bitmap GetBackground() => (Bitmap)GetResourceManager().GetObject("background", resourceCulture);

    internal static Bitmap GetIcon() => (Bitmap)GetResourceManager().GetObject("icon", resourceCulture);
}

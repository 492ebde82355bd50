using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

[CompilerGenerated]
[DebuggerNonUserCode]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
internal sealed class ImageResources
{
	private static ResourceManager resourceManager;

	private static CultureInfo resourceCulture;

	internal ImageResources()
	{
	}

	internal static ResourceManager GetResourceManager()
	{
		if (object.ReferenceEquals(resourceManager, null))
		{
			resourceManager = new ResourceManager(StringLookup.db(-1592516839), typeof(ImageResources).Assembly);
		}
		return resourceManager;
	}

	internal static CultureInfo GetResourceCulture()
	{
		return resourceCulture;
	}

	internal static void SetResourceCulture(CultureInfo value)
	{
		resourceCulture = value;
	}

	internal static Bitmap GetBitmap01()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592516756), resourceCulture);
	}

	internal static Bitmap GetBitmap02()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592516788), resourceCulture);
	}

	internal static Bitmap GetBitmap03()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592516950), resourceCulture);
	}

	internal static Bitmap GetBitmap04()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592516944), resourceCulture);
	}

	internal static Bitmap GetBitmap05()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592516971), resourceCulture);
	}

	internal static Bitmap GetBitmap06()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592516873), resourceCulture);
	}

	internal static Bitmap GetBitmap07()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592516898), resourceCulture);
	}

	internal static Bitmap GetDeleteClearanceBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517082), resourceCulture);
	}

	internal static Bitmap GetBitmap09()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517118), resourceCulture);
	}

	internal static Bitmap GetNewClearanceBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517023), resourceCulture);
	}

	internal static Bitmap GetBitmap11()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517053), resourceCulture);
	}

	internal static Bitmap GetBitmap12()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517190), resourceCulture);
	}

	internal static Bitmap GetBitmap13()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517230), resourceCulture);
	}

	internal static Bitmap GetRestoreOrderBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517123), resourceCulture);
	}

	internal static Bitmap GetSelectionBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517173), resourceCulture);
	}

	internal static Bitmap GetBitmap16()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517166), resourceCulture);
	}

	internal static Bitmap GetNewJobBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517342), resourceCulture);
	}

	internal static Bitmap GetBitmap18()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517328), resourceCulture);
	}

	internal static Bitmap GetOpenExistingJobBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517347), resourceCulture);
	}

	internal static Bitmap GetExportBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517265), resourceCulture);
	}

	internal static Bitmap GetBitmap21()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517280), resourceCulture);
	}

	internal static Bitmap GetBitmap22()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517298), resourceCulture);
	}

	internal static Bitmap GetBitmap23()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517290), resourceCulture);
	}

	internal static Bitmap GetImportBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517446), resourceCulture);
	}

	internal static Bitmap GetLogoBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517499), resourceCulture);
	}

	internal static Bitmap GetPrintBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517486), resourceCulture);
	}

	internal static Bitmap GetBitmap27()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517402), resourceCulture);
	}

	internal static Bitmap GetBitmap28()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517390), resourceCulture);
	}

	internal static Bitmap GetBitmap29()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517439), resourceCulture);
	}

	internal static Bitmap GetBitmap30()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517422), resourceCulture);
	}

	internal static Bitmap GetReserveBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517593), resourceCulture);
	}

	internal static Bitmap GetMoreDetailBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517576), resourceCulture);
	}

	internal static Bitmap GetResetMachineBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517622), resourceCulture);
	}

	internal static Bitmap GetBitmap34()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517631), resourceCulture);
	}

	internal static Bitmap GetResumeBitmap()
	{
		return (Bitmap)GetResourceManager().GetObject(StringLookup.db(-1592517611), resourceCulture);
	}
}

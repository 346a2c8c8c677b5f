using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[DebuggerNonUserCode]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class ResourceStrings2
{
	private static ResourceManager _resourceManager;
	private static CultureInfo _culture;

	internal ResourceStrings2()
	{
	}

	internal static ResourceManager GetResourceManager()
	{
		if (ReferenceEquals(_resourceManager, null))
		{
			var manager = new ResourceManager(ResourceStrings.DecodeString(1600590728), typeof(ResourceStrings2).Assembly);
			_resourceManager = manager;
		}

		return _resourceManager;
	}

	internal static CultureInfo Culture()
	{
		return _culture;
	}

	internal static void SetCulture(CultureInfo value)
	{
		_culture = value;
	}

	internal static string LoginRejectedText()
	{
		return GetResourceManager().GetString(ResourceStrings.DecodeString(1600590812), _culture);
	}

	internal static string NoRouterText()
	{
		return GetResourceManager().GetString(ResourceStrings.DecodeString(1600590795), _culture);
	}
}

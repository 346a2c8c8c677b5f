[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class Resources2 {
	
	private static global::System.Resources.ResourceManager resourceMan;
	
	private static global::System.Globalization.CultureInfo resourceCulture;
	
	internal Resources2() {
	}

	internal static global::System.Resources.ResourceManager GetResourceManager() {
        if (object.ReferenceEquals(resourceMan, null))
		{
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringPool.ResolveString(1215181573), typeof(Resources2).Assembly);
            resourceMan = temp;
		}
		return resourceMan;
	}
	
	internal static global::System.Globalization.CultureInfo GetCulture()
	{
		return resourceCulture;
    }
    
	internal static void SetCulture(global::System.Globalization.CultureInfo value)
    {
		resourceCulture = value;
	}
	
	internal static string GetText() {
		return GetResourceManager().GetString(StringPool.ResolveString(1215181818), resourceCulture);
	}
}

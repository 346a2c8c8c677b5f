[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
internal sealed class Resources2 {
	
	private static global::System.Resources.ResourceManager resourceMan;
	
	private static global::System.Globalization.CultureInfo resourceCulture;
	
	internal Resources2() {
	}
	
	internal static global::System.Resources.ResourceManager GetResourceManager() {
		if (object.ReferenceEquals(resourceMan, null)) {
			global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("StockSharp.Xaml.Properties.Resources", typeof(Resources2).Assembly);
			resourceMan = temp;
		}
		return resourceMan;
	}
	
	internal static global::System.Globalization.CultureInfo GetResourceCulture() {
		return resourceCulture;
	}

	internal static void SetResourceCulture(global::System.Globalization.CultureInfo value) {
		resourceCulture = value;
	}

	internal static byte[] GetBinaryResource() {
		object obj = GetResourceManager().GetObject("T1", resourceCulture);
		return ((byte[])(obj));
	}

	internal static string GetStringResource01() {
		return GetResourceManager().GetString("AggregationWithPeriod", resourceCulture);
	}

	internal static string GetStringResource02() {
		return GetResourceManager().GetString("AggregationWithParam", resourceCulture);
	}

	internal static string GetStringResource03() {
		return GetResourceManager().GetString("ConnectingIBDescription", resourceCulture);
	}

	internal static string GetStringResource04() {
		return GetResourceManager().GetString("CheckingLicenseFor", resourceCulture);
	}

	internal static string GetStringResource05() {
		return GetResourceManager().GetString("ErrorLicenseFeature", resourceCulture);
	}

	internal static string GetStringResource06() {
		return GetResourceManager().GetString("ErrorLicenseNoSuchFeature", resourceCulture);
	}

	internal static string GetStringResource07() {
		return GetResourceManager().GetString("ErrorLicenseStartTime", resourceCulture);
	}

	internal static string GetStringResource08() {
		return GetResourceManager().GetString("ErrorLicenseTimeOut", resourceCulture);
	}

	internal static string GetStringResource09() {
		return GetResourceManager().GetString("Authorization", resourceCulture);
	}

	internal static string GetStringResource10() {
		return GetResourceManager().GetString("HardwareLocked", resourceCulture);
	}

	internal static string GetStringResource11() {
		return GetResourceManager().GetString("HistoryTest", resourceCulture);
	}

	internal static string GetStringResource12() {
		return GetResourceManager().GetString("Preview", resourceCulture);
	}

	internal static string GetStringResource13() {
		return GetResourceManager().GetString("NoCommunityConnection", resourceCulture);
	}

	internal static string GetStringResource14() {
		return GetResourceManager().GetString("NoCommunityConnectionDescr", resourceCulture);
	}

	internal static string GetStringResource15() {
		return GetResourceManager().GetString("ConnectionError", resourceCulture);
	}

	internal static string GetStringResource16() {
		return GetResourceManager().GetString("ConnectionErrorLogin", resourceCulture);
	}

	internal static string GetStringResource17() {
		return GetResourceManager().GetString("CouldNotCreateLogDir", resourceCulture);
	}

	internal static string GetStringResource18() {
		return GetResourceManager().GetString("ConnectingTo", resourceCulture);
	}

	internal static string GetStringResource19() {
		return GetResourceManager().GetString("ConnectingWaBank", resourceCulture);
	}

	internal static string GetStringResource20() {
		return GetResourceManager().GetString("ConfirmConnection", resourceCulture);
	}

	internal static string GetStringResource21() {
		return GetResourceManager().GetString("ConnectionNotRestored", resourceCulture);
	}

	internal static string GetStringResource22() {
		return GetResourceManager().GetString("ConnectionNotRestoredWithReason", resourceCulture);
	}

	internal static string GetStringResource23() {
		return GetResourceManager().GetString("SaveFileQ", resourceCulture);
	}

	internal static string GetStringResource24() {
		return GetResourceManager().GetString("DefaultCodesNotRestored", resourceCulture);
	}

	internal static string GetStringResource25() {
		return GetResourceManager().GetString("ConnectedToServer", resourceCulture);
	}

	internal static string GetStringResource26() {
		return GetResourceManager().GetString("ConnectionTimeOut", resourceCulture);
	}
}

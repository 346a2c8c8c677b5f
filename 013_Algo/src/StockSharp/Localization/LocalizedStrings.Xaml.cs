namespace StockSharp.Localization
{
	static partial class LocalizedStrings
	{
		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Address => nameof(Address);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Cancel => nameof(Cancel);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string CloseSubscriptionWindowPrompt => nameof(CloseSubscriptionWindowPrompt);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Connected => nameof(Connected);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string EmptyCandleArg => nameof(EmptyCandleArg);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string FileNotFound => nameof(FileNotFound);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Finished => nameof(Finished);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string General => nameof(General);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string InProgress => nameof(InProgress);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string LoginAndPasswordMustBeSpecified => nameof(LoginAndPasswordMustBeSpecified);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string NotInitializedParams => nameof(NotInitializedParams);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Received => nameof(Received);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string RemoveDriveQuestion => nameof(RemoveDriveQuestion);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Sent => nameof(Sent);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str1119Params => nameof(Str1119Params);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str1219 => nameof(Str1219);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str1381 => nameof(Str1381);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str152 => nameof(Str152);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str1536 => nameof(Str1536);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str1537 => nameof(Str1537);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str1543 => nameof(Str1543);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str1852Params => nameof(Str1852Params);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str2021Params => nameof(Str2021Params);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str2060 => nameof(Str2060);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str2331 => nameof(Str2331);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str238 => nameof(Str238);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str3252 => nameof(Str3252);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Str3657 => nameof(Str3657);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Time => nameof(Time);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Type => nameof(Type);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string Volume => nameof(Volume);

		/// <summary>
		/// A text of the WPF controls.
		/// </summary>
		public static string XamlStr607 => nameof(XamlStr607);
	}
}

namespace StockSharp.Localization
{
	/// <summary>
	/// The texts and resource keys the Plaza connector uses; each returns its own key name.
	/// </summary>
	public static partial class LocalizedStrings
	{
		/// <summary>
		/// Resource key.
		/// </summary>
		public const string BrokerKey = nameof(BrokerKey);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string CGateIdKey = nameof(CGateIdKey);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string IsControlConnectionLostKey = nameof(IsControlConnectionLostKey);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string LoginKey = nameof(LoginKey);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string PasswordKey = nameof(PasswordKey);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string RussiaKey = nameof(RussiaKey);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string ServerAddressKey = nameof(ServerAddressKey);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str1149Params => nameof(Str1149Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str1208Params => nameof(Str1208Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str1209Params => nameof(Str1209Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str1210Params => nameof(Str1210Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str1291 => nameof(Str1291);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str1544 => nameof(Str1544);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str174Key = nameof(Str174Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str1770Key = nameof(Str1770Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str180Key = nameof(Str180Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str182Key = nameof(Str182Key);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str1866Params => nameof(Str1866Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2252Params => nameof(Str2252Params);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2593Key = nameof(Str2593Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2594Key = nameof(Str2594Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2595Key = nameof(Str2595Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2596Key = nameof(Str2596Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2598Key = nameof(Str2598Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2600Key = nameof(Str2600Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2601Key = nameof(Str2601Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2602Key = nameof(Str2602Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2603Key = nameof(Str2603Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2604Key = nameof(Str2604Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2605Key = nameof(Str2605Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2606Key = nameof(Str2606Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2607Key = nameof(Str2607Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2608Key = nameof(Str2608Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2609Key = nameof(Str2609Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2610Key = nameof(Str2610Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2611Key = nameof(Str2611Key);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2612 => nameof(Str2612);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2613Key = nameof(Str2613Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2614Key = nameof(Str2614Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2615Key = nameof(Str2615Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2616Key = nameof(Str2616Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2617Key = nameof(Str2617Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2618Key = nameof(Str2618Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2619Key = nameof(Str2619Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2620Key = nameof(Str2620Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2621Key = nameof(Str2621Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2622Key = nameof(Str2622Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2623Key = nameof(Str2623Key);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string Str2624Key = nameof(Str2624Key);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2625Params => nameof(Str2625Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2626Params => nameof(Str2626Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2627 => nameof(Str2627);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2628 => nameof(Str2628);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2629Params => nameof(Str2629Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2733 => nameof(Str2733);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2734 => nameof(Str2734);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2735Params => nameof(Str2735Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2737 => nameof(Str2737);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2746 => nameof(Str2746);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2749Params => nameof(Str2749Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2750 => nameof(Str2750);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2751 => nameof(Str2751);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2753 => nameof(Str2753);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2754Params => nameof(Str2754Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2755Params => nameof(Str2755Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2756 => nameof(Str2756);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2757 => nameof(Str2757);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2758Params => nameof(Str2758Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2759 => nameof(Str2759);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2760 => nameof(Str2760);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2761 => nameof(Str2761);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2762Params => nameof(Str2762Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2763Params => nameof(Str2763Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2769 => nameof(Str2769);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2770 => nameof(Str2770);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2771 => nameof(Str2771);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2772 => nameof(Str2772);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2773Params => nameof(Str2773Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2774Params => nameof(Str2774Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2775Params => nameof(Str2775Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2776Params => nameof(Str2776Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2777Params => nameof(Str2777Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2778Params => nameof(Str2778Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2779Params => nameof(Str2779Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2780Params => nameof(Str2780Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2781Params => nameof(Str2781Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2782Params => nameof(Str2782Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2783Params => nameof(Str2783Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2784Params => nameof(Str2784Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2785Params => nameof(Str2785Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2786Params => nameof(Str2786Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2787Params => nameof(Str2787Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2788Params => nameof(Str2788Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2793Params => nameof(Str2793Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2794Params => nameof(Str2794Params);

		/// <summary>
		/// Text (returns its key name).
		/// </summary>
		public static string Str2796 => nameof(Str2796);

		/// <summary>
		/// Resource key.
		/// </summary>
		public const string UseCGateKey = nameof(UseCGateKey);
	}
}

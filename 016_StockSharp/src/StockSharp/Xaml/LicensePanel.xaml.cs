/*
 * Shows the details of a license picked from a combo box. Setting Licenses fills the combo box and
 * selects its first entry. Selection edits reach UpdateLicense through
 * Licenses_OnEditValueChanged, which refreshes the text boxes, the remaining-time display and the
 * feature list.
 */
namespace StockSharp.Xaml;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

using DevExpress.Xpf.Editors;

using Ecng.Collections;
using Ecng.Common;

using StockSharp.Algo.Strategies.Messages;
using StockSharp.Licensing;
using StockSharp.Localization;

partial class LicensePanel
{
	private readonly ObservableCollection<StrategySubscriptionInfoMessage> _subscriptions = new();
	/// <summary>
	/// Holds the remaining-time box's original foreground, captured once, so it can be restored
	/// after being turned red.
	/// </summary>
	private Brush _defFg;

	public LicensePanel()
	{
		this.InitializeComponent();

		LicenseGrid.ItemsSource = _subscriptions;
	}

	public IEnumerable<License> Licenses
	{
		get => (IEnumerable<License>)LicenseComboBox.ItemsSource;
		set
		{
			LicenseComboBox.ItemsSource = value;

			// A null or empty source leaves no selection.
			if (LicenseComboBox.ItemsSource is IEnumerable<License> enumerable && enumerable.Any())
				LicenseComboBox.SelectedIndex = 0;
		}
	}

	private void Licenses_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
	{
		UpdateLicense();
	}

	private void UpdateLicense()
	{
		var license = LicenseComboBox.SelectedItem as License;
		// The latest expiration across every feature entry is treated as the license's expiry.
		var expDate = license?.Features.SelectMany(d => d.Value.Values.Select(e => e.ExpirationDate)).OrderByDescending().FirstOr();

		this.IdTextBox.Text = license?.Id.To<string>();
		this.IssuedDateTextBox.Text = license?.IssuedDate.ToLocalTime().ToString("g") ?? string.Empty;
		this.IssuedToTextBox.Text = license?.IssuedTo;
		this.ExpirationDateTextBox.Text = expDate?.ToLocalTime().ToString("g") ?? string.Empty;
		this.FeaturesTextBox.Text = license?.Features.Select(d => d.Key.ToString()).JoinComma() ?? string.Empty;

		// Cleared before the early return, so a license without an expiry shows no stale features.
		FeatureListBox.Items.Clear();
		_subscriptions.Clear();

		if (expDate is null)
		{
			RemainingTimeTextBox.Text = string.Empty;
			return;
		}

		// For example, an expiry 10.7 days ahead shows 10 followed by Str1537, while an expiry now
		// or already past shows Str1536.
		var span = expDate.Value - DateTime.Now;

		RemainingTimeTextBox.Text = span <= TimeSpan.Zero
			? LocalizedStrings.Str1536
			: (((int)span.TotalDays) + LocalizedStrings.Str1537);

		_defFg ??= RemainingTimeTextBox.Foreground;
		RemainingTimeTextBox.Foreground = span < LicenseHelper.RenewOffset ? Brushes.Red : _defFg;

		// The license is non-null here, because a non-null expDate can only come from a license.
		foreach (var feature in license.Features.SelectMany(d => d.Value.Keys).Distinct())
		{
			FeatureListBox.Items.Add(feature);
		}
	}
}

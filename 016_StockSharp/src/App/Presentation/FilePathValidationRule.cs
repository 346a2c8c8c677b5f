/*
 * Validation rule that rejects a non-empty path naming no existing file, with a localized
 * file-not-found message. An empty path always passes, and setting IsActive to false lets every
 * value pass.
 */
namespace App.Presentation
{
	using System.Globalization;
	using System.IO;
	using System.Windows.Controls;

	using Ecng.Common;
	using Ecng.Localization;

	using StockSharp.Localization;

	sealed class FilePathValidationRule : ValidationRule
	{
		private bool _isActive = true;

		public bool IsActive
		{
			get => _isActive;
			set => _isActive = value;
		}

		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			var path = (string)value;

			if (IsActive)
			{
				if(!path.IsEmpty() && !File.Exists(path))
					return new ValidationResult(false, LocalizedStrings.FileNotFound.Translate());
			}

			return ValidationResult.ValidResult;
		}
	}
}

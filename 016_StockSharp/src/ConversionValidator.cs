/*
 * Hooks into DevExpress editor validation so every incoming editor value is converted by
 * DateTimeConverter.ToDateTime.
 */
using System.Windows.Controls;

using DevExpress.Xpf.Editors.Validation.Native;

sealed class ConversionValidator : StrategyValidatorBase
{
	public ConversionValidator(DevExpress.Xpf.Editors.BaseEdit settings)
		: base(settings)
	{
	}

	public override object ProcessConversion(object value, UpdateEditorSource source)
	{
		return DateTimeConverter.ToDateTime(value);
	}
}

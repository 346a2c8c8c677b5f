/*
 * Exposes a native CP2Record's values by index through IValueLookup, returning each one as a
 * variant object.
 */
using P2ClientGateMTA64;

sealed class RecordValueAccessor : IValueLookup
{
	private readonly CP2Record _record;

	public RecordValueAccessor(CP2Record record)
	{
		_record = record;
	}

	object IValueLookup.GetValue(uint valueIndex)
	{
		return ((IP2Record)_record).GetValAsVariantByIndex(valueIndex);
	}
}

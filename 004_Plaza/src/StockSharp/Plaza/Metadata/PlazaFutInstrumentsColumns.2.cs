/*
 * Declares only ReplId, ReplRev and ReplAct, on table PlazaTable.FutInstruments.
 */
namespace StockSharp.Plaza.Metadata
{
	public class PlazaFutInstrumentsColumns : PlazaColumns
	{
		internal PlazaFutInstrumentsColumns()
			: base(PlazaTable.FutInstruments)
		{
		}
	}
}

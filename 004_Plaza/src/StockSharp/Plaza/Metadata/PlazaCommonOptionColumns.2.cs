namespace StockSharp.Plaza.Metadata
{
    /// <summary>
    /// Информация по деривативу. Общая для фьючей и опционов.
    /// </summary>
    public class PlazaCommonOptionColumns : PlazaCommonDerivativeColumns
    {
        /// <summary>
        /// Adds the isin_id_is_spec flag column to the common derivative set. The table name comes
        /// from the base call below.
        /// </summary>
        public readonly PlazaColumn IsinIsSpec;
        
        internal PlazaCommonOptionColumns()
            : base(PlazaTable.CommonOption)
        {
            IsinIsSpec = new PlazaColumn(this.GetTableName(), "isin_id_is_spec", typeof(bool), false);
        }
    }
}

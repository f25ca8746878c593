/*
 * Maps StockDiff to table INV_STOCK_DIFF with all properties mapped and phantoms enabled.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.INV.Count
{
    internal class StockDiffConfig : EntityConfig<StockDiff>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_STOCK_DIFF").MapAllProperties().EnablePhantoms();
        }
    }
}

/*
 * Maps StockCountRangeDetail to INV_STOCK_COUNT_RANGE_DTL with all properties at their default
 * column settings, and calls EnablePhantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>盘点范围物料明细</summary>
    internal class StockCountRangeDetailConfig : EntityConfig<StockCountRangeDetail>
    {
        /// <summary>元数据配置</summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_STOCK_COUNT_RANGE_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

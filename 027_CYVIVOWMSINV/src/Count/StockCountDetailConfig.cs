/*
 * Maps StockCountDetail to the INV_STOCK_COUNT_DTL table with all properties. It sets the remark,
 * item extension and extension name columns to 4000, 480 and 2000 characters, then calls
 * EnablePhantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>库存盘点详细配置</summary>
    internal class StockCountDetailConfig : EntityConfig<StockCountDetail>
    {
        /// <summary>元数据配置</summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_STOCK_COUNT_DTL").MapAllProperties();
            Meta.Property(StockCountDetail.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(StockCountDetail.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(StockCountDetail.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
    }
}

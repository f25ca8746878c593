/*
 * Maps ItemStockData to table ITEM_STOCK_DATA with all properties, enables phantoms, leaves
 * SerialModelExt unmapped, and makes ItemId unique so an item has at most one row.
 */
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Common
{
    class ItemStockDataConfig : EntityConfig<ItemStockData>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ITEM_STOCK_DATA").MapAllProperties();

            Meta.EnablePhantoms();

            // 不映射串化属性字段
            Meta.Property(ItemStockData.SerialModelExtProperty).DontMapColumn();

            // 一对一
            Meta.Property(ItemStockData.ItemIdProperty).ColumnMeta.HasIndex(IndexTypeMeta.Unique);
        }
    }
}

/*
 * Attaches an ItemStockData to each Item as an extension property, with static get/set helpers. A
 * nested config keeps that property off Item's table, so the stock data is persisted through its
 * own entity.
 */
using CYVIVO.WMS.Common;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 物料相关库存资料扩展属性
    /// </summary>
    [CompiledPropertyDeclarer]
    public class ItemStockDataDetailProperty
    {
        /// <summary>
        /// 库存资料
        /// </summary>
        public static readonly Property<ItemStockData> ItemStockDataProperty = P<Item>.RegisterExtension<ItemStockData>(nameof(ItemStockData), typeof(ItemStockDataDetailProperty));
        /// <summary>
        /// Reads the attached ItemStockData from the Item's property store; callers must handle
        /// null when none has been attached.
        /// </summary>
        public static ItemStockData GetItemStockData(Item me)
        {
            return me.GetProperty(ItemStockDataProperty);
        }

        /// <summary>
        /// Attaches the value to the Item. ItemStockDataSubmitted saves it when the Item is
        /// inserted or updated.
        /// </summary>
        public static void SetItemStockData(Item me, ItemStockData value)
        {
            me.SetProperty(ItemStockDataProperty, value);
        }

        internal class ItemStockDataDetailPropertyConfig : EntityConfig<Item>
        {
            protected override void ConfigMeta()
            {
                // Item has no column for the extension, so it must be saved through
                // ItemStockData's own table.
                Meta.Property(ItemStockDataProperty).DontMapColumn();
            }
        }
    }
}

/*
 * Defines a stored root entity for one item's batch settings, together with its table mapping. It
 * records how the item is replenished and the minimum and maximum batch sizes for production and
 * for purchase. The item is a plain numeric id, not a reference, and nothing here prevents two
 * rows for the same item. ItemBatchSettingController handles that by keeping the row with the
 * highest Id for each item.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.ItemBatchSettings
{
    /// <summary>
    /// 物料批量设置：齐套建议按物料的补充方式和生产/采购批量拆分建议数量
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("物料批量设置")]
    public partial class ItemBatchSetting : DataEntity
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料")]
        public static readonly Property<double> ItemIdProperty = P<ItemBatchSetting>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 补充方式
        /// </summary>
        [Label("补充方式")]
        public static readonly Property<ReplenishType> ReplenishTypeProperty = P<ItemBatchSetting>.Register(e => e.ReplenishType);
        public ReplenishType ReplenishType
        {
            get { return GetProperty(ReplenishTypeProperty); }
            set { SetProperty(ReplenishTypeProperty, value); }
        }

        /// <summary>
        /// 最小生产批量
        /// </summary>
        [Label("最小生产批量")]
        public static readonly Property<decimal> MinProductBatchProperty = P<ItemBatchSetting>.Register(e => e.MinProductBatch);
        /// <summary>
        /// Batch sizes are decimals, so fractional quantities can be stored.
        /// ItemBatchSettingController copies all four limits unchanged into ItemBatchSettingInfo,
        /// and a stored zero stays zero there.
        /// </summary>
        public decimal MinProductBatch
        {
            get { return GetProperty(MinProductBatchProperty); }
            set { SetProperty(MinProductBatchProperty, value); }
        }

        /// <summary>
        /// 最大生产批量
        /// </summary>
        [Label("最大生产批量")]
        public static readonly Property<decimal> MaxProductBatchProperty = P<ItemBatchSetting>.Register(e => e.MaxProductBatch);
        public decimal MaxProductBatch
        {
            get { return GetProperty(MaxProductBatchProperty); }
            set { SetProperty(MaxProductBatchProperty, value); }
        }

        /// <summary>
        /// 最小采购批量
        /// </summary>
        [Label("最小采购批量")]
        public static readonly Property<decimal> MinPurchaseBatchProperty = P<ItemBatchSetting>.Register(e => e.MinPurchaseBatch);
        public decimal MinPurchaseBatch
        {
            get { return GetProperty(MinPurchaseBatchProperty); }
            set { SetProperty(MinPurchaseBatchProperty, value); }
        }

        /// <summary>
        /// 最大采购批量
        /// </summary>
        [Label("最大采购批量")]
        public static readonly Property<decimal> MaxPurchaseBatchProperty = P<ItemBatchSetting>.Register(e => e.MaxPurchaseBatch);
        public decimal MaxPurchaseBatch
        {
            get { return GetProperty(MaxPurchaseBatchProperty); }
            set { SetProperty(MaxPurchaseBatchProperty, value); }
        }
    }

    internal class ItemBatchSettingConfig : EntityConfig<ItemBatchSetting>
    {
        protected override void ConfigMeta()
        {
            // Every property declared here maps to a column of APS_ITEM_BATCH_SETTING. No column
            // length or sync option is changed.
            Meta.MapTable("APS_ITEM_BATCH_SETTING").MapAllProperties();
        }
    }
}

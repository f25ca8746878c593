/*
 * Defines the persisted pull preparation setting and maps it to the PREPARE_ITEM_PULL table, with
 * every registered property mapped. All fields are nullable, so a row can be saved partly filled.
 * PrepareItemController only treats a row as usable for pulling when its item, warehouse and
 * demand type are all set.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.LES.Commons;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.LES.PrepareItems
{
    /// <summary>
    /// 拉式备料配置：物料在仓库的库存（在途备料单+线边库存）低于最低水位时，按需求方式生成拉料备料单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("拉式备料配置")]
    public class PrepareItemPull : DataEntity
    {
        /// <summary>
        /// A row with no item is skipped by GetPullItemPrepareItemPulls, and so is a row with a
        /// missing warehouse or demand type.
        /// </summary>
        [Label("物料")]
        public static readonly Property<double?> ItemIdProperty = P<PrepareItemPull>.Register(e => e.ItemId);
        public double? ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<PrepareItemPull>.Register(e => e.WarehouseId);
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// Nullable decimal. The eligibility query does not check it, so a row can be eligible
        /// while this is unset.
        /// </summary>
        [Label("最低水位")]
        public static readonly Property<decimal?> LowestStageProperty = P<PrepareItemPull>.Register(e => e.LowestStage);
        public decimal? LowestStage
        {
            get { return GetProperty(LowestStageProperty); }
            set { SetProperty(LowestStageProperty, value); }
        }

        /// <summary>
        /// Besides being required for eligibility, this is the only field the controller reads to
        /// choose how the pull demand works.
        /// </summary>
        [Label("需求方式")]
        public static readonly Property<DemandMode?> DemandTypeProperty = P<PrepareItemPull>.Register(e => e.DemandType);
        public DemandMode? DemandType
        {
            get { return GetProperty(DemandTypeProperty); }
            set { SetProperty(DemandTypeProperty, value); }
        }

        /// <summary>
        /// Like the maximum stock below, this quantity is not checked by the eligibility query and
        /// may be null on an eligible row.
        /// </summary>
        [Label("固定数量")]
        public static readonly Property<decimal?> FixedQuantityProperty = P<PrepareItemPull>.Register(e => e.FixedQuantity);
        public decimal? FixedQuantity
        {
            get { return GetProperty(FixedQuantityProperty); }
            set { SetProperty(FixedQuantityProperty, value); }
        }

        [Label("最大库存")]
        public static readonly Property<decimal?> MaxStockProperty = P<PrepareItemPull>.Register(e => e.MaxStock);
        public decimal? MaxStock
        {
            get { return GetProperty(MaxStockProperty); }
            set { SetProperty(MaxStockProperty, value); }
        }
    }

    /// <summary>
    /// Maps the entity to PREPARE_ITEM_PULL with all registered properties and enables phantoms.
    /// </summary>
    internal class PrepareItemPullConfig : EntityConfig<PrepareItemPull>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PREPARE_ITEM_PULL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Defines the persisted push preparation setting, which ties an item or item category to a
 * resource with a demand mode, a preparation time, a quota quantity and a manual-reception flag.
 * It is stored in PREPARE_ITEM_PUSH with every registered property mapped. PrepareItemController
 * reads these rows either all at once or filtered by demand mode and resource.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.LES.Commons;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.LES.PrepareItems
{
    /// <summary>
    /// 推式备料配置：按物料或物料分类配置产线（资源）的推式备料需求方式
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("推式备料配置")]
    public class PrepareItemPush : DataEntity
    {
        /// <summary>
        /// Item and item category are both nullable. Nothing in this entity requires that exactly
        /// one of them is set.
        /// </summary>
        [Label("物料")]
        public static readonly Property<double?> ItemIdProperty = P<PrepareItemPush>.Register(e => e.ItemId);
        public double? ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        [Label("物料分类")]
        public static readonly Property<double?> ItemCategoryIdProperty = P<PrepareItemPush>.Register(e => e.ItemCategoryId);
        public double? ItemCategoryId
        {
            get { return GetProperty(ItemCategoryIdProperty); }
            set { SetProperty(ItemCategoryIdProperty, value); }
        }

        /// <summary>
        /// GetPushItems skips rows whose resource is null, so such rows are never returned for a
        /// resource.
        /// </summary>
        [Label("资源")]
        public static readonly Property<double?> ResourceIdProperty = P<PrepareItemPush>.Register(e => e.ResourceId);
        public double? ResourceId
        {
            get { return GetProperty(ResourceIdProperty); }
            set { SetProperty(ResourceIdProperty, value); }
        }

        /// <summary>
        /// GetPushItems matches on this value, so rows with a null demand mode never match any
        /// demand mode.
        /// </summary>
        [Label("需求方式")]
        public static readonly Property<DemandMode?> DemandTypeProperty = P<PrepareItemPush>.Register(e => e.DemandType);
        public DemandMode? DemandType
        {
            get { return GetProperty(DemandTypeProperty); }
            set { SetProperty(DemandTypeProperty, value); }
        }

        /// <summary>
        /// Nullable decimal. The unit is not set by this entity.
        /// </summary>
        [Label("备料时间")]
        public static readonly Property<decimal?> PreparationTimeProperty = P<PrepareItemPush>.Register(e => e.PreparationTime);
        public decimal? PreparationTime
        {
            get { return GetProperty(PreparationTimeProperty); }
            set { SetProperty(PreparationTimeProperty, value); }
        }

        [Label("定额数量")]
        public static readonly Property<decimal?> FixedQuantityProperty = P<PrepareItemPush>.Register(e => e.FixedQuantity);
        public decimal? FixedQuantity
        {
            get { return GetProperty(FixedQuantityProperty); }
            set { SetProperty(FixedQuantityProperty, value); }
        }

        /// <summary>
        /// A non-nullable bool, so a new row holds false until it is set.
        /// </summary>
        [Label("手动接收")]
        public static readonly Property<bool> IsManualReceptionProperty = P<PrepareItemPush>.Register(e => e.IsManualReception);
        public bool IsManualReception
        {
            get { return GetProperty(IsManualReceptionProperty); }
            set { SetProperty(IsManualReceptionProperty, value); }
        }
    }

    /// <summary>
    /// Maps the entity to PREPARE_ITEM_PUSH with all registered properties and enables phantoms.
    /// </summary>
    internal class PrepareItemPushConfig : EntityConfig<PrepareItemPush>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PREPARE_ITEM_PUSH").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

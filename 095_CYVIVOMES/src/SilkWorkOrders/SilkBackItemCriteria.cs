/*
 * Holds the query criteria for back-material ratio records as managed properties: model, color,
 * back-material type and a reference to the back-material item. When the framework fetches with
 * this criteria, Fetch resolves SilkBackItemController and passes the criteria itself to
 * GetSilkBackItemList, which reads these properties to build its filters and paging.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.MES.ProductionNotes.Enum;
using System;

namespace CYVIVO.MES.SilkWorkOrders
{
    /// <summary>
    /// 回料比例维护查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("草丝回料比例维护查询实体")]
    public class SilkBackItemCriteria : Criteria
    {
        /// <summary>
        /// 草丝型号
        /// </summary>
        [Required]
        [Label("草丝型号")]
        public static readonly Property<string> SilkModelProperty = P<SilkBackItemCriteria>.Register(e => e.SilkModel);

        /// <summary>
        /// 颜色
        /// </summary>
        [Required]
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<SilkBackItemCriteria>.Register(e => e.Color);

        /// <summary>
        /// 回料类型
        /// </summary>
        [Label("回料类型")]
        public static readonly Property<BackItemType?> BackItemTypeProperty = P<SilkBackItemCriteria>.Register(e => e.BackItemType);
        /// <summary>
        /// 回料料号
        /// </summary>
        [Label("回料料号")]
        public static readonly IRefIdProperty ItemIdProperty = P<SilkBackItemCriteria>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 草丝型号
        /// </summary>
        public string SilkModel
        {
            // The value lives in SilkModelProperty, and the list query skips the model filter only
            // when it is an empty string.
            get { return GetProperty(SilkModelProperty); }
            set { SetProperty(SilkModelProperty, value); }
        }
        /// <summary>
        /// 颜色
        /// </summary>
        public string Color
        {
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }
        /// <summary>
        /// 回料类型
        /// </summary>
        public BackItemType? BackItemType
        {
            // A null type leaves the list unfiltered by back-material type.
            get { return GetProperty(BackItemTypeProperty); }
            set { SetProperty(BackItemTypeProperty, value); }
        }
        /// <summary>
        /// 回料料号
        /// </summary>
        public double? ItemId
        {
            // The reference id is returned as double?, and a null or 0 here means
            // GetSilkBackItemList does not filter by item.
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Item is registered against ItemIdProperty, so it is the entity side of the same
        /// reference whose id ItemId holds.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<SilkBackItemCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }

        protected override EntityList Fetch()
        {
            // The controller is resolved from the service container on every fetch, not held by
            // the criteria.
            return AppRuntime.Service.Resolve<SilkBackItemController>().GetSilkBackItemList(this);
        }
    }
}

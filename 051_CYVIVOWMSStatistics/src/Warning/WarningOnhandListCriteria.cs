/*
 * Holds the filter conditions for the warning stock report: warehouse, item, item type and a
 * below-safety-stock flag. The id and item type properties are nullable, so an unset condition can
 * be told apart from a chosen value. Fetch hands the whole object to StatisticsController, which
 * produces the list.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.WMS.Statistics.Warning
{
    /// <summary>
    /// 预警库存查询实体
    /// </summary>
    [Label("预警库存汇总清单查询实体")]
    [QueryEntity]
    [Serializable]
    public class WarningOnhandListCriteria : Criteria
    {
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<WarningOnhandListCriteria>.RegisterRefId<Double>(e => e.WarehouseId);
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<WarningOnhandListCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库ID
        /// </summary>
        public Double? WarehouseId
        {
            // Unlike the report entity, the id here is nullable, so a criteria object with no
            // warehouse chosen returns null instead of failing the unboxing cast.
            get { return (Double?)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }


        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<WarningOnhandListCriteria>.RegisterRefId<Double>(e => e.ItemId);
        public static readonly RefEntityProperty<Item> ItemProperty = P<WarningOnhandListCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Nullable, so "no type chosen" stays distinct from every ItemType value.
        /// </summary>
        [Label("基本分类")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<WarningOnhandListCriteria>.Register(e => e.ItemType);
        /// <summary>
        /// 物料ID
        /// </summary>
        public Double? ItemId
        {
            get { return (Double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 基本分类
        /// </summary>
        public ItemType? ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { this.SetProperty(ItemTypeProperty, value); }
        }
        /// <summary>
        /// A plain Boolean, so it starts as false; how it narrows the result is decided by
        /// GetWarningOnhandList.
        /// </summary>
        [Label("低于安全库存数")]
        public static readonly Property<Boolean> IsLowSafetyQtyProperty = P<WarningOnhandListCriteria>.Register(e => e.IsLowSafetyQty);
        /// <summary>
        /// 是否低于安全库存数
        /// </summary>
        public Boolean IsLowSafetyQty
        {
            get { return GetProperty(IsLowSafetyQtyProperty); }
            set { this.SetProperty(IsLowSafetyQtyProperty, value); }
        }

        /// <summary>
        /// Resolves StatisticsController from the service container on each fetch and passes this
        /// object, so all four conditions reach the controller together; its EntityList is returned
        /// as is.
        /// </summary>
        protected override EntityList Fetch() => AppRuntime.Service.Resolve<StatisticsController>().GetWarningOnhandList(this);
    }
}

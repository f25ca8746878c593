/*
 * Query object for the risk on-hand summary: it carries optional warehouse, item, item type and
 * risk level filters and hands itself to StatisticsController to produce the result list.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Statistics;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Services;

namespace CYVIVO.WMS.Statistics.Risk
{
    /// <summary>
    /// 风险库存汇总清单查询实体
    /// </summary>
    [QueryEntity]
    [Label("风险库存汇总清单查询实体")]
    [Serializable]
    public class RiskOnhandListCriteria : Criteria
    {
        /// <summary>
        /// 仓库编嶝
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<RiskOnhandListCriteria>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// 仓库编嶝
        /// </summary>
        public double? WarehouseId
        {
            // Uses GetRefId, unlike the entity's GetRefNullableId, and casts the result to
            // double?.
            get => (double?)GetRefId(WarehouseIdProperty);
            set => SetRefId(WarehouseIdProperty, value);
        }
        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<RiskOnhandListCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            // Registered against WarehouseIdProperty, so this reference and WarehouseId describe
            // the same selected warehouse.
            get => GetRefEntity(WarehouseProperty);
            set => SetRefEntity(WarehouseProperty, value);
        }

        /// <summary>
        /// 物料编嶝
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<RiskOnhandListCriteria>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料编嶝
        /// </summary>
        public double? ItemId
        {
            get => (double?)GetRefId(ItemIdProperty);
            set => SetRefId(ItemIdProperty, value);
        }
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<RiskOnhandListCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get => GetRefEntity(ItemProperty);
            set => SetRefEntity(ItemProperty, value);
        }

        /// <summary>
        /// 物料类型
        /// </summary>
        [Label("基本分类")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<RiskOnhandListCriteria>.Register(e => e.ItemType);
        /// <summary>
        /// Nullable, unlike the entity's ItemType, so this filter can be left without a value.
        /// </summary>
        public ItemType? ItemType
        {
            get => GetProperty(ItemTypeProperty);
            set => SetProperty(ItemTypeProperty, value);
        }

        /// <summary>
        /// 风险等级
        /// </summary>
        [Label("风险等级")]
        public static readonly Property<RiskLevel?> RiskLevelProperty = P<RiskOnhandListCriteria>.Register(e => e.RiskLevel);
        /// <summary>
        /// RiskLevel has no matching property on RiskOnhandList; it reaches GetRiskOnhandList only
        /// as part of this object.
        /// </summary>
        public RiskLevel? RiskLevel
        {
            get => GetProperty(RiskLevelProperty);
            set => SetProperty(RiskLevelProperty, value);
        }

        /// <summary>
        /// Runs when the query executes. It resolves StatisticsController from AppRuntime.Service
        /// on each call and passes this object, so every filter set here reaches GetRiskOnhandList,
        /// which returns the EntityList.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<StatisticsController>().GetRiskOnhandList(this);
        }
    }
}

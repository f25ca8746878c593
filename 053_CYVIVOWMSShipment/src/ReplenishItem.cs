/*
 * Defines a replenishment child entity that ties an item, an optional in/out limit and a
 * replenishment rule together, stores a run flag and extension-property text of its own, and
 * exposes read-only values pulled through the item and limit references. Each reference is a pair:
 * an id property holding the key, and a navigation property registered against that id property.
 * View properties are registered with a path lambda and have getters only, so their values follow
 * whatever Item or ItemIOLimit currently refer to. ReplenishItemConfig maps the entity to table
 * REPLENISH_ITEM, sets lengths on the two extension-property columns and enables phantoms.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using System;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 适用物料
    /// </summary>
    [Serializable]
    [Label("适用物料")]
    [ChildEntity]
    public class ReplenishItem : DataEntity
    {
        /// <summary>
        /// 进出仓限制ID
        /// </summary>
        public static readonly IRefIdProperty ItemIOLimitIdProperty = P<ReplenishItem>.RegisterRefId<double>(e => e.ItemIOLimitId);
        /// <summary>
        /// Nullable key, read with GetRefNullableId, so a row may carry no in/out limit; it is the
        /// only one of the three references typed as double?.
        /// </summary>
        public double? ItemIOLimitId
        {
            // GetRefNullableId returns an object, which is unboxed to double?; a null key stays
            // null instead of becoming 0.
            get { return (double?)GetRefNullableId(ItemIOLimitIdProperty); }
            set { SetRefNullableId(ItemIOLimitIdProperty, value); }
        }
        /// <summary>
        /// 进出仓限制
        /// </summary>
        public static readonly RefEntityProperty<ItemIOLimit> ItemIOLimitProperty = P<ReplenishItem>.RegisterRef<ItemIOLimit>(e => e.ItemIOLimit, ItemIOLimitIdProperty);
        /// <summary>
        /// Navigation bound to ItemIOLimitIdProperty, so it and ItemIOLimitId describe the same
        /// link. Every view property in the region below reads through this reference except
        /// IsEnableExtProp, which reads through Item instead.
        /// </summary>
        public ItemIOLimit ItemIOLimit
        {
            get { return GetRefEntity<ItemIOLimit>(ItemIOLimitProperty); }
            set { SetRefEntity(ItemIOLimitProperty, value); }
        }

        /// <summary>
        /// 物料表 ID
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<ReplenishItem>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// Non-nullable key read with GetRefId and cast straight to double, so the item link is
        /// treated as always present, unlike ItemIOLimitId.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料表
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ReplenishItem>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

        /// <summary>
        /// Source for the five item views: ItemCode, ItemName, ItemSpecificationModel, ItemUnitName
        /// and IsEnableExtProp. Pointing Item at another item makes, for example, ItemCode return
        /// that item's Code.
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 补货规则ID
        /// </summary>
        public static readonly IRefIdProperty ReplenishRuleIdProperty = P<ReplenishItem>.RegisterRefId<double>(e => e.ReplenishRuleId, ReferenceType.Weak);
        /// <summary>
        /// Registered with ReferenceType.Weak, while the item and limit keys use the default
        /// registration; the getter still casts to a non-nullable double.
        /// </summary>
        public double ReplenishRuleId
        {
            get { return (double)GetRefId(ReplenishRuleIdProperty); }
            set { SetRefId(ReplenishRuleIdProperty, value); }
        }

        /// <summary>
        /// 补货规则
        /// </summary>
        public static readonly RefEntityProperty<ReplenishRule> ReplenishRuleProperty = P<ReplenishItem>.RegisterRef<ReplenishRule>(e => e.ReplenishRule, ReplenishRuleIdProperty);

        /// <summary>
        /// Navigation paired with ReplenishRuleIdProperty, so it reads and writes the same key as
        /// ReplenishRuleId.
        /// </summary>
        public ReplenishRule ReplenishRule
        {
            get { return GetRefEntity<ReplenishRule>(ReplenishRuleProperty); }
            set { SetRefEntity(ReplenishRuleProperty, value); }
        }

        /// <summary>
        /// 是否执行
        /// </summary>
        [Label("是否执行")]
        public static readonly Property<bool> IsRunProperty = P<ReplenishItem>.Register(e => e.IsRun);
        /// <summary>
        /// Stored on this row through GetProperty and SetProperty, not derived from the rule or the
        /// limit.
        /// </summary>
        public bool IsRun
        {
            get { return GetProperty<bool>(IsRunProperty); }
            set { SetProperty(IsRunProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<ReplenishItem>.Register(e => e.ItemExtProp);
        /// <summary>
        /// Stored on this row and distinct from ItemIOLimitItemExtProp, which is read from the
        /// limit; ReplenishItemConfig sets this column's length to 480.
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty<string>(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<ReplenishItem>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// Stored alongside ItemExtProp; its column length is set to 2000 in ReplenishItemConfig,
        /// which is wider than the 500 given here.
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty<string>(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ReplenishItem>.RegisterView(e => e.ItemCode,
            p => p.Item.Code);
        /// <summary>
        /// Getter only: the value comes from the view path Item.Code, so it changes only when Item
        /// changes.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty<string>(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ReplenishItem>.RegisterView(e => e.ItemName,
             p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty<string>(ItemNameProperty); }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<ReplenishItem>.RegisterView(e => e.ItemSpecificationModel,
            p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty<string>(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// 单位名称
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<ReplenishItem>.RegisterView(e => e.ItemUnitName,
              p => p.Item.Unit.Name);
        /// <summary>
        /// Walks two references, Item and then its Unit, to reach the unit's Name.
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty<string>(ItemUnitNameProperty); }
        }
        #region 物料进出仓限制设置属性
        /// <summary>
        /// 周转规则名称
        /// </summary>
        [Label("周转规则名称")]
        public static readonly Property<string> TurnOverRuleNameProperty = P<ReplenishItem>.RegisterView(e => e.TurnOverRuleName,
               p => p.ItemIOLimit.TurnOverRule.Name);
        /// <summary>
        /// From here on, views read through ItemIOLimit (IsEnableExtProp excepted), so they reflect
        /// the limit's settings rather than values held on this row.
        /// </summary>
        public string TurnOverRuleName
        {
            get { return GetProperty<string>(TurnOverRuleNameProperty); }
        }
        /// <summary>
        /// 分配规则名称
        /// </summary>
        [Label("分配规则名称")]
        public static readonly Property<string> AssignRuleNameProperty = P<ReplenishItem>.RegisterView(e => e.AssignRuleName,
               p => p.ItemIOLimit.AssignRule.Name);
        public string AssignRuleName
        {
            get { return GetProperty<string>(AssignRuleNameProperty); }
        }

        /// <summary>
        /// 是否补货
        /// </summary>
        [Label("是否补货")]
        public static readonly Property<bool> IsReplenishProperty = P<ReplenishItem>.RegisterView(e => e.IsReplenish,
                p => p.ItemIOLimit.IsReplenish);
        /// <summary>
        /// Reads ItemIOLimit.IsReplenish, separate from the locally stored IsRun flag.
        /// </summary>
        public bool IsReplenish
        {
            get { return GetProperty<bool>(IsReplenishProperty); }
        }

        /// <summary>
        /// 补货库位选择
        /// </summary>
        [Label("补货库位选择")]
        public static readonly Property<PickLocType?> PickLocTypeProperty = P<ReplenishItem>.RegisterView(e => e.PickLocType,
                p => p.ItemIOLimit.PickLocType);
        /// <summary>
        /// Nullable enum view of ItemIOLimit.PickLocType; the nullable type matches the optional
        /// limit.
        /// </summary>
        public PickLocType? PickLocType
        {
            get { return GetProperty<PickLocType?>(PickLocTypeProperty); }
        }

        /// <summary>
        /// 补货库位 固定补货库位
        /// </summary>
        [Label("固定补货库位")]
        public static readonly Property<string> FiexdPickingLocationProperty = P<ReplenishItem>.RegisterView(e => e.FiexdPickingLocation,
                   p => p.ItemIOLimit.FiexdPickingLocation.Name);
        /// <summary>
        /// Returns the fixed picking location's Name; FiexdPickingLocationId below gives that
        /// location's key from the same limit.
        /// </summary>
        public string FiexdPickingLocation
        {
            get { return GetProperty<string>(FiexdPickingLocationProperty); }
        }

        /// <summary>
        /// 动态补货库位类型
        /// </summary>
        [Label("动态补货库位类型")]
        public static readonly Property<PickProcessType?> PickProcessTypeProperty = P<ReplenishItem>.RegisterView(e => e.PickProcessType,
                   p => p.ItemIOLimit.PickProcessType);
        public PickProcessType? PickProcessType
        {
            get { return GetProperty<PickProcessType?>(PickProcessTypeProperty); }
        }

        /// <summary>
        /// 补货数量依据
        /// </summary>
        [Label("补货数量依据")]
        public static readonly Property<ReplenishBasis?> ReplenishBasisProperty = P<ReplenishItem>.RegisterView(e => e.ReplenishBasis,
                    p => p.ItemIOLimit.ReplenishBasis);
        /// <summary>
        /// Nullable enum read from ItemIOLimit.ReplenishBasis and exposed unchanged.
        /// </summary>
        public ReplenishBasis? ReplenishBasis
        {
            get { return GetProperty<ReplenishBasis?>(ReplenishBasisProperty); }
        }

        /// <summary>
        /// 分配库存参与运算
        /// </summary>
        [Label("分配库存参与运算")]
        public static readonly Property<bool> IsAlotInvInOperationProperty = P<ReplenishItem>.RegisterView(e => e.IsAlotInvInOperation,
                    p => p.ItemIOLimit.IsAlotInvInOperation);
        public bool IsAlotInvInOperation
        {
            get { return GetProperty<bool>(IsAlotInvInOperationProperty); }
        }

        /// <summary>
        /// 最小补货包装数
        /// </summary>
        [Label("最小补货包装数")]
        public static readonly Property<decimal?> MinReplenishQtyProperty = P<ReplenishItem>.RegisterView(e => e.MinReplenishQty,
                   p => p.ItemIOLimit.MinReplenishQty);
        /// <summary>
        /// Nullable decimal taken directly from the limit; no defaulting or rounding happens here.
        /// </summary>
        public decimal? MinReplenishQty
        {
            get { return GetProperty<decimal?>(MinReplenishQtyProperty); }
        }


        /// <summary>
        /// 补货库位包装数下限
        /// </summary>
        [Label("补货库位包装数下限")]
        public static readonly Property<decimal?> PickLocPkgQtyLowLimitProperty = P<ReplenishItem>.RegisterView(e => e.PickLocPkgQtyLowLimit,
                  p => p.ItemIOLimit.PickLocPkgQtyLowLimit);
        /// <summary>
        /// Lower bound read from the limit; PickLocPkgQtyUpLimit reads the matching upper bound.
        /// Neither value is checked against the other in this class.
        /// </summary>
        public decimal? PickLocPkgQtyLowLimit
        {
            get { return GetProperty<decimal?>(PickLocPkgQtyLowLimitProperty); }
        }

        /// <summary>
        /// 补货库位包装数上限
        /// </summary>
        [Label("补货库位包装数上限")]
        public static readonly Property<decimal?> PickLocPkgQtyUpLimitProperty = P<ReplenishItem>.RegisterView(e => e.PickLocPkgQtyUpLimit,
                 p => p.ItemIOLimit.PickLocPkgQtyUpLimit);
        public decimal? PickLocPkgQtyUpLimit
        {
            get { return GetProperty<decimal?>(PickLocPkgQtyUpLimitProperty); }
        }

        /// <summary>
        /// 补货包装单位
        /// </summary>
        [Label("补货包装单位")]
        public static readonly Property<string> ItemPackageRuleDetailUnitNameProperty = P<ReplenishItem>.RegisterView(e => e.ItemPackageRuleDetailUnitName,
                 p => p.ItemIOLimit.ItemPackageRuleDetail.PackageUnit.Name);
        /// <summary>
        /// Three-step path: ItemIOLimit, then its ItemPackageRuleDetail, then that detail's
        /// PackageUnit, ending at the Name. PackDetailQty reads Qty from the same detail.
        /// </summary>
        public string ItemPackageRuleDetailUnitName
        {
            get { return GetProperty<string>(ItemPackageRuleDetailUnitNameProperty); }
        }

        /// <summary>
        /// 启用仓库间补货
        /// </summary>
        [Label("启用仓库间补货")]
        public static readonly Property<bool> IsEnableReplenByWarehouseProperty = P<ReplenishItem>.RegisterView(e => e.IsEnableReplenByWarehouse,
                 p => p.ItemIOLimit.IsEnableReplenByWarehouse);
        /// <summary>
        /// Boolean from the limit; the warehouse-transfer views ReplenishWarehouseName,
        /// ReplenishWarehouseType and ReplenishWarehouseId read the same ItemIOLimit.
        /// </summary>
        public bool IsEnableReplenByWarehouse
        {
            get { return GetProperty<bool>(IsEnableReplenByWarehouseProperty); }
        }
        /// <summary>
        /// 调拨补货仓库
        /// </summary>
        [Label("调拨补货仓库")]
        public static readonly Property<string> ReplenishWarehouseNameProperty = P<ReplenishItem>.RegisterView(e => e.ReplenishWarehouseName,
              p => p.ItemIOLimit.ReplenishWarehouse.Name);
        public string ReplenishWarehouseName
        {
            get { return GetProperty<string>(ReplenishWarehouseNameProperty); }
        }

        /// <summary>
        /// 调拨补货方式
        /// </summary>
        [Label("调拨补货方式")]
        public static readonly Property<OrderType?> ReplenishWarehouseTypeProperty = P<ReplenishItem>.RegisterView(e => e.ReplenishWarehouseType,
              p => p.ItemIOLimit.OrderType);
        /// <summary>
        /// Reads ItemIOLimit.OrderType as nullable; OrderType further down reads the same source as
        /// a non-nullable enum.
        /// </summary>
        public OrderType? ReplenishWarehouseType
        {
            get { return GetProperty<OrderType?>(ReplenishWarehouseTypeProperty); }
        }

        /// <summary>
        /// 启用扩展属性
        /// </summary>
        [Label("启用扩展属性")]
        public static readonly Property<bool> IsEnableExtPropProperty = P<ReplenishItem>.RegisterView(e => e.IsEnableExtProp,
                  p => p.Item.EnableExtendProperty);
        public bool IsEnableExtProp
        {
            get { return GetProperty<bool>(IsEnableExtPropProperty); }
        }

        /// <summary>
        /// 调拨补货仓库ID
        /// </summary>
        public static readonly Property<double> ReplenishWarehouseIdProperty = P<ReplenishItem>.RegisterView(e => e.ReplenishWarehouseId,
                  p => p.ItemIOLimit.ReplenishWarehouseId);
        /// <summary>
        /// Typed as non-nullable double, while FiexdPickingLocationId below is double?; both read a
        /// key straight off the limit.
        /// </summary>
        public double ReplenishWarehouseId
        {
            get { return GetProperty<double>(ReplenishWarehouseIdProperty); }
        }

        /// <summary>
        /// 固定补货库位ID
        /// </summary>
        public static readonly Property<double?> FiexdPickingLocationIdProperty = P<ReplenishItem>.RegisterView(e => e.FiexdPickingLocationId,
                 p => p.ItemIOLimit.FiexdPickingLocationId);
        /// <summary>
        /// Nullable key of the fixed picking location, pairing with the name exposed by
        /// FiexdPickingLocation.
        /// </summary>
        public double? FiexdPickingLocationId
        {
            get { return GetProperty<double?>(FiexdPickingLocationIdProperty); }
        }

        /// <summary>
        /// 物料进出仓限制扩展属性
        /// </summary>
        public static readonly Property<string> ItemIOLimitItemExtPropProperty = P<ReplenishItem>.RegisterView(e => e.ItemIOLimitItemExtProp,
                 p => p.ItemIOLimit.ItemExtProp);
        public string ItemIOLimitItemExtProp
        {
            get { return GetProperty<string>(ItemIOLimitItemExtPropProperty); }
        }

        /// <summary>
        /// 补货包装单位数量
        /// </summary>
        public static readonly Property<decimal> PackDetailQtyProperty = P<ReplenishItem>.RegisterView(e => e.PackDetailQty,
                p => p.ItemIOLimit.ItemPackageRuleDetail.Qty);
        /// <summary>
        /// Non-nullable decimal from ItemIOLimit.ItemPackageRuleDetail.Qty, the same detail whose
        /// unit name ItemPackageRuleDetailUnitName shows.
        /// </summary>
        public decimal PackDetailQty
        {
            get { return GetProperty<decimal>(PackDetailQtyProperty); }
        }

        /// <summary>
        /// 补货方式
        /// </summary>
        public static readonly Property<OrderType> OrderTypeProperty = P<ReplenishItem>.RegisterView(e => e.OrderType,
                p => p.ItemIOLimit.OrderType);
        /// <summary>
        /// Same source path as ReplenishWarehouseType, ItemIOLimit.OrderType, exposed as a
        /// non-nullable OrderType.
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty<OrderType>(OrderTypeProperty); }
        }
        #endregion
    }

    /// <summary>
    /// Entity configuration bound to ReplenishItem through the EntityConfig generic argument; its
    /// mapping runs in ConfigMeta.
    /// </summary>
    class ReplenishItemConfig : EntityConfig<ReplenishItem>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the properties to table REPLENISH_ITEM first; the next two
            // lines then change the lengths of two of those mapped columns.
            base.Meta.MapTable("REPLENISH_ITEM").MapAllProperties();
            Meta.Property(ReplenishItem.ItemExtPropProperty).ColumnMeta.HasLength(480); //物料扩展属性  4个数据相加长度
            // Sets the ItemExtPropName column to 2000, independent of the length given to
            // ItemExtProp on the line above.
            Meta.Property(ReplenishItem.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);//物料扩展属性
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Defines the replenishment settings entity and maps it to the REPLENISH_SETTING table. A setting
 * carries quantity thresholds for pick locations, two flags and several enum choices. It also
 * references a warehouse, a fixed storage location, an assignment rule, a turnover rule and a
 * replenishment rule. ReplenishSettingRule checks the numeric thresholds, and ReplenishSettingExt
 * lets a ReplenishRule hold a ReplenishSetting in memory. Five properties carry Required, while
 * the warehouse and storage location ids are nullable, so a setting may name neither.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Strategy;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Rbac;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>补货设置</summary>
    [Serializable]
    [RootEntity]
    [Label("补货设置")]
    public class ReplenishSetting : DataEntity
    {
        /// <summary>补货库位数量下限</summary>
        [Label("补货库位数量下限")]
        public static readonly Property<decimal?> PickLocQtyLowLimitProperty = P<ReplenishSetting>.Register(e => e.PickLocQtyLowLimit);
        /// <summary>
        /// Lower bound for the pick-location quantity. Null means no bound. ReplenishSettingRule
        /// requires any set value to be above zero and not above PickLocQtyUpLimit: a lower bound
        /// of 10 with an upper bound of 50 passes, while 60 with 50 fails.
        /// </summary>
        public decimal? PickLocQtyLowLimit
        {
            get { return this.GetProperty(PickLocQtyLowLimitProperty); }
            set { this.SetProperty(PickLocQtyLowLimitProperty, value);  }
        }

        /// <summary>补货库位数量上限</summary>
        [Label("补货库位数量上限")]
        public static readonly Property<decimal?> PickLocQtyUpLimitProperty = P<ReplenishSetting>.Register(e => e.PickLocQtyUpLimit);
        /// <summary>
        /// Upper bound; like the lower bound, it is checked only when not null.
        /// </summary>
        public decimal? PickLocQtyUpLimit
        {
            get { return this.GetProperty(PickLocQtyUpLimitProperty); }
            set { this.SetProperty(PickLocQtyUpLimitProperty, value);  }
        }

        /// <summary>最小补货数量</summary>
        [Label("最小补货数量")]
        public static readonly Property<decimal?> MinReplenishQtyProperty = P<ReplenishSetting>.Register(e => e.MinReplenishQty);
        /// <summary>
        /// Null skips the check; any set value must exceed zero, so 0.5 passes and 0 fails.
        /// </summary>
        public decimal? MinReplenishQty
        {
            get { return this.GetProperty(MinReplenishQtyProperty); }
            set { this.SetProperty(MinReplenishQtyProperty, value); }
        }

        /// <summary>是否分配库存参与运算</summary>
        [Label("分配库存参与运算")]
        public static readonly Property<bool> IsAlotInvInOperationProperty = P<ReplenishSetting>.Register(e => e.IsAlotInvInOperation);
        /// <summary>
        /// A non-nullable bool, so unlike the decimal thresholds it always holds a value.
        /// </summary>
        public bool IsAlotInvInOperation
        {
            get { return this.GetProperty(IsAlotInvInOperationProperty); }
            set { SetProperty(IsAlotInvInOperationProperty, value);  }
        }


        [Label("启用仓库间补货")]
        ///<summary>启用仓库级补货</summary>
        public static readonly Property<bool> IsEnableReplenByWarehouseProperty = P<ReplenishSetting>.Register(e => e.IsEnableReplenByWarehouse);
        /// <summary>
        /// Non-nullable flag like IsAlotInvInOperation; its label describes replenishment between
        /// warehouses.
        /// </summary>
        public bool IsEnableReplenByWarehouse
        {
            get { return this.GetProperty(IsEnableReplenByWarehouseProperty); }
            set { SetProperty(IsEnableReplenByWarehouseProperty, value); }
        }
        /// <summary>动态拣货类型</summary>
        [Label("动态补货库位类型")]
        public static readonly Property<PickProcessType?> PickProcessTypeProperty = P<ReplenishSetting>.Register(e => e.PickProcessType);
        /// <summary>
        /// Nullable enum, so unlike the Required enums below it may be left empty.
        /// </summary>
        public PickProcessType? PickProcessType
        {
            get { return this.GetProperty(PickProcessTypeProperty); }
            set { this.SetProperty(PickProcessTypeProperty, value);}
        }

        /// <summary>
        /// Required: validation rejects a setting that has no replenishment basis.
        /// </summary>
        [Required]
        [Label("补货数量依据")]
        ///<summary>补货数量依据</summary>
        public static readonly Property<ReplenishBasis> ReplenishBasisProperty = P<ReplenishSetting>.Register(e => e.ReplenishBasis);
        public ReplenishBasis ReplenishBasis
        {
            get { return this.GetProperty(ReplenishBasisProperty); }
            set { this.SetProperty(ReplenishBasisProperty, value); }
        }

        /// <summary>对应仓库id</summary>
        public static readonly IRefIdProperty WarehouseIdProperty = P<ReplenishSetting>.RegisterRefId<double>(e => e.WarehouseId);
        /// <summary>
        /// Registered with a double id but exposed as double? through GetRefNullableId, so a
        /// setting may exist without a warehouse.
        /// </summary>
        public double? WarehouseId
        {
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }

        /// <summary>对应仓库</summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<ReplenishSetting>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// Entity view of WarehouseId, sharing its registration.
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Required choice of how the replenishment location is picked; StorageLocationId below
        /// holds the optional fixed location.
        /// </summary>
        [Required]
        [Label("补货库位选择")]
        ///<summary>补货库位选择</summary>
        public static readonly Property<PickLocType> PickLocTypeProperty = P<ReplenishSetting>.Register(e => e.PickLocType);
        public PickLocType PickLocType
        {
            get { return this.GetProperty(PickLocTypeProperty); }
            set { this.SetProperty(PickLocTypeProperty, value); }
        }

        /// <summary>指定固定库位id</summary>
        public static readonly IRefIdProperty StorageLocationIdProperty = P<ReplenishSetting>.RegisterRefId<double>(e => e.StorageLocationId);
        /// <summary>
        /// Nullable like WarehouseId, so a setting can exist with no fixed location.
        /// </summary>
        public double? StorageLocationId
        {
            get { return GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }

        /// <summary>指定固定库位</summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<ReplenishSetting>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// Required; its label presents this enum as the transfer replenishment mode.
        /// </summary>
        [Required]
        [Label("调拨补货方式")]
        /// <summary>订单类型</summary>
        public static readonly Property<OrderType> OrderTypeProperty = P<ReplenishSetting>.Register(e => e.OrderType);
        public OrderType OrderType
        {
            get { return this.GetProperty(OrderTypeProperty); }
            set { this.SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// Required and exposed as a non-nullable double through GetRefId, so a setting must point
        /// at an assignment rule.
        /// </summary>
        [Required]
        [Label("分配规则")]
        ///<summary>分配规则</summary>
        public static readonly IRefIdProperty AssignRuleIdProperty = P<ReplenishSetting>.RegisterRefId<double>(e => e.AssignRuleId);
        public double AssignRuleId
        {
            get { return GetRefId(AssignRuleIdProperty); }
            set { SetRefId(AssignRuleIdProperty, value); }
        }

        ///<summary>分配规则</summary>
        public static readonly RefEntityProperty<AssignRule> AssignRuleProperty = P<ReplenishSetting>.RegisterRef(e => e.AssignRule, AssignRuleIdProperty);
        public AssignRule AssignRule
        {
            get { return GetRefEntity(AssignRuleProperty); }
            set { SetRefEntity(AssignRuleProperty, value); }
        }

        /// <summary>
        /// Required in the same way as AssignRuleId, pointing at a turnover rule.
        /// </summary>
        [Required]
        [Label("周转规则")]
        ///<summary>周转规则</summary>
        public static readonly IRefIdProperty TurnOverRuleIdProperty = P<ReplenishSetting>.RegisterRefId<double>(e => e.TurnOverRuleId);
        public double TurnOverRuleId
        {
            get { return GetRefId(TurnOverRuleIdProperty); }
            set { SetRefId(TurnOverRuleIdProperty, value); }
        }

        ///<summary>周转规则</summary>
        public static readonly RefEntityProperty<TurnOverRule> TurnOverRuleProperty = P<ReplenishSetting>.RegisterRef(e => e.TurnOverRule, TurnOverRuleIdProperty);
        public TurnOverRule TurnOverRule
        {
            get { return GetRefEntity(TurnOverRuleProperty); }
            set { SetRefEntity(TurnOverRuleProperty, value); }
        }

        /// <summary>对应补货规则</summary>
        public static readonly IRefIdProperty ReplenishRuleIdProperty = P<ReplenishSetting>.RegisterRefId<double>(e => e.ReplenishRuleId);
        /// <summary>
        /// Non-nullable id like AssignRuleId, but it has no Required attribute, so required-field
        /// validation does not cover it.
        /// </summary>
        public double ReplenishRuleId
        {
            get { return GetRefId(ReplenishRuleIdProperty); }
            set { SetRefId(ReplenishRuleIdProperty, value); }
        }

        /// <summary>
        /// ReplenishSettingExt adds the opposite link, letting a ReplenishRule carry a
        /// ReplenishSetting.
        /// </summary>
        public static readonly RefEntityProperty<ReplenishRule> ReplenishRuleProperty = P<ReplenishSetting>.RegisterRef(e => e.ReplenishRule, ReplenishRuleIdProperty);
        public ReplenishRule ReplenishRule
        {
            get { return GetRefEntity(ReplenishRuleProperty); }
            set { SetRefEntity(ReplenishRuleProperty, value); }
        }
    }

    /// <summary>
    /// Maps every registered property to a column of REPLENISH_SETTING with no column overrides,
    /// unlike AllocateSOConfig.
    /// </summary>
    internal class ReplenishSettingConfig : EntityConfig<ReplenishSetting>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("REPLENISH_SETTING").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

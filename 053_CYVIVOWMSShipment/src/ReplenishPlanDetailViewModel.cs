/*
 * Holds one replenishment plan line as a serializable root view model: target location, item,
 * quantities, pick-location settings and transfer options. Every value lives in the base
 * ViewModel's property store. Plain values go through GetProperty and SetProperty. Each reference
 * is split into an Id property and an entity property registered against that Id, so both
 * accessors work on the same stored key. Several display values are registered as views over those
 * references, while item code, name, spec and unit stay plain strings. Nothing here computes a
 * quantity or checks one against another; every number is whatever the caller assigns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Packages;
using CYVIVO.LES;
using CYVIVO.MES;
using CYVIVO.PO;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Core.Enums;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory;
using CYVIVO.CSM;
using CYVIVO.Core;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 补货行 虚拟视图模型
    /// </summary>
    [RootEntity]
    [Serializable]
    [ConditionQueryType(typeof(PlanDetailSelectItemCriteria))]
    public class ReplenishPlanDetailViewModel:ViewModel
    {

        /// <summary>
        /// Takes no arguments and sets nothing, so every value comes from later assignments or from
        /// whatever default its registration supplies.
        /// </summary>
        public ReplenishPlanDetailViewModel()
        { 
        }

        /// <summary>
        /// 目标补货库位Id
        /// </summary>

        [Label("目标补货库位")]
        public static readonly IRefIdProperty TargetStorageLocationIdProperty = P<ReplenishPlanDetailViewModel>.RegisterRefId<double>(e => e.TargetStorageLocationId);
        /// <summary>
        /// Nullable because its Id property is registered without ReferenceType.Required, unlike
        /// ItemId, so null stands for "no target location chosen". TargetStorageLocationProperty is
        /// registered against this same Id property, so this Id and the entity accessor below
        /// describe one reference, not two independent values.
        /// </summary>
        public double? TargetStorageLocationId
        {
            // The cast to double? keeps an empty reference as null rather than turning it into
            // zero, which would look like a real key.
            get { return (double?)GetRefNullableId(TargetStorageLocationIdProperty); }
            set { SetRefNullableId(TargetStorageLocationIdProperty,  value); }
        }

         
        /// <summary>
        /// 目标补货库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> TargetStorageLocationProperty = P<ReplenishPlanDetailViewModel>.RegisterRef(e => e.TargetStorageLocation, TargetStorageLocationIdProperty);
        /// <summary>
        /// Resolves the location entity through TargetStorageLocationIdProperty. Assigning an
        /// entity here is the other way of setting the same reference that the Id accessor above
        /// exposes.
        /// </summary>
        public StorageLocation TargetStorageLocation
        {
            get { return GetRefEntity<StorageLocation>(TargetStorageLocationProperty); }
            set { SetRefEntity(TargetStorageLocationProperty, value); }
        }


        /// <summary>
        /// 补货数量
        /// </summary>
        [Label("补货数量")]
        public static readonly Property<decimal> ReplenishQtyProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.ReplenishQty);
        /// <summary>
        /// Non-nullable decimal. Nothing in this class compares it with RequireQty, MinReplenishQty
        /// or the package limits, so any range rule must be kept by whoever fills the row.
        /// </summary>
        public decimal ReplenishQty
        {
            get { return GetProperty(ReplenishQtyProperty); }
            set { SetProperty(ReplenishQtyProperty, value); }
        }

        /// <summary>
        /// 订单需求数
        /// </summary>
        [Label("订单需求数")]
        public static readonly Property<decimal> RequireQtyProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.RequireQty);
        /// <summary>
        /// Stored as assigned. No link to ReplenishQty or the pick-location quantities exists in
        /// this class.
        /// </summary>
        public decimal RequireQty
        {
            get { return GetProperty(RequireQtyProperty); }
            set { SetProperty(RequireQtyProperty, value); }
        }

        /// <summary>
        ///拣货库位可用数（拣货库位现有库存-拣货库位分配数据）
        /// </summary>
        [Label("拣货库位可用数")]
        public static readonly Property<decimal> PickLocAvailableQtyProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.PickLocAvailableQty);
        /// <summary>
        /// A plain stored value. Nothing in this class derives it from PickLocAllottedQty or any
        /// stock figure, so the code filling the row must keep the two consistent.
        /// </summary>
        public decimal PickLocAvailableQty
        {
            get { return GetProperty(PickLocAvailableQtyProperty); }
            set { SetProperty(PickLocAvailableQtyProperty, value); }
        }


        /// <summary>
        ///拣货库位已分配数
        /// </summary>
        [Label("拣货库位分配数")]
        public static readonly Property<decimal> PickLocAllottedQtyProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.PickLocAllottedQty);
        /// <summary>
        /// Plain stored decimal with no relation enforced here to PickLocAvailableQty.
        /// </summary>
        public decimal PickLocAllottedQty
        {
            get { return GetProperty(PickLocAllottedQtyProperty); }
            set { SetProperty(PickLocAllottedQtyProperty, value); }
        }

        /// <summary>
        /// Registered with Register rather than as a view over TargetStorageLocation.Name, so it
        /// holds only what is assigned and does not follow changes to TargetStorageLocationId. It
        /// carries the same label as TargetStorageLocationIdProperty, so both appear under one
        /// caption.
        /// </summary>
        [Label("目标补货库位")]
        public static readonly Property<string> TargetStorageLocationNameProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.TargetStorageLocationName);
        public string TargetStorageLocationName
        {
            get { return GetProperty(TargetStorageLocationNameProperty); }
            set { SetProperty(TargetStorageLocationNameProperty, value); }
        }





        /// <summary>
        /// 物料Id
        /// </summary>

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ReplenishPlanDetailViewModel>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Required);
        /// <summary>
        /// The only reference registered with ReferenceType.Required, which is why it uses GetRefId
        /// and a non-nullable double while the other references here use nullable ids. ItemType and
        /// ItemEnableExtendProperty are views that read through the Item this Id resolves to.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }


        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ReplenishPlanDetailViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Entity side of the ItemId reference. Setting an Item here targets the same stored key as
        /// ItemId.
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }


        /// <summary>
        /// 拣货库位选择
        /// </summary>
        [Label("拣货库位选择")]
        public static readonly Property<PickLocType> PickLocTypeProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.PickLocType);
        /// <summary>
        /// Non-nullable, unlike PickProcessType below, so this field always carries a value even
        /// when no dynamic process type is set.
        /// </summary>
        public PickLocType PickLocType
        {
            get { return GetProperty(PickLocTypeProperty); }
            set { SetProperty(PickLocTypeProperty, value); }
        }


        /// <summary>
        /// 固定拣货库位
        /// </summary>
        public static readonly IRefIdProperty FiexdPickingLocationIdProperty = P<ReplenishPlanDetailViewModel>.RegisterRefId<double>(e => e.FiexdPickingLocationId);
        /// <summary>
        /// Optional key of the fixed pick location. FixPickLocName is registered as a view over the
        /// entity this Id resolves to, so that name depends on this reference rather than being
        /// stored on its own.
        /// </summary>
        public double? FiexdPickingLocationId
        {
            get { return (double?)GetRefNullableId(FiexdPickingLocationIdProperty); }
            set { SetRefNullableId(FiexdPickingLocationIdProperty,  value); }
        }


        /// <summary>
        /// 固定拣货库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> FiexdPickingLocationProperty = P<ReplenishPlanDetailViewModel>.RegisterRef(e => e.FiexdPickingLocation, FiexdPickingLocationIdProperty);
        /// <summary>
        /// Entity side of FiexdPickingLocationId, registered against that Id property.
        /// </summary>
        public StorageLocation FiexdPickingLocation
        {
            get { return GetRefEntity<StorageLocation>(FiexdPickingLocationProperty); }
            set { SetRefEntity(FiexdPickingLocationProperty, value); }
        }

        /// <summary>
        /// 动态拣货库位类型
        /// </summary>
        [Label("动态拣货库位类型")]
        public static readonly Property<PickProcessType?> PickProcessTypeProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.PickProcessType);
        /// <summary>
        /// Nullable enum, so null means "not set" and is distinct from every defined
        /// PickProcessType member.
        /// </summary>
        public PickProcessType? PickProcessType
        {
            get { return GetProperty(PickProcessTypeProperty); }
            set { SetProperty(PickProcessTypeProperty, value); }
        }


        /// <summary>
        /// 补货数量依据
        /// </summary>
        [Label("补货数量依据")]
        public static readonly Property<ReplenishBasis> ReplenishBasisProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.ReplenishBasis);
        /// <summary>
        /// Stored enum value only. No quantity in this class is computed from it.
        /// </summary>
        public ReplenishBasis ReplenishBasis
        {
            get { return GetProperty(ReplenishBasisProperty); }
            set { SetProperty(ReplenishBasisProperty, value); }
        }

        /// <summary>
        /// 分配库存是否参与运算
        /// </summary>
        [Label("分配库存参与运算")]
        public static readonly Property<bool> IsAlotInvInOperationProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.IsAlotInvInOperation);
        /// <summary>
        /// Plain flag. This class does not apply it to any quantity; it is carried for whatever
        /// logic reads the row.
        /// </summary>
        public bool IsAlotInvInOperation
        {
            get { return GetProperty(IsAlotInvInOperationProperty); }
            set { SetProperty(IsAlotInvInOperationProperty, value); }
        }

        /// <summary>
        /// 最小补货数
        /// </summary>
        [Label("最小补货数")]
        public static readonly Property<decimal?> MinReplenishQtyProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.MinReplenishQty);
        /// <summary>
        /// Nullable so that "no minimum given" (null) stays distinct from a minimum of 0. No
        /// comparison with ReplenishQty happens here.
        /// </summary>
        public decimal? MinReplenishQty
        {
            get { return GetProperty(MinReplenishQtyProperty); }
            set { SetProperty(MinReplenishQtyProperty, value); }
        }


        /// <summary>
        /// 拣货库位可存放物料包装数量下限值
        /// </summary>
        [Label("拣货库位包装数下限")]
        public static readonly Property<decimal?> PickLocPkgQtyLowLimitProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.PickLocPkgQtyLowLimit);
        /// <summary>
        /// Nullable lower bound, so null means no bound rather than 0. Nothing here checks it
        /// against PickLocPkgQtyUpLimit.
        /// </summary>
        public decimal? PickLocPkgQtyLowLimit
        {
            get { return GetProperty(PickLocPkgQtyLowLimitProperty); }
            set { SetProperty(PickLocPkgQtyLowLimitProperty, value); }
        }


        /// <summary>
        /// 拣货库位可存放物料包装数量上限值
        /// </summary>
        [Label("拣货库位包装数上限")]
        public static readonly Property<decimal?> PickLocPkgQtyUpLimitProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.PickLocPkgQtyUpLimit);
        /// <summary>
        /// Nullable upper bound. No check here keeps it at or above PickLocPkgQtyLowLimit.
        /// </summary>
        public decimal? PickLocPkgQtyUpLimit
        {
            get { return GetProperty(PickLocPkgQtyUpLimitProperty); }
            set { SetProperty(PickLocPkgQtyUpLimitProperty, value); }
        }


        /// <summary>
        /// 物料包装规则节点Id
        /// </summary>

        public static readonly IRefIdProperty ItemPackageRuleDetailIdProperty = P<ReplenishPlanDetailViewModel>.RegisterRefId<double>(e => e.ItemPackageRuleDetailId);
        /// <summary>
        /// Optional key of the item package rule node. PackageUnitName is a view two steps away
        /// from it, through ItemPackageRuleDetail, then PackageUnit, then Name.
        /// </summary>
        public double? ItemPackageRuleDetailId
        {
            get { return (double?)GetRefNullableId(ItemPackageRuleDetailIdProperty); }
            set { SetRefNullableId(ItemPackageRuleDetailIdProperty,  value); }
        }


        /// <summary>
        /// 物料包装规则节点
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRuleDetail> ItemPackageRuleDetailProperty = P<ReplenishPlanDetailViewModel>.RegisterRef(e => e.ItemPackageRuleDetail, ItemPackageRuleDetailIdProperty);
        /// <summary>
        /// Entity side of ItemPackageRuleDetailId, registered against that Id property.
        /// </summary>
        public ItemPackageRuleDetail ItemPackageRuleDetail
        {
            get { return GetRefEntity<ItemPackageRuleDetail>(ItemPackageRuleDetailProperty); }
            set { SetRefEntity(ItemPackageRuleDetailProperty, value); }
        }


        /// <summary>
        /// 是否启用仓库间补货
        /// </summary>
        [Label("是否启用仓库间补货")]
        public static readonly Property<bool> IsEnableReplenByWarehouseProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.IsEnableReplenByWarehouse);
        /// <summary>
        /// Plain flag. Nothing in this class ties it to ReplenishWarehouseId or OrderType, so a row
        /// can hold a warehouse without this flag set, or the reverse.
        /// </summary>
        public bool IsEnableReplenByWarehouse
        {
            get { return GetProperty(IsEnableReplenByWarehouseProperty); }
            set { SetProperty(IsEnableReplenByWarehouseProperty, value); }
        }


        /// <summary>
        /// 调拨补货仓库Id
        /// </summary>

        public static readonly IRefIdProperty ReplenishWarehouseIdProperty = P<ReplenishPlanDetailViewModel>.RegisterRefId<double>(e => e.ReplenishWarehouseId);
        /// <summary>
        /// Optional key of the transfer warehouse. ReplenishWarehouseName is a view over the entity
        /// this Id resolves to.
        /// </summary>
        public double? ReplenishWarehouseId
        {
            get { return (double?)GetRefNullableId(ReplenishWarehouseIdProperty); }
            set { SetRefNullableId(ReplenishWarehouseIdProperty,  value); }
        }


        /// <summary>
        /// 调拨补货仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> ReplenishWarehouseProperty = P<ReplenishPlanDetailViewModel>.RegisterRef(e => e.ReplenishWarehouse, ReplenishWarehouseIdProperty);
        /// <summary>
        /// Entity side of ReplenishWarehouseId, registered against that Id property.
        /// </summary>
        public Warehouse ReplenishWarehouse
        {
            get { return GetRefEntity<Warehouse>(ReplenishWarehouseProperty); }
            set { SetRefEntity(ReplenishWarehouseProperty, value); }
        }



        /// <summary>
        /// 调拨补货方式
        /// </summary>
        [Label("调拨补货方式")]
        public static readonly Property<OrderType> OrderTypeProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.OrderType);
        /// <summary>
        /// Non-nullable enum stored as assigned. No check here ties it to
        /// IsEnableReplenByWarehouse.
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.ItemCode);
        /// <summary>
        /// Plain string, not a view of Item, so it keeps its assigned value even if ItemId changes.
        /// ItemName, ItemSpec and UnitName below behave the same way.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }


        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }


        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.ItemSpec);
        public string ItemSpec
        {
            get { return GetProperty(ItemSpecProperty); }
            set { SetProperty(ItemSpecProperty, value); }
        }


        /// <summary>
        /// 基本计量单位
        /// </summary>
        [Label("基本计量单位")]
        public static readonly Property<string> UnitNameProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.UnitName);
        /// <summary>
        /// Stored independently of Item and of the package unit view PackageUnitName.
        /// </summary>
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// 基本分类
        /// </summary>
        [Label("基本分类")]
        public static readonly Property<ItemType> ItemTypeProperty = P<ReplenishPlanDetailViewModel>.RegisterView(e => e.ItemType, p => p.Item.Type);
        /// <summary>
        /// Registered as a view over Item.Type, so its value is read through the ItemId reference.
        /// It still exposes a setter like the stored properties.
        /// </summary>
        public ItemType ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }
        /// <summary>
        /// 固定拣库位
        /// </summary>
        [Label("固定拣库位")]
        public static readonly Property<string> FixPickLocNameProperty = P<ReplenishPlanDetailViewModel>.RegisterView(e => e.FixPickLocName, p => p.FiexdPickingLocation.Name);
        /// <summary>
        /// View over FiexdPickingLocation.Name. It is read through FiexdPickingLocationId rather
        /// than stored as its own value.
        /// </summary>
        public string FixPickLocName
        {
            get { return GetProperty(FixPickLocNameProperty); }
            set { SetProperty(FixPickLocNameProperty, value); }
        }

        /// <summary>
        /// 补货包装单位名称
        /// </summary>
        [Label("补货包装单位名称")]
        public static readonly Property<string> PackageUnitNameProperty = P<ReplenishPlanDetailViewModel>.RegisterView(e => e.PackageUnitName, p => p.ItemPackageRuleDetail.PackageUnit.Name);
        /// <summary>
        /// Reads two references deep, through ItemPackageRuleDetail to its PackageUnit and then to
        /// that unit's Name, so it depends on ItemPackageRuleDetailId being set.
        /// </summary>
        public string PackageUnitName
        {
            get { return GetProperty(PackageUnitNameProperty); }
            set { SetProperty(PackageUnitNameProperty, value); }
        }
        /// <summary>
        /// 调拨补货仓库名称
        /// </summary>
        [Label("调拨补货仓库名称")]
        public static readonly Property<string> ReplenishWarehouseNameProperty = P<ReplenishPlanDetailViewModel>.RegisterView(e => e.ReplenishWarehouseName, p => p.ReplenishWarehouse.Name);
        /// <summary>
        /// View over ReplenishWarehouse.Name, read through ReplenishWarehouseId.
        /// </summary>
        public string ReplenishWarehouseName
        {
            get { return GetProperty(ReplenishWarehouseNameProperty); }
            set { SetProperty(ReplenishWarehouseNameProperty, value); }
        }






        /// <summary>
        /// A plain double, not a reference Id, so no entity accessor resolves it and the framework
        /// does not treat it as a link.
        /// </summary>
        [Label("补货计划Id")]
        public static readonly Property<double> ReplenishPlanIdProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.ReplenishPlanId);
        public double ReplenishPlanId
        {
            get { return GetProperty(ReplenishPlanIdProperty); }
            set { SetProperty(ReplenishPlanIdProperty, value); }
        }
        /// <summary>
        /// Plain non-nullable double kept apart from the ItemPackageRuleDetailId reference. Nothing
        /// here checks that the node belongs to this rule.
        /// </summary>
        [Label("物料包装规则")]
        public static readonly Property<double> ItemPackageRuleIdProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.ItemPackageRuleId);
        public double ItemPackageRuleId
        {
            get { return GetProperty(ItemPackageRuleIdProperty); }
            set { SetProperty(ItemPackageRuleIdProperty, value); }
        }


        /// <summary>
        /// Stored separately from ItemExtProp below. This one carries the label, and the two
        /// strings are not linked in this class.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        ///  物料扩展属性
        /// </summary>
        public static readonly Property<string> ItemExtPropProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.ItemExtProp);
        /// <summary>
        /// Plain string with no label, independent of ItemExtPropName and of
        /// ItemEnableExtendProperty.
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// Registered through P&lt;ReplenishPlanDetailViewModel&gt;, and read
        /// from Item.EnableExtendProperty. The property below has no setter, so callers can only
        /// read it.
        /// </summary>
        public static readonly Property<bool> ItemEnableExtendPropertyProperty = P<ReplenishPlanDetailViewModel>.RegisterView(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public bool ItemEnableExtendProperty
        {
            get { return GetProperty(ItemEnableExtendPropertyProperty); }
        }

        /// <summary>
        /// 仓容管理规则Id
        /// </summary>
        public static readonly Property<double?> TurnOverRuleIdProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.TurnOverRuleId);
        /// <summary>
        /// Nullable double registered as a plain value, not a reference Id, so there is no entity
        /// accessor and null means no rule is set.
        /// </summary>
        public double? TurnOverRuleId
        {
            get { return GetProperty(TurnOverRuleIdProperty); }
            set { SetProperty(TurnOverRuleIdProperty, value); }
        }

        /// <summary>
        /// 货位分配规则Id
        /// </summary>
        public static readonly Property<double?> AssignRuleIdProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.AssignRuleId);
        /// <summary>
        /// Same shape as TurnOverRuleId: a nullable plain key with no entity accessor, where null
        /// means no rule.
        /// </summary>
        public double? AssignRuleId
        {
            get { return GetProperty(AssignRuleIdProperty); }
            set { SetProperty(AssignRuleIdProperty, value); }
        }


        /// <summary>
        /// Plain flag stored as assigned. This class does not derive it from ReplenishQty or any
        /// other quantity.
        /// </summary>
        [Label("是否补货")]
        public static readonly Property<bool> IsReplenishProperty = P<ReplenishPlanDetailViewModel>.Register(e => e.IsReplenish);
        public bool IsReplenish
        {
            get { return GetProperty(IsReplenishProperty); }
            set { SetProperty(IsReplenishProperty, value); }
        }

    }


}

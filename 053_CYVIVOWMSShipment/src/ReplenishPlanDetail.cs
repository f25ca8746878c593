/*
 * Models one line of a replenishment plan as a child entity whose values all live in the base
 * entity's managed property store, reached through GetProperty/SetProperty and the reference
 * helpers rather than through backing fields. Each reference is a pair: an id property registered
 * with RegisterRefId, and an entity property registered with RegisterRef and bound to that id, so
 * both accessors read and write the same link. View properties registered with RegisterView are
 * read-only and take their value along a path through a referenced entity, such as the parent plan
 * or the item. The last members turn referenced entities into printable names and return null when
 * the reference is not set.
 */
using Newtonsoft.Json;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 补货明细
    /// </summary>
    [ChildEntity]
    [Label("补货明细")]
    [Serializable]
    public class ReplenishPlanDetail : BaseBillDetail
    {
        /// <summary>
        /// 补货数量
        /// </summary>
        [Label("补货数量")]
        public static readonly Property<decimal> QtyProperty = P<ReplenishPlanDetail>.Register(e => e.Qty);
        /// <summary>
        /// Planned replenishment quantity, a decimal stored on the line; no code in this class
        /// derives it from, or checks it against, the other quantity fields.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 确认补货数量
        /// </summary>
        [Label("确认补货数量")]
        public static readonly Property<decimal> ConfirmQtyProperty = P<ReplenishPlanDetail>.Register(e => e.ConfirmQty);
        /// <summary>
        /// Confirmed quantity, kept separate from Qty so the planned figure is not overwritten when
        /// the amount is confirmed; the two are never compared here.
        /// </summary>
        public decimal ConfirmQty
        {
            get { return GetProperty(ConfirmQtyProperty); }
            set { SetProperty(ConfirmQtyProperty, value); }
        }

        /// <summary>
        /// 分配数
        /// </summary>
        [Label("分配数")]
        public static readonly Property<decimal> AssignQtyProperty = P<ReplenishPlanDetail>.Register(e => e.AssignQty);
        /// <summary>
        /// Assigned quantity; like the other quantity fields it is a plain stored value, so any
        /// rule tying it to Qty has to be kept by the code that sets it.
        /// </summary>
        public decimal AssignQty
        {
            get { return GetProperty(AssignQtyProperty); }
            set { SetProperty(AssignQtyProperty, value); }
        }

        /// <summary>
        /// 完工数
        /// </summary>
        [Label("完工数")]
        public static readonly Property<decimal> FinishQtyProperty = P<ReplenishPlanDetail>.Register(e => e.FinishQty);
        /// <summary>
        /// Finished quantity, stored independently; it is not recomputed from AssignQty or
        /// ConfirmQty in this class.
        /// </summary>
        public decimal FinishQty
        {
            get { return GetProperty(FinishQtyProperty); }
            set { SetProperty(FinishQtyProperty, value); }
        }

        /// <summary>
        /// 未完工数
        /// </summary>
        [Label("未完工数")]
        public static readonly Property<decimal> UnFinishQtyProperty = P<ReplenishPlanDetail>.Register(e => e.UnFinishQty);
        /// <summary>
        /// Unfinished quantity is stored, not calculated, so changing FinishQty or Qty does not
        /// update it here; whoever writes one of them must keep this one in step.
        /// </summary>
        public decimal UnFinishQty
        {
            get { return GetProperty(UnFinishQtyProperty); }
            set { SetProperty(UnFinishQtyProperty, value); }
        }

        /// <summary>
        /// 关闭数
        /// </summary>
        [Label("关闭数")]
        public static readonly Property<decimal> CloseQtyProperty = P<ReplenishPlanDetail>.Register(e => e.CloseQty);
        /// <summary>
        /// Closed quantity, another independently stored decimal with no getter logic.
        /// </summary>
        public decimal CloseQty
        {
            get { return GetProperty(CloseQtyProperty); }
            set { SetProperty(CloseQtyProperty, value); }
        }

        /// <summary>
        /// 指定LPN
        /// </summary>
        [Label("指定LPN")]
        public static readonly Property<string> AppointLpnProperty = P<ReplenishPlanDetail>.Register(e => e.AppointLpn);
        /// <summary>
        /// Appointed LPN kept as free text rather than as a reference, so no referenced entity or
        /// view property is tied to it.
        /// </summary>
        public string AppointLpn
        {
            get { return GetProperty(AppointLpnProperty); }
            set { SetProperty(AppointLpnProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ReplenishPlanDetail>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// Appointed lot id is nullable, so a line may name no lot; in that case AppointLot and
        /// AppointLotCode both yield null.
        /// </summary>
        public static readonly IRefIdProperty AppointLotIdProperty = P<ReplenishPlanDetail>.RegisterRefId(e => e.AppointLotId, ReferenceType.Normal);
        public double? AppointLotId
        {
            get { return GetRefNullableId(AppointLotIdProperty); }
            set { SetRefNullableId(AppointLotIdProperty, value); }
        }
        /// <summary>
        /// Bound to AppointLotIdProperty, so setting AppointLot also changes AppointLotId and the
        /// reverse.
        /// </summary>
        public static readonly RefEntityProperty<Lot> AppointLotProperty = P<ReplenishPlanDetail>.RegisterRef(e => e.AppointLot, AppointLotIdProperty);
        public Lot AppointLot
        {
            get { return GetRefEntity(AppointLotProperty); }
            set { SetRefEntity(AppointLotProperty, value); }
        }

        /// <summary>
        /// Assign rule id uses the non-nullable GetRefId, unlike the appointed lot, location and
        /// area ids, so the type gives it no "unset" state.
        /// </summary>
        public static readonly IRefIdProperty AssignRuleIdProperty = P<ReplenishPlanDetail>.RegisterRefId(e => e.AssignRuleId, ReferenceType.Normal);
        public double AssignRuleId
        {
            get { return GetRefId(AssignRuleIdProperty); }
            set { SetRefId(AssignRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<AssignRule> AssignRuleProperty = P<ReplenishPlanDetail>.RegisterRef(e => e.AssignRule, AssignRuleIdProperty);
        public AssignRule AssignRule
        {
            get { return GetRefEntity(AssignRuleProperty); }
            set { SetRefEntity(AssignRuleProperty, value); }
        }

        /// <summary>
        /// Turnover rule id, also a non-nullable double reference; TurnOverRuleName reads the
        /// entity reached through it.
        /// </summary>
        public static readonly IRefIdProperty TurnOverRuleIdProperty = P<ReplenishPlanDetail>.RegisterRefId(e => e.TurnOverRuleId, ReferenceType.Normal);
        public double TurnOverRuleId
        {
            get { return GetRefId(TurnOverRuleIdProperty); }
            set { SetRefId(TurnOverRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<TurnOverRule> TurnOverRuleProperty = P<ReplenishPlanDetail>.RegisterRef(e => e.TurnOverRule, TurnOverRuleIdProperty);
        public TurnOverRule TurnOverRule
        {
            get { return GetRefEntity(TurnOverRuleProperty); }
            set { SetRefEntity(TurnOverRuleProperty, value); }
        }

        /// <summary>
        /// Package rule detail id; ItemPackageRuleDetailQty and ItemPackageUnitName are read
        /// through the entity it points to.
        /// </summary>
        public static readonly IRefIdProperty ItemPackageRuleDetailIdProperty = P<ReplenishPlanDetail>.RegisterRefId(e => e.ItemPackageRuleDetailId, ReferenceType.Normal);
        public double ItemPackageRuleDetailId
        {
            get { return GetRefId(ItemPackageRuleDetailIdProperty); }
            set { SetRefId(ItemPackageRuleDetailIdProperty, value); }
        }
        public static readonly RefEntityProperty<ItemPackageRuleDetail> ItemPackageRuleDetailProperty = P<ReplenishPlanDetail>.RegisterRef(e => e.ItemPackageRuleDetail, ItemPackageRuleDetailIdProperty);
        public ItemPackageRuleDetail ItemPackageRuleDetail
        {
            get { return GetRefEntity(ItemPackageRuleDetailProperty); }
            set { SetRefEntity(ItemPackageRuleDetailProperty, value); }
        }
        /// <summary>
        /// Storage location id, non-nullable; LocationName prints the name of this location, not of
        /// AppointLocation.
        /// </summary>
        public static readonly IRefIdProperty StorageLocationIdProperty = P<ReplenishPlanDetail>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        public double StorageLocationId
        {
            get { return GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<ReplenishPlanDetail>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 指定储位
        /// </summary>
        public static readonly IRefIdProperty AppointLocationIdProperty = P<ReplenishPlanDetail>.RegisterRefId(e => e.AppointLocationId);
        /// <summary>
        /// Appointed location id is registered without a ReferenceType argument, unlike most
        /// references here, and is nullable so a line can carry no appointed location.
        /// </summary>
        public double? AppointLocationId
        {
            get { return GetRefNullableId(AppointLocationIdProperty); }
            set { SetRefNullableId(AppointLocationIdProperty, value); }
        }
        /// <summary>
        /// Points to the same StorageLocation type as StorageLocation but is a separate link with
        /// its own id, so the two locations can differ.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> AppointLocationProperty = P<ReplenishPlanDetail>.RegisterRef(e => e.AppointLocation, AppointLocationIdProperty);
        public StorageLocation AppointLocation
        {
            get { return GetRefEntity(AppointLocationProperty); }
            set { SetRefEntity(AppointLocationProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<ReplenishState> ReplenishStateProperty = P<ReplenishPlanDetail>.Register(e => e.ReplenishState);
        /// <summary>
        /// Line state, stored on the detail itself rather than read from the parent plan.
        /// </summary>
        public ReplenishState ReplenishState
        {
            get { return GetProperty(ReplenishStateProperty); }
            set { SetProperty(ReplenishStateProperty, value); }
        }

        /// <summary>
        /// Item id, non-nullable; ItemCode, ItemName, ItemSpec, UnitName and
        /// ItemEnableExtendProperty are all read through the item it points to.
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<ReplenishPlanDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Bound to ItemIdProperty, so the item entity and its id stay one link.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ReplenishPlanDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 指定库区
        /// </summary>
        public static readonly IRefIdProperty AppointStorageAreaIdProperty = P<ReplenishPlanDetail>.RegisterRefId(e => e.AppointStorageAreaId);
        /// <summary>
        /// Appointed storage area id, nullable and registered without a ReferenceType argument;
        /// AppointAreaName yields null when it is not set.
        /// </summary>
        public double? AppointStorageAreaId
        {
            get { return GetRefNullableId(AppointStorageAreaIdProperty); }
            set { SetRefNullableId(AppointStorageAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageArea> AppointStorageAreaProperty = P<ReplenishPlanDetail>.RegisterRef(e => e.AppointStorageArea, AppointStorageAreaIdProperty);
        public StorageArea AppointStorageArea
        {
            get { return GetRefEntity(AppointStorageAreaProperty); }
            set { SetRefEntity(AppointStorageAreaProperty, value); }
        }

        /// <summary>
        /// Package rule id; ItemPackageRuleName is read through this reference, while the package
        /// quantity and unit come through ItemPackageRuleDetail instead.
        /// </summary>
        public static readonly IRefIdProperty ItemPackageRuleIdProperty = P<ReplenishPlanDetail>.RegisterRefId(e => e.ItemPackageRuleId, ReferenceType.Normal);
        public double ItemPackageRuleId
        {
            get { return GetRefId(ItemPackageRuleIdProperty); }
            set { SetRefId(ItemPackageRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<ItemPackageRule> ItemPackageRuleProperty = P<ReplenishPlanDetail>.RegisterRef(e => e.ItemPackageRule, ItemPackageRuleIdProperty);
        public ItemPackageRule ItemPackageRule
        {
            get { return GetRefEntity(ItemPackageRuleProperty); }
            set { SetRefEntity(ItemPackageRuleProperty, value); }
        }
        /// <summary>
        /// The only reference registered as Composition, which makes ReplenishPlan the owner of
        /// this line; it is the link that ties the detail to its parent plan.
        /// </summary>
        public static readonly IRefIdProperty ReplenishPlanIdProperty = P<ReplenishPlanDetail>.RegisterRefId(e => e.ReplenishPlanId, ReferenceType.Composition);
        public double ReplenishPlanId
        {
            get { return GetRefId(ReplenishPlanIdProperty); }
            set { SetRefId(ReplenishPlanIdProperty, value); }
        }
        /// <summary>
        /// Bound to the composition id above; OrderType is read through this parent reference.
        /// </summary>
        public static readonly RefEntityProperty<ReplenishPlan> ReplenishPlanProperty = P<ReplenishPlanDetail>.RegisterRef(e => e.ReplenishPlan, ReplenishPlanIdProperty);
        public ReplenishPlan ReplenishPlan
        {
            get { return GetRefEntity(ReplenishPlanProperty); }
            set { SetRefEntity(ReplenishPlanProperty, value); }
        }

        /// <summary>
        /// 补货计划补货方式
        /// </summary>
        [Label("补货计划补货方式")]
        public static readonly Property<OrderType> OrderTypeProperty = P<ReplenishPlanDetail>.RegisterView(e => e.OrderType, e => e.ReplenishPlan.OrderType);
        /// <summary>
        /// Read-only view of the parent plan's OrderType; there is no setter, so the value changes
        /// only when the plan's OrderType does.
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
        }

        /// <summary>
        /// 物料出入库控制
        /// </summary>
        [Label("收发控制")]
        public static readonly Property<double> ItemIOLimitIdProperty = P<ReplenishPlanDetail>.Register(e => e.ItemIOLimitId);
        /// <summary>
        /// Item IO limit id is registered as a plain Property&lt;double&gt;, not through
        /// RegisterRefId, so there is no entity accessor for it and no reference behaviour.
        /// </summary>
        public double ItemIOLimitId
        {
            get { return GetProperty(ItemIOLimitIdProperty); }
            set { SetProperty(ItemIOLimitIdProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性Json字符串
        /// </summary>
        [MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<ReplenishPlanDetail>.Register(e => e.ItemExtProp);
        /// <summary>
        /// Capped at 120 characters by MaxLength, while ItemExtPropName below allows 500; text
        /// longer than the cap does not fit the limit on this field.
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 项目号
        /// </summary>
        [Label("指定项目")]
        public static readonly Property<string> ProjectNoProperty = P<ReplenishPlanDetail>.Register(e => e.ProjectNo);
        /// <summary>
        /// Appointed project number kept as free text, not as a reference.
        /// </summary>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// Appointed task number, free text like ProjectNo; this property has a Label but no
        /// summary.
        /// </summary>
        [Label("指定任务号")]
        public static readonly Property<string> TaskNoProperty = P<ReplenishPlanDetail>.Register(e => e.TaskNo);
        /// <summary>
        /// Plain stored string accessor for the task number.
        /// </summary>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ReplenishPlanDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// Read-only view through Item to its Code; it has no setter, so changing the item is the
        /// only way to change it.
        /// </summary>
        public string ItemCode
        {
            get => GetProperty(ItemCodeProperty);
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ReplenishPlanDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// Read-only view of the item's Name, following the same Item reference as ItemCode.
        /// </summary>
        public string ItemName
        {
            get => GetProperty(ItemNameProperty);
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecProperty = P<ReplenishPlanDetail>.RegisterView(e => e.ItemSpec, p => p.Item.SpecificationModel);
        /// <summary>
        /// Read-only view of the item's SpecificationModel.
        /// </summary>
        public string ItemSpec
        {
            get => GetProperty(ItemSpecProperty);
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<ReplenishPlanDetail>.RegisterView(e => e.UnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// Follows two references, Item and then the item's Unit, to reach the unit name.
        /// </summary>
        public string UnitName
        {
            get => GetProperty(UnitNameProperty);
        }

        /// <summary>
        /// 数量转换字段（主要给导入导出用）
        /// </summary>
        public static readonly Property<string> QtyExtProperty = P<ReplenishPlanDetail>.Register(e => e.QtyExt);
        /// <summary>
        /// Quantity kept as a string for import and export; it is stored on its own and is not
        /// parsed into or kept in step with Qty here.
        /// </summary>
        public string QtyExt
        {
            get => GetProperty(QtyExtProperty);
            set => SetProperty(QtyExtProperty, value);
        }

        /// <summary>
        /// 确认数量转换字段（主要给导入导出用）
        /// </summary>
        public static readonly Property<string> ConfirmQtyExtProperty = P<ReplenishPlanDetail>.Register(e => e.ConfirmQtyExt);
        /// <summary>
        /// String form of ConfirmQty for import and export, again stored separately with no
        /// conversion in this class.
        /// </summary>
        public string ConfirmQtyExt
        {
            get => GetProperty(ConfirmQtyExtProperty);
            set => SetProperty(ConfirmQtyExtProperty, value);
        }

        /// <summary>
        /// 物料包装规则
        /// </summary>
        [Label("物料包装规则")]
        public static readonly Property<string> ItemPackageRuleNameProperty = P<ReplenishPlanDetail>.RegisterView(e => e.ItemPackageRuleName, p => p.ItemPackageRule.Name);
        /// <summary>
        /// Read-only view of the name of the package rule referenced by ItemPackageRuleId.
        /// </summary>
        public string ItemPackageRuleName
        {
            get => GetProperty(ItemPackageRuleNameProperty);
        }

        /// <summary>
        /// 包装单位数量
        /// </summary>
        [Label("包装单位数量")]
        public static readonly Property<decimal> ItemPackageRuleDetailQtyProperty = P<ReplenishPlanDetail>.RegisterView(e => e.ItemPackageRuleDetailQty, p => p.ItemPackageRuleDetail.Qty);
        /// <summary>
        /// Read-only view of the quantity on the package rule detail, not on the package rule
        /// itself.
        /// </summary>
        public decimal ItemPackageRuleDetailQty
        {
            get => GetProperty(ItemPackageRuleDetailQtyProperty);
        }


        /// <summary>
        /// 物料是否允许使用动态属性
        /// </summary>
        public static readonly Property<bool> ItemEnableExtendPropertyProperty = P<ReplenishPlanDetail>.RegisterView(e => e.ItemEnableExtendProperty, p => p.Item.EnableExtendProperty);
        /// <summary>
        /// Read-only view of the item's EnableExtendProperty flag, read through the Item reference.
        /// </summary>
        public bool ItemEnableExtendProperty
        {
            get => GetProperty(ItemEnableExtendPropertyProperty);
        }


        /// <summary>
        /// 物料包装单位
        /// </summary>
        [Label("包装单位")]
        public static readonly Property<string> ItemPackageUnitNameProperty = P<ReplenishPlanDetail>.RegisterView(e => e.ItemPackageUnitName, p => p.ItemPackageRuleDetail.PackageUnit.Name);
        /// <summary>
        /// Two-step view through ItemPackageRuleDetail and then its PackageUnit to reach the unit
        /// name.
        /// </summary>
        public string ItemPackageUnitName
        {
            get => GetProperty(ItemPackageUnitNameProperty);
        }

        /// <summary>
        /// 物料扩展属性Json字符串
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<ReplenishPlanDetail>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// Stored with a 500-character cap, separate from ItemExtProp; no code here derives one of
        /// these fields from the other.
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        #region 打印字段
        // 单据打印的字段，取值与打印转换一致
        public string LocationName => this.StorageLocation?.Name;
        /// <summary>
        /// Uses the null-conditional operator, so a line with no assign rule prints null instead of
        /// throwing.
        /// </summary>
        public string AssignRuleName => this.AssignRule?.Name;
        /// <summary>
        /// Yields null when no turnover rule entity is loaded for TurnOverRuleId.
        /// </summary>
        public string TurnOverRuleName => this.TurnOverRule?.Name;
        /// <summary>
        /// Reads the appointed area, not any area linked to StorageLocation; it is null when
        /// AppointStorageAreaId is null.
        /// </summary>
        public string AppointAreaName => this.AppointStorageArea?.Name;
        /// <summary>
        /// Prints the appointed location's name, which may differ from LocationName above it.
        /// </summary>
        public string AppointLocationName => this.AppointLocation?.Name;
        /// <summary>
        /// Returns the lot's Code rather than a name, and null when no lot is appointed.
        /// </summary>
        public string AppointLotCode => this.AppointLot?.Code;
        #endregion
    }
}

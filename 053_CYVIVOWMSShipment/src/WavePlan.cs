/*
 * Defines the outbound wave plan as a root data entity whose state lives in managed properties
 * registered through P<WavePlan>. Each public property reads and writes through its static
 * descriptor instead of a field. Every reference (transaction, warehouse, sow station, assign
 * rule, turnover rule) is a weak id property paired with an entity property registered against
 * that id. Four child collections are exposed through GetLazyList with getters only. Queries go
 * through WavePlanCriteria, and Code is required, checked for duplicates and used as the display
 * member. WavePlanConfig below maps the entity to the WAVE_PLAN table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Warehouses.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment
{
    #region B2B 磨合及定义 Start
    /// <summary>
    /// 发货波次计划
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(CYVIVO.WMS.Shipment.WavePlanCriteria))]
    [EntityWithConfig(typeof(NoConfig))]
    [CYVIVO.ObjectModel.Label("波次计划")]
    [DisplayMember(nameof(Code))]
    public class WavePlan : DataEntity
    {
        /// <summary>
        /// Parameterless and empty: a new plan carries no values until its properties are set.
        /// </summary>
        public WavePlan() { }

        #region [ Property ]
        /// <summary>
        /// Weak reference id for the transaction subtype. TransactionProperty below is registered
        /// against this id, so the id and the Transaction entity describe the same reference.
        /// </summary>
        [Label("单据小类")]
        public readonly static IRefIdProperty TransactionIdProperty = P<WavePlan>.RegisterRefId<double>(e => e.TransactionId, ReferenceType.Weak);
        /// <summary>
        /// Non-nullable double read with GetRefId. Compare SowStationId, the only nullable
        /// reference id on this entity.
        /// </summary>
        public double TransactionId
        {
            get { return GetRefId(TransactionIdProperty); }
            set { SetRefId(TransactionIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the transaction reference, tied to TransactionIdProperty by the second
        /// RegisterRef argument. The same id/entity pairing is repeated for warehouse, sow station,
        /// assign rule and turnover rule below.
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.Inventory.Transactions.Transaction> TransactionProperty = P<WavePlan>.RegisterRef<CYVIVO.Inventory.Transactions.Transaction>(e => e.Transaction, TransactionIdProperty);
        public CYVIVO.Inventory.Transactions.Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { this.SetRefEntity(TransactionProperty, value); }
        }

        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("编码")]
        public readonly static Property<string> CodeProperty = P<WavePlan>.Register<string>(e => e.Code);

        /// <summary>
        /// CodeProperty carries Required and NotDuplicate, and the class-level DisplayMember names
        /// Code, so this value is what identifies a plan when it is displayed.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public readonly static Property<string> NameProperty = P<WavePlan>.Register<string>(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 是否释放
        /// </summary>
        [Label("是否释放")]
        public readonly static Property<bool> IsReleaseProperty = P<WavePlan>.Register<bool>(e => e.IsRelease);

        /// <summary>
        /// Release flag stored separately from WaveState. Neither this setter nor the WaveState
        /// setter writes the other property.
        /// </summary>
        public bool IsRelease
        {
            get { return GetProperty(IsReleaseProperty); }
            set { SetProperty(IsReleaseProperty, value); }
        }

        /// <summary>
        /// 自动分配播种工位
        /// </summary>
        [Label("自动分配播种工位")]
        public readonly static Property<bool> IsAutoAllotProperty = P<WavePlan>.Register<bool>(e => e.IsAutoAllot);
        /// <summary>
        /// Stored flag only; nothing in this class sets SowStationId from it.
        /// </summary>
        public bool IsAutoAllot
        {
            get { return GetProperty(IsAutoAllotProperty); }
            set { SetProperty(IsAutoAllotProperty, value); }
        }

        /// <summary>
        /// 波次类型
        /// </summary>
        [Label("波次类型")]
        public readonly static Property<CYVIVO.Core.Enums.OrderType> OrderTypeProperty = P<WavePlan>.Register<CYVIVO.Core.Enums.OrderType>(e => e.OrderType);
        /// <summary>
        /// Uses the shared CYVIVO.Core.Enums.OrderType enum, the same type as
        /// WavePlanAddViewModel.OrderType, so values pass between the two without conversion.
        /// </summary>
        public CYVIVO.Core.Enums.OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
        /// <summary>
        /// 仓库Id
        /// </summary>
        public readonly static IRefIdProperty WarehouseIdProperty = P<WavePlan>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Weak);
        public double WarehouseId
        {
            get { return GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<WavePlan>.RegisterRef<CYVIVO.Warehouses.Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }
        /// <summary>
        /// 播种方式
        /// </summary>
        [Label("播种方式")]
        public readonly static Property<CYVIVO.Inventory.Commom.SowType> SowTypeProperty = P<WavePlan>.Register<CYVIVO.Inventory.Commom.SowType>(e => e.SowType);
        public CYVIVO.Inventory.Commom.SowType SowType
        {
            get { return GetProperty(SowTypeProperty); }
            set { SetProperty(SowTypeProperty, value); }
        }

        /// <summary>
        /// 波次发货出库人员商品汇总
        /// </summary>
        public readonly static ListProperty<CYVIVO.Domain.EntityList<WaveShippingOrderDetail>> WaveShippingOrderDetailListProperty = P<WavePlan>.RegisterList<EntityList<WaveShippingOrderDetail>>(e => e.WaveShippingOrderDetailList);
        /// <summary>
        /// Getter only: the list instance comes from GetLazyList on
        /// WaveShippingOrderDetailListProperty. Callers add and remove items on the returned list
        /// instead of assigning a new one.
        /// </summary>
        public CYVIVO.Domain.EntityList<WaveShippingOrderDetail> WaveShippingOrderDetailList
        {
            get { return this.GetLazyList(WaveShippingOrderDetailListProperty); }
        }
        /// <summary>
        /// 波次来源
        /// </summary>
        [Label("波次来源")]
        public readonly static Property<WaveSource> WaveSourceProperty = P<WavePlan>.Register<WaveSource>(e => e.WaveSource);
        public WaveSource WaveSource
        {
            get { return GetProperty(WaveSourceProperty); }
            set { SetProperty(WaveSourceProperty, value); }
        }
        /// <summary>
        /// 播种工位
        /// </summary>
        [Label("播种工位")]
        public readonly static IRefIdProperty SowStationIdProperty = P<WavePlan>.RegisterRefId<double>(e => e.SowStationId, ReferenceType.Weak);
        /// <summary>
        /// Nullable id read and written through GetRefNullableId/SetRefNullableId, so null is an
        /// accepted value for a plan's sow station.
        /// </summary>
        public double? SowStationId
        {
            get { return GetRefNullableId(SowStationIdProperty); }
            set { SetRefNullableId(SowStationIdProperty, value); }
        }

        /// <summary>
        /// 播种工位
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.WMS.Shipment.SowStation> SowStationProperty = P<WavePlan>.RegisterRef<CYVIVO.WMS.Shipment.SowStation>(e => e.SowStation, SowStationIdProperty);
        public CYVIVO.WMS.Shipment.SowStation SowStation
        {
            get { return GetRefEntity(SowStationProperty); }
            set { SetRefEntity(SowStationProperty, value); }
        }

        /// <summary>
        ///分配规则Id
        /// </summary>
        public readonly static IRefIdProperty AssignRuleIdProperty = P<WavePlan>.RegisterRefId<double>(e => e.AssignRuleId, ReferenceType.Weak);
        public double AssignRuleId
        {
            get { return GetRefId(AssignRuleIdProperty); }
            set { SetRefId(AssignRuleIdProperty, value); }
        }

        /// <summary>
        /// 分配规则 
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.Inventory.Strategy.AssignRule> AssignRuleProperty = P<WavePlan>.RegisterRef<CYVIVO.Inventory.Strategy.AssignRule>(e => e.AssignRule, AssignRuleIdProperty);
        /// <summary>
        /// AssignRuleId and TurnOverRuleId are non-nullable here. WavePlanAddViewModel marks both
        /// as Required default rules.
        /// </summary>
        public CYVIVO.Inventory.Strategy.AssignRule AssignRule
        {
            get { return GetRefEntity(AssignRuleProperty); }
            set { SetRefEntity(AssignRuleProperty, value); }
        }

        /// <summary>
        ///周转规则Id
        /// </summary>
        public readonly static IRefIdProperty TurnOverRuleIdProperty = P<WavePlan>.RegisterRefId<double>(e => e.TurnOverRuleId, ReferenceType.Weak);
        public double TurnOverRuleId
        {
            get { return GetRefId(TurnOverRuleIdProperty); }
            set { SetRefId(TurnOverRuleIdProperty, value); }
        }
        /// <summary>
        /// 周转规则 
        /// </summary>
        public readonly static RefEntityProperty<CYVIVO.Inventory.Strategy.TurnOverRule> TurnOverRuleProperty = P<WavePlan>.RegisterRef<CYVIVO.Inventory.Strategy.TurnOverRule>(e => e.TurnOverRule, TurnOverRuleIdProperty);
        public CYVIVO.Inventory.Strategy.TurnOverRule TurnOverRule
        {
            get { return GetRefEntity(TurnOverRuleProperty); }
            set { SetRefEntity(TurnOverRuleProperty, value); }
        }
        /// <summary>
        /// 波次发货出库单列表
        /// </summary>
        public readonly static ListProperty<EntityList<WaveShippingOrder>> WaveShippingOrderListProperty = P<WavePlan>.RegisterList<EntityList<WaveShippingOrder>>(e => e.WaveShippingOrderList);
        /// <summary>
        /// Orders grouped into this wave, held in the same getter-only list pattern as
        /// WaveShippingOrderDetailList.
        /// </summary>
        public EntityList<WaveShippingOrder> WaveShippingOrderList
        {
            get { return this.GetLazyList(WaveShippingOrderListProperty); }

        }
        /// <summary>
        /// 波次计划明细列表
        /// </summary>
        public readonly static ListProperty<EntityList<WavePlanDetail>> WavePlanDetailListProperty = P<WavePlan>.RegisterList<EntityList<WavePlanDetail>>(e => e.WavePlanDetailList);
        public EntityList<WavePlanDetail> WavePlanDetailList
        {
            get { return this.GetLazyList(WavePlanDetailListProperty); }
        }

        /// <summary>
        /// 波次状态
        /// </summary>
        [Label("波次状态")]
        public readonly static Property<WaveState> WaveStateProperty = P<WavePlan>.Register<WaveState>(e => e.WaveState);

        /// <summary>
        /// Wave state is an enum property independent of IsRelease, with no derived value in this
        /// class.
        /// </summary>
        public WaveState WaveState
        {
            get { return GetProperty(WaveStateProperty); }
            set { SetProperty(WaveStateProperty, value); }
        }

        /// <summary>
        /// 播种细度
        /// </summary>
        [Label("播种细度")]
        public readonly static Property<SowFineness> SowSmallProperty = P<WavePlan>.Register<SowFineness>(e => e.SowFineness);

        /// <summary>
        /// The descriptor for this property is SowSmallProperty, not SowFinenessProperty. Code that
        /// addresses the property by descriptor must use that field name.
        /// </summary>
        public SowFineness SowFineness
        {
            get { return GetProperty(SowSmallProperty); }
            set { SetProperty(SowSmallProperty, value); }
        }

        /// <summary>
        /// 货主编码
        /// </summary>
        [Label("货主编码")]
        [MaxLength(80)]
        public readonly static Property<string> ShipperCodeProperty = P<WavePlan>.Register<string>(e => e.ShipperCode);
        /// <summary>
        /// MaxLength(80) is declared on ShipperCodeProperty, which carries no Required attribute
        /// here. WavePlanAddViewModel.ShipperCode is Required but declares no length limit.
        /// </summary>
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
            set { SetProperty(ShipperCodeProperty, value); }
        }

        /// <summary>
        /// 波次规则编码
        /// </summary>
        [Label("波次规则编码")]
        public readonly static Property<string> WaveRuleCodeProperty = P<WavePlan>.Register<string>(e => e.WaveRuleCode);
        /// <summary>
        /// Keeps the wave rule only as a code string, not as an id/entity reference pair like
        /// AssignRule and TurnOverRule.
        /// </summary>
        public string WaveRuleCode
        {
            get { return GetProperty(WaveRuleCodeProperty); }
            set { SetProperty(WaveRuleCodeProperty, value); }
        }

        /// <summary>
        /// 波次播种稽核
        /// </summary>
        public readonly static ListProperty<EntityList<WavePlanAssign>> WavePlanAssignListProperty = P<WavePlan>.RegisterList<EntityList<WavePlanAssign>>(e => e.WavePlanAssignList);
        /// <summary>
        /// Getter-only list like the other three. Its items come from WavePlanAssignListProperty.
        /// </summary>
        public EntityList<WavePlanAssign> WavePlanAssignList
        {
            get { return this.GetLazyList(WavePlanAssignListProperty); }
        }
        #endregion
    }
    #endregion B2B 磨合及定义 End
}

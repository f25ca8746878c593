/*
 * Stores the settings of a manual wave plan as a serializable root entity that extends
 * BaseWaveLimit; the class adds data only, with no methods of its own. Each setting is a static
 * registered key from P<HandWavePlan> paired with an instance property. That property's getter and
 * setter call the base accessors, so values go into the entity's property store rather than into
 * fields. References to other entities are split into an id key registered with RegisterRefId and
 * an entity key registered with RegisterRef that names that id key. The remaining settings are
 * wave rule criteria: nullable lower and upper bounds on order lines, quantity, weight, volume,
 * days and times, plus order number, customer, department, document subtype and item lists.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Transactions;
using CYVIVO.ObjectModel;
using CYVIVO.ObjectModel.Validation;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 手工波次分配方案
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("手工波次方案")]
    public class HandWavePlan : BaseWaveLimit
    {
        /// <summary>
        /// 是否分配播种位置
        /// </summary>
        [Label("自动分配播种工位")]
        public static readonly Property<bool> IsAutoAllotProperty = P<HandWavePlan>.Register(e => e.IsAutoAllot);

        /// <summary>
        ///是否分配播种位置
        /// </summary>
        [DataType(DataType.Boolean)]
        public bool IsAutoAllot
        {
            // Reads the flag from the store under IsAutoAllotProperty; as a non-nullable bool it
            // only ever yields true or false, with no separate unset state like the nullable rule
            // bounds further down.
            get { return GetProperty(IsAutoAllotProperty); }
            // Writes through SetProperty into the same store the getter reads, so there is no
            // backing field to keep in step.
            set { SetProperty(IsAutoAllotProperty, value); }
        }

        /// <summary>
        /// 波次上限
        /// </summary>
        [Label("生成波次上限")]
        [Required]
        public static readonly Property<int> WaveUpLimitProperty = P<HandWavePlan>.Register(e => e.WaveUpLimit);
        /// <summary>
        /// 波次上限
        /// </summary>
        public int WaveUpLimit
        {
            // A plain int, so the cap on generated waves always has a number; this differs from
            // the int? bounds below, which can be null.
            get { return GetProperty(WaveUpLimitProperty); }
            // Stores the cap under WaveUpLimitProperty; the [Required] attribute sits on that
            // static key, not on this accessor.
            set { SetProperty(WaveUpLimitProperty, value); }
        }
        /// <summary>
        /// 仓库ID
        /// </summary>
        [Label("仓库")]
        [Required]
        public static readonly IRefIdProperty WarehouseIdProperty = P<HandWavePlan>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        /// 仓库ID
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public double WarehouseId
        {
            // Returns the referenced warehouse id as a non-nullable double through GetRefId,
            // unlike the customer, department and subtype ids near the end, which use
            // GetRefNullableId and can be null.
            get { return GetRefId(WarehouseIdProperty); }
            // Changes only the id; WarehouseProperty is registered with WarehouseIdProperty as its
            // id key, so the id and the Warehouse entity describe one reference and should be
            // changed with that in mind.
            set { SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<HandWavePlan>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        [Composition]
        public Warehouse Warehouse
        {
            // Reads the warehouse entity through WarehouseProperty, the key whose registration
            // names WarehouseIdProperty as its id.
            get { return GetRefEntity(WarehouseProperty); }
            // Assigns the entity through SetRefEntity on the registered pair instead of writing
            // WarehouseId directly.
            set { SetRefEntity(WarehouseProperty, value); }
        }
        /// <summary>
        /// 周转规则ID
        /// </summary>
        public static readonly IRefIdProperty TurnOverRuleIdProperty = P<HandWavePlan>.RegisterRefId(e => e.TurnOverRuleId);
        /// <summary>
        /// 周转规则ID
        /// </summary>
        public double TurnOverRuleId
        {
            // This id key has no [Required] or label, yet the getter still uses the non-nullable
            // GetRefId, so the value is a double rather than a double?.
            get { return GetRefId(TurnOverRuleIdProperty); }
            // Sets only the id half of the TurnOverRule pair.
            set { SetRefId(TurnOverRuleIdProperty, value); }
        }
        /// <summary>
        /// 周转规则
        /// </summary>
        public static readonly RefEntityProperty<TurnOverRule> TurnOverRuleProperty = P<HandWavePlan>.RegisterRef(e => e.TurnOverRule, TurnOverRuleIdProperty);
        /// <summary>
        /// 周转规则
        /// </summary>
        [Composition]
        public TurnOverRule TurnOverRule
        {
            // Reads the turnover rule entity through TurnOverRuleProperty, which is registered
            // against TurnOverRuleIdProperty.
            get { return GetRefEntity(TurnOverRuleProperty); }
            // Stores the entity through the same registered pair.
            set { SetRefEntity(TurnOverRuleProperty, value); }
        }
        /// <summary>
        /// 分配规则ID
        /// </summary>
        public static readonly IRefIdProperty AssignRuleIdProperty = P<HandWavePlan>.RegisterRefId(e => e.AssignRuleId);
        /// <summary>
        /// 分配规则ID
        /// </summary>
        public double AssignRuleId
        {
            // Non-nullable id for the plan's assign rule; SelOrderAssignRuleId near the end is a
            // separate, nullable reference of the same AssignRule type stored under a different
            // key.
            get { return GetRefId(AssignRuleIdProperty); }
            // Sets only the id half of the AssignRule pair.
            set { SetRefId(AssignRuleIdProperty, value); }
        }
        /// <summary>
        /// 分配规则
        /// </summary>
        public static readonly RefEntityProperty<AssignRule> AssignRuleProperty = P<HandWavePlan>.RegisterRef(e => e.AssignRule, AssignRuleIdProperty);
        /// <summary>
        /// 分配规则
        /// </summary>
        [Composition]
        public AssignRule AssignRule
        {
            // Reads the assign rule entity registered against AssignRuleIdProperty.
            get { return GetRefEntity(AssignRuleProperty); }
            set { SetRefEntity(AssignRuleProperty, value); }
        }
        /// <summary>
        /// 播种方式
        /// </summary>
        [Label("播种方式")]

        public static readonly Property<SowType> SowTypeProperty = P<HandWavePlan>.Register(e => e.SowType);
        /// <summary>
        /// 播种方式
        /// </summary>
        public SowType SowType
        {
            // Non-nullable SowType enum read from the store, so it always holds one of the enum's
            // values rather than null.
            get { return GetProperty(SowTypeProperty); }
            // Stores the sowing mode under SowTypeProperty.
            set { SetProperty(SowTypeProperty, value); }
        }

        /// <summary>
        /// 波次大类
        /// </summary>
        [Label("波次类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<HandWavePlan>.Register(e => e.OrderType);
        /// <summary>
        /// 波次类型
        /// </summary>
        public OrderType OrderType
        {
            // OrderType here is non-nullable, while WaveRuleSelOrderOrderType below is OrderType?;
            // the two are separate settings of the same enum under different keys.
            get { return GetProperty(OrderTypeProperty); }
            // Writes the wave order type under OrderTypeProperty only; the nullable rule type
            // further down is unaffected.
            set { SetProperty(OrderTypeProperty, value); }
        }
        /// <summary>
        /// 播种细度
        /// </summary>
        [Label("播种细度")]
        public static readonly Property<SowFineness> SowFinenessProperty = P<HandWavePlan>.Register(e => e.SowFineness);
        /// <summary>
        /// 播种细度
        /// </summary>
        public SowFineness SowFineness
        {
            // Non-nullable SowFineness enum read from the store.
            get { return GetProperty(SowFinenessProperty); }
            // Stores the sowing granularity under SowFinenessProperty.
            set { SetProperty(SowFinenessProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("方案名称")]
        [NotDuplicate]
        public static readonly Property<string> NameProperty = P<HandWavePlan>.Register(e => e.Name);
        /// <summary>
        /// 方案名称
        /// </summary>
        public string Name
        {
            // The [NotDuplicate] attribute on NameProperty marks the plan name as a value that
            // should not repeat across plans; the accessor itself does no checking.
            get { return GetProperty(NameProperty); }
            // Writes the name as given, with no trimming or length limit declared here.
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 波次方案可见度
        /// </summary>
        [Label("方案可见度")]
        public static readonly Property<WavePlanCanSee> WavePlanCanSeeProperty = P<HandWavePlan>.Register(e => e.WavePlanCanSee);
        /// <summary>
        /// 当前波次方案可见度
        /// </summary>
        public WavePlanCanSee WavePlanCanSee
        {
            // Reads which WavePlanCanSee value applies to this plan from the store.
            get { return GetProperty(WavePlanCanSeeProperty); }
            // Stores the visibility value under WavePlanCanSeeProperty.
            set { SetProperty(WavePlanCanSeeProperty, value); }

        }
        /// <summary>
        /// 员工Id
        /// </summary>
        [Label("员工Id")]
        public static readonly Property<double?> EmployeeIdProperty = P<HandWavePlan>.Register(e => e.EmployeeId);
        /// <summary>
        /// 员工Id
        /// </summary>
        public double? EmployeeId
        {
            // EmployeeId is a plain Property<double?> rather than a RegisterRefId pair, so no
            // Employee entity property is attached to it; null leaves it empty.
            get { return GetProperty(EmployeeIdProperty); }
            // Accepts null because the value type is double?.
            set { SetProperty(EmployeeIdProperty, value); }
        }

        /// <summary>
        /// 运输公司
        /// </summary>
        [Label("运输公司")]

        public static readonly Property<string> TransportCompanyProperty = P<HandWavePlan>.Register(p => p.TransportCompany);
        /// <summary>
        /// 运输公司
        /// </summary>
        [DataType(DataType.String)]
        [Length(100)]
        public string TransportCompany
        {
            // The key declares a 100-character length and string type; the accessor passes the
            // text through unchanged.
            get { return GetProperty(TransportCompanyProperty); }
            // Stores the transport company text under TransportCompanyProperty.
            set { SetProperty(TransportCompanyProperty, value); }
        }

        /// <summary>
        /// 波次规则 - 订单优先级上限
        /// </summary>
        [Label("订单优先级")]

        public static readonly Property<PriorityType?> PriorityTypeProperty = P<HandWavePlan>.Register(p => p.PriorityType);

        /// <summary>
        /// 波次规则 - 订单优先级上限
        /// </summary>
        [DataType(DataType.Int)]
        public PriorityType? PriorityType
        {
            // Nullable PriorityType declared with DataType.Int, so the enum is described as an
            // integer and may also be absent.
            get { return GetProperty(PriorityTypeProperty); }
            // Assigning null leaves the priority criterion unset.
            set { SetProperty(PriorityTypeProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 波次类型
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType?> WaveRuleSelOrderOrderTypeProperty = P<HandWavePlan>.Register(p => p.WaveRuleSelOrderOrderType);
        /// <summary>
        /// 波次规则 - 波次类型
        /// </summary>
        [DataType(DataType.Int)]
        public OrderType? WaveRuleSelOrderOrderType
        {
            // Nullable order type used as a rule criterion, held apart from the non-nullable
            // OrderType above.
            get { return GetProperty(WaveRuleSelOrderOrderTypeProperty); }
            // Stores the rule's order type, or null for none.
            set { SetProperty(WaveRuleSelOrderOrderTypeProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单行下限
        /// </summary>
        [Label("属性名")]
        public static readonly Property<int?> SelLineLowLimitProperty = P<HandWavePlan>.Register(p => p.SelLineLowLimit);

        /// <summary>
        /// 波次规则 - 订单行下限
        /// </summary>
        [DataType(DataType.Int)]
        public int? SelLineLowLimit
        {
            // Lower bound on order lines. It and SelLineUpLimit are separate nullable keys, and
            // this class keeps no ordering rule between them, so for example low 5 and up 3 can
            // both be stored.
            get { return GetProperty(SelLineLowLimitProperty); }
            // Assigning null clears the lower line bound.
            set { SetProperty(SelLineLowLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单行上限
        /// </summary>
        [Label("订单行上限")]
        public static readonly Property<int?> SelLineUpLimitProperty = P<HandWavePlan>.Register(p => p.SelLineUpLimit);

        /// <summary>
        /// 波次规则 - 订单行上限
        /// </summary>
        [DataType(DataType.Int)]
        public int? SelLineUpLimit
        {
            // Upper bound on order lines, paired with SelLineLowLimit above.
            get { return GetProperty(SelLineUpLimitProperty); }
            // Stores the upper line bound, or null.
            set { SetProperty(SelLineUpLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订货数量上限
        /// </summary>
        [Label("订货数上限")]
        public static readonly Property<decimal?> SelQtyUpLimitProperty = P<HandWavePlan>.Register(p => p.SelQtyUpLimit);

        /// <summary>
        /// 波次规则 - 订货数量上限
        /// </summary>
        [DataType(DataType.Decimal)]
        public decimal? SelQtyUpLimit
        {
            // Quantity bounds use decimal?, so fractional quantities such as 2.5 can be held and
            // null means no value.
            get { return GetProperty(SelQtyUpLimitProperty); }
            // Stores the upper quantity bound.
            set { SetProperty(SelQtyUpLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订货数量下限
        /// </summary>
        [Label("订货数下限")]
        public static readonly Property<decimal?> SelQtyLowLimitProperty = P<HandWavePlan>.Register(p => p.SelQtyLowLimit);

        /// <summary>
        /// 波次规则 - 订货数量下限
        /// </summary>
        [DataType(DataType.Decimal)]
        public decimal? SelQtyLowLimit
        {
            // Lower quantity bound, stored under its own key independent of SelQtyUpLimit.
            get { return GetProperty(SelQtyLowLimitProperty); }
            // Stores the lower quantity bound, or null.
            set { SetProperty(SelQtyLowLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单重量上限
        /// </summary>
        [Label("重量上限(KG)")]
        public static readonly Property<decimal?> SelWeightUpLimitProperty = P<HandWavePlan>.Register(p => p.SelWeightUpLimit);
        /// <summary>
        /// 波次规则 - 订单重量上限
        /// </summary>
        [DataType(DataType.Int)]
        public decimal? SelWeightUpLimit
        {
            // Weight bound in kilograms per its label; the value is decimal? while the declared
            // DataType is Int.
            get { return GetProperty(SelWeightUpLimitProperty); }
            // Stores the upper weight bound.
            set { SetProperty(SelWeightUpLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单重量下限
        /// </summary>
        [Label("重量下限(KG)")]
        public static readonly Property<decimal?> SelWeightLowLimitProperty = P<HandWavePlan>.Register(p => p.SelWeightLowLimit);
        /// <summary>
        /// 波次规则 - 订单重量下限
        /// </summary>
        [DataType(DataType.Int)]
        public decimal? SelWeightLowLimit
        {
            // Lower weight bound, the partner of SelWeightUpLimit.
            get { return GetProperty(SelWeightLowLimitProperty); }
            // Stores the lower weight bound, or null.
            set { SetProperty(SelWeightLowLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单体积上限
        /// </summary>
        [Label("体积上限(M³)")]
        public static readonly Property<decimal?> SelVolumeUpLimitProperty = P<HandWavePlan>.Register(e => e.SelVolumeUpLimit);
        /// <summary>
        /// 波次规则 - 订单体积上限
        /// </summary>
        [DataType(DataType.Int)]
        public decimal? SelVolumeUpLimit
        {
            // Volume bound in cubic metres per its label; again decimal? with DataType.Int
            // declared.
            get { return GetProperty(SelVolumeUpLimitProperty); }
            // Stores the upper volume bound.
            set { SetProperty(SelVolumeUpLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单体积下限
        /// </summary>
        [Label("体积下限(M³)")]
        public static readonly Property<decimal?> SelVolumeLowLimitProperty = P<HandWavePlan>.Register(p => p.SelVolumeLowLimit);
        /// <summary>
        /// 波次规则 - 订单体积下限
        /// </summary>
        [DataType(DataType.Int)]
        public decimal? SelVolumeLowLimit
        {
            // Lower volume bound, paired with SelVolumeUpLimit.
            get { return GetProperty(SelVolumeLowLimitProperty); }
            // Stores the lower volume bound, or null.
            set { SetProperty(SelVolumeLowLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单发货天数上限
        /// </summary>
        [Label("发货天数上限")]

        public static readonly Property<int?> ShippingDayUpLimitProperty = P<HandWavePlan>.Register(p => p.ShippingDayUpLimit);
        /// <summary>
        /// 波次规则 - 订单发货天数上限
        /// </summary>
        [DataType(DataType.Int)]
        public int? ShippingDayUpLimit
        {
            // Shipping criteria come in two forms: whole-day counts as int? here, and points in
            // time as DateTime? below; each bound is optional.
            get { return GetProperty(ShippingDayUpLimitProperty); }
            // Stores the upper shipping-day count.
            set { SetProperty(ShippingDayUpLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单发货天数下限
        /// </summary>
        [Label("发货天数下限")]
        public static readonly Property<int?> ShippingDayLowLimitProperty = P<HandWavePlan>.Register(p => p.ShippingDayLowLimit);
        /// <summary>
        /// 波次规则 - 订单发货天数下限
        /// </summary>
        [DataType(DataType.Int)]
        public int? ShippingDayLowLimit
        {
            // Lower shipping-day count, independent of the upper one.
            get { return GetProperty(ShippingDayLowLimitProperty); }
            // Stores the lower shipping-day count, or null.
            set { SetProperty(ShippingDayLowLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单发货时间上限
        /// </summary>
        [Label("发货时间上限")]

        public static readonly Property<DateTime?> ShippingTimeUpLimitProperty = P<HandWavePlan>.Register(p => p.ShippingTimeUpLimit);
        /// <summary>
        /// 波次规则 - 订单发货时间上限
        /// </summary>
        [DataType(DataType.DateTime)]
        public DateTime? ShippingTimeUpLimit
        {
            // Upper shipping time as a nullable DateTime.
            get { return GetProperty(ShippingTimeUpLimitProperty); }
            // Stores the upper shipping time.
            set { SetProperty(ShippingTimeUpLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单发货时间下限
        /// </summary>
        [Label("发货时间下限")]
        public static readonly Property<DateTime?> ShippingTimeLowLimitProperty = P<HandWavePlan>.Register(p => p.ShippingTimeLowLimit);
        /// <summary>
        /// 波次规则 - 订单发货时间下限
        /// </summary>
        [DataType(DataType.DateTime)]
        public DateTime? ShippingTimeLowLimit
        {
            // Lower shipping time as a nullable DateTime.
            get { return GetProperty(ShippingTimeLowLimitProperty); }
            // Stores the lower shipping time, or null.
            set { SetProperty(ShippingTimeLowLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单交货天数上限
        /// </summary>
        [Label("交货天数上限")]

        public static readonly Property<int?> DeliveryDayUpLimitProperty = P<HandWavePlan>.Register(p => p.DeliveryDayUpLimit);
        /// <summary>
        /// 波次规则 - 订单交货天数上限
        /// </summary>
        [DataType(DataType.Int)]
        public int? DeliveryDayUpLimit
        {
            // Delivery criteria mirror the shipping ones: day counts as int? and times as
            // DateTime?, each stored under its own key.
            get { return GetProperty(DeliveryDayUpLimitProperty); }
            // Stores the upper delivery-day count.
            set { SetProperty(DeliveryDayUpLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单交货天数下限
        /// </summary>
        [Label("交货天数下限")]
        public static readonly Property<int?> DeliveryDayLowLimitProperty = P<HandWavePlan>.Register(p => p.DeliveryDayLowLimit);
        /// <summary>
        /// 波次规则 - 订单交货天数下限
        /// </summary>
        [DataType(DataType.Int)]
        public int? DeliveryDayLowLimit
        {
            // Lower delivery-day count.
            get { return GetProperty(DeliveryDayLowLimitProperty); }
            // Stores the lower delivery-day count, or null.
            set { SetProperty(DeliveryDayLowLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单交货时间上限
        /// </summary>
        [Label("交货时间上限")]
        
        public static readonly Property<DateTime?> DeliveryTimeUpLimitProperty = P<HandWavePlan>.Register(p => p.DeliveryTimeUpLimit);
        /// <summary>
        /// 波次规则 - 订单交货时间上限
        /// </summary>
        [DataType(DataType.DateTime)]
        public DateTime? DeliveryTimeUpLimit
        {
            // Upper delivery time as a nullable DateTime.
            get { return GetProperty(DeliveryTimeUpLimitProperty); }
            // Stores the upper delivery time.
            set { SetProperty(DeliveryTimeUpLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单交货时间下限
        /// </summary>
        [Label("交货时间下限")]
        public static readonly Property<DateTime?> DeliveryTimeLowLimitProperty = P<HandWavePlan>.Register(p => p.DeliveryTimeLowLimit);
        /// <summary>
        /// 波次规则 - 订单交货时间下限
        /// </summary>
        [DataType(DataType.DateTime)]
        public DateTime? DeliveryTimeLowLimit
        {
            // Lower delivery time as a nullable DateTime.
            get { return GetProperty(DeliveryTimeLowLimitProperty); }
            // Stores the lower delivery time, or null.
            set { SetProperty(DeliveryTimeLowLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单创建天数上限
        /// </summary>
        [Label("创建天数上限")]
        

        public static readonly Property<int?> CreateDayUpLimitProperty = P<HandWavePlan>.Register(p => p.CreateDayUpLimit);
        /// <summary>
        /// 波次规则 - 订单创建天数上限
        /// </summary>
        [DataType(DataType.Int)]
        public int? CreateDayUpLimit
        {
            // Creation criteria follow the same pattern again: day counts as int? and times as
            // DateTime?.
            get { return GetProperty(CreateDayUpLimitProperty); }
            // Stores the upper creation-day count.
            set { SetProperty(CreateDayUpLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单创建天数下限
        /// </summary>
        [Label("创建天数下限")]
        public static readonly Property<int?> CreateDayLowLimitProperty = P<HandWavePlan>.Register(p => p.CreateDayLowLimit);
        /// <summary>
        /// 波次规则 - 订单创建天数下限
        /// </summary>
        [DataType(DataType.Int)]
        public int? CreateDayLowLimit
        {
            // Lower creation-day count.
            get { return GetProperty(CreateDayLowLimitProperty); }
            // Stores the lower creation-day count, or null.
            set { SetProperty(CreateDayLowLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单创建时间上限
        /// </summary>
        [Label("创建时间上限")]

        public static readonly Property<DateTime?> CreateTimeUpLimitProperty = P<HandWavePlan>.Register(p => p.CreateTimeUpLimit);
        /// <summary>
        /// 波次规则 - 订单创建时间上限
        /// </summary>
        [DataType(DataType.DateTime)]
        public DateTime? CreateTimeUpLimit
        {
            // Upper creation time as a nullable DateTime.
            get { return GetProperty(CreateTimeUpLimitProperty); }
            // Stores the upper creation time.
            set { SetProperty(CreateTimeUpLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 - 订单创建时间下限
        /// </summary>
        [Label("创建时间下限")]
        public static readonly Property<DateTime?> CreateTimeLowLimitProperty = P<HandWavePlan>.Register(p => p.CreateTimeLowLimit);
        /// <summary>
        /// 波次规则 - 订单创建时间下限
        /// </summary>
        [DataType(DataType.DateTime)]
        public DateTime? CreateTimeLowLimit
        {
            // Lower creation time as a nullable DateTime.
            get { return GetProperty(CreateTimeLowLimitProperty); }
            // Stores the lower creation time, or null.
            set { SetProperty(CreateTimeLowLimitProperty, value); }
        }
        /// <summary>
        /// 波次规则 -相关单号
        /// </summary>
        [Label("相关单号")]

        public static readonly Property<string> OrderNoProperty = P<HandWavePlan>.Register(p => p.OrderNo);
        /// <summary>
        /// 波次方案规则 -相关单号
        /// </summary>
        public string OrderNo
        {
            // Related order number as free text; unlike TransportCompany, no length is declared
            // for it.
            get { return GetProperty(OrderNoProperty); }
            // Stores the order number text as given.
            set { SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// 是否不含序列物料
        /// </summary>
        [Label("不包含序列号物料")]
        public static readonly Property<bool> IsNotSNProperty = P<HandWavePlan>.Register(e => e.IsNotSN);
        /// <summary>
        /// 是否不含序列物料
        /// </summary>
        [DataType(DataType.Boolean)]
        public bool IsNotSN
        {
            // Non-nullable flag for excluding serial-number items; it holds only true or false.
            get { return GetProperty(IsNotSNProperty); }
            // Stores the flag under IsNotSNProperty.
            set { SetProperty(IsNotSNProperty, value); }
        }


        #region
        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<HandWavePlan>.RegisterRefId(e => e.CustomerId);
        /// <summary>
        /// 客户
        /// </summary>
        public double? CustomerId
        {
            // Customer id read through GetRefNullableId, so null means the plan names no customer.
            get { return GetRefNullableId(CustomerIdProperty); }
            // Accepts null because the value is double?, which clears the customer id.
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<HandWavePlan>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 客户
        /// </summary>
        [Composition]
        public Customer Customer
        {
            // Reads the customer entity through CustomerProperty, registered against
            // CustomerIdProperty.
            get { return GetRefEntity(CustomerProperty); }
            // Assigns the customer entity through the registered pair.
            set { SetRefEntity(CustomerProperty, value); }
        }
        /// <summary>
        /// 部门
        /// </summary>
        [Label("部门")]

        public static readonly IRefIdProperty EnterpriseIdProperty = P<HandWavePlan>.RegisterRefId(e => e.EnterpriseId);
        /// <summary>
        /// 部门
        /// </summary>
        public double? EnterpriseId
        {
            // Department id, nullable in the same way as CustomerId.
            get { return GetRefNullableId(EnterpriseIdProperty); }
            // Accepts null to leave the department unset.
            set { SetRefNullableId(EnterpriseIdProperty, value); }
        }

        /// <summary>
        /// 部门
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<HandWavePlan>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        /// <summary>
        /// 部门
        /// </summary>
        [Composition]
        public Enterprise Enterprise
        {
            // Reads the Enterprise entity registered against EnterpriseIdProperty.
            get { return GetRefEntity(EnterpriseProperty); }
            // Assigns the department entity through the registered pair.
            set { SetRefEntity(EnterpriseProperty, value); }
        }
        /// <summary>
        /// 单据类型
        /// </summary>
        [Label("单据小类")]

        public static readonly IRefIdProperty TransactionIdProperty = P<HandWavePlan>.RegisterRefId(e => e.TransactionId);
        /// <summary>
        /// 单据类型
        /// </summary>
        public double? TransactionId
        {
            // Document subtype id, nullable, paired with the Transaction entity below.
            get { return GetRefNullableId(TransactionIdProperty); }
            // Accepts null to leave the subtype unset.
            set { SetRefNullableId(TransactionIdProperty, value); }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<HandWavePlan>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// 单据类型
        /// </summary>
        [Composition]
        public Transaction Transaction
        {
            // Reads the Transaction entity registered against TransactionIdProperty.
            get { return GetRefEntity(TransactionProperty); }
            // Assigns the subtype entity through the registered pair.
            set { SetRefEntity(TransactionProperty, value); }
        }
        /// <summary>
        /// 分配规则
        /// </summary>
        [Label("分配规则")]
        public static readonly IRefIdProperty SelOrderAssignRuleIdProperty = P<HandWavePlan>.RegisterRefId(e => e.SelOrderAssignRuleId);
        /// <summary>
        /// 分配规则
        /// </summary>
        public double? SelOrderAssignRuleId
        {
            // Nullable assign rule id used as a rule criterion, independent of the required-style
            // AssignRuleId above even though both point to AssignRule.
            get { return GetRefNullableId(SelOrderAssignRuleIdProperty); }
            // Accepts null, which clears only this criterion and not AssignRuleId.
            set { SetRefNullableId(SelOrderAssignRuleIdProperty, value); }
        }

        /// <summary>
        /// 分配规则
        /// </summary>
        public static readonly RefEntityProperty<AssignRule> SelOrderAssignRuleProperty = P<HandWavePlan>.RegisterRef(e => e.SelOrderAssignRule, SelOrderAssignRuleIdProperty);
        /// <summary>
        /// 分配规则
        /// </summary>
        [Composition]
        public AssignRule SelOrderAssignRule
        {
            // Reads the AssignRule entity registered against SelOrderAssignRuleIdProperty.
            get { return GetRefEntity(SelOrderAssignRuleProperty); }
            // Assigns the criterion's assign rule through its own registered pair.
            set { SetRefEntity(SelOrderAssignRuleProperty, value); }
        }

        /// <summary>
        /// 周转规则
        /// </summary>
        [Label("周转规则")]
        public static readonly IRefIdProperty SelOrderTurnOverRuleIdProperty = P<HandWavePlan>.RegisterRefId(e => e.SelOrderTurnOverRuleId);
        /// <summary>
        /// 周转规则
        /// </summary>
        public double? SelOrderTurnOverRuleId
        {
            // Nullable turnover rule id for the criteria, separate from the non-nullable
            // TurnOverRuleId above.
            get { return GetRefNullableId(SelOrderTurnOverRuleIdProperty); }
            // Accepts null, which clears only this criterion.
            set { SetRefNullableId(SelOrderTurnOverRuleIdProperty, value); }
        }

        /// <summary>
        /// 周转规则
        /// </summary>
        public static readonly RefEntityProperty<TurnOverRule> SelOrderTurnOverRuleProperty = P<HandWavePlan>.RegisterRef(e => e.SelOrderTurnOverRule, SelOrderTurnOverRuleIdProperty);
        /// <summary>
        /// 周转规则
        /// </summary>
        [Composition]
        public TurnOverRule SelOrderTurnOverRule
        {
            // Reads the TurnOverRule entity registered against SelOrderTurnOverRuleIdProperty.
            get { return GetRefEntity(SelOrderTurnOverRuleProperty); }
            // Assigns the criterion's turnover rule through its own registered pair.
            set { SetRefEntity(SelOrderTurnOverRuleProperty, value); }
        }

        /// <summary>
        /// 波次规则 - 物料
        /// </summary>
        [Label("物料Id集合")]
        public static readonly Property<string> SelOrderItemsProperty = P<HandWavePlan>.Register(p => p.SelOrderItems);
        /// <summary>
        /// 波次规则 - 物料
        /// </summary>
        [DataType(DataType.String)]
        [Length(2000)]
        public string SelOrderItems
        {
            // Item ids are held as one string of up to 2000 characters, per the key's Length
            // attribute; this class does not define how the ids are separated.
            get { return GetProperty(SelOrderItemsProperty); }
            // Stores the item id string as given.
            set { SetProperty(SelOrderItemsProperty, value); }
        }
        /// <summary>
        /// 物料名字集合
        /// </summary>
        [Label("包含物料")]
        public static readonly Property<string> ItemNamesProperty = P<HandWavePlan>.Register(e => e.ItemNames);
        /// <summary>
        /// 物料名字集合
        /// </summary>
        [DataType(DataType.String)]
        [Length(2000)]
        public string ItemNames
        {
            // Item names are a separate 2000-character string; nothing here derives them from
            // SelOrderItems.
            get { return GetProperty(ItemNamesProperty); }
            // Stores the item names as given.
            set { SetProperty(ItemNamesProperty, value); }
        }
        /// <summary>
        /// 物料名字集合 显示
        /// </summary>
        [Label("包含物料")]
        public static readonly Property<string> ItemNamesDisplayProperty = P<HandWavePlan>.Register(e => e.ItemNamesDisplay);
        /// <summary>
        /// 物料名字集合 显示
        /// </summary>
        [DataType(DataType.String)]
        [Length(2000)]
        public string ItemNamesDisplay
        {
            // Shares its label with ItemNames but has its own key, so the display text and
            // ItemNames are stored independently.
            get { return GetProperty(ItemNamesDisplayProperty); }
            // Stores the display text as given.
            set { SetProperty(ItemNamesDisplayProperty, value); }
        }

        #endregion

    }
}

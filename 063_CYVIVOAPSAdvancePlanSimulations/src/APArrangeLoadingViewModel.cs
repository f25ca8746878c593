/*
 * Holds one flat, serializable row keyed by a string Id that, going by the field comments, gathers
 * three levels of data: a production order (code, quantities, states, planned and delivery dates),
 * a process-level record under it, and a scheduled slot with start, end, resource, factory, amount
 * and standard time. Every value is stored as a managed property. A static Property field is
 * created by P<APArrangeLoadingViewModel>.Register, and a matching instance property reads and
 * writes it through GetProperty and SetProperty, so the class has no backing fields. The class has
 * no methods, checks or derived values of its own. Callers fill and read a row through these
 * accessors in any order, and nothing here ties one field to another.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// Serializable applies to the whole row, so every property type stored here must stay
    /// serializable; a new property of a non-serializable type would break that. The entity key is
    /// a string (Entity&lt;string&gt;), while every id held below is a double, so the row's own Id
    /// is separate from any of them.
    /// </summary>
    [Serializable]
    [RootEntity]
    public class APArrangeLoadingViewModel : Entity<string>
    {
        /// <summary>
        /// 製令單Id
        /// </summary>
        public static readonly Property<double> ProductOrderIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProductOrderId);

        /// <summary>
        /// 製令單Id
        /// </summary>
        public double ProductOrderId
        {
            // Reads through ProductOrderIdProperty, the static field registered just above. Each
            // accessor must pass its own Property field; pointing a getter or setter at a
            // neighbouring field would silently read or write that other value instead. The value
            // is a double, so whole-number ids stay exact only up to 2^53 (9,007,199,254,740,992).
            get { return this.GetProperty(ProductOrderIdProperty); }
            // SetProperty stores the value in the entity's managed store, keyed by the Property
            // object; this class keeps no field that could drift out of step with it.
            set { this.SetProperty(ProductOrderIdProperty, value); }
        }

        /// <summary>
        /// 製令單編號
        /// </summary>
        public static readonly Property<string> ProductOrderCodeProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProductOrderCode);

        /// <summary>
        /// 製令單編號
        /// </summary>
        public string ProductOrderCode
        {
            // A string, so it can hold null or an empty value; nothing in this class checks its
            // format or uniqueness.
            get { return this.GetProperty(ProductOrderCodeProperty); }
            set { this.SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// 銷貨單號
        /// </summary>
        public static readonly Property<string> SaleNoProperty = P<APArrangeLoadingViewModel>.Register(e => e.SaleNo);

        /// <summary>
        /// 銷貨單號
        /// </summary>
        public string SaleNo
        {
            // Kept apart from ProductOrderCode; the class keeps no link between the two, and
            // either can be set without the other.
            get { return this.GetProperty(SaleNoProperty); }
            set { this.SetProperty(SaleNoProperty, value); }
        }

        /// <summary>
        /// 料號單Id
        /// </summary>
        public static readonly Property<double> ItemIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.ItemId);

        /// <summary>
        /// 料號單Id
        /// </summary>
        public double ItemId
        {
            // Non-nullable double, so it has no way to express "no item". Compare ProcessItemId
            // further down, which is double? and can be left without a value.
            get { return this.GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 款式Id
        /// </summary>
        public static readonly Property<double?> ModelIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.ModelId);

        /// <summary>
        /// 款式Id
        /// </summary>
        public double? ModelId
        {
            // Nullable: a row with no model has HasValue false, and reading .Value on it throws
            // InvalidOperationException, so callers should test HasValue or use GetValueOrDefault.
            get { return this.GetProperty(ModelIdProperty); }
            set { this.SetProperty(ModelIdProperty, value); }
        }

        /// <summary>
        /// 客戶Id
        /// </summary>
        public static readonly Property<double?> CustomerIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.CustomerId);

        /// <summary>
        /// 客戶Id
        /// </summary>
        public double? CustomerId
        {
            // Nullable like ModelId; the customer can be absent from a row.
            get { return this.GetProperty(CustomerIdProperty); }
            set { this.SetProperty(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 數量
        /// </summary>
        public static readonly Property<decimal> QtyProperty = P<APArrangeLoadingViewModel>.Register(e => e.Qty);

        /// <summary>
        /// 數量
        /// </summary>
        public decimal Qty
        {
            // Decimal keeps base-10 quantities exact; for example 0.1m + 0.2m is exactly 0.3m,
            // where double arithmetic gives 0.30000000000000004. This order-level quantity is kept
            // separately from ProcessQty and Amount below, and nothing here keeps the three in
            // step.
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 狀態
        /// </summary>
        public static readonly Property<ProductOrderState> OrderStateProperty = P<APArrangeLoadingViewModel>.Register(e => e.OrderState);

        /// <summary>
        /// 狀態
        /// </summary>
        public ProductOrderState OrderState
        {
            // Holds a ProductOrderState; the process-level state further down uses the separate
            // ProcessTechOrderState type, so the two are not interchangeable.
            get { return this.GetProperty(OrderStateProperty); }
            set { this.SetProperty(OrderStateProperty, value); }
        }

        /// <summary>
        /// 計畫進料日
        /// </summary>
        public static readonly Property<DateTime?> SuggestStartProperty = P<APArrangeLoadingViewModel>.Register(e => e.SuggestStart);

        /// <summary>
        /// 計畫進料日
        /// </summary>
        public DateTime? SuggestStart
        {
            // The start and end dates are both nullable, and this class does not require
            // SuggestStart to fall on or before SuggestEnd; a row can carry either, both or
            // neither.
            get { return this.GetProperty(SuggestStartProperty); }
            set { this.SetProperty(SuggestStartProperty, value); }
        }

        /// <summary>
        /// 計畫出料日
        /// </summary>
        public static readonly Property<DateTime?> SuggestEndProperty = P<APArrangeLoadingViewModel>.Register(e => e.SuggestEnd);

        /// <summary>
        /// 計畫出料日
        /// </summary>
        public DateTime? SuggestEnd
        {
            // Null when no planned end is set; see SuggestStart for the missing ordering check.
            get { return this.GetProperty(SuggestEndProperty); }
            set { this.SetProperty(SuggestEndProperty, value); }
        }

        /// <summary>
        /// 原料需求日
        /// </summary>
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<APArrangeLoadingViewModel>.Register(e => e.RawMaterialDate);

        /// <summary>
        /// 原料需求日
        /// </summary>
        public DateTime? RawMaterialDate
        {
            // Nullable; it is stored on its own and has no tie to SuggestStart.
            get { return this.GetProperty(RawMaterialDateProperty); }
            set { this.SetProperty(RawMaterialDateProperty, value); }
        }

        /// <summary>
        /// 需求交期
        /// </summary>
        public static readonly Property<DateTime> RequireDeliveryProperty = P<APArrangeLoadingViewModel>.Register(e => e.RequireDelivery);

        /// <summary>
        /// 需求交期
        /// </summary>
        public DateTime RequireDelivery
        {
            // Non-nullable DateTime, so it cannot be null. A row whose value was never set can
            // only carry some concrete date, such as DateTime.MinValue for default(DateTime),
            // rather than an explicit "unknown".
            get { return this.GetProperty(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 承諾交期
        /// </summary>
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<APArrangeLoadingViewModel>.Register(e => e.PromiseDelivery);

        /// <summary>
        /// 承諾交期
        /// </summary>
        public DateTime PromiseDelivery
        {
            // Non-nullable like RequireDelivery. No check here keeps it on, before or after
            // RequireDelivery; any gap between the two has to be worked out by the caller.
            get { return this.GetProperty(PromiseDeliveryProperty); }
            set { this.SetProperty(PromiseDeliveryProperty, value); }
        }

        /// <summary>
        /// 急單指標
        /// </summary>
        public static readonly Property<int> PriorityProperty = P<APArrangeLoadingViewModel>.Register(e => e.Priority);

        /// <summary>
        /// 急單指標
        /// </summary>
        public int Priority
        {
            // A plain int with no range enforced here. Negative and zero values are accepted, and
            // which direction counts as more urgent is not settled by this class.
            get { return this.GetProperty(PriorityProperty); }
            set { this.SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// 指定項目
        /// </summary>
        public static readonly Property<string> AssignBasisProperty = P<APArrangeLoadingViewModel>.Register(e => e.AssignBasis);

        /// <summary>
        /// 指定項目
        /// </summary>
        public string AssignBasis
        {
            // Free-form string; the class does not restrict or parse its content.
            get { return this.GetProperty(AssignBasisProperty); }
            set { this.SetProperty(AssignBasisProperty, value); }
        }

        /// <summary>
        /// 前置作業的製令單Id
        /// </summary>
        public static readonly Property<double?> TopOrderIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.TopOrderId);

        /// <summary>
        /// 前置作業的製令單Id
        /// </summary>
        public double? TopOrderId
        {
            // Null when the row has no upstream order. A value here is just a number; nothing
            // checks that it matches any row's ProductOrderId.
            get { return this.GetProperty(TopOrderIdProperty); }
            set { this.SetProperty(TopOrderIdProperty, value); }
        }

        /// <summary>
        /// 上層So的編號
        /// </summary>
        public static readonly Property<string> TopOrderCodeProperty = P<APArrangeLoadingViewModel>.Register(e => e.TopOrderCode);

        /// <summary>
        /// 上層So的編號
        /// </summary>
        public string TopOrderCode
        {
            // Paired by meaning with TopOrderId, but set independently: one can be filled while
            // the other is null.
            get { return this.GetProperty(TopOrderCodeProperty); }
            set { this.SetProperty(TopOrderCodeProperty, value); }
        }

        /// <summary>
        /// 審查狀態
        /// </summary>
        public static readonly Property<ReviewStatus> ReviewStatusProperty = P<APArrangeLoadingViewModel>.Register(e => e.ReviewStatus);

        /// <summary>
        /// 審查狀態
        /// </summary>
        public ReviewStatus ReviewStatus
        {
            // The property has the same name as its type, ReviewStatus, which C# allows. Inside
            // the Register lambda, e.ReviewStatus resolves to this property, not to the type.
            // RealStatus and ProductRelation below follow the same pattern.
            get { return this.GetProperty(ReviewStatusProperty); }
            set { this.SetProperty(ReviewStatusProperty, value); }
        }

        /// <summary>
        /// 製令單類別
        /// </summary>
        public static readonly Property<ProductOrderType> OrderTypeProperty = P<APArrangeLoadingViewModel>.Register(e => e.OrderType);

        /// <summary>
        /// 製令單類別
        /// </summary>
        public ProductOrderType OrderType
        {
            // Holds a ProductOrderType value; nothing here limits which values are allowed.
            get { return this.GetProperty(OrderTypeProperty); }
            set { this.SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 真實狀態
        /// </summary>
        public static readonly Property<RealStatus> RealStatusProperty = P<APArrangeLoadingViewModel>.Register(e => e.RealStatus);

        /// <summary>
        /// 真實狀態
        /// </summary>
        public RealStatus RealStatus
        {
            // Same name-equals-type pattern as ReviewStatus; kept as a separate field from
            // OrderState and ReviewStatus.
            get { return this.GetProperty(RealStatusProperty); }
            set { this.SetProperty(RealStatusProperty, value); }
        }

        /// <summary>
        /// 是否已锁定，如果是的话工单将不被重新计算排程
        /// </summary>
        public static readonly Property<bool> IsLockedProperty = P<APArrangeLoadingViewModel>.Register(e => e.IsLocked);

        /// <summary>
        /// 是否已锁定，如果是的话工单将不被重新计算排程
        /// </summary>
        public bool IsLocked
        {
            // Setting this only stores the flag. This class itself does nothing to honour the
            // lock; any code that reschedules rows has to read IsLocked and skip locked ones
            // itself.
            get { return this.GetProperty(IsLockedProperty); }
            set { this.SetProperty(IsLockedProperty, value); }
        }

        /// <summary>
        /// 到厂日(單位時間)
        /// </summary>
        public static readonly Property<DateTime?> ArrivalDateProperty = P<APArrangeLoadingViewModel>.Register(e => e.ArrivalDate);

        /// <summary>
        /// 到厂日(單位時間)
        /// </summary>
        public DateTime? ArrivalDate
        {
            // Nullable; an arrival date need not be set on a row.
            get { return this.GetProperty(ArrivalDateProperty); }
            set { this.SetProperty(ArrivalDateProperty, value); }
        }

        /// <summary>
        /// 指定工廠的工廠Id
        /// </summary>
        public static readonly Property<double?> AppointFactoryIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.AppointFactoryId);

        /// <summary>
        /// 指定工廠的工廠Id
        /// </summary>
        public double? AppointFactoryId
        {
            // Nullable, unlike FactoryId further down. It can be null when no factory is named,
            // while FactoryId always holds a number; the two are not kept equal.
            get { return this.GetProperty(AppointFactoryIdProperty); }
            set { this.SetProperty(AppointFactoryIdProperty, value); }
        }

        /// <summary>
        /// 製令單群組
        /// </summary>
        public static readonly Property<string> OrderGroupProperty = P<APArrangeLoadingViewModel>.Register(e => e.OrderGroup);

        /// <summary>
        /// 製令單群組
        /// </summary>
        public string OrderGroup
        {
            // A string group key. Rows are tied together only through equal values here, and null
            // or differing case count as different groups to ordinary string comparison.
            get { return this.GetProperty(OrderGroupProperty); }
            set { this.SetProperty(OrderGroupProperty, value); }
        }

        /// <summary>
        /// 製令單產品區隔天數
        /// </summary>
        public static readonly Property<decimal?> IntervalDaysProperty = P<APArrangeLoadingViewModel>.Register(e => e.IntervalDays);

        /// <summary>
        /// 製令單產品區隔天數
        /// </summary>
        public decimal? IntervalDays
        {
            // Nullable decimal, so fractional day counts such as 1.5 are stored exactly. Null
            // means no interval is given, which a caller should treat differently from 0.
            get { return this.GetProperty(IntervalDaysProperty); }
            set { this.SetProperty(IntervalDaysProperty, value); }
        }

        /// <summary>
        /// 工藝單
        /// </summary>
        public static readonly Property<double> ProcessTechOrderIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProcessTechOrderId);

        /// <summary>
        /// 工藝单
        /// </summary>
        public double ProcessTechOrderId
        {
            // Non-nullable double, while the product-order id fields above are also double. A row
            // therefore always carries some process order id value, even for rows where none was
            // set by the caller.
            get { return this.GetProperty(ProcessTechOrderIdProperty); }
            set { this.SetProperty(ProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// 料号Id
        /// </summary>
        public static readonly Property<double?> ProcessItemIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProcessItemId);

        /// <summary>
        /// 料号Id
        /// </summary>
        public double? ProcessItemId
        {
            // The process-level item id is nullable, unlike ItemId, so a row can give an
            // order-level item with no process-level one.
            get { return this.GetProperty(ProcessItemIdProperty); }
            set { this.SetProperty(ProcessItemIdProperty, value); }
        }

        /// <summary>
        /// 款式Id
        /// </summary>
        public static readonly Property<double?> ProcessModelIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProcessModelId);

        /// <summary>
        /// 款式Id
        /// </summary>
        public double? ProcessModelId
        {
            // Nullable like ModelId above. The two are stored separately and may hold different
            // values.
            get { return this.GetProperty(ProcessModelIdProperty); }
            set { this.SetProperty(ProcessModelIdProperty, value); }
        }

        /// <summary>
        /// 工艺类型
        /// </summary>
        public static readonly Property<double> ProcessTechTypeIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProcessTechTypeId);

        /// <summary>
        /// 工艺类型
        /// </summary>
        public double ProcessTechTypeId
        {
            // Non-nullable double; unlike the other double ids here, it has no way to be empty.
            get { return this.GetProperty(ProcessTechTypeIdProperty); }
            set { this.SetProperty(ProcessTechTypeIdProperty, value); }
        }

        /// <summary>
        /// 工艺項次
        /// </summary>
        public static readonly Property<double> ProcessTechIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProcessTechId);

        /// <summary>
        /// 工艺項次
        /// </summary>
        public double ProcessTechId
        {
            // Another double id; see ProductOrderId for the exact-integer range of a double.
            get { return this.GetProperty(ProcessTechIdProperty); }
            set { this.SetProperty(ProcessTechIdProperty, value); }
        }

        /// <summary>
        /// 工艺單編號
        /// </summary>
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProcessTechOrderCode);

        /// <summary>
        /// 工艺單編號
        /// </summary>
        public string ProcessTechOrderCode
        {
            // String code for the process order. Like ProductOrderCode it can be null, and it is
            // not checked against ProcessTechOrderId.
            get { return this.GetProperty(ProcessTechOrderCodeProperty); }
            set { this.SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// 工艺单数量
        /// </summary>
        public static readonly Property<decimal> ProcessQtyProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProcessQty);

        /// <summary>
        /// 工艺单数量
        /// </summary>
        public decimal ProcessQty
        {
            // Decimal like Qty; the class does not require it to equal or stay under the order's
            // Qty.
            get { return this.GetProperty(ProcessQtyProperty); }
            set { this.SetProperty(ProcessQtyProperty, value); }
        }

        /// <summary>
        /// 工艺单状态
        /// </summary>
        public static readonly Property<ProcessTechOrderState> ProcessOrderStateProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProcessOrderState);

        /// <summary>
        /// 工艺单状态
        /// </summary>
        public ProcessTechOrderState ProcessOrderState
        {
            // Typed ProcessTechOrderState, which is separate from the order-level
            // ProductOrderState in OrderState.
            get { return this.GetProperty(ProcessOrderStateProperty); }
            set { this.SetProperty(ProcessOrderStateProperty, value); }
        }

        /// <summary>
        /// 工艺计划进料日
        /// </summary>
        public static readonly Property<DateTime?> ProcessSuggestStartProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProcessSuggestStart);

        /// <summary>
        /// 工艺计划进料日
        /// </summary>
        public DateTime? ProcessSuggestStart
        {
            // The process-level dates repeat the order-level ones (SuggestStart, SuggestEnd,
            // RawMaterialDate). No code here keeps one set inside the other's range.
            get { return this.GetProperty(ProcessSuggestStartProperty); }
            set { this.SetProperty(ProcessSuggestStartProperty, value); }
        }

        /// <summary>
        /// 工艺计划出料日
        /// </summary>
        public static readonly Property<DateTime?> ProcessSuggestEndProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProcessSuggestEnd);

        /// <summary>
        /// 工艺计划出料日
        /// </summary>
        public DateTime? ProcessSuggestEnd
        {
            // Nullable; no check keeps it on or after ProcessSuggestStart.
            get { return this.GetProperty(ProcessSuggestEndProperty); }
            set { this.SetProperty(ProcessSuggestEndProperty, value); }
        }

        /// <summary>
        /// 工艺原料需求日
        /// </summary>
        public static readonly Property<DateTime?> ProcessRawMaterialDateProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProcessRawMaterialDate);

        /// <summary>
        /// 工艺原料需求日
        /// </summary>
        public DateTime? ProcessRawMaterialDate
        {
            // Nullable and independent of RawMaterialDate at order level.
            get { return this.GetProperty(ProcessRawMaterialDateProperty); }
            set { this.SetProperty(ProcessRawMaterialDateProperty, value); }
        }

        /// <summary>
        /// 工序瓶颈完成日
        /// </summary>
        public static readonly Property<DateTime?> CruxCompleteDateProperty = P<APArrangeLoadingViewModel>.Register(e => e.CruxCompleteDate);

        /// <summary>
        /// 工序瓶颈完成日
        /// </summary>
        public DateTime? CruxCompleteDate
        {
            // Nullable; left null when no such date has been worked out for the row.
            get { return this.GetProperty(CruxCompleteDateProperty); }
            set { this.SetProperty(CruxCompleteDateProperty, value); }
        }

        /// <summary>
        /// 後工藝Id
        /// </summary>
        public static readonly Property<double?> NextProcessTechOrderIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.NextProcessTechOrderId);

        /// <summary>
        /// 後工藝Id
        /// </summary>
        public double? NextProcessTechOrderId
        {
            // Nullable, so the last step in a chain can leave it empty. Following it means looking
            // up another row whose ProcessTechOrderId matches; this class does no such lookup.
            get { return this.GetProperty(NextProcessTechOrderIdProperty); }
            set { this.SetProperty(NextProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// 工序關聯
        /// </summary>
        public static readonly Property<ProductRelation?> ProductRelationProperty = P<APArrangeLoadingViewModel>.Register(e => e.ProductRelation);

        /// <summary>
        /// 工序關聯
        /// </summary>
        public ProductRelation? ProductRelation
        {
            // Nullable value type: HasValue is false when no relation is given. The property also
            // shares its type's name, as ReviewStatus does.
            get { return this.GetProperty(ProductRelationProperty); }
            set { this.SetProperty(ProductRelationProperty, value); }
        }

        /// <summary>
        /// 为瓶颈资源
        /// </summary>
        public static readonly Property<bool> IsBottleneckProperty = P<APArrangeLoadingViewModel>.Register(e => e.IsBottleneck);

        /// <summary>
        /// 为瓶颈资源
        /// </summary>
        public bool IsBottleneck
        {
            // A plain flag stored as set; nothing here computes it from other fields.
            get { return this.GetProperty(IsBottleneckProperty); }
            set { this.SetProperty(IsBottleneckProperty, value); }
        }

        /// <summary>
        /// 顺序号
        /// </summary>
        public static readonly Property<int> NodeNumberProperty = P<APArrangeLoadingViewModel>.Register(e => e.NodeNumber);

        /// <summary>
        /// 顺序号
        /// </summary>
        public int NodeNumber
        {
            // An int ordering number; the class neither assigns it nor checks that values are
            // unique or consecutive.
            get { return this.GetProperty(NodeNumberProperty); }
            set { this.SetProperty(NodeNumberProperty, value); }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public static readonly Property<DateTime> StartTimeProperty = P<APArrangeLoadingViewModel>.Register(e => e.StartTime);

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime
        {
            // StartTime and EndTime are non-nullable, unlike the suggested dates, so every row
            // carries a concrete slot. The class does not require EndTime to be after StartTime.
            get { return this.GetProperty(StartTimeProperty); }
            set { this.SetProperty(StartTimeProperty, value); }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public static readonly Property<DateTime> EndTimeProperty = P<APArrangeLoadingViewModel>.Register(e => e.EndTime);

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime
        {
            // See StartTime; an EndTime earlier than StartTime is stored as given.
            get { return this.GetProperty(EndTimeProperty); }
            set { this.SetProperty(EndTimeProperty, value); }
        }

        /// <summary>
        /// 资源
        /// </summary>
        public static readonly Property<double> ResIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.ResId);

        /// <summary>
        /// 资源
        /// </summary>
        public double ResId
        {
            // Non-nullable double resource id for the slot; it has no empty state.
            get { return this.GetProperty(ResIdProperty); }
            set { this.SetProperty(ResIdProperty, value); }
        }

        /// <summary>
        /// 工厂Id
        /// </summary>
        public static readonly Property<double> FactoryIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.FactoryId);

        /// <summary>
        /// 工厂Id
        /// </summary>
        public double FactoryId
        {
            // Always holds a number, unlike the nullable AppointFactoryId above.
            get { return this.GetProperty(FactoryIdProperty); }
            set { this.SetProperty(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 工艺资源组
        /// </summary>
        public static readonly Property<double?> ResourceGroupIdProperty = P<APArrangeLoadingViewModel>.Register(e => e.ResourceGroupId);

        /// <summary>
        /// 工艺资源组
        /// </summary>
        public double? ResourceGroupId
        {
            // Nullable, so a slot can name a resource (ResId) with no resource group.
            get { return this.GetProperty(ResourceGroupIdProperty); }
            set { this.SetProperty(ResourceGroupIdProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public static readonly Property<decimal> AmountProperty = P<APArrangeLoadingViewModel>.Register(e => e.Amount);

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Amount
        {
            // A decimal quantity for the slot, separate from Qty and ProcessQty. The class does
            // not make slot amounts add up to either of them.
            get { return this.GetProperty(AmountProperty); }
            set { this.SetProperty(AmountProperty, value); }
        }

        /// <summary>
        /// 標準工时
        /// </summary>
        public static readonly Property<double> SAMProperty = P<APArrangeLoadingViewModel>.Register(e => e.SAM);

        /// <summary>
        /// 標準工时
        /// </summary>
        public double SAM
        {
            // SAM is a double while Amount is a decimal, and C# has no implicit conversion between
            // the two. Multiplying them needs an explicit cast, for example (double)Amount * SAM;
            // with Amount 120 and SAM 0.5 that gives 60.
            get { return this.GetProperty(SAMProperty); }
            set { this.SetProperty(SAMProperty, value); }
        }
    }
}

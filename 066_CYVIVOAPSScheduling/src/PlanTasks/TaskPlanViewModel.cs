/*
 * Holds one scheduled task as a flat, serializable entity keyed by a string. It carries timing
 * data (start, end, duration, front and behind offsets), work order, item, process, resource,
 * mould, customer and delivery data, and several status flags. Every value follows one pattern. A
 * static readonly Property<T> is registered once per type through P<TaskPlanViewModel>.Register,
 * with a lambda naming the instance property. That property's getter and setter pass the static
 * key to GetProperty and SetProperty inherited from Entity<string>. The class declares no backing
 * fields and no methods of its own, so nothing here computes, validates or links one value to
 * another.
 */
using CYVIVO.ManagedProperty;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    ///任务视图
    /// </summary>
    [Serializable]
    [RootEntity]
    public class TaskPlanViewModel : CYVIVO.Domain.Entity<string>
    {
        /// <summary>
        /// 产线
        /// </summary>
        public static readonly Property<string> MidProperty = P<TaskPlanViewModel>.Register(e => e.Mid);

        /// <summary>
        /// 产线
        /// </summary>
        public string Mid
        {
            // Reads through the inherited GetProperty with the static MidProperty key; the class
            // keeps no field of its own, so every property below stores its value the same way.
            get { return GetProperty(MidProperty); }
            // SetProperty receives the raw value; nothing here checks for null or an empty string,
            // so any such check has to live outside this accessor.
            set { SetProperty(MidProperty, value); }
        }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        public static readonly Property<System.DateTime> StartTimeProperty = P<TaskPlanViewModel>.Register(e => e.StartTime);

        /// <summary>
        /// 任务开始时间
        /// </summary>
        public System.DateTime StartTime
        {
            // StartTime is a non-nullable DateTime, so it can never report that no start applies;
            // unlike ReleaseStartTime below, absence of a date cannot be expressed by null here.
            get { return GetProperty(StartTimeProperty); }
            // No check ties StartTime to EndTime in this class; assigning a start after the end is
            // accepted as given.
            set { SetProperty(StartTimeProperty, value); }
        }

        /// <summary>
        /// 任务结束时间
        /// </summary>
        public static readonly Property<System.DateTime> EndTimeProperty = P<TaskPlanViewModel>.Register(e => e.EndTime);

        /// <summary>
        /// 任务结束时间
        /// </summary>
        public DateTime EndTime
        {
            // EndTimeProperty is registered with DateTime while StartTimeProperty spells
            // System.DateTime; both name the same type, so the key and the property type match
            // either way.
            get { return GetProperty(EndTimeProperty); }
            // The setter does not recompute Duration; when StartTime or EndTime changes, Duration
            // keeps whatever value it last received.
            set { SetProperty(EndTimeProperty, value); }
        }

        /// <summary>
        /// 时长
        /// </summary>
        public static readonly Property<double> DurationProperty = P<TaskPlanViewModel>.Register(e => e.Duration);
        /// <summary>
        /// 时长
        /// </summary>
        public double Duration
        {
            // Duration is a plain double with no unit fixed by this class, so the code that fills
            // it and the code that reads it have to agree on the unit.
            get { return GetProperty(DurationProperty); }
            // A negative or NaN value is accepted, since double allows both and the setter passes
            // the value straight to SetProperty.
            set { SetProperty(DurationProperty, value); }
        }

        #region 任务表查询字段
        /// <summary>
        /// 是否锁定时间长度
        /// </summary>
        public static readonly Property<bool> IsLockedProperty = P<TaskPlanViewModel>.Register(e => e.IsLocked);
        /// <summary>
        /// 是否锁定时间长度
        /// </summary>
        public bool IsLocked
        {
            // As a bool, IsLocked has no third unknown state, unlike the nullable members further
            // down.
            get { return GetProperty(IsLockedProperty); }
            // This class adds no behavior beyond passing the flag to SetProperty; it does not
            // itself hold Duration or the times fixed when the flag is true.
            set { SetProperty(IsLockedProperty, value); }
        }
        /// <summary>
        /// 试模描述
        /// </summary>
        public static readonly Property<string> DescriptionProperty = P<TaskPlanViewModel>.Register(e => e.Description);
        /// <summary>
        /// 试模描述
        /// </summary>
        public string Description
        {
            // Description is a string and may hold null as well as an empty string, so readers
            // that concatenate or compare it need to allow for both.
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }
        /// <summary>
        /// 是否同类型任务
        /// </summary>
        public static readonly Property<bool> IsSameModeProperty = P<TaskPlanViewModel>.Register(e => e.IsSameMode);
        /// <summary>
        /// 是否同类型任务
        /// </summary>
        public bool IsSameMode
        {
            // IsSameMode is stored independently; this class does not compare the task with any
            // other task to derive it, so whoever fills the record sets it.
            get { return GetProperty(IsSameModeProperty); }
            set { SetProperty(IsSameModeProperty, value); }
        }
        #endregion

        /// <summary>
        /// 是否进度完成
        /// </summary>
        public static readonly Property<bool> IsProgressCompleteProperty = P<TaskPlanViewModel>.Register(e => e.IsProgressComplete);
        /// <summary>
        /// 是否进度完成
        /// </summary>
        public bool IsProgressComplete
        {
            // IsProgressComplete is not derived from FinishedAmount and PlanAmount here; the flag
            // reports whatever was assigned, whatever those quantities hold.
            get { return GetProperty(IsProgressCompleteProperty); }
            set { SetProperty(IsProgressCompleteProperty, value); }
        }

        /// <summary>
        /// 是否告警
        /// </summary>
        public static readonly Property<bool> IsAlertProperty = P<TaskPlanViewModel>.Register(e => e.IsAlert);
        /// <summary>
        /// 是否告警
        /// </summary>
        public bool IsAlert
        {
            // IsAlert, like the other flags, is a stored value; no comparison with RequireDelivery
            // or PromiseDelivery happens in this class to raise it.
            get { return GetProperty(IsAlertProperty); }
            set { SetProperty(IsAlertProperty, value); }
        }

        /// <summary>
        /// 前置开始时间
        /// </summary>
        public static readonly Property<System.DateTime> ProductionStartTimeProperty = P<TaskPlanViewModel>.Register(e => e.ProductionStartTime);

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime ProductionStartTime
        {
            // ProductionStartTime is separate from StartTime and the two can differ;
            // FrontSetTimeValue is described as a difference, but nothing here computes it from
            // either time.
            get { return GetProperty(ProductionStartTimeProperty); }
            set { SetProperty(ProductionStartTimeProperty, value); }
        }

        /// <summary>
        ///前置时间值
        /// </summary>
        public static readonly Property<double> FrontSetTimeValueProperty = P<TaskPlanViewModel>.Register(e => e.FrontSetTimeValue);

        /// <summary>
        /// 时间差值  后置时间-前置时间
        /// </summary>
        public double FrontSetTimeValue
        {
            // Subtracting two DateTime values gives a TimeSpan, so a caller deriving this double
            // has to pick a unit such as TotalMinutes or TotalHours; the class does not record
            // which one.
            get { return GetProperty(FrontSetTimeValueProperty); }
            // Any value, including a negative one when the times are reversed, is passed to
            // SetProperty unchanged.
            set { SetProperty(FrontSetTimeValueProperty, value); }
        }

        /// <summary>
        /// 后置结束时间
        /// </summary>
        public static readonly Property<System.DateTime> ProductionEndTimeProperty = P<TaskPlanViewModel>.Register(e => e.ProductionEndTime);

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime ProductionEndTime
        {
            // ProductionEndTime is non-nullable like ProductionStartTime, so both always hold some
            // DateTime; neither is checked against EndTime.
            get { return GetProperty(ProductionEndTimeProperty); }
            set { SetProperty(ProductionEndTimeProperty, value); }
        }

        /// <summary>
        ///后置间时间值
        /// </summary>
        public static readonly Property<double> BehindSetTimeValueProperty = P<TaskPlanViewModel>.Register(e => e.BehindSetTimeValue);

        /// <summary>
        /// 时间差值  后置时间-前置结束时间
        /// </summary>
        public double BehindSetTimeValue
        {
            // BehindSetTimeValue is assigned, not computed; as with FrontSetTimeValue, the unit of
            // the double is whatever the writer chose when converting a TimeSpan.
            get { return GetProperty(BehindSetTimeValueProperty); }
            set { SetProperty(BehindSetTimeValueProperty, value); }
        }

        /// <summary>
        /// 计划编号
        /// </summary>
        public static readonly Property<string> PlanNoProperty = P<TaskPlanViewModel>.Register(e => e.PlanNo);
        /// <summary>
        /// 计划编号
        /// </summary>
        public string PlanNo
        {
            // PlanNo is a free string; nothing here enforces that it is unique across tasks.
            get { return GetProperty(PlanNoProperty); }
            set { SetProperty(PlanNoProperty, value); }
        }
        /// <summary>
        /// 计划单状态
        /// </summary>
        public static readonly Property<TaskPlanStatus> StatusProperty = P<TaskPlanViewModel>.Register(e => e.Status);
        /// <summary>
        /// 计划单状态
        /// </summary>
        public TaskPlanStatus Status
        {
            // Status holds the TaskPlanStatus enum without a null state; C# lets any integer be
            // cast to an enum, and the setter performs no Enum.IsDefined check.
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        /// <summary>
        ///工序资源Id
        /// </summary>
        public static readonly Property<double> ResourceIdProperty =
            P<TaskPlanViewModel>.Register(e => e.ResourceId);

        /// <summary>
        ///工序资源Id
        /// </summary>
        public double ResourceId
        {
            // Identifiers such as ResourceId are held as double, so equality tests on them compare
            // exact floating-point values.
            get { return GetProperty(ResourceIdProperty); }
            set { SetProperty(ResourceIdProperty, value); }
        }

        /// <summary>
        ///模具ID
        /// </summary>
        public static readonly Property<double?> MouldIdProperty =
            P<TaskPlanViewModel>.Register(e => e.MouldId);

        /// <summary>
        ///模具ID
        /// </summary>
        public double? MouldId
        {
            // MouldId is nullable, so a task without a mould can carry null here, unlike
            // ResourceId, which always holds a number.
            get { return GetProperty(MouldIdProperty); }
            set { SetProperty(MouldIdProperty, value); }
        }

        /// <summary>
        ///模具条码ID
        /// </summary>
        public static readonly Property<double?> MouldBarIdProperty =
            P<TaskPlanViewModel>.Register(e => e.MouldBarId);

        /// <summary>
        ///模具条码ID
        /// </summary>
        public double? MouldBarId
        {
            // MouldBarId and MouldBarCode are set separately; nothing in this class keeps the
            // numeric id and the string code consistent.
            get { return GetProperty(MouldBarIdProperty); }
            set { SetProperty(MouldBarIdProperty, value); }
        }

        /// <summary>
        ///模具物料ID
        /// </summary>
        public static readonly Property<double?> MouldMainItemIdProperty =
            P<TaskPlanViewModel>.Register(e => e.MouldMainItemId);

        /// <summary>
        ///模具物料ID
        /// </summary>
        public double? MouldMainItemId
        {
            // Reading .Value on this nullable double when it holds null throws
            // InvalidOperationException, so callers test HasValue first.
            get { return GetProperty(MouldMainItemIdProperty); }
            set { SetProperty(MouldMainItemIdProperty, value); }
        }

        /// <summary>
        ///工序资源策略参数ID
        /// </summary>
        public static readonly Property<double?> SubResStrategysIdProperty =
            P<TaskPlanViewModel>.Register(e => e.SubResStrategysId);

        /// <summary>
        ///工序资源策略参数ID
        /// </summary>
        public double? SubResStrategysId
        {
            // Null and zero are distinct values for this double?, so a comparison against 0 does
            // not detect a missing id.
            get { return GetProperty(SubResStrategysIdProperty); }
            set { SetProperty(SubResStrategysIdProperty, value); }
        }

        /// <summary>
        /// 是否组合工序
        /// </summary>
        public static readonly Property<bool> IsCombinationProperty =
            P<TaskPlanViewModel>.Register(e => e.IsCombination);
        /// <summary>
        /// 是否组合工序
        /// </summary>
        public bool IsCombination
        {
            // IsCombination is not derived from CombinedItemId, CombinedOrderCode or
            // CombinedWrokCode; the flag and those fields can disagree unless the writer sets them
            // together.
            get { return GetProperty(IsCombinationProperty); }
            set { SetProperty(IsCombinationProperty, value); }
        }

        /// <summary>
        /// 资源容量
        /// </summary>
        public static readonly Property<string> DidProperty = P<TaskPlanViewModel>.Register(e => e.Did);

        /// <summary>
        /// 资源容量
        /// </summary>
        public string Did
        {
            // Did is a string, so any numeric use requires parsing at the call site, where a null
            // or non-numeric value makes double.Parse throw.
            get { return GetProperty(DidProperty); }
            set { SetProperty(DidProperty, value); }
        }
        /// <summary>
        /// PlanAmountProperty is registered as double while OrderQty and UnitQty use decimal; C#
        /// has no implicit conversion between double and decimal, so arithmetic across them needs
        /// an explicit cast.
        /// </summary>
        public static readonly Property<double> PlanAmountProperty = P<TaskPlanViewModel>.Register(e => e.PlanAmount);
        /// <summary>
        /// 计划量
        /// </summary>
        public double PlanAmount
        {
            // For example, comparing PlanAmount with OrderQty needs (decimal)PlanAmount or
            // (double)OrderQty; the cast from double to decimal throws OverflowException for NaN
            // or for values outside decimal's range.
            get { return GetProperty(PlanAmountProperty); }
            set { SetProperty(PlanAmountProperty, value); }
        }

        /// <summary>
        /// 生产数量
        /// </summary>
        public static readonly Property<decimal> OrderQtyProperty = P<TaskPlanViewModel>.Register(e => e.OrderQty);
        /// <summary>
        /// 生产数量
        /// </summary>
        public decimal OrderQty
        {
            // OrderQty is decimal, which keeps base-ten quantities such as 0.1 exact, whereas the
            // double PlanAmount may store them approximately.
            get { return GetProperty(OrderQtyProperty); }
            set { SetProperty(OrderQtyProperty, value); }
        }

        /// <summary>
        ///SAM
        /// </summary>
        public static readonly Property<double> SAMProperty = P<TaskPlanViewModel>.Register(e => e.SAM);

        /// <summary>
        ///SAM
        /// </summary>
        public double SAM
        {
            // SAM is a double stored as given; this class does not combine it with OrderQty or Eff
            // to produce Duration.
            get { return GetProperty(SAMProperty); }
            set { SetProperty(SAMProperty, value); }
        }

        /// <summary>
        ///EFF
        /// </summary>
        public static readonly Property<double> EffProperty = P<TaskPlanViewModel>.Register(e => e.Eff);

        /// <summary>
        ///EFF
        /// </summary>
        public double Eff
        {
            // Eff has no range enforced, so 0, values above 1 and values above 100 are all
            // accepted; code that divides by it has to guard against zero itself.
            get { return GetProperty(EffProperty); }
            set { SetProperty(EffProperty, value); }
        }

        /// <summary>
        ///单件容量
        /// </summary>
        public static readonly Property<decimal> UnitQtyProperty = P<TaskPlanViewModel>.Register(e => e.UnitQty);

        /// <summary>
        ///单件容量
        /// </summary>
        public decimal UnitQty
        {
            // UnitQty is decimal like OrderQty, so the two combine without casts, while mixing it
            // with PlanAmount or SAM needs one.
            get { return GetProperty(UnitQtyProperty); }
            set { SetProperty(UnitQtyProperty, value); }
        }

        /// <summary>
        ///主物料标识
        /// </summary>
        public static readonly Property<bool> IsMainItemProperty = P<TaskPlanViewModel>.Register(e => e.IsMainItem);

        /// <summary>
        ///主物料标识
        /// </summary>
        public bool IsMainItem
        {
            // IsMainItem is only a flag here; nothing in this class picks between ItemId and
            // ProcessTechItemId based on it.
            get { return GetProperty(IsMainItemProperty); }
            set { SetProperty(IsMainItemProperty, value); }
        }

        /// <summary>
        ///工单号
        /// </summary>
        public static readonly Property<string> WorkOrderProperty = P<TaskPlanViewModel>.Register(e => e.WorkOrder);

        /// <summary>
        ///工单号
        /// </summary>
        public string WorkOrder
        {
            // WorkOrder is a string separate from ProductOrderCode and ProductOrderId; this class
            // does not keep the three in step.
            get { return GetProperty(WorkOrderProperty); }
            set { SetProperty(WorkOrderProperty, value); }
        }
        /// <summary>
        /// The lambda names the CombinedWrokCode property, so the key and the property move
        /// together when the property is renamed through the compiler; this key is distinct from
        /// CombinedOrderCodeProperty.
        /// </summary>
        public static readonly Property<string> CombinedWrokCodeProperty = P<TaskPlanViewModel>.Register(e => e.CombinedWrokCode);

        /// <summary>
        /// 组合工单号
        /// </summary>
        public string CombinedWrokCode
        {
            // Swapping CombinedWrokCodeProperty with CombinedOrderCodeProperty in these accessors
            // would still compile, since both are Property<string>, yet it would read and write
            // the other value.
            get { return GetProperty(CombinedWrokCodeProperty); }
            set { SetProperty(CombinedWrokCodeProperty, value); }
        }

        /// <summary>
        /// 工单类型
        /// </summary>
        public static readonly Property<WorkOrderType?> WorkOrderTypeProperty =
            P<TaskPlanViewModel>.Register(e => e.WorkOrderType);
        /// <summary>
        /// 工单类型
        /// </summary>
        public WorkOrderType? WorkOrderType
        {
            // WorkOrderType is a nullable enum, so null is a state distinct from every defined
            // member, unlike Status and ProductOrderState, which always hold an enum value.
            get { return GetProperty(WorkOrderTypeProperty); }
            set { SetProperty(WorkOrderTypeProperty, value); }
        }

        /// <summary>
        ///售后事件
        /// </summary>
        public static readonly Property<double?> CriticalEventFlowIdProperty =
            P<TaskPlanViewModel>.Register(e => e.CriticalEventFlowId);

        /// <summary>
        ///售后事件
        /// </summary>
        public double? CriticalEventFlowId
        {
            // CriticalEventFlowId is an optional double id; a task not tied to such an event can
            // hold null.
            get { return GetProperty(CriticalEventFlowIdProperty); }
            set { SetProperty(CriticalEventFlowIdProperty, value); }
        }

        /// <summary>
        ///临时订单开始日期
        /// </summary>
        public static readonly Property<DateTime?> ReleaseStartTimeProperty =
            P<TaskPlanViewModel>.Register(e => e.ReleaseStartTime);

        /// <summary>
        ///临时订单开始日期
        /// </summary>
        public DateTime? ReleaseStartTime
        {
            // Unlike StartTime, ReleaseStartTime can show that no date applies; comparisons with a
            // DateTime lift to nullable and yield false when it is null.
            get { return GetProperty(ReleaseStartTimeProperty); }
            set { SetProperty(ReleaseStartTimeProperty, value); }
        }

        /// <summary>
        ///临时订单结束日期
        /// </summary>
        public static readonly Property<DateTime?> ReleaseEndTimeProperty =
            P<TaskPlanViewModel>.Register(e => e.ReleaseEndTime);

        /// <summary>
        ///临时订单结束日期
        /// </summary>
        public DateTime? ReleaseEndTime
        {
            // For example, ReleaseEndTime > DateTime.Now is false both when the date is past and
            // when it is null, so a null check has to come first to tell the two apart.
            get { return GetProperty(ReleaseEndTimeProperty); }
            set { SetProperty(ReleaseEndTimeProperty, value); }
        }

        /// <summary>
        ///产品关系
        /// </summary>
        public static readonly Property<ProductRelation?> ProductRelationProperty =
            P<TaskPlanViewModel>.Register(e => e.ProductRelation);

        /// <summary>
        ///产品关系
        /// </summary>
        public ProductRelation? ProductRelation
        {
            // Null and every defined ProductRelation member are distinct, and the setter applies
            // no check that the value is defined.
            get { return GetProperty(ProductRelationProperty); }
            set { SetProperty(ProductRelationProperty, value); }
        }

        /// <summary>
        ///生产任务Id
        /// </summary>
        public static readonly Property<double> ProcessTechTaskIdProperty = P<TaskPlanViewModel>.Register(e => e.ProcessTechTaskId);

        /// <summary>
        ///生产任务Id
        /// </summary>
        public double ProcessTechTaskId
        {
            // ProcessTechTaskId is a non-nullable double, while NextProceTechTaskId below is
            // nullable; only the latter can hold null for a task with no following step.
            get { return GetProperty(ProcessTechTaskIdProperty); }
            set { SetProperty(ProcessTechTaskIdProperty, value); }
        }

        /// <summary>
        ///下工序任务Id
        /// </summary>
        public static readonly Property<double?> NextProceTechTaskIdProperty =
            P<TaskPlanViewModel>.Register(e => e.NextProceTechTaskId);

        /// <summary>
        ///下工序任务Id
        /// </summary>
        public double? NextProceTechTaskId
        {
            // NextProceTechTaskId links to another task by id only; this class does not resolve it
            // or verify that the target exists.
            get { return GetProperty(NextProceTechTaskIdProperty); }
            set { SetProperty(NextProceTechTaskIdProperty, value); }
        }
        /// <summary>
        ///任务Id
        /// </summary>
        public static readonly Property<string> PlanTaskIdProperty =
            P<TaskPlanViewModel>.Register(e => e.PlanTaskId);

        /// <summary>
        ///任务Id
        /// </summary>
        public string PlanTaskId
        {
            // PlanTaskId is a string like the entity's own key type from Entity<string>, but this
            // class does not assign one from the other.
            get { return GetProperty(PlanTaskIdProperty); }
            set { SetProperty(PlanTaskIdProperty, value); }
        }

        /// <summary>
        ///物料齐套时间
        /// </summary>
        public static readonly Property<DateTime?> PlanRawMaterialDateProperty =
            P<TaskPlanViewModel>.Register(e => e.PlanRawMaterialDate);

        /// <summary>
        ///物料齐套时间
        /// </summary>
        public DateTime? PlanRawMaterialDate
        {
            // PlanRawMaterialDate and RawMaterialDate are separate nullable dates; neither is
            // derived from the other here.
            get { return GetProperty(PlanRawMaterialDateProperty); }
            set { SetProperty(PlanRawMaterialDateProperty, value); }
        }
        /// <summary>
        ///模具条码
        /// </summary>
        public static readonly Property<string> MouldBarCodeProperty =
            P<TaskPlanViewModel>.Register(e => e.MouldBarCode);

        /// <summary>
        ///模具条码
        /// </summary>
        public string MouldBarCode
        {
            // MouldBarCode may be null, an empty string or a code; the accessor checks no format.
            get { return GetProperty(MouldBarCodeProperty); }
            set { SetProperty(MouldBarCodeProperty, value); }
        }
        /// <summary>
        ///工单Id
        /// </summary>
        public static readonly Property<double> ProductOrderIdProperty =
            P<TaskPlanViewModel>.Register(e => e.ProductOrderId);

        /// <summary>
        ///工单Id
        /// </summary>
        public double ProductOrderId
        {
            // ProductOrderId cannot be null, unlike CustomerId or FactoryId, so it always returns
            // some number.
            get { return GetProperty(ProductOrderIdProperty); }
            set { SetProperty(ProductOrderIdProperty, value); }
        }

        /// <summary>
        /// 资源编码
        /// </summary>
        public static readonly Property<string> ResourceCodeProperty =
            P<TaskPlanViewModel>.Register(e => e.ResourceCode);

        /// <summary>
        /// 资源编码
        /// </summary>
        public string ResourceCode
        {
            // ResourceCode and ResourceName are held beside ResourceId; assigning a new ResourceId
            // does not refresh them.
            get { return GetProperty(ResourceCodeProperty); }
            set { SetProperty(ResourceCodeProperty, value); }
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        public static readonly Property<string> ResourceNameProperty =
            P<TaskPlanViewModel>.Register(e => e.ResourceName);

        /// <summary>
        /// 资源名称
        /// </summary>
        public string ResourceName
        {
            get { return GetProperty(ResourceNameProperty); }
            set { SetProperty(ResourceNameProperty, value); }
        }

        /// <summary>
        ///工单编码
        /// </summary>
        public static readonly Property<string> ProductOrderCodeProperty =
            P<TaskPlanViewModel>.Register(e => e.ProductOrderCode);

        /// <summary>
        ///工单编码
        /// </summary>
        public string ProductOrderCode
        {
            // ProductOrderCode is stored independently of ProductOrderId; the pair is kept
            // consistent only by whoever fills the record.
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        ///订单状态
        /// </summary>
        public static readonly Property<ProductOrderState> ProductOrderStateProperty = P<TaskPlanViewModel>.Register(e => e.ProductOrderState);

        /// <summary>
        ///订单状态
        /// </summary>
        public ProductOrderState ProductOrderState
        {
            // ProductOrderState is a non-nullable enum kept apart from Status; this class does not
            // map one state onto the other.
            get { return GetProperty(ProductOrderStateProperty); }
            set { SetProperty(ProductOrderStateProperty, value); }
        }

        /// <summary>
        ///销售单号
        /// </summary>
        public static readonly Property<string> SaleNoProperty = P<TaskPlanViewModel>.Register(e => e.SaleNo);

        /// <summary>
        ///销售单号
        /// </summary>
        public string SaleNo
        {
            // SaleNo is a plain string with no relation to CustomerId enforced here.
            get { return GetProperty(SaleNoProperty); }
            set { SetProperty(SaleNoProperty, value); }
        }
        /// <summary>
        ///工单优先级
        /// </summary>
        public static readonly Property<int> PriorityProperty = P<TaskPlanViewModel>.Register(e => e.Priority);

        /// <summary>
        ///工单优先级
        /// </summary>
        public int Priority
        {
            // Priority is an int with no range check, and this class gives no rule on whether a
            // larger or a smaller number ranks first.
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// 客户Id
        /// </summary>
        public static readonly Property<double?> CustomerIdProperty =
            P<TaskPlanViewModel>.Register(e => e.CustomerId);

        /// <summary>
        /// 客户Id
        /// </summary>
        public double? CustomerId
        {
            // Records without a customer can hold null here, so code reading .Value has to check
            // HasValue first.
            get { return GetProperty(CustomerIdProperty); }
            set { SetProperty(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户要求交期
        /// </summary>
        public static readonly Property<DateTime> RequireDeliveryProperty = P<TaskPlanViewModel>.Register(e => e.RequireDelivery);

        /// <summary>
        /// 客户要求交期
        /// </summary>
        public DateTime RequireDelivery
        {
            // RequireDelivery and PromiseDelivery are both non-nullable DateTime values; this
            // class does not compare them with EndTime or with each other.
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        ///工单承诺交期
        /// </summary>
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<TaskPlanViewModel>.Register(e => e.PromiseDelivery);

        /// <summary>
        ///工单承诺交期
        /// </summary>
        public DateTime PromiseDelivery
        {
            // For example, a task whose ProductionEndTime falls after PromiseDelivery is stored
            // without complaint; no member here flags that case automatically.
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }

        /// <summary>
        ///工厂编号
        /// </summary>
        public static readonly Property<double?> FactoryIdProperty = P<TaskPlanViewModel>.Register(e => e.FactoryId);

        /// <summary>
        ///工厂编号
        /// </summary>
        public double? FactoryId
        {
            // FactoryId is optional, and null differs from 0, so a filter on factory has to treat
            // null explicitly.
            get { return GetProperty(FactoryIdProperty); }
            set { SetProperty(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 工单类型
        /// </summary>
        public static readonly Property<ProductOrderType?> OrderTypeProperty =
            P<TaskPlanViewModel>.Register(e => e.OrderType);

        /// <summary>
        /// 工单类型
        /// </summary>
        public ProductOrderType? OrderType
        {
            // OrderType holds a ProductOrderType, a different enum from the WorkOrderType
            // property; the two are set independently.
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        ///组合物料Id
        /// </summary>
        public static readonly Property<double?> CombinedItemIdProperty =
            P<TaskPlanViewModel>.Register(e => e.CombinedItemId);

        /// <summary>
        ///组合物料Id
        /// </summary>
        public double? CombinedItemId
        {
            // CombinedItemId is optional and has no link in code to ItemId; it may be absent while
            // ItemId, a non-nullable double, always holds a value.
            get { return GetProperty(CombinedItemIdProperty); }
            set { SetProperty(CombinedItemIdProperty, value); }
        }

        /// <summary>
        ///组合工单编码
        /// </summary>
        public static readonly Property<string> CombinedOrderCodeProperty =
            P<TaskPlanViewModel>.Register(e => e.CombinedOrderCode);

        /// <summary>
        ///组合工单编码
        /// </summary>
        public string CombinedOrderCode
        {
            // CombinedOrderCode has its own key, separate from CombinedWrokCodeProperty, so the
            // two strings can hold different values.
            get { return GetProperty(CombinedOrderCodeProperty); }
            set { SetProperty(CombinedOrderCodeProperty, value); }
        }

        /// <summary>
        ///组合物料规格型号
        /// </summary>
        public static readonly Property<string> ComSpecificationModelProperty =
            P<TaskPlanViewModel>.Register(e => e.ComSpecificationModel);

        /// <summary>
        ///组合物料规格型号
        /// </summary>
        public string ComSpecificationModel
        {
            // ComSpecificationModel, SpecificationModel and PtSpecificationModel each have their
            // own key, so updating one leaves the others as they were.
            get { return GetProperty(ComSpecificationModelProperty); }
            set { SetProperty(ComSpecificationModelProperty, value); }
        }
        /// <summary>
        ///生产任务编码
        /// </summary>
        public static readonly Property<string> ProcessTechTaskCodeProperty =
            P<TaskPlanViewModel>.Register(e => e.ProcessTechTaskCode);

        /// <summary>
        ///生产任务编码
        /// </summary>
        public string ProcessTechTaskCode
        {
            // ProcessTechTaskCode sits beside ProcessTechTaskId, and neither is derived from the
            // other here.
            get { return GetProperty(ProcessTechTaskCodeProperty); }
            set { SetProperty(ProcessTechTaskCodeProperty, value); }
        }

        /// <summary>
        ///完工数量
        /// </summary>
        public static readonly Property<decimal?> FinishedAmountProperty = P<TaskPlanViewModel>.Register(e => e.FinishedAmount);

        /// <summary>
        ///完工数量
        /// </summary>
        public decimal? FinishedAmount
        {
            // FinishedAmount is a nullable decimal, so null and 0 differ; an expression such as
            // FinishedAmount ?? 0m turns null into 0 when a number is needed.
            get { return GetProperty(FinishedAmountProperty); }
            set { SetProperty(FinishedAmountProperty, value); }
        }

        /// <summary>
        ///物料Id
        /// </summary>
        public static readonly Property<double> ItemIdProperty = P<TaskPlanViewModel>.Register(e => e.ItemId);

        /// <summary>
        ///物料Id
        /// </summary>
        public double ItemId
        {
            // ItemId is non-nullable, unlike ProcessTechItemId, so it always holds a number.
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        public static readonly Property<string> ItemCodeProperty = P<TaskPlanViewModel>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // ItemCode and ItemName accompany ItemId, while ProcessTechItemCode and
            // ProcessTechItemName accompany ProcessTechItemId; each has a separate key.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        public static readonly Property<string> ItemNameProperty = P<TaskPlanViewModel>.Register(e => e.ItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        ///物料扩展属性名
        /// </summary>
        public static readonly Property<string> ItemExtPropNameProperty =
            P<TaskPlanViewModel>.Register(e => e.ItemExtPropName);

        /// <summary>
        ///物料扩展属性名
        /// </summary>
        public string ItemExtPropName
        {
            // ItemExtPropName is a free string, and no parsing of it happens in this class.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        ///参数组
        /// </summary>
        public static readonly Property<string> TechParamCategoryProperty = P<TaskPlanViewModel>.Register(e => e.TechParamCategory);

        /// <summary>
        ///参数组
        /// </summary>
        public string TechParamCategory
        {
            // TechParamCategory is held as a string, not as an id.
            get { return GetProperty(TechParamCategoryProperty); }
            set { SetProperty(TechParamCategoryProperty, value); }
        }
        /// <summary>
        ///型号规格
        /// </summary>
        public static readonly Property<string> SpecificationModelProperty = P<TaskPlanViewModel>.Register(e => e.SpecificationModel);

        /// <summary>
        ///型号规格
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        ///转移批量
        /// </summary>
        public static readonly Property<int> TransferBatchProperty = P<TaskPlanViewModel>.Register(e => e.TransferBatch);

        /// <summary>
        ///转移批量
        /// </summary>
        public int TransferBatch
        {
            // TransferBatch is an int, and zero or negative values are accepted, so code dividing
            // a quantity by it needs its own guard against zero.
            get { return GetProperty(TransferBatchProperty); }
            set { SetProperty(TransferBatchProperty, value); }
        }

        /// <summary>
        ///流转批量比
        /// </summary>
        public static readonly Property<int> BatchRatioProperty = P<TaskPlanViewModel>.Register(e => e.BatchRatio);

        /// <summary>
        ///流转批量比
        /// </summary>
        public int BatchRatio
        {
            // BatchRatio is an int as well; integer division with it drops the fraction, so 7 / 2
            // gives 3.
            get { return GetProperty(BatchRatioProperty); }
            set { SetProperty(BatchRatioProperty, value); }
        }
        /// <summary>
        ///最小运输时间
        /// </summary>
        public static readonly Property<int> TransportTimeProperty = P<TaskPlanViewModel>.Register(e => e.TransportTime);

        /// <summary>
        ///最小运输时间
        /// </summary>
        public int TransportTime
        {
            // TransportTime is an int with no unit fixed here; the choice between conversions such
            // as TimeSpan.FromMinutes or TimeSpan.FromHours is left to the caller.
            get { return GetProperty(TransportTimeProperty); }
            set { SetProperty(TransportTimeProperty, value); }
        }

        /// <summary>
        ///资源组Id
        /// </summary>
        public static readonly Property<double?> ResourceGroupIdProperty = P<TaskPlanViewModel>.Register(e => e.ResourceGroupId);

        /// <summary>
        ///资源组Id
        /// </summary>
        public double? ResourceGroupId
        {
            // ResourceGroupId is optional and independent of ResourceId, so a task can name a
            // resource with no group.
            get { return GetProperty(ResourceGroupIdProperty); }
            set { SetProperty(ResourceGroupIdProperty, value); }
        }
        /// <summary>
        ///工艺物料
        /// </summary>
        public static readonly Property<double?> ProcessTechItemIdProperty = P<TaskPlanViewModel>.Register(e => e.ProcessTechItemId);

        /// <summary>
        ///工艺物料
        /// </summary>
        public double? ProcessTechItemId
        {
            // ProcessTechItemId is nullable while ItemId is not, so the process item may be absent
            // even though an item id is always present.
            get { return GetProperty(ProcessTechItemIdProperty); }
            set { SetProperty(ProcessTechItemIdProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        public static readonly Property<string> ProcessTechItemCodeProperty = P<TaskPlanViewModel>.Register(e => e.ProcessTechItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ProcessTechItemCode
        {
            // ProcessTechItemCode has its own key, separate from ItemCodeProperty, so the two
            // codes can differ.
            get { return GetProperty(ProcessTechItemCodeProperty); }
            set { SetProperty(ProcessTechItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        public static readonly Property<string> ProcessTechItemNameProperty = P<TaskPlanViewModel>.Register(e => e.ProcessTechItemName);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ProcessTechItemName
        {
            get { return GetProperty(ProcessTechItemNameProperty); }
            set { SetProperty(ProcessTechItemNameProperty, value); }
        }

        /// <summary>
        ///规格型号
        /// </summary>
        public static readonly Property<string> PtSpecificationModelProperty = P<TaskPlanViewModel>.Register(e => e.PtSpecificationModel);

        /// <summary>
        ///规格型号
        /// </summary>
        public string PtSpecificationModel
        {
            // PtSpecificationModel is kept for the process item, beside SpecificationModel, and is
            // stored under its own key.
            get { return GetProperty(PtSpecificationModelProperty); }
            set { SetProperty(PtSpecificationModelProperty, value); }
        }
        /// <summary>
        ///工艺Id
        /// </summary>
        public static readonly Property<double> ProcessTechIdProperty = P<TaskPlanViewModel>.Register(e => e.ProcessTechId);

        /// <summary>
        ///工艺Id
        /// </summary>
        public double ProcessTechId
        {
            // ProcessTechId, ProcessTechRouteId and ProcessTechTypeId are three separate
            // non-nullable doubles; nothing here checks that they belong together.
            get { return GetProperty(ProcessTechIdProperty); }
            set { SetProperty(ProcessTechIdProperty, value); }
        }

        /// <summary>
        ///工序编码
        /// </summary>
        public static readonly Property<string> ProcessTechCodeProperty = P<TaskPlanViewModel>.Register(e => e.ProcessTechCode);

        /// <summary>
        ///工序编码
        /// </summary>
        public string ProcessTechCode
        {
            // ProcessTechCode and ProcessTechName are stored strings; neither is looked up from
            // ProcessTechId in this class.
            get { return GetProperty(ProcessTechCodeProperty); }
            set { SetProperty(ProcessTechCodeProperty, value); }
        }

        /// <summary>
        ///工序名称
        /// </summary>
        public static readonly Property<string> ProcessTechNameProperty = P<TaskPlanViewModel>.Register(e => e.ProcessTechName);

        /// <summary>
        ///工序名称
        /// </summary>
        public string ProcessTechName
        {
            get { return GetProperty(ProcessTechNameProperty); }
            set { SetProperty(ProcessTechNameProperty, value); }
        }

        /// <summary>
        ///顶层Id
        /// </summary>
        public static readonly Property<double> TopOrderIdProperty = P<TaskPlanViewModel>.Register(e => e.TopOrderId);

        /// <summary>
        ///顶层Id
        /// </summary>
        public double TopOrderId
        {
            // TopOrderId is a stored number; the class does not compare it with ProductOrderId.
            get { return GetProperty(TopOrderIdProperty); }
            set { SetProperty(TopOrderIdProperty, value); }
        }
        /// <summary>
        ///是否起始节点
        /// </summary>
        public static readonly Property<bool> IsStartNodeProperty = P<TaskPlanViewModel>.Register(e => e.IsStartNode);

        /// <summary>
        ///是否起始节点
        /// </summary>
        public bool IsStartNode
        {
            // IsStartNode and IsEndNode are independent flags, so both true and both false are
            // accepted.
            get { return GetProperty(IsStartNodeProperty); }
            set { SetProperty(IsStartNodeProperty, value); }
        }

        /// <summary>
        ///是否终止节点
        /// </summary>
        public static readonly Property<bool> IsEndNodeProperty = P<TaskPlanViewModel>.Register(e => e.IsEndNode);

        /// <summary>
        ///是否终止节点
        /// </summary>
        public bool IsEndNode
        {
            // IsEndNode does not look at NextProceTechTaskId, so a task marked as end can still
            // carry a next task id.
            get { return GetProperty(IsEndNodeProperty); }
            set { SetProperty(IsEndNodeProperty, value); }
        }

        /// <summary>
        ///分批合并标识
        /// </summary>
        public static readonly Property<string> MergeOrderAttrProperty = P<TaskPlanViewModel>.Register(e => e.MergeOrderAttr);

        /// <summary>
        ///分批合并标识
        /// </summary>
        public string MergeOrderAttr
        {
            // MergeOrderAttr is a plain string, and no split or merge logic runs here.
            get { return GetProperty(MergeOrderAttrProperty); }
            set { SetProperty(MergeOrderAttrProperty, value); }
        }

        /// <summary>
        ///工艺路线Id
        /// </summary>
        public static readonly Property<double> ProcessTechRouteIdProperty = P<TaskPlanViewModel>.Register(e => e.ProcessTechRouteId);

        /// <summary>
        ///工艺路线Id
        /// </summary>
        public double ProcessTechRouteId
        {
            // ProcessTechRouteId cannot be null, so every record returns some route id as a
            // double.
            get { return GetProperty(ProcessTechRouteIdProperty); }
            set { SetProperty(ProcessTechRouteIdProperty, value); }
        }

        /// <summary>
        ///工序类型Id
        /// </summary>
        public static readonly Property<double> ProcessTechTypeIdProperty = P<TaskPlanViewModel>.Register(e => e.ProcessTechTypeId);

        /// <summary>
        ///工序类型Id
        /// </summary>
        public double ProcessTechTypeId
        {
            // Only the numeric id of the process type is stored; no process type object is held or
            // loaded by this property.
            get { return GetProperty(ProcessTechTypeIdProperty); }
            set { SetProperty(ProcessTechTypeIdProperty, value); }
        }

        /// <summary>
        /// 算法标记
        /// </summary>
        public static readonly Property<AlgorithmMarking> AlgorithmMarkingProperty =
            P<TaskPlanViewModel>.Register(e => e.AlgorithmMarking);
        /// <summary>
        /// 算法标记
        /// </summary>
        public AlgorithmMarking AlgorithmMarking
        {
            // AlgorithmMarking is a non-nullable enum; as with Status, the setter accepts any
            // integer cast to it.
            get { return GetProperty(AlgorithmMarkingProperty); }
            set { SetProperty(AlgorithmMarkingProperty, value); }
        }

        /// <summary>
        /// 物料资料完整日期
        /// </summary>
        public static readonly Property<DateTime?> RawMaterialDateProperty =
            P<TaskPlanViewModel>.Register(e => e.RawMaterialDate);
        /// <summary>
        /// 物料资料完整日期
        /// </summary>
        public DateTime? RawMaterialDate
        {
            // Lifted comparisons return false when RawMaterialDate is null, so date filters need a
            // HasValue check.
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }
        /// <summary>
        /// 承载工位资料完整日期
        /// </summary>
        public static readonly Property<DateTime?> CruxCompleteDateProperty =
            P<TaskPlanViewModel>.Register(e => e.CruxCompleteDate);

        /// <summary>
        /// 承载工位资料完整日期
        /// </summary>
        public DateTime? CruxCompleteDate
        {
            // CruxCompleteDate is separate from RawMaterialDate; this class neither combines nor
            // compares the two dates.
            get { return GetProperty(CruxCompleteDateProperty); }
            set { SetProperty(CruxCompleteDateProperty, value); }
        }
        /// <summary>
        /// 额外参数集
        /// </summary>
        public static readonly Property<string> InsertPropertiesProperty =
            P<TaskPlanViewModel>.Register(e => e.InsertProperties);

        /// <summary>
        /// 额外参数集
        /// </summary>
        public string InsertProperties
        {
            // InsertProperties is a single string; this class only stores and returns the text
            // without parsing it.
            get { return GetProperty(InsertPropertiesProperty); }
            set { SetProperty(InsertPropertiesProperty, value); }
        }

        /// <summary>
        /// 型号ID
        /// </summary>
        public static readonly Property<double> ModelIdProperty =
            P<TaskPlanViewModel>.Register(e => e.ModelId);

        /// <summary>
        /// 型号ID
        /// </summary>
        public double ModelId
        {
            // Since [Serializable] covers instance state only, static keys such as ModelIdProperty
            // are not part of the serialized data.
            get { return GetProperty(ModelIdProperty); }
            set { SetProperty(ModelIdProperty, value); }
        }
    }
}

/*
 * Defines the dispatch task root entity: a work order's job at a process step, with its
 * quantities, schedule, status, ERP reporting figures and assignees. Each field is a managed
 * property registered statically through P<DispatchTask>, and its instance accessor reads and
 * writes through GetProperty/SetProperty. Each reference pairs an id property with a navigation
 * property bound to that id. View properties such as WorkOrderNo are read-only and derived along a
 * reference path. The Employees getter turns the lazily loaded Details children into employees by
 * querying per assignment type. DispatchTaskEntityConfig maps it all to the TM_DISP_TASK table.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 调度任务单：工单在某道工序上的任务（数量、派工、报工与状态）
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(No))]
    [Label("调度任务单")]
    public class DispatchTask : DataEntity
    {
        /// <summary>
        /// The class's DisplayMember attribute names this property as the value shown for a task.
        /// </summary>
        [Label("任务单号")]
        public static readonly Property<string> NoProperty = P<DispatchTask>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// The work order reference is required: the id is a non-nullable double and the getter
        /// casts GetRefId directly to double, unlike the optional ids below, which go through
        /// GetRefNullableId.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<DispatchTask>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// The navigation is registered on WorkOrderIdProperty, so the entity it yields is the one
        /// identified by WorkOrderId.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<DispatchTask>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// The related work order is kept as plain text rather than a reference, so it has no id
        /// and no navigation entity.
        /// </summary>
        [Label("关联工单")]
        public static readonly Property<string> AssociatedWorkOrderProperty = P<DispatchTask>.Register(e => e.AssociatedWorkOrder);
        public string AssociatedWorkOrder
        {
            get { return GetProperty(AssociatedWorkOrderProperty); }
            set { SetProperty(AssociatedWorkOrderProperty, value); }
        }

        /// <summary>
        /// Like the work order, the product reference is non-nullable, and the Item navigation
        /// below is bound to this id.
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<DispatchTask>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ProductProperty = P<DispatchTask>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// The process reference is nullable, so a task can exist without a process; then the
        /// Process navigation has no target, and neither do the ProcessCode and ProcessSegmentName
        /// views built on it.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<DispatchTask>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<DispatchTask>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// Seq is an int with no range check here, and ProcessNum and TechNo below are free text
        /// stored beside it, not derived from Process.
        /// </summary>
        [Label("工序顺序")]
        public static readonly Property<int> SeqProperty = P<DispatchTask>.Register(e => e.Seq);
        public int Seq
        {
            get { return GetProperty(SeqProperty); }
            set { SetProperty(SeqProperty, value); }
        }

        [Label("工序号")]
        public static readonly Property<string> ProcessNumProperty = P<DispatchTask>.Register(e => e.ProcessNum);
        public string ProcessNum
        {
            get { return GetProperty(ProcessNumProperty); }
            set { SetProperty(ProcessNumProperty, value); }
        }

        [Label("工艺单号")]
        public static readonly Property<string> TechNoProperty = P<DispatchTask>.Register(e => e.TechNo);
        public string TechNo
        {
            get { return GetProperty(TechNoProperty); }
            set { SetProperty(TechNoProperty, value); }
        }

        /// <summary>
        /// The first and last process flags are nullable bools, so "not set" is kept apart from
        /// false.
        /// </summary>
        [Label("首工序")]
        public static readonly Property<bool?> StartProcessProperty = P<DispatchTask>.Register(e => e.StartProcess);
        public bool? StartProcess
        {
            get { return GetProperty(StartProcessProperty); }
            set { SetProperty(StartProcessProperty, value); }
        }

        [Label("末工序")]
        public static readonly Property<bool?> EndProcessProperty = P<DispatchTask>.Register(e => e.EndProcess);
        public bool? EndProcess
        {
            get { return GetProperty(EndProcessProperty); }
            set { SetProperty(EndProcessProperty, value); }
        }

        /// <summary>
        /// The workshop and production resource references are both optional, and each has a
        /// navigation entity bound to its id.
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkShopIdProperty = P<DispatchTask>.RegisterRefId(e => e.WorkShopId, ReferenceType.Normal);
        public double? WorkShopId
        {
            get { return (double?)GetRefNullableId(WorkShopIdProperty); }
            set { SetRefNullableId(WorkShopIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<DispatchTask>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
        public Enterprise WorkShop
        {
            get { return GetRefEntity(WorkShopProperty); }
            set { SetRefEntity(WorkShopProperty, value); }
        }

        [Label("生产资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<DispatchTask>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        public double? ResourceId
        {
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<DispatchTask>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// UserId is a plain nullable double registered with Register, not RegisterRefId, so no
        /// navigation entity resolves it.
        /// </summary>
        [Label("用户")]
        public static readonly Property<double?> UserIdProperty = P<DispatchTask>.Register(e => e.UserId);
        public double? UserId
        {
            get { return GetProperty(UserIdProperty); }
            set { SetProperty(UserIdProperty, value); }
        }

        /// <summary>
        /// TaskStatus is non-nullable, while OldTaskStatus below is nullable and can stay empty;
        /// nothing in this class copies one into the other.
        /// </summary>
        [Label("任务单状态")]
        public static readonly Property<DispatchTaskStatus> TaskStatusProperty = P<DispatchTask>.Register(e => e.TaskStatus);
        public DispatchTaskStatus TaskStatus
        {
            get { return GetProperty(TaskStatusProperty); }
            set { SetProperty(TaskStatusProperty, value); }
        }

        [Label("原任务单状态")]
        public static readonly Property<DispatchTaskStatus?> OldTaskStatusProperty = P<DispatchTask>.Register(e => e.OldTaskStatus);
        public DispatchTaskStatus? OldTaskStatus
        {
            get { return GetProperty(OldTaskStatusProperty); }
            set { SetProperty(OldTaskStatusProperty, value); }
        }

        /// <summary>
        /// ReportMode and Priority are enums; DispatchTaskPriority is declared at the end of this
        /// file.
        /// </summary>
        [Label("报工方式")]
        public static readonly Property<ReportMode> ReportModeProperty = P<DispatchTask>.Register(e => e.ReportMode);
        public ReportMode ReportMode
        {
            get { return GetProperty(ReportModeProperty); }
            set { SetProperty(ReportModeProperty, value); }
        }

        [Label("优先级")]
        public static readonly Property<DispatchTaskPriority> PriorityProperty = P<DispatchTask>.Register(e => e.Priority);
        public DispatchTaskPriority Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// The planned and actual start and end times are all nullable DateTime, and nothing here
        /// checks that a start comes before its end.
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateTime?> PlanBeginTimeProperty = P<DispatchTask>.Register(e => e.PlanBeginTime);
        public DateTime? PlanBeginTime
        {
            get { return GetProperty(PlanBeginTimeProperty); }
            set { SetProperty(PlanBeginTimeProperty, value); }
        }

        [Label("计划完成时间")]
        public static readonly Property<DateTime?> PlanEndTimeProperty = P<DispatchTask>.Register(e => e.PlanEndTime);
        public DateTime? PlanEndTime
        {
            get { return GetProperty(PlanEndTimeProperty); }
            set { SetProperty(PlanEndTimeProperty, value); }
        }

        [Label("实际开始时间")]
        public static readonly Property<DateTime?> BeginTimeProperty = P<DispatchTask>.Register(e => e.BeginTime);
        public DateTime? BeginTime
        {
            get { return GetProperty(BeginTimeProperty); }
            set { SetProperty(BeginTimeProperty, value); }
        }

        [Label("实际完成时间")]
        public static readonly Property<DateTime?> EndTimeProperty = P<DispatchTask>.Register(e => e.EndTime);
        public DateTime? EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { SetProperty(EndTimeProperty, value); }
        }

        /// <summary>
        /// Proportion and SingleQty are stored decimals; the class does not derive DispatchQty or
        /// any other quantity from them.
        /// </summary>
        [Label("比例")]
        public static readonly Property<decimal> ProportionProperty = P<DispatchTask>.Register(e => e.Proportion);
        public decimal Proportion
        {
            get { return GetProperty(ProportionProperty); }
            set { SetProperty(ProportionProperty, value); }
        }

        [Label("单位用量")]
        public static readonly Property<decimal> SingleQtyProperty = P<DispatchTask>.Register(e => e.SingleQty);
        public decimal SingleQty
        {
            get { return GetProperty(SingleQtyProperty); }
            set { SetProperty(SingleQtyProperty, value); }
        }

        /// <summary>
        /// The task, dispatched and reported quantities and the OK, NG, scrap and repair split are
        /// independent decimals; the entity enforces no sum or bound among them, so any such rule
        /// has to be kept by the code that writes them.
        /// </summary>
        [Label("任务数量")]
        public static readonly Property<decimal> DispatchQtyProperty = P<DispatchTask>.Register(e => e.DispatchQty);
        public decimal DispatchQty
        {
            get { return GetProperty(DispatchQtyProperty); }
            set { SetProperty(DispatchQtyProperty, value); }
        }

        [Label("已派工数量")]
        public static readonly Property<decimal> SendQtyProperty = P<DispatchTask>.Register(e => e.SendQty);
        public decimal SendQty
        {
            get { return GetProperty(SendQtyProperty); }
            set { SetProperty(SendQtyProperty, value); }
        }

        [Label("已报工数量")]
        public static readonly Property<decimal> ReportQtyProperty = P<DispatchTask>.Register(e => e.ReportQty);
        public decimal ReportQty
        {
            get { return GetProperty(ReportQtyProperty); }
            set { SetProperty(ReportQtyProperty, value); }
        }

        [Label("合格数量")]
        public static readonly Property<decimal> OkQtyProperty = P<DispatchTask>.Register(e => e.OkQty);
        public decimal OkQty
        {
            get { return GetProperty(OkQtyProperty); }
            set { SetProperty(OkQtyProperty, value); }
        }

        [Label("不合格数量")]
        public static readonly Property<decimal> NgQtyProperty = P<DispatchTask>.Register(e => e.NgQty);
        public decimal NgQty
        {
            get { return GetProperty(NgQtyProperty); }
            set { SetProperty(NgQtyProperty, value); }
        }

        [Label("报废数量")]
        public static readonly Property<decimal> ScrappedQtyProperty = P<DispatchTask>.Register(e => e.ScrappedQty);
        public decimal ScrappedQty
        {
            get { return GetProperty(ScrappedQtyProperty); }
            set { SetProperty(ScrappedQtyProperty, value); }
        }

        [Label("返修数量")]
        public static readonly Property<decimal> RepairQtyProperty = P<DispatchTask>.Register(e => e.RepairQty);
        public decimal RepairQty
        {
            get { return GetProperty(RepairQtyProperty); }
            set { SetProperty(RepairQtyProperty, value); }
        }

        [Label("返修完成数量")]
        public static readonly Property<decimal> RepairFinishQtyProperty = P<DispatchTask>.Register(e => e.RepairFinishQty);
        public decimal RepairFinishQty
        {
            get { return GetProperty(RepairFinishQtyProperty); }
            set { SetProperty(RepairFinishQtyProperty, value); }
        }

        /// <summary>
        /// The ERP figures are separate decimals beside the MES counts; nothing here ties
        /// UploadErpQty or ErpSuccessQty to ReportQty, and ErpKey and FBillNo are plain strings.
        /// </summary>
        [Label("上传ERP报工数")]
        public static readonly Property<decimal> UploadErpQtyProperty = P<DispatchTask>.Register(e => e.UploadErpQty);
        public decimal UploadErpQty
        {
            get { return GetProperty(UploadErpQtyProperty); }
            set { SetProperty(UploadErpQtyProperty, value); }
        }

        [Label("ERP报工成功数")]
        public static readonly Property<decimal> ErpSuccessQtyProperty = P<DispatchTask>.Register(e => e.ErpSuccessQty);
        public decimal ErpSuccessQty
        {
            get { return GetProperty(ErpSuccessQtyProperty); }
            set { SetProperty(ErpSuccessQtyProperty, value); }
        }

        [Label("ERPKEY")]
        public static readonly Property<string> ErpKeyProperty = P<DispatchTask>.Register(e => e.ErpKey);
        public string ErpKey
        {
            get { return GetProperty(ErpKeyProperty); }
            set { SetProperty(ErpKeyProperty, value); }
        }

        [Label("ERP单号")]
        public static readonly Property<string> FBillNoProperty = P<DispatchTask>.Register(e => e.FBillNo);
        public string FBillNo
        {
            get { return GetProperty(FBillNoProperty); }
            set { SetProperty(FBillNoProperty, value); }
        }

        /// <summary>
        /// TaskPerformer is a free-text string, separate from both the Details assignment list and
        /// UserId.
        /// </summary>
        [Label("执行人")]
        public static readonly Property<string> TaskPerformerProperty = P<DispatchTask>.Register(e => e.TaskPerformer);
        public string TaskPerformer
        {
            get { return GetProperty(TaskPerformerProperty); }
            set { SetProperty(TaskPerformerProperty, value); }
        }

        /// <summary>
        /// These flags are non-nullable bools, unlike StartProcess and EndProcess, so they have no
        /// "not set" state.
        /// </summary>
        [Label("是否主任务")]
        public static readonly Property<bool> IsMainTaskProperty = P<DispatchTask>.Register(e => e.IsMainTask);
        public bool IsMainTask
        {
            get { return GetProperty(IsMainTaskProperty); }
            set { SetProperty(IsMainTaskProperty, value); }
        }

        [Label("是否自动派工")]
        public static readonly Property<bool> IsAutoDispatchProperty = P<DispatchTask>.Register(e => e.IsAutoDispatch);
        public bool IsAutoDispatch
        {
            get { return GetProperty(IsAutoDispatchProperty); }
            set { SetProperty(IsAutoDispatchProperty, value); }
        }

        [Label("是否同型")]
        public static readonly Property<bool> IsSyntypeProperty = P<DispatchTask>.Register(e => e.IsSyntype);
        public bool IsSyntype
        {
            get { return GetProperty(IsSyntypeProperty); }
            set { SetProperty(IsSyntypeProperty, value); }
        }

        [Label("是否同型报工")]
        public static readonly Property<bool> IsSyntypeReportProperty = P<DispatchTask>.Register(e => e.IsSyntypeReport);
        public bool IsSyntypeReport
        {
            get { return GetProperty(IsSyntypeReportProperty); }
            set { SetProperty(IsSyntypeReportProperty, value); }
        }

        /// <summary>
        /// The virtual part code and name are stored only as text and are not resolved through a
        /// reference.
        /// </summary>
        [Label("是否虚拟件")]
        public static readonly Property<bool> IsVirtualPartProperty = P<DispatchTask>.Register(e => e.IsVirtualPart);
        public bool IsVirtualPart
        {
            get { return GetProperty(IsVirtualPartProperty); }
            set { SetProperty(IsVirtualPartProperty, value); }
        }

        [Label("虚拟件编码")]
        public static readonly Property<string> VirtualPartCodeProperty = P<DispatchTask>.Register(e => e.VirtualPartCode);
        public string VirtualPartCode
        {
            get { return GetProperty(VirtualPartCodeProperty); }
            set { SetProperty(VirtualPartCodeProperty, value); }
        }

        [Label("虚拟件名称")]
        public static readonly Property<string> VirtualPartNameProperty = P<DispatchTask>.Register(e => e.VirtualPartName);
        public string VirtualPartName
        {
            get { return GetProperty(VirtualPartNameProperty); }
            set { SetProperty(VirtualPartNameProperty, value); }
        }

        /// <summary>
        /// The specification is an optional reference, and SpecificationCode and SpecificationName
        /// below are views read through it.
        /// </summary>
        [Label("规格")]
        public static readonly IRefIdProperty SpecificationIdProperty = P<DispatchTask>.RegisterRefId(e => e.SpecificationId, ReferenceType.Normal);
        public double? SpecificationId
        {
            get { return (double?)GetRefNullableId(SpecificationIdProperty); }
            set { SetRefNullableId(SpecificationIdProperty, value); }
        }
        public static readonly RefEntityProperty<Specification> SpecificationProperty = P<DispatchTask>.RegisterRef(e => e.Specification, SpecificationIdProperty);
        public Specification Specification
        {
            get { return GetRefEntity(SpecificationProperty); }
            set { SetRefEntity(SpecificationProperty, value); }
        }

        /// <summary>
        /// This is a view along Specification.Code, so it has no setter and its value follows the
        /// referenced specification.
        /// </summary>
        [Label("规格编码")]
        public static readonly Property<string> SpecificationCodeProperty = P<DispatchTask>.RegisterView(e => e.SpecificationCode, p => p.Specification.Code);
        public string SpecificationCode
        {
            get { return GetProperty(SpecificationCodeProperty); }
        }

        [Label("规格名称")]
        public static readonly Property<string> SpecificationNameProperty = P<DispatchTask>.RegisterView(e => e.SpecificationName, p => p.Specification.Name);
        public string SpecificationName
        {
            get { return GetProperty(SpecificationNameProperty); }
        }

        /// <summary>
        /// This view goes two references deep, from Process to its Segment, to read the segment
        /// name.
        /// </summary>
        [Label("工段")]
        public static readonly Property<string> ProcessSegmentNameProperty = P<DispatchTask>.RegisterView(e => e.ProcessSegmentName, p => p.Process.Segment.Name);
        public string ProcessSegmentName
        {
            get { return GetProperty(ProcessSegmentNameProperty); }
        }

        /// <summary>
        /// DispatchController.WorkOrderTask exports this value as an int in DispatchTaskInfo.
        /// </summary>
        [Label("合并状态")]
        public static readonly Property<MergedStatus> MergedStatusProperty = P<DispatchTask>.Register(e => e.MergedStatus);
        public MergedStatus MergedStatus
        {
            get { return GetProperty(MergedStatusProperty); }
            set { SetProperty(MergedStatusProperty, value); }
        }

        /// <summary>
        /// The association mode and the previous mode are both nullable enums; as with
        /// OldTaskStatus, nothing in this class fills OldAssociated.
        /// </summary>
        [Label("关联方式")]
        public static readonly Property<Associated?> AssociatedProperty = P<DispatchTask>.Register(e => e.Associated);
        public Associated? Associated
        {
            get { return GetProperty(AssociatedProperty); }
            set { SetProperty(AssociatedProperty, value); }
        }

        [Label("原关联方式")]
        public static readonly Property<Associated?> OldAssociatedProperty = P<DispatchTask>.Register(e => e.OldAssociated);
        public Associated? OldAssociated
        {
            get { return GetProperty(OldAssociatedProperty); }
            set { SetProperty(OldAssociatedProperty, value); }
        }

        /// <summary>
        /// The process BOM lines are a child list fetched lazily through GetLazyList when Boms is
        /// read.
        /// </summary>
        [Label("工序BOM")]
        public static readonly ListProperty<EntityList<TaskProcessBom>> BomsProperty = P<DispatchTask>.RegisterList(e => e.Boms);
        public EntityList<TaskProcessBom> Boms
        {
            get { return GetLazyList(BomsProperty); }
        }

        /// <summary>
        /// The assignment children are also lazy, and the Employees getter below reads this list,
        /// so reading Employees loads it.
        /// </summary>
        [Label("指派明细")]
        public static readonly ListProperty<EntityList<DispatchTaskDetail>> DetailsProperty = P<DispatchTask>.RegisterList(e => e.Details);
        public EntityList<DispatchTaskDetail> Details
        {
            get { return GetLazyList(DetailsProperty); }
        }

        /// <summary>
        /// 派工员工：指派明细中的员工，以及所指派员工组、班组的成员
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public System.Collections.Generic.List<CYVIVO.Resources.Employees.Employee> Employees
        {
            get
            {
                // Details is read once into a local, so all three filters below work on the same
                // loaded list.
                var details = this.Details;
                // Employee assignments give employee ids directly, and Distinct drops repeated
                // assignments of the same id.
                var employeeIds = details.Where(p => p.AdoType == AdoType.Employee).Select(p => p.AdoId).Distinct().ToList();
                // Group ids are lifted to double? for the Contains test in the group queries;
                // details of AdoType.User match none of the three filters and add no employees.
                var employeeGroupIds = details.Where(p => p.AdoType == AdoType.EmployeeGroup).Select(p => (double?)p.AdoId).Distinct().ToList();
                var workGroupIds = details.Where(p => p.AdoType == AdoType.WorkGroup).Select(p => (double?)p.AdoId).Distinct().ToList();
                var result = new System.Collections.Generic.List<CYVIVO.Resources.Employees.Employee>();
                // Each kind with ids costs one query and a kind without ids is skipped, so an
                // empty Details list returns an empty list without querying.
                if (employeeIds.Count > 0)
                    result.AddRange(RF.Query<CYVIVO.Resources.Employees.Employee>().Where(p => employeeIds.Contains(p.Id)).ToList());
                if (employeeGroupIds.Count > 0)
                    result.AddRange(RF.Query<CYVIVO.Resources.Employees.Employee>().Where(p => employeeGroupIds.Contains(p.EmployeeGroupId)).ToList());
                if (workGroupIds.Count > 0)
                    result.AddRange(RF.Query<CYVIVO.Resources.Employees.Employee>().Where(p => workGroupIds.Contains(p.WorkGroupId)).ToList());
                // One person can come from several sources; for example, employee 5 assigned
                // directly and also a member of an assigned group appears twice in result.
                // Grouping by Id keeps the first entry, so 5 is listed once, and direct
                // assignments come before group members in the order.
                return result.GroupBy(p => p.Id).Select(p => p.First()).ToList();
            }
        }

        /// <summary>
        /// The work order number is read through the required WorkOrder reference.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<DispatchTask>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }

        /// <summary>
        /// The process code is read through the optional Process reference.
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessCodeProperty = P<DispatchTask>.RegisterView(e => e.ProcessCode, p => p.Process.Code);
        public string ProcessCode
        {
            get { return GetProperty(ProcessCodeProperty); }
        }
    }

    /// <summary>
    /// 任务单优先级
    /// </summary>
    public enum DispatchTaskPriority
    {
        /// <summary>
        /// The enum values 0 and 1 are what gets stored, so renumbering them changes the meaning of
        /// saved rows.
        /// </summary>
        [Label("普通")]
        Normal = 0,

        [Label("紧急")]
        Urgency = 1,
    }

    /// <summary>
    /// Maps the entity to table TM_DISP_TASK with every registered property mapped, and enables
    /// phantoms for it.
    /// </summary>
    internal class DispatchTaskEntityConfig : EntityConfig<DispatchTask>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TM_DISP_TASK").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Stores one process task under a work order: a task number, an optional process, planned begin
 * and end dates, a planned quantity and its unit. References are kept as double id properties with
 * entity properties registered on them, so an id and its entity describe one link. ProcessType and
 * ProcessName are read-only views over the referenced process. WorkOrderTaskyConfig sets the table
 * mapping for this class.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using CYVIVO.Items;

namespace CYVIVO.MES.WorkOrders.WorkOrderTasks
{
    /// <summary>
    /// 工单工序任务表
    /// </summary>
    [Serializable]
    [ChildEntity]
    public class WorkProcessOrderTask : DataEntity
    {
        #region Properties

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<WorkProcessOrderTask>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Strong);

        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId
        {
            // Non-nullable, unlike ProcessId; the reference to the work order is registered as
            // Strong.
            get { return GetRefId<double>(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<WorkProcessOrderTask>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            // Resolved through WorkOrderIdProperty, so setting WorkOrder and setting WorkOrderId
            // act on the same link.
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 工序任务
        /// </summary>
        [Label("工序任务")]
        public static readonly Property<string> TaskNoProperty = P<WorkProcessOrderTask>.Register(e => e.TaskNo);

        /// <summary>
        /// 工序任务
        /// </summary>
        public string TaskNo
        {
            // Plain string; nothing in this class checks its format or uniqueness.
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<WorkProcessOrderTask>.RegisterRefId(e => e.ProcessId, ReferenceType.Weak);

        /// <summary>
        /// 工序
        /// </summary>
        public double? ProcessId
        {
            // Nullable, so a task may carry no process; it is read and written through the
            // nullable-id accessors. The reference is registered as Weak.
            get { return GetRefNullableId<double>(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<WorkProcessOrderTask>.RegisterRef(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// 工序
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            // Process is the source for the ProcessType and ProcessName views below.
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        ///工序类型   
        /// </summary>
        [Label("工序类型")]
        public static readonly Property<string> ProcessTypeProperty = P<WorkProcessOrderTask>.RegisterView(e => e.ProcessType, p => p.Process.Type);

        /// <summary>
        /// 工序类型   
        /// </summary>
        public string ProcessType
        {
            // No setter: RegisterView derives the value from Process.Type, so it changes only with
            // the referenced process.
            get { return GetProperty(ProcessTypeProperty); }
        }

        /// <summary>
        ///工单名称   
        /// </summary>
        [Label("工单名称")]
        public static readonly Property<string> ProcessNameProperty = P<WorkProcessOrderTask>.RegisterView(e => e.ProcessName, p => p.Process.Name);
        /// <summary>
        /// 工单名称   
        /// </summary>
        public string ProcessName
        {
            // Derived from Process.Name by the same view mechanism; getter only.
            get { return GetProperty(ProcessNameProperty); }
        }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        [Label("计划开始时间")]
        public static readonly Property<DateTime> PlanBeginDateProperty = P<WorkProcessOrderTask>.Register(e => e.PlanBeginDate);

        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateTime PlanBeginDate
        {
            // Begin and end dates are stored independently; this class does not compare them.
            get { return GetProperty(PlanBeginDateProperty); }
            set { SetProperty(PlanBeginDateProperty, value); }
        }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        [Label("计划结束时间")]
        public static readonly Property<DateTime> PlanEndDateProperty = P<WorkProcessOrderTask>.Register(e => e.PlanEndDate);

        /// <summary>
        /// 计划结束时间
        /// </summary>
        public DateTime PlanEndDate
        {
            get { return GetProperty(PlanEndDateProperty); }
            set { SetProperty(PlanEndDateProperty, value); }
        }

        /// <summary>
        /// 计划数量
        /// </summary>
        [Label("计划数量")]
        [MinValue(0)]
        public static readonly Property<decimal> PlanQtyProperty = P<WorkProcessOrderTask>.Register(e => e.PlanQty);

        /// <summary>
        /// 计划数量
        /// </summary>
        public decimal PlanQty
        {
            // MinValue(0) on the registration sets the bound at zero. By contrast, WorkOrderRule
            // breaks on a work order PlanQty of 0.
            get { return GetProperty(PlanQtyProperty); }
            set { SetProperty(PlanQtyProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly IRefIdProperty UnitTypeIdProperty = P<WorkProcessOrderTask>.RegisterRefId(e => e.UnitTypeId);

        /// <summary>
        /// 单位
        /// </summary>
        public double UnitTypeId
        {
            // Registered without a ReferenceType argument, unlike WorkOrderId and ProcessId; a
            // non-nullable double.
            get { return GetRefId<double>(UnitTypeIdProperty); }
            set { SetRefId(UnitTypeIdProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public static readonly RefEntityProperty<Unit> UnitTypeProperty =
            P<WorkProcessOrderTask>.RegisterRef(e => e.UnitType, UnitTypeIdProperty);

        /// <summary>
        /// 单位
        /// </summary>
        public Unit UnitType
        {
            // Resolves the Unit entity through UnitTypeIdProperty, the same pairing used for the
            // work order and the process.
            get { return GetRefEntity(UnitTypeProperty); }
            set { SetRefEntity(UnitTypeProperty, value); }
        }
        #endregion //Properties
    }
}

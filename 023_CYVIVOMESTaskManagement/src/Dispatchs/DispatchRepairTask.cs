/*
 * Defines a persisted root entity for a dispatched repair task that points at one work order and,
 * optionally, at one process and one process step. Each link is a pair: a numeric id property
 * registered with RegisterRefId, and an entity property registered with RegisterRef over that id,
 * so both members act on the same reference. DispatchRepairTaskEntityConfig maps every registered
 * property onto table TM_DISP_REPAIR_TASK and turns on phantoms for the entity.
 */
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.ProcessSteps;
using System;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 派工维修任务单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("派工维修任务")]
    public class DispatchRepairTask : DataEntity
    {
        public DispatchRepairTask() { }

        #region 属性

        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<DispatchRepairTask>.RegisterRefId(e => e.WorkOrderId);
        /// <summary>
        /// The id is typed as a non-nullable double, unlike ProcessId and ProcessStepId, and the
        /// getter unboxes GetRefId's result straight to double, so reading it needs a stored work
        /// order id.
        /// </summary>
        public double WorkOrderId
        {
            get { return (double)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// Registered over WorkOrderIdProperty, so the WorkOrder entity and WorkOrderId describe
        /// one reference.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<DispatchRepairTask>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<DispatchRepairTask>.RegisterRefId(e => e.ProcessId);
        /// <summary>
        /// This id is nullable, so null means the task is tied to no process, and the cast to
        /// double? keeps that null.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<Process> ProcessProperty = P<DispatchRepairTask>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 工步
        /// </summary>
        [Label("工步")]
        public static readonly IRefIdProperty ProcessStepIdProperty = P<DispatchRepairTask>.RegisterRefId(e => e.ProcessStepId);
        public double? ProcessStepId
        {
            get { return (double?)GetRefId(ProcessStepIdProperty); }
            set { SetRefId(ProcessStepIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProcessStep> ProcessStepProperty = P<DispatchRepairTask>.RegisterRef(e => e.ProcessStep, ProcessStepIdProperty);
        public ProcessStep ProcessStep
        {
            get { return GetRefEntity(ProcessStepProperty); }
            set { SetRefEntity(ProcessStepProperty, value); }
        }

        #endregion
    }

    class DispatchRepairTaskEntityConfig : CYVIVO.MetaModel.EntityConfig<DispatchRepairTask>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties takes in every property registered above, so any newly registered
            // property also maps to a column of TM_DISP_REPAIR_TASK.
            Meta.MapTable("TM_DISP_REPAIR_TASK").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

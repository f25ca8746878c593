/*
 * Child row of a WorkOrderRoutingProcess that holds one collection step: a step number, an unbind
 * flag and the link to its parent process. ProcessId stores the parent key. Process is registered
 * on top of ProcessIdProperty, so both properties read and write the same key.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单工序清单采集步骤
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工单工序清单采集步骤")]
    public class WorkOrderRoutingProcessCollectStep : DataEntity
    {
        /// <summary>
        /// 步骤
        /// </summary>
        [Label("步骤")]
        public static readonly Property<Int32> StepProperty =
            P<WorkOrderRoutingProcessCollectStep>.Register(e => e.Step);
        public Int32 Step
        {
            get { return this.GetProperty(StepProperty); }
            set { this.SetProperty(StepProperty, value); }
        }

        [Label("是否解绑")]
        public static readonly Property<Boolean> IsUnboundProperty =
            P<WorkOrderRoutingProcessCollectStep>.Register(e => e.IsUnbound);
        public Boolean IsUnbound
        {
            get { return this.GetProperty(IsUnboundProperty); }
            set { this.SetProperty(IsUnboundProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工单工序清单")]
        public static readonly IRefIdProperty ProcessIdProperty =
            P<WorkOrderRoutingProcessCollectStep>.RegisterRefId(e => e.ProcessId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, which makes this row part of its process. GetRefId
        /// returns the key untyped, and the getter casts it to Double.
        /// </summary>
        public Double ProcessId
        {
            get { return (Double)this.GetRefId(ProcessIdProperty); }
            set { this.SetRefId(ProcessIdProperty, value); }
        }
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工单工序清单")]
        public static readonly RefEntityProperty<WorkOrderRoutingProcess> ProcessProperty =
            P<WorkOrderRoutingProcessCollectStep>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// Resolves the parent through ProcessProperty. Because that property is built on
        /// ProcessIdProperty, assigning a process also changes ProcessId.
        /// </summary>
        public WorkOrderRoutingProcess Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
    }
}

/*
 * Child entity that links one work-order routing process to one defect code. It holds two
 * references. DefectId and Defect point at a defect. ProcessId and Process are registered as the
 * parent reference, so each row belongs to a single process.
 */
using System;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单工序清单与缺陷代码关系
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工单工序清单与缺陷代码关系")]
    public class WorkOrderRoutingProcessDefect : DataEntity
    {
        /// <summary>
        /// 缺陷代码
        /// </summary>
        [Label("缺陷代码")]
        public static readonly IRefIdProperty DefectIdProperty =
            P<WorkOrderRoutingProcessDefect>.RegisterRefId(e => e.DefectId);
        /// <summary>
        /// Registered without ReferenceType.Parent, so the row only points at the defect and is not
        /// owned by it. The untyped key from GetRefId is cast to Double.
        /// </summary>
        public Double DefectId
        {
            get { return (Double)this.GetRefId(DefectIdProperty); }
            set { this.SetRefId(DefectIdProperty, value); }
        }
        /// <summary>
        /// 缺陷代码
        /// </summary>
        [Label("缺陷代码")]
        public static readonly RefEntityProperty<Defect> DefectProperty =
            P<WorkOrderRoutingProcessDefect>.RegisterRef(e => e.Defect, DefectIdProperty);
        public Defect Defect
        {
            get { return this.GetRefEntity(DefectProperty); }
            set { this.SetRefEntity(DefectProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工单工序清单")]
        public static readonly IRefIdProperty ProcessIdProperty =
            P<WorkOrderRoutingProcessDefect>.RegisterRefId(e => e.ProcessId, ReferenceType.Parent);
        /// <summary>
        /// Parent key of the row; its config indexes this column for lookups by process.
        /// </summary>
        public Double ProcessId
        {
            get { return (Double)this.GetRefId(ProcessIdProperty); }
            set { this.SetRefId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// Unlike the other properties here, it carries no Label attribute. It resolves the process
        /// through ProcessIdProperty, so it shares one key with ProcessId.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrderRoutingProcess> ProcessProperty =
            P<WorkOrderRoutingProcessDefect>.RegisterRef(e => e.Process, ProcessIdProperty);
        public WorkOrderRoutingProcess Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
    }
}

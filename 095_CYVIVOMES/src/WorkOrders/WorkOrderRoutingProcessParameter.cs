/*
 * Declares one outgoing connector of a work order routing node. It holds the owning node as
 * parent, an optional target node, and free-text description, result type, expression, condition
 * and connector id. Both ends are WorkOrderRoutingProcess rows, so the parameters under a work
 * order's nodes link those nodes to one another. The entity only stores these values; nothing here
 * parses or evaluates them.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单工序参数：工艺路线连线上的条件，决定下一道工序，表 WO_RT_PROC_PARAM
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工单工序参数")]
    public class WorkOrderRoutingProcessParameter : DataEntity
    {
        /// <summary>
        /// 工单工序清单
        /// </summary>
        [Label("工单工序清单")]
        public static readonly IRefIdProperty ProcessIdProperty = P<WorkOrderRoutingProcessParameter>.RegisterRefId(e => e.ProcessId, ReferenceType.Parent);
        /// <summary>
        /// Parent reference to the owning node. Rows are reached through that node's ParameterList
        /// and belong to its aggregate.
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrderRoutingProcess> ProcessProperty = P<WorkOrderRoutingProcessParameter>.RegisterRef(e => e.Process, ProcessIdProperty);
        public WorkOrderRoutingProcess Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 下一工序（连线终点不是工序时为空）
        /// </summary>
        [Label("下一工序")]
        public static readonly IRefIdProperty NextProcessIdProperty = P<WorkOrderRoutingProcessParameter>.RegisterRefId(e => e.NextProcessId, ReferenceType.Normal);
        /// <summary>
        /// A normal, not parent, reference to another WorkOrderRoutingProcess. The target is
        /// therefore a node of the work order's routing, not a process master record.
        /// </summary>
        public double? NextProcessId
        {
            get { return (double?)GetRefNullableId(NextProcessIdProperty); }
            set { SetRefNullableId(NextProcessIdProperty, value); }
        }
        /// <summary>
        /// Navigable counterpart of NextProcessIdProperty, bound to the same id.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrderRoutingProcess> NextProcessProperty = P<WorkOrderRoutingProcessParameter>.RegisterRef(e => e.NextProcess, NextProcessIdProperty);
        public WorkOrderRoutingProcess NextProcess
        {
            get { return GetRefEntity(NextProcessProperty); }
            set { SetRefEntity(NextProcessProperty, value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<WorkOrderRoutingProcessParameter>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 结果类型
        /// </summary>
        [Label("结果类型")]
        public static readonly Property<string> ResultTypeProperty = P<WorkOrderRoutingProcessParameter>.Register(e => e.ResultType);
        /// <summary>
        /// Plain string. This class puts no restriction on which values it may hold.
        /// </summary>
        public string ResultType
        {
            get { return GetProperty(ResultTypeProperty); }
            set { SetProperty(ResultTypeProperty, value); }
        }

        /// <summary>
        /// 表达式
        /// </summary>
        [Label("表达式")]
        public static readonly Property<string> ExpressionProperty = P<WorkOrderRoutingProcessParameter>.Register(e => e.Expression);
        /// <summary>
        /// Stored as given; no parsing or evaluation happens on this entity.
        /// </summary>
        public string Expression
        {
            get { return GetProperty(ExpressionProperty); }
            set { SetProperty(ExpressionProperty, value); }
        }

        /// <summary>
        /// 条件
        /// </summary>
        [Label("条件")]
        public static readonly Property<string> ConditionProperty = P<WorkOrderRoutingProcessParameter>.Register(e => e.Condition);
        /// <summary>
        /// Stored as given, like Expression, with no checking in this class.
        /// </summary>
        public string Condition
        {
            get { return GetProperty(ConditionProperty); }
            set { SetProperty(ConditionProperty, value); }
        }

        /// <summary>
        /// 连线Id
        /// </summary>
        [Label("连线Id")]
        public static readonly Property<string> RuleIdProperty = P<WorkOrderRoutingProcessParameter>.Register(e => e.RuleId);
        /// <summary>
        /// Kept as a string, like the node's ActivityId, rather than as an entity reference.
        /// </summary>
        public string RuleId
        {
            get { return GetProperty(RuleIdProperty); }
            set { SetProperty(RuleIdProperty, value); }
        }
    }
}

/*
 * Workflow activity in the 追溯 category that shows DataTraceWorkOrder records as a list view,
 * filled by DataTraceWorkOrderActivityListQueryer. It inherits the push behaviour of
 * DataTracePushActivity and replaces only the sync-finished test. The step counts as done once the
 * workflow's DataTraceVariable holds a TraceMainDataId. entityTypeName and assemblyName default to
 * the work order's full and qualified type names.
 */
using Elsa.Attributes;
using Elsa.Services.Models;
using CYVIVO.Core.Enums;
using CYVIVO.DataTrace.Activities;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.DataSyncPush;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.ObjectModel;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;

namespace CYVIVO.DataTrace.Business.DataTraceWorkOrders
{
    /// <summary>
    /// 生产订单
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "追溯", Description = "生产订单", IconType = ActivityIconType.Inspection, DisplayName = "生产订单")]
    [ActivityList(typeof(DataTraceWorkOrderActivityListQueryer))]
    public class DataTraceWorkOrderActivity : DataTracePushActivity
    {
        /// <summary>
        /// 只显示列表
        /// </summary>
        [ActivityInput(Order = -1, Label = "列表视图", DefaultValue = true, UIHint = ActivityInputUIHints.CheckBox)]
        public override bool isListView { get; set; } = true;

        /// <summary>
        /// 实体名称
        /// </summary>
        [ActivityInput(Order = -1, Label = "实体类型")]
        public override string entityTypeName { get; set; } = typeof(DataTraceWorkOrder).FullName;

        /// <summary>
        /// 工程名称
        /// </summary>
        [ActivityInput(Order = -1, Label = "工程名")]
        public virtual string assemblyName { get; set; } = typeof(DataTraceWorkOrder).GetQualifiedName();

        /// <summary>
        /// 是否有追溯主数据Id标识
        /// 完成数据同步的判断，此活动特殊处理
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected override bool IsDataSyncFinished(ActivityExecutionContext context)
        {
            // The id is read from the workflow variable, not from any work order, so the step
            // finishes as soon as a trace main data id exists, even if no work order has been
            // listed.
            if (!context.GetCyvivoVariable<DataTraceVariable>().TraceMainDataId.HasValue)
            {
                return false;
            }
            return true;
        }
    }
}

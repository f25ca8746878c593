/*
 * Workflow activity that reports data sync as finished only when the work order behind the current
 * trace record is fully in storage. It reads the trace main data id from the workflow variable,
 * pulls that record's context dictionary from TraceMainDataController, takes its "WorkOrderId"
 * entry and passes that id to DataTraceWholePackController.IsWorkOrderAllInStorage. Its two inputs
 * default to the full name and qualified name of DataTraceWholePack.
 */
using Elsa.Attributes;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using Elsa.Services.Models;
using CYVIVO.DataTrace.Business.DataTraceWholePacks;
using CYVIVO.DataTrace.DataSyncPush.Core;


namespace CYVIVO.DataTrace.Business.DataTraceWholePacks
{
    /// <summary>
    /// 产品编号表的工作流活动
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "追溯", Description = "产品编号表", DisplayName = "产品编号表", IconType = ActivityIconType.Execute)]
    public class DataTraceWholePackActivity : DataTracePushActivity
    {
        /// <summary>
        /// 响应活动的实体类型名称
        /// </summary>
        [ActivityInput(Label="实体类型", Order = -1)]
        public override string entityTypeName { get; set; } = typeof(DataTraceWholePack).FullName;

        /// <summary>
        /// 响应活动的程序集名称
        /// </summary>
        [ActivityInput(Label="工程名", Order = -1)]
        public virtual string assemblyName { get; set; } = typeof(DataTraceWholePack).GetQualifiedName();

        /// <inheritdoc />
        protected override bool IsDataSyncFinished(ActivityExecutionContext context)
        {
            DataTraceVariable cyvivoVariable = context.GetCyvivoVariable<DataTraceVariable>();

            double? dataTraceId = cyvivoVariable.TraceMainDataId;
            // A missing trace id counts as not finished rather than as an error, so the activity
            // can be checked again later.
            if (dataTraceId == null)
            {
                return false;
            }
            var dataTraceDic = AppRuntime.Service.Resolve<TraceMainDataController>().GetTraceMainDataContext( dataTraceId.Value);
            //取工单
            dataTraceDic.TryGetValue("WorkOrderId", out object workOrderObj);
            // TryGetValue leaves workOrderObj null when the key is absent, so a missing key and a
            // stored null both end in this validation error.
            if (workOrderObj==null)
            {
                throw new Domain.Validation.ValidationException("获取工单ID失败".L10N());
            }
            // The dictionary holds object values; for example, a boxed long 42 becomes 42.0, while
            // a non-numeric string would throw here.
            double workOrderId = Convert.ToDouble(workOrderObj);
            var dataTraceWholePackController = AppRuntime.Service.Resolve<DataTraceWholePackController>();
     
            // The storage check's answer is returned unchanged as the sync-finished result.
            return dataTraceWholePackController.IsWorkOrderAllInStorage(workOrderId);
        }
    }
}

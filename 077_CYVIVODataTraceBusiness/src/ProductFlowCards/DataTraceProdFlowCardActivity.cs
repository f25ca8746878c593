/*
 * Production flow card step of a trace workflow: it reports whether data sync is done for the
 * current trace record. It reads the trace main data id from the workflow variable, gets that
 * record's context to find its work order id, and asks the flow card controller whether both ids
 * are synced. Its inputs default the entity type and assembly to the flow card entity.
 */
using System;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.DataTrace.TraceMainDatas;
using Elsa.Attributes;
using Elsa.Services.Models;
using CYVIVO.Services;
using CYVIVO.WorkFlow;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using CYVIVO.Domain.Validation;

namespace CYVIVO.DataTrace.Business.ProductFlowCards
{
    /// <summary>
    /// 生产流转卡的数据追溯活动类
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "追溯", DisplayName = "生产流转卡", Description = "生产流转卡", IconType = ActivityIconType.Goto)]
    public  class DataTraceProdFlowCardActivity : DataTracePushActivity
    {
        /// <summary>
        /// 是否传递完毕
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>布尔用来判断进入NotFinished还是 Finished</returns>
        protected override bool IsDataSyncFinished(ActivityExecutionContext context)
        {
            var var = context.GetCyvivoVariable<DataTraceVariable>();
            var traceMainDataId = var.TraceMainDataId;
            // With no trace record yet, the step reports not finished instead of failing.
            if (traceMainDataId == null)
            {
                return false;
            }
            var mainContext = AppRuntime.Service.Resolve<TraceMainDataController>().GetTraceMainDataContext((double)traceMainDataId);
            // The return value is ignored, so only a null result is checked below.
            mainContext.TryGetValue("WorkOrderId", out var workOrderIdObj);
            if (workOrderIdObj == null)
            {
                throw new ValidationException("获取工单ID失败".L10N());
            }
            // Convert accepts a boxed number or numeric string, such as "1024" becoming 1024.0;
            // non-numeric text throws.
            var workOrderId = Convert.ToDouble(workOrderIdObj);
            var isFinished = AppRuntime.Service.Resolve<DataTraceProdFlowCardController>().IsSyncFinished(workOrderId, (double)traceMainDataId);
            return isFinished;
        }

        /// <summary>
        /// 实体类型名。
        /// </summary>
        [ActivityInput(Label = "实体类型", Order = -1)]
        public override string entityTypeName { get; set; } = typeof(DataTraceProdFlowCard).FullName!;

        /// <summary>
        /// 程序集。
        /// </summary>
        [ActivityInput(Label = "工程名", Order = -1)]
        public virtual string assemblyName { get; set; } = typeof(DataTraceProdFlowCard).GetQualifiedName();
    }
}

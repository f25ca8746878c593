/*
 * Exposes the stability-test record as a workflow activity that lists the current trace's records
 * and decides when its node may finish. The designer inputs default to list view and to this
 * record's type and assembly names. The rows shown come from
 * DataTraceAgeingRecordActivityListQueryer. Completion is checked by taking the trace main data id
 * from the workflow variables, resolving its work order, and asking
 * DataTraceAgeingRecordController whether syncing is done for that pair.
 */
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using Elsa.Attributes;
using System;
using System.Collections.Generic;
using CYVIVO.DataTrace.Business.DataTraceAgeingRecords;

namespace CYVIVO.DataTrace.Business.DataTraceAgeingRecords
{
    [CyvivoWorkFlowActivity(Category = "追溯", Description = "稳定性测试记录", DisplayName = "稳定性测试记录", IconType = ActivityIconType.List)]
    [ActivityList(typeof(DataTraceAgeingRecordActivityListQueryer))]
    public class DataTraceAgeingRecordActivity : DataTracePushActivity
    {
        [ActivityInput(Label = "列表视图",DefaultValue = true, UIHint = "checkbox", Order = -1)]
        public override bool isListView { get; set; }

        /// <summary>
        /// 实体类型名称
        /// </summary>
        [ActivityInput(Label = "实体类型", Order = -1)]
        public override string entityTypeName { get; set; } = typeof(DataTraceAgeingRecord).FullName;
        /// <summary>
        /// 程序集名称
        /// </summary>
        [ActivityInput(Label = "工程名", Order = -1)]
        public virtual string assemblyName { get; set; } = typeof(DataTraceAgeingRecord).GetQualifiedName();

        /// <summary>
        /// Forces list view on each new instance, alongside the DefaultValue on the input
        /// attribute.
        /// </summary>
        public DataTraceAgeingRecordActivity()
        {
            isListView = true;
        }

        protected override bool IsDataSyncFinished(Elsa.Services.Models.ActivityExecutionContext context)
        {
            var traceMainDataId = context.GetCyvivoVariable<DataTraceVariable>().TraceMainDataId;
            // With no trace main data id yet, the node simply reports it is not finished instead
            // of failing.
            if (traceMainDataId == null)
            {
                return false;
            }
            var contextDic = AppRuntime.Service.Resolve<TraceMainDatas.TraceMainDataController>().GetTraceMainDataContext(traceMainDataId.Value);
            // TryGetValue leaves workOrderId null when the key is missing, so a missing key and a
            // stored null both reach the exception below.
            contextDic.TryGetValue("WorkOrderId", out object workOrderId);
            if (workOrderId == null) 
            {
                throw new Domain.Validation.ValidationException("获取工单ID失败".L10N());
            }
            var id = Convert.ToDouble(workOrderId);
            AppRuntime.Logger.Info("稳定性测试记录，工单Id{0}，结束流程节点流转".L10nFormat(id));
            var result = AppRuntime.Service.Resolve<DataTraceAgeingRecordController>().IsSyncFinished(id, traceMainDataId.Value);
            return result;
        }

    }
}

/*
 * Exposes inspection records as a workflow activity in the trace category. The activity decides
 * when inspection data has finished syncing for the current trace run, and its list queryer
 * supplies the inspection records shown for that run. Both read the trace main data id from the
 * workflow's DataTraceVariable and hand it to DataTraceInspectionController.
 */
using Elsa.Attributes;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using Elsa.Services.Models;
using System;

namespace CYVIVO.DataTrace.Business.DataTraceInspections
{
    /// <summary>
    /// 检测记录表活动
    /// </summary>
    [CyvivoWorkFlowActivity(DisplayName = "检测记录表",Category="追溯",Description = "检测记录表", IconType = ActivityIconType.Form)]
    [ActivityList(typeof(DataTraceInspectionActivityListQueryer))]
    public class DataTraceInspectionActivity:DataTracePushActivity
    {
        /// <summary>
        /// These defaults point the base push activity at DataTraceInspection as a list view;
        /// assemblyName carries the type's qualified name.
        /// </summary>
        [ActivityInput(Label = "列表视图", DefaultValue = true, UIHint = "checkbox", Order = -1)]
        public override bool isListView { get; set; } = true;

        [ActivityInput(Label = "实体类型", Order = -1)]
        public override string entityTypeName { get; set; } = typeof(DataTraceInspection).FullName;

        [ActivityInput(Label = "工程名", Order = -1)]
        public virtual string assemblyName { get; set; } = typeof(DataTraceInspection).GetQualifiedName();

        /// <summary>
        /// Returns false while no trace run is attached; otherwise asks the controller whether
        /// syncing is done for the run's work order.
        /// </summary>
        protected override bool IsDataSyncFinished(ActivityExecutionContext context)
        {
            var dataTraceVariable = context.GetCyvivoVariable<DataTraceVariable>();
            if (dataTraceVariable.TraceMainDataId == null) { return false; }
            var contextData = AppRuntime.Service.Resolve<TraceMainDataController>().GetTraceMainDataContext(dataTraceVariable.TraceMainDataId.Value);
            // A missing key and a stored null both leave WorkOrderId null, and either case throws
            // instead of returning false.
            contextData.TryGetValue("WorkOrderId", out var WorkOrderId);
            if (WorkOrderId == null) { throw new ValidationException("获取工单ID失败".L10N()); }
            var workOrderId = Convert.ToDouble(WorkOrderId);
            return AppRuntime.Service.Resolve<DataTraceInspectionController>().IsSyncFinished(workOrderId, dataTraceVariable.TraceMainDataId.Value);
        }
    }

    public class DataTraceInspectionActivityListQueryer : IActivityListQueryerBase
    {
        public EntityList GetEntityList(GetEntityListInput input)
        {
            var dataTraceVariable = input.VariablesJson.ToJsonObjectCore<DataTraceVariable>();
            // Missing variables or a missing trace id yield an empty typed list rather than an
            // error.
            if (dataTraceVariable?.TraceMainDataId == null) { return new EntityList<DataTraceInspection>(); }
            return AppRuntime.Service.Resolve<DataTraceInspectionController>().GetDataTraceInspection(dataTraceVariable.TraceMainDataId.Value);
        }
    }
}

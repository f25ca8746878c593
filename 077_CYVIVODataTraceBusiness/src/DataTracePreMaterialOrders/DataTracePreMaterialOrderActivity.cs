/*
 * A workflow activity for the requisition step that points the engine at the
 * DataTracePreMaterialOrder entity type and lists its rows through
 * DataTracePreMaterialOrderActivityListQueryer. IsDataSyncFinished reads the trace main data id
 * from the workflow's DataTraceVariable, looks up that record's context to find its work order id,
 * and hands both ids to the controller's finish check.
 */
using System;
using Elsa.Attributes;
using Elsa.Services.Models;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using CYVIVO.Services;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.DataTrace.Business.DataTracePreMaterialOrders;
using CYVIVO.Domain.Validation;

namespace CYVIVO.DataTrace.Business.DataTracePreMaterialOrders
{
    /// <summary>
    /// 领料单
    /// </summary>
    [CyvivoWorkFlowActivityAttribute(DisplayName = "领料单", Category = "追溯", Description = "领料单", IconType = ActivityIconType.Confirm)]
    [ActivityListAttribute(typeof(DataTracePreMaterialOrderActivityListQueryer))]
    public class DataTracePreMaterialOrderActivity : DataTracePushActivity
    {
        [ActivityInput(Order = -1, Label = "列表视图", DefaultValue = true, UIHint = "checkbox")]
        public override bool isListView { get; set; }

        [ActivityInput(Order = -1, Label = "实体类型")]
        public override string entityTypeName { get; set; } = typeof(DataTracePreMaterialOrder).FullName;

        [ActivityInput(Order = -1, Label = "工程名")]
        public virtual string assemblyName { get; set; } = typeof(DataTracePreMaterialOrder).GetQualifiedName();

        public DataTracePreMaterialOrderActivity()
        {
            // Sets the list view on in code as well, matching the DefaultValue of true declared on
            // the input.
            isListView = true;
        }

        protected override bool IsDataSyncFinished(ActivityExecutionContext context)
        {
            var traceMainDataId = context.GetCyvivoVariable<DataTraceVariable>().TraceMainDataId;
            // Without a trace main data id there is nothing to check yet, so the step reports not
            // finished instead of failing.
            if (!traceMainDataId.HasValue)
            {
                return false;
            }

            var data = AppRuntime.Service.Resolve<TraceMainDataController>().GetTraceMainDataContext(traceMainDataId.Value);
            // The bool result is ignored; a missing key leaves woId null, which the next check
            // turns into a validation error.
            data.TryGetValue("WorkOrderId", out var woId);
            if (woId == null)
            {
                throw new ValidationException("获取工单ID失败".L10N());
            }
            var woIdDouble = Convert.ToDouble(woId);
            return AppRuntime.Service.Resolve<DataTracePreMaterialOrderController>().IsSyncFinished(woIdDouble, traceMainDataId.Value);
        }
    }
}

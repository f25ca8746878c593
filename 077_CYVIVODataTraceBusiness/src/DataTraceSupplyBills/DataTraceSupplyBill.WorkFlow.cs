/*
 * Exposes the supply bill as a workflow push activity and supplies the entity list that activity
 * displays. Both parts start from the trace main data id held in the workflow's DataTraceVariable.
 * The completion check looks up that trace record's context to find its work order, then asks
 * DataTraceSupplyBillController whether syncing for that order and trace record is done. The list
 * queryer parses the same variables from JSON and returns the bills for that trace id, or an empty
 * list when none is set.
 */
using Elsa;
using Elsa.Attributes;
using Elsa.Metadata;
using Elsa.Models;
using Elsa.Services;
using Elsa.Services.Models;
using Newtonsoft.Json;
using CYVIVO.Core.Common;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.Serialization;
using CYVIVO.WorkFlow.Base;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using CYVIVO.WorkFlow.Models;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.DataTrace.Business.DataTraceSupplyBills
{
    /// <summary>
    /// 追溯-生产补料单数据交换
    /// </summary>
    [CyvivoWorkFlowActivity(Description = ("生产补料单"), Category = ("追溯"), DisplayName = ("生产补料单"), IconType = ActivityIconType.Group)]
    [ActivityList(typeof(DataTraceSupplyBillActivityListQueryer))]
    public class DataTraceSupplyBillActivity : DataTracePushActivity
    {
        [ActivityInput(Label = ("列表视图"), DefaultValue = true, UIHint = "checkbox", Order = -1)]
        public override bool isListView { get; set; }

        [ActivityInput(Label = ("实体类型"), Order = -1)]
        public override string entityTypeName { get; set; } = typeof(DataTraceSupplyBill).FullName;

        [ActivityInput(Label = ("工程名"), Order = -1)]
        public virtual string assemblyName { get; set; } = typeof(DataTraceSupplyBill).GetQualifiedName();

        /// <summary>
        /// Sets isListView to true at construction, matching the input's DefaultValue of true.
        /// </summary>
        public DataTraceSupplyBillActivity()
        {
            isListView = true;
        }

        protected override bool IsDataSyncFinished(ActivityExecutionContext context)
        {
            var varList = context.GetCyvivoVariable<DataTraceVariable>();
            var traceMainDataId = varList.TraceMainDataId;
            // Without a trace main data id there is nothing to check yet, so the sync counts as
            // unfinished rather than failing.
            if (traceMainDataId == null)
            {
                return false;
            }

            var traceMainDataCtrl = AppRuntime.Service.Resolve<TraceMainDataController>();
            var dicWorkOrder = traceMainDataCtrl.GetTraceMainDataContext(traceMainDataId.Value);
            // The trace context must carry a WorkOrderId entry; a missing key leaves
            // dicWorkOrderId null and raises a localized validation error instead of returning
            // false.
            dicWorkOrder.TryGetValue("WorkOrderId", out var dicWorkOrderId);
            if (dicWorkOrderId == null)
            {
                throw new ValidationException("获取工单ID失败".L10N());
            }
            var orderId = Convert.ToDouble(dicWorkOrderId);

            var ctrl = AppRuntime.Service.Resolve<DataTraceSupplyBillController>();
            return ctrl.IsSyncFinished(orderId, traceMainDataId.Value);
        }
    }

    public class DataTraceSupplyBillActivityListQueryer : IActivityListQueryerBase
    {
        #region implement
        public EntityList GetEntityList(GetEntityListInput input)
        {

            var variables = input.VariablesJson.ToJsonObjectCore<DataTraceVariable>();
            // A missing variables object or an unset trace id yields an empty typed list rather
            // than null, so callers always get a list back.
            if (variables == null || variables.TraceMainDataId == null)
            {
                return new EntityList<DataTraceSupplyBill>();
            }
            var ctrl = AppRuntime.Service.Resolve<DataTraceSupplyBillController>();
            return ctrl.GetDataTraceSupplyBill(variables.TraceMainDataId.Value);
        }
        #endregion

    }

}

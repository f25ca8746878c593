/*
 * Connects the traced inspection record to workflows. The activity names the entity type and list
 * view, and it decides whether data sync has finished by way of the trace's work order. The
 * queryer loads the records that belong to one trace main data id.
 */
using Elsa.Attributes;
using Elsa.Services.Models;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using System;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO;
using CYVIVO.DataTrace.Business.DataTracePreMaterialOrders;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.Core.Common;
using CYVIVO.Domain;

namespace CYVIVO.DataTrace.Business.DataTraceSamplingInspBills
{
    /// <summary>
    /// Activity定义：追溯-过程检验记录
    /// 对应主表：追溯-过程检验记录
    /// </summary>
    [CyvivoWorkFlowActivity(
        Category = "追溯",
        Description = "过程检验记录",
        DisplayName = "过程检验记录",
        IconType = ActivityIconType.Panel
        )]
    [ActivityList(typeof(DataTraceSamplingInspBillActivityListQueryer))]
    public class DataTraceSamplingInspBillActivity : DataTracePushActivity
    {
        /// <summary>
        /// 是否显示列表视图
        /// 覆盖父类的 属性声明方式
        /// </summary>
        [ActivityInput(Label = "列表视图", DefaultValue = true, UIHint = "checkbox", Order = -1)]
        public override bool isListView { get; set; }

        /// <summary>
        /// 主实体类型名
        /// 覆盖父类的 属性声明方式
        /// </summary>
        [ActivityInput(Label = "实体类型", Order = -1)]
        public override string? entityTypeName { get; set; } = typeof(DataTraceSamplingInspBill).FullName;

        /// <summary>
        /// 工程名
        /// </summary>
        [ActivityInput(Label = "工程名", Order = -1)]
        public virtual string? assemblyName { get; set; } = typeof(DataTraceSamplingInspBill).GetQualifiedName();

        public DataTraceSamplingInspBillActivity()
        {
            // The constructor sets the list view on again, matching the input's declared default.
            isListView = true;
        }

        /// <summary>
        /// There are three outcomes: false when the workflow has no trace id yet, a
        /// ValidationException when the trace context gives no work order id, and otherwise the
        /// pre-material order controller's answer for that work order and trace.
        /// </summary>
        protected override bool IsDataSyncFinished(ActivityExecutionContext context)
        {
            var variable = context.GetCyvivoVariable<DataTraceVariable>();
            var dataTraceId = variable.TraceMainDataId;
            if (dataTraceId == null)
                return false;
            var dc = AppRuntime.Service.Resolve<TraceMainDataController>();
            var dict = dc.GetTraceMainDataContext(dataTraceId.Value);
            // A missing key leaves workOrderIdObj null, so a missing key and a stored null both
            // reach the throw below.
            dict.TryGetValue("WorkOrderId", out var workOrderIdObj);
            if (workOrderIdObj == null)
            {
                throw new Domain.Validation.ValidationException("获取工单ID失败".L10N());
            }

            var workOrderId = Convert.ToDouble(workOrderIdObj);
            var controller = AppRuntime.Service.Resolve<DataTracePreMaterialOrderController>();
            return controller.IsSyncFinished(workOrderId, dataTraceId.Value);
        }
    }

    /// <summary>
    /// 活动清单生成器：追溯-过程检验记录 - 查询
    /// 对应主表：追溯-过程检验记录
    /// </summary>
    public class DataTraceSamplingInspBillActivityListQueryer : IActivityListQueryerBase
    {
        /// <summary>
        /// 生成/获取实体清单
        /// </summary>
        public EntityList GetEntityList(GetEntityListInput input)
        {
            var variable = JsonHelper.ToJsonObjectCore<DataTraceVariable>(input.VariablesJson);
            // A null parse result or a missing trace id returns an empty typed list, so this path
            // gives the caller a list instead of null.
            if (variable?.TraceMainDataId == null)
            {
                return new EntityList<DataTraceSamplingInspBill>();
            }
            var controller = AppRuntime.Service.Resolve<DataTraceSamplingInspBillController>();
            var entityList = controller.GetDataTraceSamplingInspBill(variable.TraceMainDataId.Value);
            return entityList;
        }
    }
}

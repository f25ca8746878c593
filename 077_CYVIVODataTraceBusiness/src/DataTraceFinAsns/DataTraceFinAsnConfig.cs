/*
 * Maps the receipt entity to its table and plugs it into workflows. The entity config maps every
 * property to DTRC_FIN_ASN, indexes the trace main data id, and turns on inventory-organization
 * handling. The workflow activity treats the data as synced once it can resolve the work order
 * tied to the current trace main data and the preparation material order controller reports sync
 * finished for that pair. The list queryer reads the same trace main data id from the variables
 * JSON and returns that id's receipts.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using static CYVIVO.MetaModel.MetaExtension;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain.Validation;
using CYVIVO.DataTrace.Business.DataTracePreMaterialOrders;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using Elsa.Attributes;
using Elsa.Services.Models;
using CYVIVO.Core.Common;

namespace CYVIVO.DataTrace.Business.DataTraceFinAsns
{
    internal class DataTraceFinAsnConfig : EntityConfig<DataTraceFinAsn>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("DTRC_FIN_ASN").MapAllProperties();
            // The TraceMainDataId column is indexed, and the list queryer below fetches receipts
            // by exactly that id.
            Meta.Property(DataTraceFinAsn.TraceMainDataIdProperty).ColumnMeta.HasIndex();

            Meta.EnableInvOrg();
        }
    }

    /// <summary>
    /// 成品入库单活动
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "追溯", Description = "成品入库单", DisplayName = "成品入库单", IconType = ActivityIconType.Primary)]
    [ActivityList(typeof(DataTraceFinAsnActivityListQueryer))]
    public class DataTraceFinAsnActivity : DataTracePushActivity
    {
        /// <summary>
        /// 是否列表视图
        /// </summary>
        [ActivityInput(Label = "列表视图", DefaultValue = true, UIHint = "checkbox", Order = -1)]
        public override bool isListView { get; set; }

        /// <summary>
        /// 实体类型
        /// </summary>
        [ActivityInput(Label = "实体类型", Order = -1)]
        public override string entityTypeName { get; set; } = typeof(DataTraceFinAsn).FullName;
        /// <summary>
        /// 工程名
        /// </summary>
        [ActivityInput(Label = "工程名", Order = -1)]
        public virtual string assemblyName { get; set; } = typeof(DataTraceFinAsn).GetQualifiedName();

        public DataTraceFinAsnActivity()
        {
            // Sets isListView to true, which matches the DefaultValue in the ActivityInput
            // attribute.
            isListView = true;
        }

        protected override bool IsDataSyncFinished(ActivityExecutionContext context)
        {
            var traceMainDataId = context.GetCyvivoVariable<DataTraceVariable>().TraceMainDataId;
            // With no trace main data in the workflow variables, the activity reports not finished
            // instead of throwing.
            if (traceMainDataId == null)
            {
                return false;
            }
            var service = AppRuntime.Service;
            object workOrderId;
            var result = service.Resolve<TraceMainDataController>().GetTraceMainDataContext(traceMainDataId.Value);
            // The context is looked up under the key "WorkOrderId". If that key is missing,
            // workOrderId stays null and the exception below is raised.
            result.TryGetValue(nameof(DataTraceFinAsn.WorkOrderId), out workOrderId);
            if (workOrderId == null)
            {

                throw new ValidationException("获取工单ID失败".L10N());
            }
            var workOrderIdDouble= Convert.ToDouble(workOrderId);
            // Completion here depends on the preparation material order sync for this work order
            // and trace main data, not on any receipt record.
            return service.Resolve<DataTracePreMaterialOrderController>().IsSyncFinished(workOrderIdDouble, traceMainDataId.Value);
        }
    }

    public class DataTraceFinAsnActivityListQueryer : IActivityListQueryerBase
    {
        public EntityList GetEntityList(GetEntityListInput input)
        {
            var variable = input.VariablesJson.ToJsonObjectCore<CYVIVO.DataTrace.Activities.Core.DataTraceVariable>();
            // The null-conditional operator covers both failed deserialization and a missing id;
            // either way the result is an empty typed list, not null.
            if (variable?.TraceMainDataId == null)
            {
                return new CYVIVO.Domain.EntityList<DataTraceFinAsn>();
            }
            return AppRuntime.Service.Resolve<DataTraceFinAsnController>().GetDataTraceFinAsn(variable.TraceMainDataId.Value);
        }
    }
}

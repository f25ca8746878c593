/*
 * Defines a workflow activity node for finished-goods storage-in tracing, shown as a list built by
 * DataTraceProductStorageInBarcodeListQueryer. Push behaviour comes from DataTracePushActivity.
 * This class decides completion by asking DataTraceProductStorageInController whether syncing has
 * finished for the trace main data id in the run's workflow variable.
 */
using Elsa.Attributes;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.EventMessages.WorkFlows;
using Elsa.Services.Models;
using CYVIVO.Domain;
using CYVIVO.DataTrace.Business.WorkFlowExtensions;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.DataTrace.Activities.Core;

namespace CYVIVO.DataTrace.Business.ProductStorageIn
{
    [CyvivoWorkFlowActivity(Category = "追溯", Description = "成品入库追溯节点",
        DisplayName = "成品入库追溯节点", IconType = ActivityIconType.Text)]
    [ActivityList(typeof(DataTraceProductStorageInBarcodeListQueryer))]
    public class DataTraceProductStorageInBarcodeActivity : DataTracePushActivity
    {
        [ActivityInput(Label = "列表视图", DefaultValue = true, UIHint = "checkbox", Order = -1)]
        public override bool isListView { get; set; }


        [ActivityInput(Label = "实体类型", Order = -1)]
        public override string? entityTypeName { get; set; } = typeof(DataTraceProductStorageInBarcode).FullName;

        [ActivityInput(Label = "工程名", Order = -1)]
        public virtual string? assemblyName { get; set; } = typeof(DataTraceProductStorageInBarcode).GetQualifiedName();

        public DataTraceProductStorageInBarcodeActivity()
        {
            // Matches the attribute's DefaultValue of true, so the node also starts in list view
            // when the code constructs it.
            isListView = true;
        }

        protected override bool IsDataSyncFinished(ActivityExecutionContext context)
        {
            var cyvivoVariable = context.GetCyvivoVariable<DataTraceVariable>();
            // Without a trace main data id in the workflow variable, the sync counts as unfinished
            // and the controller is not queried.
            if (!cyvivoVariable.TraceMainDataId.HasValue)
                return false;
            var ctr = AppRuntime.Service.Resolve<DataTraceProductStorageInController>();
            return ctr.IsSyncFinished(cyvivoVariable.TraceMainDataId.Value);
        }
    }
}

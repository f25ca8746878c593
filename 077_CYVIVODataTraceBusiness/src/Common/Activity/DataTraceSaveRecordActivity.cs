/*
 * Workflow background step that reads the trace variable from the execution context and asks the
 * print controller to archive the files of that trace main record. It then records its own
 * completion message in place of the default one.
 */
using Elsa.Services.Models;
using CYVIVO.DataTrace.Activities.Core;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;

namespace CYVIVO.DataTrace.Business.Common.Activity
{
    [CyvivoWorkFlowActivity(Category = "追溯", Description = "留档节点", DisplayName = "留档", IconType = ActivityIconType.Package)]
    public class DataTraceSaveRecordActivity: BackgroundActivity
    {

        protected override void OnActivityExecute(ActivityExecutionContext context)
        {
            var tvar = context.GetCyvivoVariable<DataTraceVariable>();

            var traceid = tvar.TraceMainDataId;
            // Without a trace main-data id there is nothing to archive, so the step ends without
            // calling the controller.
            if (!traceid.HasValue)
            {
                return;
            }
            ServiceResolver.Resolve<TraceMainDataPrintController>().ArchivalFiles(traceid.Value);
        }

        protected override void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
            this.SaveFlowProcessRecordWithMessage(context, "留档完成");
        }
    }
}

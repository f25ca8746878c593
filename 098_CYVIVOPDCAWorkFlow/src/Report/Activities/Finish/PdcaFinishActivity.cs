/*
 * Defines a background workflow step that writes the result back to the PDCA report. When it
 * executes, it hands the whole execution context to the PDCA report controller's FinishPdcaReport.
 * Its process record is saved with an automatic-handling message and an empty person.
 */
using CYVIVO;
using Elsa.ActivityResults;
using Elsa.Attributes;
using Elsa.Design;
using Elsa.Services;
using Elsa.Services.Models;
using CYVIVO.PDCA.Common;
using CYVIVO.PDCA.Report;
using CYVIVO.PDCA.WorkFlow.Report.Activities.Bill;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Models;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.Attributes;
using CYVIVO.WorkFlow.Core.Enums;

namespace CYVIVO.PDCA.WorkFlow.Report.Activities.Finish
{
    /// <summary>
    /// PDCA流程回写
    /// </summary>
    [CyvivoWorkFlowActivity(Category = "PDCA质量改进", Description = "回写单据节点", DisplayName = "回写PDCA单据", IconType = ActivityIconType.Confirm)]
    public class PdcaFinishActivity : BackgroundActivity
    {
        /// <summary>
        /// Resolved from the service container on first use and cached for this activity instance.
        /// </summary>
        private PdcaReportWorkflowController _pdcaReportWorkflowController
        {
            get
            {
                if (pdcaReportWorkflowController == null)
                    return pdcaReportWorkflowController = AppRuntime.Service.Resolve<PdcaReportWorkflowController>();
                else
                    return pdcaReportWorkflowController;
            }
        }
        private PdcaReportWorkflowController pdcaReportWorkflowController;

        protected override void OnActivityExecute(ActivityExecutionContext context)
        {
            _pdcaReportWorkflowController.FinishPdcaReport(context);
        }
        protected override void SaveFlowProcessRecord(ActivityExecutionContext context)
        {
            // Passes an empty person and no task id, because this step creates no user tasks of
            // its own.
            SaveFlowProcessRecordWithMessage(context, "自动处理", "");
        }
    }
}

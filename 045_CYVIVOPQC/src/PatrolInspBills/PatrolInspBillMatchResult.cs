/*
 * When a patrol inspection bill is submitted with the Submit action, its overall result is
 * computed if inspection is completed and cleared if not. Submissions with any other action leave
 * the result as it is.
 */
using CYVIVO.Domain;
using System.ComponentModel;
using PQC = CYVIVO.PQC.PatrolInspBills.PatrolInspBillConfig;
using CYVIVO.DataAuth;
using CYVIVO.ManagedProperty;
using CYVIVO.QMS.Common;
using CYVIVO.Defects.InspectionItems;

namespace CYVIVO.PQC.PatrolInspBills
{
    [DisplayName("提交单据时计算单据结果")]
    [Description("提交单据时计算单据结果")]
    public class PatrolInspBillMatchResult : OnSubmitting<PatrolInspBill>
    {
        protected override void Invoke(PatrolInspBill entity, EntitySubmittingEventArgs e)
        {
                if (e.Action == SubmitAction.Submit)
            {
                if (entity.InspectionStatus == InspectionStatus.Completed)
                {
                    // The controller's MatchBillResult sets the bill's result from its completed
                    // inspection data.
                    AppRuntime.Service.Resolve<PatrolInspBillController>().MatchBillResult(entity);
                }
                else
                {
                    // An unfinished bill never keeps a stale result from an earlier completed
                    // state.
                    entity.InspectionResult = null;
                }
            }
        }
    }
}

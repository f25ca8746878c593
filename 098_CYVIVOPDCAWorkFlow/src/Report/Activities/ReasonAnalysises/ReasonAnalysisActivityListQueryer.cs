/*
 * Supplies the list rows for the reason-analysis step. It reads the bill variable from the
 * workflow's variables JSON and returns every reason analysis stored for that bill id.
 */
using CYVIVO;
using CYVIVO.Core.Common;
using CYVIVO.WorkFlow.Core;
using CYVIVO.Domain;
using CYVIVO.PDCA.Report;
using CYVIVO.PDCA.WorkFlow.Report.Activities.Bill;
using CYVIVO.Services;

namespace CYVIVO.PDCA.WorkFlow.Report.Activities.ReasonAnalysises
{
    public class ReasonAnalysisActivityListQueryer : IActivityListQueryerBase
    {
        public EntityList GetEntityList(GetEntityListInput input)
        {
            var Bill = input.VariablesJson.ToJsonObjectCore<PdcaReportBillVariable>();
            // A missing bill yields an empty typed list, so callers always receive a collection.
            if (Bill == null) return new EntityList<ReasonAnalysis>();//是集合恒返回不为null

            var reasonAnalysisController = AppRuntime.Service.Resolve<ReasonAnalysisController>();
            var result = reasonAnalysisController.GetReasonAnalysisListByBill(Bill.BillId);
            return result;
        }
    }
}

/*
 * Supplies data for the failed-inspection audit of outbound inspection bills. It gives the process
 * modes it handles and, for a bill Id, one display row per failed detail with the item name,
 * defect text, limits and recorded values.
 */
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.Inspection;
using CYVIVO.EventMessages.MES.Inspection.Models;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.OQC.OobInspBills
{
    public class OobInspFailedAuditData : IFailedListAuditData
    {
        public List<ProcessMode> GetProcessModeEnumList()
        {
            // Builds a new list on each call, holding four modes in this fixed order.
            List<ProcessMode> types = new List<ProcessMode>();
            types.Add(ProcessMode.Quantitative);
            types.Add(ProcessMode.QualificationOfBatchTreatment);
            types.Add(ProcessMode.Qualitative);
            types.Add(ProcessMode.SamplingPlan);
            return types;
        }

        public List<FailedBillDetailInfo> GetFailedBillDetailInfos(double billId)
        {
            var failedBillDetailInfoList = new List<FailedBillDetailInfo>();
            var bill = RF.GetById<OobInspBill>(billId);
            // An unknown bill Id yields an empty list rather than an error.
            if (bill == null) return failedBillDetailInfoList;
            var controller = this.Resolve<OobInspBillController>();
            var details = controller.GetOobInspBillFailDetails(bill.Id);
            // The failed details pass through GetWritingReportDetails, and the null check below
            // tests that result, not the first query.
            details = controller.GetWritingReportDetails(details);
            if (details == null) return failedBillDetailInfoList;
            // Each limit becomes its comparison label followed by the value: a label L with
            // LimitMax 10 gives "L10". A null comparison gives just "10", because string.Format
            // writes null as empty, and a null limit gives "". IsQuantitative is true only for
            // CheckTag.Quantitative.
            details.ForEach(dtl => failedBillDetailInfoList.Add(new FailedBillDetailInfo
            {
                ProjectName = dtl.InspectItemName,
                DefectCodeDescription = dtl.JoinDefectCodeDescriptions,
                DefectDescription = dtl.DefectDescription,
                IsQuantitative = dtl.CheckTag == CYVIVO.Defects.InspectionItems.CheckTag.Quantitative,
                MaxValue = dtl.LimitMax == null ? "" : string.Format("{0}{1}", dtl.LimitMaxCompare?.ToLabel(), dtl.LimitMax),
                MinValue = dtl.LimitLow == null ? "" : string.Format("{0}{1}", dtl.LimitLowCompare?.ToLabel(), dtl.LimitLow),
                FailValues = dtl.JoinCheckValues
            }));
            return failedBillDetailInfoList;
        }
    }
}

/*
 * Supplies failed-list audit data for recheck bills: the process modes offered for a decision, and
 * one summary row for each failed detail of a bill.
 */
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.Inspection;
using CYVIVO.EventMessages.MES.Inspection.Models;
using System.Collections.Generic;

namespace CYVIVO.Recheck.RecheckInspBills
{
    public class RecheckInspFailedAuditData : IFailedListAuditData
    {
        /// <summary>
        /// Offers exactly three modes, in the order Significant, Slight, ReviewExempt.
        /// </summary>
        public List<ProcessMode> GetProcessModeEnumList()
        {
            List<ProcessMode> result;
            result = new List<ProcessMode>();
            result.Add(ProcessMode.Significant);
            result.Add(ProcessMode.Slight);
            result.Add(ProcessMode.ReviewExempt);

            return result;
        }

        public List<FailedBillDetailInfo> GetFailedBillDetailInfos(double billId)
        {
            List<FailedBillDetailInfo> result = new List<FailedBillDetailInfo>();
            RecheckInspBill bill = RF.GetById<RecheckInspBill>(billId);
            // An unknown bill id or a null detail list gives an empty list rather than an error.
            if (bill == null) return result;
            var _InspBillController = AppRuntime.Service.Resolve<RecheckInspBillController>();
            var dtsAll = _InspBillController.GetRecheckInspBillFailDetails(bill.Id);
            // Fail details are enriched by GetWritingReportDetails before the null check, so that
            // check applies to the enriched list.
            dtsAll = _InspBillController.GetWritingReportDetails(dtsAll);
            if (dtsAll == null) return result;
            dtsAll.ForEach(dtl =>
            {
                // Each limit is the comparison label followed directly by the value with no space;
                // a null comparison leaves just the value, and a null limit gives an empty string.
                result.Add(new FailedBillDetailInfo()
                {
                    ProjectName = dtl.InspectItemName,
                    DefectCodeDescription = dtl.JoinDefectCodeDescriptions,
                    DefectDescription = dtl.DefectDescription,
                    IsQuantitative = dtl.CheckTag == CheckTag.Quantitative,
                    MaxValue = dtl.LimitMax == null ? "" : $"{dtl.LimitMaxCompare?.ToLabel()}{dtl.LimitMax}",
                    MinValue = dtl.LimitLow == null ? "" : $"{dtl.LimitLowCompare?.ToLabel()}{dtl.LimitLow}",
                    FailValues = dtl.JoinCheckValues,
                });
            });
            return result;
        }
    }
}

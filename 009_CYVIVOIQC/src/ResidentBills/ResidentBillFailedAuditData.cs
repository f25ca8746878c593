/*
 * Supplies the failed-bill audit data for resident inspection bills: the processing modes offered
 * for a failed bill and a summary row for each failing inspection item. The summaries come from
 * the resolved ResidentBillController, which first loads the failing details and then fills their
 * report fields before they are converted.
 */
using CYVIVO.Domain;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.EventMessages.MES.Inspection;
using CYVIVO.EventMessages.MES.Inspection.Models;
using System.Collections.Generic;
using CYVIVO.Services;


namespace CYVIVO.IQC.ResidentBills
{
    public class ResidentBillFailedAuditData : IFailedListAuditData
    {

        /// <summary>
        /// Returns a new list with the four modes in the order use as replacement, return, destroy
        /// and scrap.
        /// </summary>
        public List<EventMessages.ProcessMode> GetProcessModeEnumList()
        {
            List<EventMessages.ProcessMode> processModes = new List<EventMessages.ProcessMode>();
            processModes.Add(EventMessages.ProcessMode.UseAsReplacement);
            processModes.Add(EventMessages.ProcessMode.Return);
            processModes.Add(EventMessages.ProcessMode.Destroy);
            processModes.Add(EventMessages.ProcessMode.Scrap);
            return processModes;
        }


        /// <summary>
        /// An unknown bill id yields an empty list rather than an error.
        /// </summary>
        public List<FailedBillDetailInfo> GetFailedBillDetailInfos(double billId)
        {
            List<FailedBillDetailInfo> result = new List<FailedBillDetailInfo>();
            var failedBill = RF.GetById<ResidentBill>(billId);
            if (failedBill == null) return result;
            ResidentBillController controller = AppRuntime.Service.Resolve<ResidentBillController>();
            var lstResBillDetail = controller.GetResidentInspBillFailDetails(failedBill.Id);
            // The failing details pass through GetWritingReportDetails before conversion, and a
            // null result from it also yields an empty list.
            lstResBillDetail = controller.GetWritingReportDetails(lstResBillDetail);
            if (lstResBillDetail == null) return result;
            // Each limit shows as the compare label followed by the value, or as an empty string
            // when that limit is null; FailValues takes the joined failing values, and
            // IsQuantitative is true only for items tagged as quantitative.
            lstResBillDetail.ForEach(dtl =>
                   {
                       result.Add(new FailedBillDetailInfo()
                       {
                           ProjectName = dtl.InspectItemName,
                           DefectCodeDescription = dtl.JoinDefectCodeDescriptions,
                           DefectDescription = dtl.DefectDescription,
                           MaxValue = dtl.LimitMax == null ? "" : string.Format("{0}{1}", dtl.LimitMaxCompare?.ToLabel(), dtl.LimitMax),
                           MinValue = dtl.LimitLow == null ? "" : string.Format("{0}{1}", dtl.LimitLowCompare?.ToLabel(), dtl.LimitLow),
                           FailValues = dtl.JoinCheckValues,
                           IsQuantitative = dtl.CheckTag == CYVIVO.Defects.InspectionItems.CheckTag.IsQuantitative

                       });
                   });
            return result;
        }
    }
}

/*
 * Failed-inspection data for first inspection bills is supplied here through IFailedListAuditData:
 * the process modes it answers for, and FailedBillDetailInfo records for a bill.
 * GetFailedBillDetailInfos loads the bill by Id, asks FirstInspBillController for its failed
 * details, narrows them with GetWritingReportDetails and maps each remaining detail to one record.
 */
using System.Collections.Generic;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.Inspection;
using CYVIVO.PQC.FirstInspBills;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.PQC.FirstInspBills
{
    public class FirstInspFailedAuditData : IFailedListAuditData
    {
        public List<ProcessMode> GetProcessModeEnumList()
        {
            // Two modes are returned: ProcessMode.PqcFirstInspection and
            // ProcessMode.QmsHclFirstCheck.
            List<ProcessMode> list = new List<ProcessMode>();
            list.Add(ProcessMode.PqcFirstInspection);
            list.Add(ProcessMode.QmsHclFirstCheck);
            return list;
        }

        public List<EventMessages.MES.Inspection.Models.FailedBillDetailInfo> GetFailedBillDetailInfos(double billId)
        {
            var result = new List<EventMessages.MES.Inspection.Models.FailedBillDetailInfo>();
            var bill = RF.GetById<FirstInspBill>(billId);
            // A missing bill, or a null detail list at the next check, gives an empty list rather
            // than null.
            if (bill == null)
                return result;
            var billService = AppRuntime.Service.Resolve<FirstInspBillController>();
            var entityListFirstInspBillDetail = billService.GetFirstInspBillFailDetails(bill.Id);
            entityListFirstInspBillDetail = billService.GetWritingReportDetails(entityListFirstInspBillDetail);
            if (entityListFirstInspBillDetail == null)
                return result;
            entityListFirstInspBillDetail.ForEach(dtl =>
            {
                result.Add(new EventMessages.MES.Inspection.Models.FailedBillDetailInfo
                {
                    ProjectName = dtl.InspectItemName,
                    DefectCodeDescription = dtl.JoinDefectCodeDescriptions,
                    DefectDescription = dtl.DefectDescription,
                    IsQuantitative = dtl.CheckTag == Defects.InspectionItems.CheckTag.QuantitativeCheck,
                    MaxValue = dtl.LimitMax == null ? "" : string.Format("{0}{1}", dtl.LimitMaxCompare?.ToLabel(), dtl.LimitMax),
                    MinValue = dtl.LimitLow == null ? "" : string.Format("{0}{1}", dtl.LimitLowCompare?.ToLabel(), dtl.LimitLow),
                    FailValues = dtl.JoinCheckValues
                });
            });
            return result;
        }
    }
}

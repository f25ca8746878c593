/*
 * Supplies failed-audit data for an incoming-inspection bill: the process modes that may act on
 * its event, and a summary of each NG detail row. GetFailedBillDetailInfos loads the bill, queries
 * its NG details through IqcBillController, passes them through GetDetailList, and maps each one
 * to a FailedBillDetailInfo.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.Inspection;
using CYVIVO.EventMessages.MES.Inspection.Models;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Common;

namespace CYVIVO.IQC.IqcBills
{
    public class IqcBillFailedAuditData : IFailedListAuditData
    {

        /// <summary>
        /// Builds a new list on every call, holding Incomming, All, Receipt and Delivery in that
        /// order.
        /// </summary>
        public List<ProcessMode> GetProcessModeEnumList()
        {
            //只要发出事件，所有工艺都可以拦截
            var modeEnumList = new List<ProcessMode>();
            modeEnumList.Add(ProcessMode.Incomming);
            modeEnumList.Add(ProcessMode.All);
            modeEnumList.Add(ProcessMode.Receipt);
            modeEnumList.Add(ProcessMode.Delivery);
            return modeEnumList;
        }

        public List<FailedBillDetailInfo> GetFailedBillDetailInfos(double billId)
        {
            var failedInfo = new List<FailedBillDetailInfo>();
            var bill = RF.GetById<IqcBill>(billId);
            // A missing bill, or a null list from GetDetailList, yields an empty list rather than
            // null.
            if (bill == null) return failedInfo;
            var iqcBillSrv = AppRuntime.Service.Resolve<IqcBillController>();
            //获取检验单和其检验细表
            var dtls = iqcBillSrv.GetIqcInspDetails(new IqcBillDetailCriteria
            {
                IqcBillId = bill.Id,
                InspectionResult = InspectionResult.NG
            });
            dtls = iqcBillSrv.GetDetailList(dtls);
            if (dtls == null) return failedInfo;
            dtls.ForEach(dtl => failedInfo.Add(
                                    new FailedBillDetailInfo()
                                    {
                                        ProjectName = dtl.InspectItemName,
                                        DefectCodeDescription = dtl.JoinDefectCodeDescriptions,
                                        DefectDescription = dtl.DefectDescription,
                                        IsQuantitative = dtl.CheckTag == CheckTag.Quantitative,
                                        MaxValue = dtl.LimitMax == null ? "" : string.Format("{0}{1}", dtl.LimitMaxCompare?.ToLabel(), dtl.LimitMax),
                                        MinValue = dtl.LimitLow == null ? "" : string.Format("{0}{1}", dtl.LimitLowCompare?.ToLabel(), dtl.LimitLow),
                                        FailValues = dtl.JoinCheckValues
                                    }));
            return failedInfo;
        }
    }
}

/*
 * Supplies nonconforming-product audit data for shipping inspection bills through
 * IFailedListAuditData. It offers the allowed process modes and builds one display row for each
 * not-qualified detail of a bill. Details are queried by bill Id and NotQualified result, then
 * passed through GetDetailList before mapping. An unknown bill or a null list yields an empty
 * list, never null.
 */
using CYVIVO.Common;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.Inspection;
using CYVIVO.EventMessages.MES.Inspection.Models;
using CYVIVO.QMS.Common;
using CYVIVO.Services;
using System.Collections.Generic;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// 出货检验不符合品审理数据
    /// </summary>
    public class ShippingInspFailedAuditData : IFailedListAuditData
    {
        public List<ProcessMode> GetProcessModeEnumList()
        {
            // The list offers Repair, Scrap and ReturnVisitor, in that order.
            var list = new List<ProcessMode>();
            list.Add(ProcessMode.Repair);
            list.Add(ProcessMode.Scrap);
            list.Add(ProcessMode.ReturnVisitor);
            return list;
        }

        public List<FailedBillDetailInfo> GetFailedBillDetailInfos(double billId)
        {
            var result = new List<FailedBillDetailInfo>();
            var bill = RF.GetById<ShippingInspBill>(billId);
            if (bill == null)
                return result;
            var shippingBillController = AppRuntime.Service.Resolve<ShippingInspBillController>();
            var dtls = shippingBillController.GetShippingInspDetails(
                new ShippingInspBillDetailCriteria
                {
                    ShippingInspBillId = bill.Id,
                    InspectionResult = InspectionResult.NotQualified
                });

            // The GetDetailList result replaces the queried list, and the null check is made on
            // that result.
            dtls = shippingBillController.GetDetailList(dtls);

            if (dtls == null)
            {
                return result;
            }

            dtls.ForEach(dtl =>
            {
                // Each limit becomes text with its comparison label in front: a compare label L
                // and LimitMax 10 give "L10". A null limit gives an empty string, and a null
                // compare gives just the number. IsQuantitative is true only for
                // CheckTag.Quantitative.
                result.Add(new FailedBillDetailInfo
                {
                    ProjectName = dtl.InspectItemName,
                    DefectCodeDescription = dtl.JoinDefectCodeDescriptions,
                    DefectDescription = dtl.DefectDescription,
                    IsQuantitative = dtl.CheckTag == CheckTag.Quantitative,
                    MaxValue = dtl.LimitMax == null ? "" :
                        $"{dtl.LimitMaxCompare?.ToLabel()}{dtl.LimitMax}",
                    MinValue = dtl.LimitLow == null ? "" :
                        $"{dtl.LimitLowCompare?.ToLabel()}{dtl.LimitLow}",
                    FailValues = dtl.JoinCheckValues
                });
            });

            return result;
        }
    }
}

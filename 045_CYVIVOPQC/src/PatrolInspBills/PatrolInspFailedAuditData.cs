/*
 * Supplies the unqualified-audit workflow with a patrol inspection bill's data: the process modes
 * it allows and a flat list of failed detail lines. GetFailedBillDetailInfos loads the bill by id
 * and gets its failed details from PatrolInspBillController. It passes those details through the
 * controller's GetDetailList, then maps each one to a FailedBillDetailInfo. In that mapping, upper
 * and lower limits are written as the comparison label followed by the limit value.
 */
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.Inspection;
using CYVIVO.EventMessages.MES.Inspection.Models;
using CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit;
using CYVIVO.Services;
using CYVIVO.Utils;
using System.Collections.Generic;

namespace CYVIVO.PQC.PatrolInspBills
{
    public class PatrolInspFailedAuditData : IFailedListAuditData
    {
        /// <summary>
        /// A new list is built on each call, always holding the same five modes in the same order.
        /// </summary>
        public List<ProcessMode> GetProcessModeEnumList()
        {
            var result = new List<ProcessMode>();
            result.Add(ProcessMode.ViewDetail);
            result.Add(ProcessMode.Copy);
            result.Add(ProcessMode.IdentityAuth);
            result.Add(ProcessMode.Add);
            result.Add(ProcessMode.Delete);
            return result;
        }

        public List<FailedBillDetailInfo> GetFailedBillDetailInfos(double billId)
        {
            var failedInfos = new List<FailedBillDetailInfo>();

            var patrolInspBill = RF.GetById<PatrolInspBill>(billId);

            // An unknown bill id gives an empty list rather than an exception.
            if (patrolInspBill == null) return failedInfos;

            var controller = AppRuntime.Service.Resolve<PatrolInspBillController>();
            var dts = controller.GetFailDetailList(patrolInspBill.Id);
            // The failed list goes into GetDetailList, and that call's result replaces it. A null
            // result also gives an empty list.
            dts = controller.GetDetailList(dts);


            if (dts == null)
            {
                return failedInfos;
            }

            dts.ForEach(dtl =>
            {
                // Example of the limit text: LimitMax 10 with LimitMaxCompare null gives "10",
                // because ?. yields null and interpolates as nothing. A null LimitMax gives ""
                // whatever the compare type is.
                failedInfos.Add(new FailedBillDetailInfo
                {
                    ProjectName = dtl.InspectItemName,
                    DefectCodeDescription = dtl.JoinDefectCodeDescriptions,
                    DefectDescription = dtl.DefectDescription,
                    IsQuantitative = dtl.CheckTag == CheckTag.Quantitative,//定量
                    MaxValue = dtl.LimitMax == null ? "" : $"{dtl.LimitMaxCompare?.ToLabel()}{dtl.LimitMax}",//判断CompareType+max
                    MinValue = dtl.LimitLow == null ? "" : $"{dtl.LimitLowCompare?.ToLabel()}{dtl.LimitLow}",//判断CompareType+min
                    FailValues = dtl.JoinCheckValues,//检验值
                });
            });

            return failedInfos;
        }

        public PatrolInspFailedAuditData()
        {

        }

    }
}

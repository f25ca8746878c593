/*
 * Supplies failed-inspection data for the defect-disposition audit shown at station track-in.
 * GetProcessModeEnumList names the flow-bill types whose audit records this provider answers for.
 * GetFailedBillDetailInfos loads a sampling bill, collects its failed detail rows through
 * SamplingInspBillController, and maps each row to a display record holding item name, defect
 * codes, description, limits and failing values.
 */
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.EventMessages.MES.Inspection;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.Inspection.Models;

namespace CYVIVO.PQC.SamplingInspBills
{
    /// <summary>
    /// 工站进站处理工单不良处置信息： 通过事件查询 事件类型为流程单ProcessMode.PQCSamplingInspBill
    /// </summary>
    public class SamplingInspFailedAuditData : IFailedListAuditData

    {
        /// <summary>
        /// 返回需要查询不良审理单的流程单类型列表
        /// </summary>
        public List<ProcessMode> GetProcessModeEnumList() {
            // Three process modes are covered: the PQC sampling bill and the inline and outline
            // WIP sampling bills.
            return new List<ProcessMode>() {
                ProcessMode.PQCSamplingInspBill,
                ProcessMode.WipInlineSamplingBill,
                ProcessMode.WipOutlineSamplingBill
            };
        }


        /// <summary>
        /// GetFailedBillDetailInfos 获取不良审理单对应的检验单的检验详情不良信息
        /// </summary>
        public List<FailedBillDetailInfo> GetFailedBillDetailInfos(double billId) {
            var result = new List<FailedBillDetailInfo>();
            var bill = RF.GetById<SamplingInspBill>(billId);
            // An unknown bill id gives an empty list rather than an exception.
            if (bill == null) return result;
            var ctr = AppRuntime.Service.Resolve<SamplingInspBillController>();
            var dtlList = ctr.GetSamplingInspDetails(new SamplingInspBillDetailCriteria {
                SamplingInspBillId = billId,
                InspectionResult = CYVIVO.Common.InspectionResult.Failed
            });
            // The Failed detail rows are passed through GetWritingReportDetails before mapping,
            // and a null from it also gives an empty list.
            dtlList = ctr.GetWritingReportDetails(dtlList);
            if (dtlList == null) return result;
            dtlList.ForEach(dtl => {
                // Each limit is shown as its compare label followed by the limit value, or as an
                // empty string when the limit is null.
                result.Add(new FailedBillDetailInfo() {
                    ProjectName = dtl.InspectItemName,
                    DefectCodeDescription = dtl.JoinDefectCodeDescriptions,
                    DefectDescription = dtl.DefectDescription,
                    MaxValue = dtl.LimitMax == null ? "" : "{0}{1}".FormatWith(dtl.LimitMaxCompare?.ToLabel(), dtl.LimitMax),
                    MinValue = dtl.LimitLow == null ? "" : "{0}{1}".FormatWith(dtl.LimitLowCompare?.ToLabel(), dtl.LimitLow),
                    FailValues = dtl.JoinCheckValues,
                    IsQuantitative = dtl.CheckTag == Defects.InspectionItems.CheckTag.Quantitative
                });
            });
            return result;
        }
    }
}

/*
 * On each save of a recheck bill, it either has the controller match the bill's result or clears
 * the result. Which one depends on whether the bill is Confirmed.
 */
using CYVIVO.Domain;
using System;
using System.ComponentModel;

namespace CYVIVO.Recheck.RecheckInspBills
{
    /// <summary>
    /// 保存单据，自动处理单据检验结果
    /// </summary>
    [DisplayName("保存单据时计算单据结果")]
    [Description("保存单据时计算单据结果")]
    public class RecheckInspBilllMatchResult : OnSubmitting<RecheckInspBill>
    {
        protected override void Invoke(RecheckInspBill entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Persist)
            {
                // Only a Confirmed bill gets a result from MatchBillResult.
                if (entity.InspectionStatus == QMS.Common.InspectionStatus.Confirmed)
                {
                    AppRuntime.Service.Resolve<RecheckInspBillController>()
                        .MatchBillResult(entity);
                }
                else
                {
                    // A saved bill that is not Confirmed never keeps an inspection result.
                    entity.InspectionResult = null;
                }
            }
        }
    }
}

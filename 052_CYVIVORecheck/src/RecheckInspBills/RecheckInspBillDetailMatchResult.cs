/*
 * Runs on each submit of a recheck detail; for saves only, it passes the detail to
 * RecheckInspBillController.MatchInspectionResult.
 */
using CYVIVO.Domain;
using System;
using System.ComponentModel;

namespace CYVIVO.Recheck.RecheckInspBills
{
    /// <summary>
    /// 保存时更新检验项目结果
    /// </summary>
    [DisplayName("保存检验项目时计算结果")]
    [Description("保存检验项目时计算结果")]
    public class RecheckInspBillDetailMatchResult : OnSubmitting<RecheckInspBillDetail>
    {
        protected override void Invoke(RecheckInspBillDetail entity, EntitySubmittingEventArgs e)
        {
            // Any other submit action leaves the detail as it is.
            if (e.Action == SubmitAction.Persist)
            {
                AppRuntime.Service.Resolve<RecheckInspBillController>()
                    .MatchInspectionResult(entity);
            }
        }
    }
}

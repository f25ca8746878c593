/*
 * On saving a resident inspection bill, sets its overall inspection result: once inspection is
 * done the resolved ResidentBillController computes it, and at any earlier status the result is
 * cleared.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Common;
using CYVIVO.Services;

namespace CYVIVO.IQC.ResidentBills
{
    /// <summary>
    /// 驻厂检验单保存事件
    /// </summary>
    [DisplayName("保存单据时计算单据结果")]
    [Description("保存单据时计算单据结果")]
    public class ResBilllMatchResult
        : OnSubmitting<ResidentBill>
    {
        protected override void Invoke(ResidentBill entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Save)
            {
                // Only the Done status triggers the computation; every other status sets
                // InspectionResult to null, so a bill reopened to an earlier status loses any
                // result it had.
                if (entity.InspectionStatus == InspectionStatus.Done)
                {
                    //计算单据结果
                    AppRuntime.Service.Resolve<ResidentBillController>().MatchBillResult(entity);
                }
                else
                {
                    //如果为检验完成之前的状态，只做保存
                    entity.InspectionResult = null;
                }
            }

        }
    }
}

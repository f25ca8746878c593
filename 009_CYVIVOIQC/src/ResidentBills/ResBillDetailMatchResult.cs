/*
 * On submit of a resident inspection detail, asks the resolved ResidentBillController to work out
 * the detail's pass or fail result, but only when the submit is a save.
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
    /// 驻厂检验单项目保存事件
    /// </summary>
    [DisplayName("保存检验项目时计算结果")]
    [Description("保存检验项目时计算结果合格不合格")]
    public class ResBillDetailMatchResult
        : OnSubmitting<ResidentBillDetail>
    {
        protected override void Invoke(ResidentBillDetail entity, EntitySubmittingEventArgs e)
        {
            // Other submit actions, such as delete, leave the detail's result untouched.
            if (e.Action == SubmitAction.Save)
            {
                //保存检验点的时候获得合格不合格
                AppRuntime.Service.Resolve<ResidentBillController>().MatchInspectionResult(entity);
            }
        }
    }
}

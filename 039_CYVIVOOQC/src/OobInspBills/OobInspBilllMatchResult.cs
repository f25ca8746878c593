/*
 * Runs when an outbound inspection bill is submitted. On a save, a finished bill has its overall
 * result calculated by the controller, and an unfinished bill has its result cleared.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.QMS.Common;
using System;
using System.ComponentModel;
using CYVIVO.OQC;
using CYVIVO.Resources;
using CYVIVO.Core.Items;
using CYVIVO.DataAuth;
using CYVIVO.Common.Configs;
using CYVIVO.QMS.Configs;

namespace CYVIVO.OQC.OobInspBills
{
    /// <summary>
    /// 出货检验单保存结果.
    /// </summary>
    [DisplayName("保存单据时计算单据结果")]
    [Description("保存单据时计算单据结果")]
    public class OobInspBilllMatchResult : OnSubmitting<OobInspBill>
    {
        /// <inheritdoc />
        protected override void Invoke(OobInspBill entity, EntitySubmittingEventArgs e)
        {
            // Other submit actions leave the result as it is.
            if (e.Action == SubmitAction.Save)
            {
                if (entity.InspectionStatus == InspectionStatus.Finished)
                {
                    // Only finished bills get a result, calculated from the bill's own data.
                    AppRuntime.Service.Resolve<OobInspBillController>().MatchBillResult(entity);
                }
                else
                {
                    // Clearing the result here means a bill that goes back from finished to
                    // another status does not keep a stale result.
                    entity.InspectionResult = null;
                }
            }
        }
    }
}

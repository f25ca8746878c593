using CYVIVO.Core.Lib;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Receipt.LabelSplits
{
    /// <summary>
    /// After a detail is saved, recomputes the parent's remaining quantity.
    /// </summary>
    [DisplayName("库存分卷明细保存后事件")]
    [Description("库存分卷明细保存后回写主表剩余数量")]
    public class LabelSplitDetailSubmitted : OnSubmitted<LabelSplitDetail>
    {
        protected override void Invoke(LabelSplitDetail entity, EntitySubmittedEventArgs e)
        {
            // Creates, updates and deletes all trigger the recompute, so the parent's remaining quantity
            // stays current after a detail is removed.
            if (e == null)
                return;
            if (entity != null)
            {
                if (e.Action == SubmitAction.Create || e.Action == SubmitAction.Update || e.Action == SubmitAction.Delete)
                {
                    // Runs once per saved detail row, so saving several rows recomputes the same
                    // parent several times.
                    AppRuntime.Service.Resolve<LabelSplitController>().UpdateLabelSplitLeaveQty(entity.LabelSplitId);
                }
            }
        }
    }
}

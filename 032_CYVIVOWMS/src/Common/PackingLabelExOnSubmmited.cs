/*
 * After a PackingLabelEx is saved, this handler hands it to
 * PackingLabelExController.UpdatePackingLabelEx, but only for inserts and updates, and only when
 * the label has a VolumeNoSortie value and no VolumeSeqNo yet; deletes and other submit actions do
 * nothing.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Core;
using CYVIVO.ObjectModel;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Core.Labels;
using CYVIVO.Common;
using CYVIVO.Common.NumberRules;


namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 包装标签保存后事件
    /// </summary>
    [DisplayName("包装标签保存后事件")]
    [Description("包装标签保存后事件")]
    public class PackingLabelExOnSubmmited : OnSubmitted<PackingLabelEx>
    {
        protected override void Invoke(PackingLabelEx entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // The null guard comes first so the property reads never run on a missing entity,
                // and a label whose VolumeSeqNo is already filled is skipped.
                if (entity != null && !entity.VolumeNoSortie.IsNullOrEmpty() && entity.VolumeSeqNo.IsNullOrEmpty())
                {
                    AppRuntime.Service.Resolve<PackingLabelExController>().UpdatePackingLabelEx(entity);
                }
            }

        }

    }
}

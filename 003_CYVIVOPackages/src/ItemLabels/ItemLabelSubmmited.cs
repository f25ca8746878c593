/*
 * After an ItemLabel is inserted or updated, it is passed to ItemLabelController.UpdateItemLabel,
 * but only when VolumeNoSortie has a value and VolumeSeqNo is still empty; deletes and null
 * entities do nothing.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.ItemLabels
{
    #region Aop
    [DisplayName("物料标签保存后事件")]
    [Description("物料标签保存后事件")]
    public class ItemLabelSubmmited : OnSubmitted<ItemLabel>
    {
        protected override void Invoke(ItemLabel entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                if (entity != null && !entity.VolumeNoSortie.IsNullOrEmpty()&& entity.VolumeSeqNo.IsNullOrEmpty())
                    AppRuntime.Service.Resolve<ItemLabelController>().UpdateItemLabel(entity);
            }
        }
    }
    #endregion
}

/*
 * Saves the label print template attached to a work order before that work order is inserted or
 * updated. The template is inserted when no stored copy with its id exists, and updated otherwise.
 */
using System;
using System.ComponentModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Core.Items;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单保存前需要保存打印设置
    /// </summary>
    [DisplayName("工单保存前需要保存打印设置")]
    [Description("工单保存前需要保存打印设置")]
    public class WOLabelPrintTemplateSubmitting : OnSubmitting<WorkOrder>
    {
        protected override void Invoke(WorkOrder entity, EntitySubmittingEventArgs e)
        {
            // Only inserts and updates store the template; any other submit action leaves it
            // untouched.
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                LabelPrintTemplate tem = entity.GetProperty(WOLabelPrintDetailProperty.LabelPrintTemProperty);
                if (tem != null)
                {
                    LabelPrintTemplate temp = Domain.RF.GetById<LabelPrintTemplate>(tem.Id);
                    if (temp == null)
                    {
                        // No row has this id yet, so the template is flagged New to make the
                        // following save insert it instead of updating.
                        tem.PersistenceStatus = PersistenceStatus.New;
                    }
                    Domain.RepositoryFactory.Save(tem);
                    // Marks the template as saved so its state matches the store after the save.
                    tem.MarkSaved();

                }

            }
        }
    }

}

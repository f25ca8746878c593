/*
 * After a PurAsnDetail is inserted or updated, resolves PurAsnDetailController from the service
 * container and syncs that detail's outsourcing deduction rows. Other submit actions do nothing.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt.PurReceipt
{
    [System.ComponentModel.DisplayName("物料保存后需要保存物料批次规则")]
    [System.ComponentModel.Description("物料保存后需要保存物料批次规则")]
    public class PurAsnDetailOnSubmitted : OnSubmitted<PurAsnDetail>
    {
        protected override void Invoke(PurAsnDetail entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                var asnDetail = entity;
                AppRuntime.Service.Resolve<PurAsnDetailController>().SynsPurAsnFastenersDetail(asnDetail);
            }
        }
    }
}

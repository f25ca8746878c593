/*
 * Submit hook for DeliveryNoteDetail. Before a detail is submitted, Invoke wraps the single entity
 * in a one-element list and passes it to GetDeliveryNoteDetailWriteLog on a DeliveryNoteController
 * resolved from AppRuntime.Service.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Inventory.Commom;
using CYVIVO.ZENNOTIA;
using CYVIVO.Resources;
using System.Collections.Generic;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    [DisplayName("交货单需求明细提交前事件")]
    [Description("修改交货单需求明细记录修改日志")]
    public class DeliveryNoteDetailOnSubmitting : OnSubmitting<DeliveryNoteDetail>
    {
        protected override void Invoke(DeliveryNoteDetail entity, EntitySubmittingEventArgs e)
        {
            var entitys = new List<DeliveryNoteDetail>() { entity };
            AppRuntime.Service.Resolve<DeliveryNoteController>().GetDeliveryNoteDetailWriteLog(entitys);
        }
    }
}

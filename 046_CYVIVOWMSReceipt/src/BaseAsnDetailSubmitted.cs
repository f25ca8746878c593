/*
 * Runs after an ASN detail of any BaseAsnDetail type is saved. On insert or update it refreshes
 * the state of the linked purchase order detail. After every submit action it refreshes the parent
 * ASN's update date.
 */
using System;
using System.Collections.Generic;

using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt
{
    [System.ComponentModel.DisplayName("ASN明细保存后事件")]
    [System.ComponentModel.Description("ASN明细保存后回写采购订单")]
    public class BaseAsnDetailSubmitted :OnSubmitted<BaseAsnDetail>
    {
        protected override void Invoke(BaseAsnDetail entity, EntitySubmittedEventArgs e)
        {
            var parent = entity.FindParentEntity() as BaseAsn;
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                if (entity.PurchaseOrderDetailId != null && entity.PurchaseOrderDetailId > 0)
                {
                    List<double> list = null;

                    // Only a cancelled detail passes its own id as the second list; otherwise null
                    // is passed.
                    if (entity.AsnState == AsnState.Cancel)
                    {
                        list = new List<double> { entity.Id };
                    }


                    var service = CYVIVO.AppRuntime.Service.Resolve<AsnService>();
                    service.UpdatePurchaseOrderState(new List<double> { entity.PurchaseOrderDetailId.Value }, list, null, entity.Id);
                }
            }
            // This call runs for every action, delete included, and uses the parent found before
            // the action checks.
            CYVIVO.AppRuntime.Service.Resolve<AsnController>().UpdateAsnUpdateDate(parent.Id);
        }
    }
}

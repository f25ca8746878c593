using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Common;
using CYVIVO.Tech;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    ///<summary>
    /// 交货单提交前事件</summary>
    [DisplayName("交货单提交前事件")]
    [Description("交货单提交前事件")]
    public class DeliveryNoteOnSubmitting : OnSubmitting<DeliveryNote>
    {  
        ///<summary>提交前-逻辑实现</summary>
        protected override void Invoke(DeliveryNote entity, EntitySubmittingEventArgs e)
        {
            //提交Action
            if (e.Action == SubmitAction.Insert)
            {
            }
        }        
    }
}

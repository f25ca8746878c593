/*
 * Runs before a shipping order is inserted or updated. When ShipperCode is empty, it writes "*"
 * into both ShipperCode and ShipperName; ShippingOrderShipperCodeRule skips that placeholder in
 * its customer lookup. Deletes, and orders that already have a code, keep their values.
 */
using System;
using CYVIVO;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary>
    /// 发运单保存前操作
    /// </summary>
    [System.ComponentModel.DisplayName("发运单保存后操作")]
    [System.ComponentModel.Description("发运单保存后操作")]
    public class ShippingOrderBaseSubmitting : CYVIVO.Domain.OnSubmitting<ShippingOrderBase>
    {
        protected override void Invoke(ShippingOrderBase entity, CYVIVO.Domain.EntitySubmittingEventArgs e)
        {
            if((e.Action == Domain.SubmitAction.Insert || e.Action == Domain.SubmitAction.Update) && string.IsNullOrEmpty(entity.ShipperCode))
            {
                entity.ShipperCode = "*";
                entity.ShipperName = "*";
            }
        }
    }
}

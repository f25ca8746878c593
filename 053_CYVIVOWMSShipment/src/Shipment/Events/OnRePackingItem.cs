/*
 * Hooks into the after-submit event of ShippingOrderSn entities through the OnSubmitted base, with
 * an Invoke override that takes no action.
 */
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment.Shipment.Events
{
    public class OnRePackingItem:OnSubmitted<ShippingOrderSn>
    {
        protected override void Invoke( ShippingOrderSn entity, EntitySubmittedEventArgs e )
        {
            
        }
    }
}

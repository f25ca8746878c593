/*
 * Subscribes to DeliveryReItemList submitted events with an Invoke whose body is empty, so nothing
 * happens on them.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Packings.Events
{
    /// <summary>
    /// 履历事件
    /// </summary>
    public class OnReItemListOnSubmitted : OnSubmitted<DeliveryReItemList>
    {
        protected override void Invoke(DeliveryReItemList entity, EntitySubmittedEventArgs e)
        {
        }
    }
}

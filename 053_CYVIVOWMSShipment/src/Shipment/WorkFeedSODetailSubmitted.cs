/*
 * After a work-order feed shipment detail is submitted, inserts and updates may write the returned
 * quantity back to the linked purchase order detail, and deletes remove the detail's assignments.
 * Both calls go through ShippingOrderService, resolved from AppRuntime each time.
 */
using System;
using System.ComponentModel;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary> 发运明细(工单发料)保存后事件 </summary>
    [ DisplayName( "发运明细(工单发料)保存后事件" )]
    [ Description( "发运明细(工单发料)保存后回写采购订单明细行数量" ) ]
    public class WorkFeedSODetailSubmitted : OnSubmitted<WorkFeedSODetail>
    {
        protected override void Invoke( WorkFeedSODetail entity, EntitySubmittedEventArgs e )
        {
            // Null event arguments or a null entity end the handler without touching any service.
            if( e is null || entity is null )
            {
                return;
            }

            if( e.Action == SubmitAction.Insert
                || e.Action == SubmitAction.Update )
            {
                // Writes back only for SO_GC_ASN_RETURN_BILL orders linked to a purchase order
                // detail id above zero; a null or zero id is skipped.
                if( entity.ShippingOrder.OrderType == OrderType.SO_GC_ASN_RETURN_BILL
                                                      && entity.PurchaseOrderDetailId is { } and > 0 )
                {
                    AppRuntime.Service.Resolve<ShippingOrderService>()
                                .UpdatePoDetailReturnQty( entity );
                }
            }
            else if( e.Action == SubmitAction.Delete )
            {
                // Called with only the deleted detail's id, so the service finds the detail's
                // assignments from that id.
                AppRuntime.Service.Resolve<ShippingOrderService>()
                            .DeleteDetailDeleteAssign( entity.Id );
            }
        }
    }
}

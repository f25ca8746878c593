/*
 * After a virtual-warehouse outbound detail is submitted, an insert or update writes the returned
 * quantity back to the linked purchase order detail through ShippingOrderService. Deletes and
 * other actions do nothing here.
 */
using System;
using System.ComponentModel;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary> 发运明细(销售出库)保存后事件 </summary>
    [ DisplayName( "发运明细(销售出库)保存后事件" )]
    [ Description( "发运明细(销售出库)保存后回写采购订单明细行数量" ) ]
    public class VirtualWhOutSoDetailSubmitted : OnSubmitted<VirtualWhOutSoDetail>
    {
        protected override void Invoke( VirtualWhOutSoDetail entity, EntitySubmittedEventArgs e )
        {
            // Null event arguments or a null entity end the handler with no write-back.
            if( e is null || entity is null )
            {
                return;
            }

            if( e.Action == SubmitAction.Insert
                || e.Action == SubmitAction.Update )
            {
                // Writes back only for SO_GC_ASN_RETURN_BILL orders whose detail has a purchase
                // order detail id above zero; a null or zero id is skipped.
                if( entity.ShippingOrder.OrderType == OrderType.SO_GC_ASN_RETURN_BILL
                                                      && entity.PurchaseOrderDetailId is { } and > 0 )
                {
                    AppRuntime.Service.Resolve<ShippingOrderService>()
                                .UpdatePoDetailReturnQty( entity );
                }
            }
        }
    }
}

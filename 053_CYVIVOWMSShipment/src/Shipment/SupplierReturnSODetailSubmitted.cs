/*
 * After a supplier-return shipment detail is submitted, inserts and updates may write the returned
 * quantity back to the linked purchase order detail through ShippingOrderService. Deletes remove
 * the detail's assignments through the same service.
 */
using System;
using System.ComponentModel;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary> 发运明细(供应商退货)保存后事件 </summary>
    [ DisplayName( "发运明细(供应商退货)保存后事件" )]
    [ Description( "发运明细(供应商退货)保存后回写采购订单明细行数量" ) ]
    public class SupplierReturnSODetailSubmitted : OnSubmitted<SupplierReturnSODetail>
    {
        protected override void Invoke( SupplierReturnSODetail entity, EntitySubmittedEventArgs e )
        {
            // Null event arguments or a null entity end the handler with no write-back.
            if( e is null || entity is null )
            {
                return;
            }

            if( e.Action == SubmitAction.Insert
                || e.Action == SubmitAction.Update )
            {
                // Writes back only for SO_GC_ASN_RETURN_BILL orders linked to a purchase order
                // detail id above zero, and, when the transaction is named 库存退货, only if
                // IsRecBillReturn is also set.
                if( entity.ShippingOrder.OrderType == OrderType.SO_GC_ASN_RETURN_BILL
                                                      && entity.PurchaseOrderDetailId is { } and > 0
                                                      && ( entity.ShippingOrder.Transaction.Name != "库存退货" || entity.ShippingOrder.IsRecBillReturn ) )
                {
                    AppRuntime.Service.Resolve<ShippingOrderService>()
                                .UpdatePoDetailReturnQty( entity );
                }
            }
            else if( e.Action == SubmitAction.Delete )
            {
                // Passes only the detail's id, so the service finds the detail's assignments from
                // that id.
                AppRuntime.Service.Resolve<ShippingOrderService>()
                            .DeleteDetailDeleteAssign( entity.Id );
            }
        }
    }
}

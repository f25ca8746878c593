/*
 * Filters the shipping orders down to purchase returns and passes them to the ERP upload
 * controller as supplier returns. An order is kept when it is a purchase return, when
 * onlyRecBillReturn is false or the order is a receipt-bill return, and, if detail ids are given,
 * when at least one of its detail lines matches.
 */
using System.Linq;
using System.Collections.Generic;

using CYVIVO.Domain;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 采购入库退货
    /// </summary>
    public class ReceiptInStorageController : DomainController
    {
        /// <summary>
        /// 采购入库单下推采购退料单：把发货的采购退货单按供应商退货上传ERP
        /// </summary>
        /// <param name="shippingOrderList">发运单</param>
        /// <param name="shippingOrderDetailIdList">本次发货的明细Id（空表示整单）</param>
        /// <param name="onlyRecBillReturn">只处理按入库单退货的单据</param>
        public virtual void CreatePurToOutStorageReturn(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderDetailIdList, bool onlyRecBillReturn)
        {
            if (shippingOrderList == null || shippingOrderList.Count == 0) return;
            var returnOrders = shippingOrderList
                .Where(p => p.OrderType == OrderType.PurchaseReturn && (!onlyRecBillReturn || p.IsRecBillReturn))
                .Where(p => shippingOrderDetailIdList == null || shippingOrderDetailIdList.Count == 0
                            || p.ShippingOrderDetailList.Any(d => shippingOrderDetailIdList.Contains(d.Id)))
                .ToList();
            // When no order passes the filters, the upload controller is never resolved or called.
            if (returnOrders.Count == 0) return;
            AppRuntime.Service.Resolve<ShippingOrderUploadController>()
                .ShippingOrderUploadErp(returnOrders, OrderType.SupplierReturn, 0, null, null);
        }
    }
}

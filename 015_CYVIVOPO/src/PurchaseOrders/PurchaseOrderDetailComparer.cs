/*
 * Supplies an equality comparer that treats purchase order lines as the same when their item,
 * delivery date and item extension property all match.
 */
using System.Collections.Generic;
using CYVIVO.Domain;

namespace CYVIVO.PO.PurchaseOrders
{
    /// <summary>
    /// 按物料、交货日期和物料扩展属性比较采购订单明细
    /// </summary>
    public class PurchaseOrderDetailComparer : IEqualityComparer<PurchaseOrderDetail>
    {
        public bool Equals(PurchaseOrderDetail x, PurchaseOrderDetail y)
        {
            // A null on either side, even both, makes the pair unequal, so null entries never
            // match each other.
            if (x == default || y == default)
                return false;

            if (x.ItemId == y.ItemId && x.DeliveryDate == y.DeliveryDate && x.ItemExtProp == y.ItemExtProp)
                return true;

            return false;

        }

        public int GetHashCode(PurchaseOrderDetail obj)
        {
            if (obj == default)
                return 0;

            // ItemExtProp is left out of the hash, so lines that differ only in it share a hash
            // and are told apart by Equals.
            return obj.ItemId.GetHashCode() ^ obj.DeliveryDate.GetHashCode();
        }
    }
}

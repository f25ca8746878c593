/*
 * Turns a shipping-order criteria object into one filtered, sorted and paged query over portal
 * shipping orders. Each criterion that is filled in adds a condition; empty ones are skipped.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.Items;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Portal.Shipment
{
    /// <summary>
    /// 发运单控制器
    /// </summary>
    public class PtShippingOrderController : DomainController
    {
        /// <summary>
        /// 按查询条件获取发运单
        /// </summary>
        public virtual EntityList<PtShippingOrder> GetShippingOrder(PtShippingOrderCriteria criteria)
        {
            var query = Query<PtShippingOrder>();
            // Text filters match substrings through Contains; a null or empty value adds no
            // condition.
            if (!string.IsNullOrEmpty(criteria.No))
                query.Where(p => p.No.Contains(criteria.No));
            // State filters by exact order state only when a value is chosen.
            if (criteria.State != null)
                query.Where(p => p.OrderState == criteria.State.Value);
            // Both date bounds are inclusive and each is optional. A begin date alone gives an
            // open-ended "on or after" filter, and an end date alone gives "on or before".
            if (criteria.DeliveryDate != null && criteria.DeliveryDate.BeginValue != null)
                query.Where(p => p.DeliveryDate >= criteria.DeliveryDate.BeginValue.Value);
            if (criteria.DeliveryDate != null && criteria.DeliveryDate.EndValue != null)
                query.Where(p => p.DeliveryDate <= criteria.DeliveryDate.EndValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue != null)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue != null)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            // 供应商
            if (!string.IsNullOrEmpty(criteria.SupplierCode))
                query.Exists<Supplier>((o, s) => s.Where(p => p.Id == o.SupplierId && p.Code.Contains(criteria.SupplierCode)));
            // Supplier code and name are separate Exists subqueries, each tied to the order's
            // SupplierId, so when both are given the same supplier must match both.
            if (!string.IsNullOrEmpty(criteria.SupplierName))
                query.Exists<Supplier>((o, s) => s.Where(p => p.Id == o.SupplierId && p.Name.Contains(criteria.SupplierName)));
            // 明细：订单号、物料
            if (!string.IsNullOrEmpty(criteria.OrderNo))
                query.Exists<ShippingOrderDetail>((o, d) => d.Where(p => p.ShippingOrderId == o.Id && p.OrderNo.Contains(criteria.OrderNo)));
            // An order matches if any one of its detail lines points to an item whose code
            // contains the text. The nested Exists links the detail's ItemId to the item.
            if (!string.IsNullOrEmpty(criteria.ItemCode))
                query.Exists<ShippingOrderDetail>((o, d) => d.Where(p => p.ShippingOrderId == o.Id)
                    .Exists<Item>((dd, i) => i.Where(x => x.Id == dd.ItemId && x.Code.Contains(criteria.ItemCode))));
            // Same nesting as the item-code filter, applied to the item name.
            if (!string.IsNullOrEmpty(criteria.ItemName))
                query.Exists<ShippingOrderDetail>((o, d) => d.Where(p => p.ShippingOrderId == o.Id)
                    .Exists<Item>((dd, i) => i.Where(x => x.Id == dd.ItemId && x.Name.Contains(criteria.ItemName))));
            // Sorting comes from the criteria's order list and is applied after all filters.
            query.OrderBy(criteria.OrderInfoList);
            // Only the page described by PagingInfo is returned, with view properties loaded
            // eagerly along with it.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

    }
}

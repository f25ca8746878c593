/*
 * Looks up sales orders by order number, either singly or for a list of numbers. It also projects
 * orders into plain SaleOrderCustomer records for callers that need only the customer, and reads
 * the quantity of one order line. Any lookup whose result needs CustomerName or CustomerShortName
 * loads with view properties, because those values come through the customer reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.SO.SaleOrders
{
    /// <summary>
    /// 销售订单查询
    /// </summary>
    public class SaleOrderController : DomainController
    {
        /// <summary>
        /// 按订单号取销售订单
        /// </summary>
        public virtual SaleOrder GetSaleOrder(string code)
        {
            // A null or empty code returns null without touching the database.
            if (string.IsNullOrEmpty(code)) return null;
            return Query<SaleOrder>().Where(p => p.Code == code).FirstOrDefault();
        }

        /// <summary>
        /// 按订单号取销售订单（含视图属性）
        /// </summary>
        public virtual SaleOrder GetSaleOrderCode(string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            // Same lookup as GetSaleOrder, but fetched through ToList with view properties
            // eager-loaded, so the customer name fields are filled. When several orders share a
            // code, the first is returned.
            return Query<SaleOrder>().Where(p => p.Code == code).ToList(null, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
        }

        /// <summary>
        /// 按订单号列表取销售订单
        /// </summary>
        public virtual EntityList<SaleOrder> GetSaleOrderList(List<string> codes)
        {
            // A null or empty list yields an empty list without a query, so GetSaleOrderCustomers
            // also returns an empty list for such input.
            if (codes == null || codes.Count == 0) return new EntityList<SaleOrder>();
            return Query<SaleOrder>().Where(p => codes.Contains(p.Code)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按订单号列表取各订单的客户
        /// </summary>
        public virtual List<SaleOrderCustomer> GetSaleOrderCustomers(List<string> codes)
        {
            // Relies on GetSaleOrderList loading view properties for the two name fields. A code
            // with no matching order simply produces no entry.
            return GetSaleOrderList(codes).Select(p => new SaleOrderCustomer
            {
                SaleOrderNo = p.Code,
                CustomerId = p.CustomerId,
                CustomerName = p.CustomerName,
                CustomerShortName = p.CustomerShortName
            }).ToList();
        }

        /// <summary>
        /// 取销售订单某行的数量，找不到时为 0
        /// </summary>
        public virtual decimal GetSaleOrderDetialQty(string saleOrderNo, string lineNo)
        {
            // Filters lines through the parent reference on the order code plus the line number.
            // If several match, the first is used. No match returns 0.
            var detail = Query<SaleOrderDetail>().Where(p => p.SaleOrder.Code == saleOrderNo && p.LineNo == lineNo).FirstOrDefault();
            return detail == null ? 0 : detail.Qty;
        }
    }

    /// <summary>
    /// 销售订单的客户信息
    /// </summary>
    [Serializable]
    public class SaleOrderCustomer
    {
        public string SaleOrderNo { get; set; }

        public double CustomerId { get; set; }

        public string CustomerName { get; set; }

        public string CustomerShortName { get; set; }
    }
}

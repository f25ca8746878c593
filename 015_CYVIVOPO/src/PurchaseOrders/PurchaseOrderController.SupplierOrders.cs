/*
 * Queries one supplier's purchase orders and looks up a single order line, each loading view
 * properties eagerly. GetPurchaseOrders filters by supplier and optionally by part of the order
 * number, then pages the results newest first by Id. GetPurchaseOrderDetail prefers an exact line
 * Id and otherwise joins each line to its order header to match on the header's number.
 */
using CYVIVO.Domain;

namespace CYVIVO.PO.PurchaseOrders
{
    public partial class PurchaseOrderController
    {
        /// <summary>
        /// 按供应商获取采购订单，可按单号模糊过滤、分页
        /// </summary>
        /// <param name="supplierId">供应商Id</param>
        /// <param name="no">单号（空则不过滤）</param>
        /// <param name="pagingInfo">分页信息</param>
        public virtual EntityList<PurchaseOrder> GetPurchaseOrders(double supplierId, string no, PagingInfo pagingInfo)
        {
            var queryer = this.Query<PurchaseOrder>().Where(p => p.SupplierId == supplierId);
            // Contains makes this a substring match, so "PO12" also matches "PO123" and "XPO12"; a
            // null or empty no skips this filter.
            if (!string.IsNullOrEmpty(no)) queryer = queryer.Where(p => p.No.Contains(no));
            return queryer.OrderByDescending(p => p.Id).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据订单号及订单行Id获取订单行（不限物料）；有行Id时按行Id取，否则取订单号匹配的第一行
        /// </summary>
        /// <param name="purchaseNo">订单号</param>
        /// <param name="PODetialId">订单行id（可空）</param>
        public virtual PurchaseOrderDetail GetPurchaseOrderDetail(string purchaseNo, double? PODetialId)
        {
            IEntityQueryer<PurchaseOrderDetail> dr = this.Query<PurchaseOrderDetail>();
            if (PODetialId.HasValue)
            {
                dr = dr.Where(p => p.Id == PODetialId.Value);
            }
            else
            {
                // Without a line Id, any line whose header number contains purchaseNo qualifies,
                // and no ordering is applied, so which matching line FirstOrDefault returns is
                // left to the query; it returns null when none match.
                dr = dr.Join<PurchaseOrder>((a, b) => a.PurchaseOrderId == b.Id).Where<PurchaseOrder>((p, d) => d.No.Contains(purchaseNo));
            }
            return dr.FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}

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
            if (!string.IsNullOrEmpty(no)) queryer = queryer.Where(p => p.No.Contains(no));
            return queryer.OrderByDescending(p => p.Id).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}

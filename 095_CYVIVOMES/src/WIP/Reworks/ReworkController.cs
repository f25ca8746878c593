/*
 * Queries source-linked barcode views for rework, filtered by optional work order number,
 * inspection number and barcode. It returns one page of results.
 */
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders.Reworks;

namespace CYVIVO.MES.WIP.Reworks
{
    /// <summary>
    /// 返工
    /// </summary>
    public class ReworkController : DomainController
    {
        /// <summary>
        /// 按工单号、检验单号、条码（模糊）分页查询来源关联条码视图
        /// </summary>
        public virtual EntityList GetUnionBarcodeViews(UnionBarcodeViewCriteria criteria)
        {
            var query = Query<UnionBarcodeView>();
            // Each non-empty criteria field adds a Contains filter, so matching is by substring:
            // WorkOrderNo "123" matches "WO1234". Empty fields add no filter.
            if (!criteria.WorkOrderNo.IsNullOrEmpty())
                query.Where(p => p.WorkOrderNo.Contains(criteria.WorkOrderNo));
            if (!criteria.InspetNo.IsNullOrEmpty())
                query.Where(p => p.InspetNo.Contains(criteria.InspetNo));
            if (!criteria.Barcode.IsNullOrEmpty())
                query.Where(p => p.Barcode.Contains(criteria.Barcode));
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}

/*
 * Builds a paged, sorted list of item code conversion history records from an
 * ItemChangeHistoryCriteria. Each criteria field is checked first, and a Where condition is made
 * only for fields that hold a value. The criteria object calls this method from its own Fetch
 * override.
 */
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt.OtherReceipt
{
    /// <summary>
    /// 物料代码转换记录控制器
    /// </summary>
    public class ItemChangeHistoryController : DomainController
    {
        /// <summary>
        /// 获取物料代码转换记录分页的数据
        /// </summary>
        /// <param name="criteria">查询条件</param>
        /// <returns>物料代码转换记录列表</returns>
        public virtual EntityList<ItemChangeHistory> GetPager(ItemChangeHistoryCriteria criteria)
        {
            // Every filter below is guarded by HasValue or IsNotEmpty, so a criteria with nothing
            // set makes no Where call and is limited only by paging.
            var queryer = Query<ItemChangeHistory>();
            if (criteria.InItemId.HasValue)
            {
                queryer.Where(t => t.InItemId == criteria.InItemId);
            }
            if (criteria.OutItemId.HasValue)
            {
                queryer.Where(t => t.OutItemId == criteria.OutItemId);
            }
            // Both order numbers use exact equality on the related document's No, so a partial
            // number such as a prefix matches nothing.
            if (criteria.ShippingOrderNo.IsNotEmpty())
            {
                queryer.Where(t => t.ShippingOrder.No == criteria.ShippingOrderNo);
            }
            if (criteria.AsnNo.IsNotEmpty())
            {
                queryer.Where(t => t.Asn.No == criteria.AsnNo);
            }
            // The two date bounds are tested separately and both are inclusive, so setting only
            // BeginValue gives an open-ended range.
            if (criteria.CreateDate.BeginValue.HasValue)
            {
                queryer.Where(t => t.CreateDate >= criteria.CreateDate.BeginValue);
            }
            if (criteria.CreateDate.EndValue.HasValue)
            {
                queryer.Where(t => t.CreateDate <= criteria.CreateDate.EndValue);
            }
            if (criteria.CreateBy.HasValue)
            {
                queryer.Where(t => t.CreateBy == criteria.CreateBy);
            }
            // Sorting by OrderInfoList comes before paging, so which rows land on a page depends
            // on that order. View properties are eager-loaded with each page.
            return queryer
                   .OrderBy(criteria.OrderInfoList)
                   .ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}

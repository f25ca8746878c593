/*
 * Builds filtered, sorted and paged queries for delivery repacking lists and repacking lists, and
 * counts the boxes that hold a given shipping order. A criterion left empty or null adds no
 * filter. Filters on fields that live in child rows are first turned into a list of parent ids,
 * and that list then restricts the main query.
 */
using CYVIVO.Domain;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Shipment.Packings
{
    /// <summary>
    /// 装箱单控制器：查询实体对应的查询
    /// </summary>
    public partial class RePackingListController
    {
        /// <summary>
        /// 按查询条件获取发货装箱单
        /// </summary>
        public virtual EntityList<DeliveryRePackingList> GetDeliveryRePackingLists(DeliveryRePackingListCriteria criteria)
        {
            var query = Query<DeliveryRePackingList>();
            // Number filters match any substring, while customer and state filters need an exact
            // match.
            if (!string.IsNullOrEmpty(criteria.No)) query.Where(p => p.No.Contains(criteria.No));
            if (criteria.CustomerId.HasValue) query.Where(p => p.CustomerId == criteria.CustomerId.Value);
            if (criteria.State.HasValue) query.Where(p => p.State == criteria.State);
            if (criteria.UploadState.HasValue) query.Where(p => p.UploadState == criteria.UploadState);
            if (criteria.RequestState.HasValue) query.Where(p => p.RequestState == criteria.RequestState);

            // 出库单号、物料标签、外箱标签在装箱物料行上：先取符合的箱，再取其装箱单
            if (!string.IsNullOrEmpty(criteria.ShippingOrderNo) || !string.IsNullOrEmpty(criteria.LabelNo) || !string.IsNullOrEmpty(criteria.OutBoxLabelNo))
            {
                var itemQuery = Query<DeliveryReItemList>();
                if (!string.IsNullOrEmpty(criteria.ShippingOrderNo)) itemQuery.Where(p => p.ShippingOrderNo.Contains(criteria.ShippingOrderNo));
                if (!string.IsNullOrEmpty(criteria.LabelNo)) itemQuery.Where(p => p.LabelNo.Contains(criteria.LabelNo));
                if (!string.IsNullOrEmpty(criteria.OutBoxLabelNo)) itemQuery.Where(p => p.OutBoxLabelNo.Contains(criteria.OutBoxLabelNo));
                // Matching item rows give their box ids, and duplicates are dropped so each box is
                // looked up once.
                var boxIds = itemQuery.ToList().Select(p => p.DeliveryRePackingDetailId).Distinct().ToList();
                var listIds = boxIds.Count == 0 ? new List<double>() :
                    boxIds.SplitContains<DeliveryRePackingDetail, double>(ids => Query<DeliveryRePackingDetail>().Where(p => ids.Contains(p.Id)).ToList())
                    .Select(p => p.DeliveryRePackingListId).Distinct().ToList();
                query.Where(p => listIds.Contains(p.Id));
            }

            query.OrderBy(criteria.OrderInfoList);
            // Sorting is applied before paging, so each page follows the requested order.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按查询条件获取装箱清单
        /// </summary>
        public virtual EntityList<RePackingList> GetRePackingLists(RePackingListCriteria criteria)
        {
            var query = Query<RePackingList>();
            if (!string.IsNullOrEmpty(criteria.BoxNo)) query.Where(p => p.BoxNo.Contains(criteria.BoxNo));
            if (criteria.BoxType.HasValue) query.Where(p => p.BoxType == criteria.BoxType.Value);
            if (criteria.CustomerId.HasValue) query.Where(p => p.CustomerId == criteria.CustomerId.Value);
            // 发运单号在装箱明细上：先取含该单号明细的箱
            if (!string.IsNullOrEmpty(criteria.ShippingOrderNo))
            {
                // Unlike the delivery query, the shipping order number must match exactly here,
                // not as a substring.
                var listIds = Query<RePackingListDetail>().Where(p => p.ShippingOrderNo == criteria.ShippingOrderNo).ToList()
                    .Select(p => p.RePackingListId).Distinct().ToList();
                query.Where(p => listIds.Contains(p.Id));
            }
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 发运单已装箱的箱数（含该发运单明细的装箱清单数）
        /// </summary>
        public virtual int GetSoPackedCount(string soNo)
        {
            // Each repacking list is counted once however many of its lines carry the order, so
            // three lines spread over two lists give 2.
            return Query<RePackingListDetail>().Where(p => p.ShippingOrderNo == soNo).ToList()
                .Select(p => p.RePackingListId).Distinct().Count();
        }
    }
}

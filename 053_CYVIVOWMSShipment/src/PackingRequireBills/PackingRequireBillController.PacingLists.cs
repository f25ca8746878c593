/*
 * Finds packing requirement bills and their detail and box rows. The two single-argument lookups
 * pass null for the last two arguments of their three-argument overloads. GetPacingLists adds a
 * filter to one bill query for each criterion that is set. A box number or box state filter makes
 * it join box detail rows first. The result is then ordered and paged.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    public partial class PackingRequireBillController : DomainController
    {
        /// <summary>
        /// 根据装箱需求Id获取全部需求清单（默认排序、不分页）
        /// </summary>
        public virtual EntityList<PackingRequireDetail> GetPackingRequireDetailByBillId(double billId)
        {
            // Both trailing arguments are null, so sorting and paging are left to the
            // three-argument overload.
            return GetPackingRequireDetailByBillId(billId, null, null);
        }

        /// <summary>
        /// 根据装箱需求Id获取全部箱码明细（默认排序、不分页）
        /// </summary>
        public virtual EntityList<PackingRequireBoxDetail> GetRequireBoxDetailByBillId(double billId)
        {
            return GetRequireBoxDetailByBillId(billId, null, null);
        }

        /// <summary>
        /// 按查询条件获取装箱需求单（单号、客户、装箱状态、装箱计划单号，箱码号/箱状态按箱明细过滤）
        /// </summary>
        public virtual EntityList<PackingRequireBill> GetPacingLists(PackingRequireBillCriteria criteria)
        {
            var query = Query<PackingRequireBill>();
            // An empty or null number adds no filter; otherwise it matches any bill number
            // containing the text.
            if (!string.IsNullOrEmpty(criteria.No)) query.Where(p => p.No.Contains(criteria.No));
            if (criteria.CustomerId.HasValue)
            {
                var customerId = criteria.CustomerId.Value;
                query.Where(p => p.CustomerId == customerId);
            }
            if (criteria.PackingState.HasValue)
            {
                var packingState = criteria.PackingState.Value;
                query.Where(p => p.PackingState == packingState);
            }
            if (!string.IsNullOrEmpty(criteria.InterPackingPlanNo)) query.Where(p => p.InterPackingPlanNo.Contains(criteria.InterPackingPlanNo));

            // 箱状态为文本：可为枚举名或数值
            BoxState? boxState = null;
            // Enum.TryParse accepts a name such as "Finish" or a numeric string. Text that fails
            // to parse drops the state filter silently instead of raising an error.
            if (!string.IsNullOrEmpty(criteria.BoxState) && Enum.TryParse(criteria.BoxState, out BoxState parsed)) boxState = parsed;
            if (!string.IsNullOrEmpty(criteria.BoxNo) || boxState.HasValue)
            {
                // The join is added only when a box filter is present, because one bill can match
                // several box rows.
                query.Join<PackingRequireBoxDetail>((b, d) => b.Id == d.PackingRequireBillId);
                if (!string.IsNullOrEmpty(criteria.BoxNo))
                {
                    var boxNo = criteria.BoxNo;
                    query.Where<PackingRequireBoxDetail>((b, d) => d.No.Contains(boxNo));
                }
                if (boxState.HasValue)
                {
                    var state = boxState.Value;
                    query.Where<PackingRequireBoxDetail>((b, d) => d.BoxState == state);
                }
                // 一单多箱时去重
                query.Distinct();
            }
            // Newest bills come first, criteria.PagingInfo pages the result, and view properties
            // are eager-loaded.
            return query.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}

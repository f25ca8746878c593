/*
 * Reads lending detail lines for reports. One method returns all lines or the lines of one item.
 * The other applies the lending report criteria as query conditions, sorts and pages in the
 * database, and converts each line into a report row while keeping the total count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS.INV.BorrowLend;
using CYVIVO.WMS.Statistics.LendList;

namespace CYVIVO.WMS.Statistics
{
    /// <summary>
    /// 统计查询控制器：借出明细
    /// </summary>
    public partial class StatisticsController
    {
        /// <summary>
        /// 按物料获取借出明细（未给物料时取全部），含视图属性
        /// </summary>
        public virtual EntityList<InventoryLendDetail> GetLendDetailByItemId(double? itemId)
        {
            // Without an item id, every lending detail is returned, unpaged.
            var query = Query<InventoryLendDetail>();
            if (itemId.HasValue) query.Where(p => p.ItemId == itemId.Value);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 借出明细报表：按借出单号、仓库、借出人、部门、物料、序列号、借出日期过滤；
        /// 默认不含已完成的明细，勾选逾期时只取超过预计归还日期仍未完成的明细
        /// </summary>
        public virtual EntityList<InvLendDetailListViewModel> GetInvLendDetailListViewModel(InvLendDetailListViewModelCriteria criteria)
        {
            if (criteria == null)
                throw new ArgumentNullException("criteria");

            var query = Query<InventoryLendDetail>();
            // The lend number and the lender match by substring, while warehouse, department and
            // item match exactly.
            if (!string.IsNullOrEmpty(criteria.InvLendNo)) query.Where(p => p.InventoryLend.No.Contains(criteria.InvLendNo));
            if (criteria.WarehouseId.HasValue) query.Where(p => p.InventoryLend.WarehouseId == criteria.WarehouseId.Value);
            if (!string.IsNullOrEmpty(criteria.Lender)) query.Where(p => p.InventoryLend.Lender.Contains(criteria.Lender));
            if (criteria.EnterpriseId.HasValue) query.Where(p => p.InventoryLend.EnterpriseId == criteria.EnterpriseId.Value);
            if (criteria.ItemId.HasValue) query.Where(p => p.ItemId == criteria.ItemId.Value);
            if (!string.IsNullOrEmpty(criteria.Sn))
            {
                // Matching SN records are loaded first, and their distinct detail ids restrict the
                // details. If no SN matches, the id list is empty and no detail passes.
                var detailIds = Query<InventoryLendSn>().Where(p => p.SN == criteria.Sn).ToList().Select(p => p.DetailId).Distinct().ToList();
                query.Where(p => detailIds.Contains(p.Id));
            }
            // Finished lines are hidden unless IsShowFinish is set. The overdue option below
            // requires unfinished lines whatever IsShowFinish says: an unfinished line due
            // yesterday is kept, and one due tomorrow is not.
            if (!criteria.IsShowFinish) query.Where(p => p.IsFinish == false);
            if (criteria.IsShowOverDate)
            {
                var now = DateTime.Now;
                query.Where(p => p.IsFinish == false && p.ExpectReturnDate < now);
            }
            if (criteria.InvLendDate != null)
            {
                // Both ends are inclusive, and each is applied only when set, so a range with one
                // open end filters on one side only.
                var begin = criteria.InvLendDate.BeginValue;
                var end = criteria.InvLendDate.EndValue;
                if (begin.HasValue) query.Where(p => p.InventoryLend.LendDate >= begin.Value);
                if (end.HasValue) query.Where(p => p.InventoryLend.LendDate <= end.Value);
            }
            query.OrderBy(criteria.OrderInfoList);
            var details = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            var rst = new EntityList<InvLendDetailListViewModel>();
            rst.AddRange(details.Select(ToInvLendDetailListViewModel));
            // The total comes from the paged query, so the row list can hold one page while the
            // count covers all matches.
            rst.SetTotalCount(details.TotalCount);
            return rst;
        }
    }
}

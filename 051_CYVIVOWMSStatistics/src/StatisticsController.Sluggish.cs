/*
 * Builds a database query for sluggish on-hand rows from the criteria's warehouse, item, lot, item
 * type, lot code and LotAtt03 date range, and orders it by the criteria or by warehouse then item.
 * It then loads every matching row with view properties. It filters them in memory against each
 * row's own two stock-age thresholds, and pages the result by hand. Because of this, the total
 * count reflects the age filter and not the raw query.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.WMS.Statistics.Sluggish;

namespace CYVIVO.WMS.Statistics
{
    /// <summary>
    /// 统计查询控制器：呆滞库存
    /// </summary>
    public partial class StatisticsController
    {
        #region 呆滞库存
        /// <summary>
        /// 查询呆滞库存：库龄（收货日期至今天数）达到物料的呆滞分级库龄
        /// </summary>
        public virtual EntityList<SluggishOnhandList> GetSluggishOnhandList(SluggishOnhandListCriteria criteria)
        {
            var query = this.Query<SluggishOnhandList>();
            // Ids of zero or below mean "no filter", so the matching Where clause is skipped.
            if (criteria.WarehouseId > 0) query.Where(p => p.WarehouseId == criteria.WarehouseId);
            if (criteria.ItemId > 0) query.Where(p => p.ItemId == criteria.ItemId);
            if (criteria.LotId > 0) query.Where(p => p.LotId == criteria.LotId);
            if (criteria.ItemType.HasValue) query.Where(p => p.Item.Type == criteria.ItemType);
            if (!string.IsNullOrEmpty(criteria.LotCode)) query.Where(p => p.Lot.Code.Contains(criteria.LotCode));
            if (criteria.Date != null)
            {
                // Both bounds are inclusive, and either one may be given alone.
                if (criteria.Date.BeginValue.HasValue) query.Where(p => p.Lot.LotAtt03 >= criteria.Date.BeginValue.Value);
                if (criteria.Date.EndValue.HasValue) query.Where(p => p.Lot.LotAtt03 <= criteria.Date.EndValue.Value);
            }
            if (criteria.OrderInfoList.Count > 0)
                query.OrderBy(criteria.OrderInfoList);
            else
                query.OrderBy(p => new { p.WarehouseId, p.ItemId });

            // 库龄按每行的分级库龄计算，在内存中筛选后分页
            var today = DateTime.Today;
            // All rows are loaded without database paging. Paging before the age filter would give
            // pages and a total count that include rows the filter then drops.
            var all = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty())
                .Where(p =>
                {
                    // The age is counted in whole days from the date part of LotAtt03 to today. A
                    // lot dated ten days before today has an age of 10.
                    var age = (decimal)(today - p.LotLotAtt03.Date).TotalDays;
                    var level1 = p.SluggishStockAge1.HasValue && age >= p.SluggishStockAge1.Value;
                    var level2 = p.SluggishStockAge2.HasValue && age >= p.SluggishStockAge2.Value;
                    switch (criteria.SluggishLevel)
                    {
                        // If Age1=30 and Age2=90, an age of 45 matches Level1 only, while 100
                        // matches Level2 only. A missing threshold never matches.
                        case SluggishLevel.Level1: return level1 && !level2;
                        case SluggishLevel.Level2: return level2;
                        default: return level1 || level2;
                    }
                })
                .ToList();
            var rst = new EntityList<SluggishOnhandList>();
            var pi = criteria.PagingInfo;
            // PageNumber is 1-based. With PageSize 20 and PageNumber 3, the first 40 rows are
            // skipped and 20 are taken.
            var rows = pi == null || pi.PageSize <= 0 ? all : all.Skip(pi.PageSize * (pi.PageNumber - 1)).Take(pi.PageSize).ToList();
            rst.AddRange(rows);
            rst.SetTotalCount(all.Count);
            return rst;
        }
        #endregion
    }
}

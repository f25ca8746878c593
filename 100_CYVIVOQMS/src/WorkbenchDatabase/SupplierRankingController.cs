/*
 * Reads a supplier's ranking for the current year and month from stored SupplierRanking rows and
 * returns the value from the latest day.
 */
using System.Linq;
using CYVIVO.Domain;
using System;

namespace CYVIVO.QMS.WorkbenchDatabase
{
    /// <summary>
    /// 控制器
    /// </summary>
    public class SupplierRankingController : DomainController
    {
        /// <summary>
        /// 获取供应商绩效评分分值
        /// </summary>
        /// <param name="supplierid"></param>
        /// <returns></returns>
        public virtual int GetSupplierRankingMark(double supplierid)
        {
            // Zero is returned when the supplier has no row for the current year and month.
            int RankingNum = 0;
            // Sorting by Day descending puts the newest row first; with rows for days 3 and 17,
            // day 17's RankingNum is returned.
            var rankings = Query<SupplierRanking>().Where(r => r.Year == DateTime.Now.Year && r.Month == DateTime.Now.Month && r.SupplierId == supplierid)
                .OrderByDescending(p => p.Day).ToList();
            if (rankings != null && rankings.Count > 0)
                RankingNum = rankings[0].RankingNum;
            return RankingNum;
        }
    }
}

/*
 * Builds a paged, newest-first list of CalronexSilkLabel entities from a criteria object, where
 * each filled-in criterion narrows the query.
 */
using System;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 草丝标签控制器
    /// </summary>
    public class CalronexSilkLabelController : DomainController
    {
        /// <summary>
        /// 按查询条件取草丝标签
        /// </summary>
        public virtual EntityList<CalronexSilkLabel> GetCalronexSilkLabel(CalronexSilkLabelCriteria criteria)
        {
            // The criteria argument must not be null, since every check below reads from it.
            var query = Query<CalronexSilkLabel>();
            // Null or empty text skips the filter; otherwise the match is on a substring, e.g. No
            // = "A12" keeps a label numbered "XA123".
            if (!string.IsNullOrEmpty(criteria.No))
                query.Where(p => p.No.Contains(criteria.No));
            // A null IsPrinted returns printed and unprinted labels; a set value must match
            // exactly.
            if (criteria.IsPrinted != null)
                query.Where(p => p.IsPrinted == criteria.IsPrinted.Value);
            if (!string.IsNullOrEmpty(criteria.Lot))
                query.Where(p => p.Lot.Contains(criteria.Lot));
            if (!string.IsNullOrEmpty(criteria.WhCode))
                query.Where(p => p.WhCode.Contains(criteria.WhCode));
            if (!string.IsNullOrEmpty(criteria.LocCode))
                query.Where(p => p.LocCode.Contains(criteria.LocCode));
            if (!string.IsNullOrEmpty(criteria.ItemCode))
                query.Where(p => p.ItemCode.Contains(criteria.ItemCode));
            // The CreateDate sort comes before paging, so page 1 holds the newest labels, and view
            // properties load with them.
            return query.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}

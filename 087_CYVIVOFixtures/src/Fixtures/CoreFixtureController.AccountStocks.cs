/*
 * Lists fixture account stock rows, narrowed by whichever criteria codes are filled in, sorted by
 * encode code and paged by the criteria's paging info.
 */
using CYVIVO.Domain;
using CYVIVO.Fixtures.Fixtures.Accounts;
using CYVIVO.Fixtures.Fixtures.Accounts.ViewModels;

namespace CYVIVO.Fixtures
{
    public partial class CoreFixtureController
    {
        /// <summary>
        /// 工治具账户库存汇总：按编码、型号、类型编码（包含）过滤，按编码排序分页
        /// </summary>
        public virtual EntityList<FixtureAccountStockViewModel> GetFixtureAccountStocksByCriteria(FixtureAccountStockCriteria criteria)
        {
            var query = Query<FixtureAccountStockViewModel>();
            // With null criteria no filter is added and criteria?.PagingInfo passes null to
            // ToList.
            if (criteria != null)
            {
                // WhereIf adds the condition only when its first argument is true, so an empty
                // code leaves that column unfiltered; filled codes combine, e.g. encode "A1" and
                // type "T" keep rows matching both.
                query.WhereIf(!string.IsNullOrEmpty(criteria.FixtureEncodeCode), p => p.FixtureEncodeCode.Contains(criteria.FixtureEncodeCode));
                query.WhereIf(!string.IsNullOrEmpty(criteria.FixtureModelCode), p => p.FixtureModelCode.Contains(criteria.FixtureModelCode));
                query.WhereIf(!string.IsNullOrEmpty(criteria.FixtureTypeCode), p => p.FixtureTypeCode.Contains(criteria.FixtureTypeCode));
            }
            // Sorting comes before paging so each page is cut from one fixed order of encode
            // codes.
            return query.OrderBy(p => p.FixtureEncodeCode).ToList(criteria?.PagingInfo);
        }
    }
}

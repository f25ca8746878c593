/*
 * Builds the MonthOutput query behind MonthOutputCriteria.Fetch. Each criteria value that is set
 * adds one Where clause, and unset ones add no restriction. The result is returned as a paged list
 * with view properties eagerly loaded.
 */
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;

namespace CYVIVO.MES.SuperToBigGoods
{
    public class MonthOutputController : DomainController
    {
        public virtual EntityList<MonthOutput> GetMonthOutputs(MonthOutputCriteria criteria)        
        {
            var result = this.Query<MonthOutput>();

            // YEAR() and MONTH() compare parts of YearMonth separately, so Year alone matches all
            // twelve months of that year, and Month alone matches that month in every year.
            if (criteria.Year.HasValue)
                result = result.Where(x => x.YearMonth.YEAR() == criteria.Year.Value);

            if (criteria.Month.HasValue)
                result = result.Where(x => x.YearMonth.MONTH() == criteria.Month.Value);

            if (criteria.TargetOutput.HasValue)
                result = result.Where(x => x.TargetOutput == criteria.TargetOutput.Value);
            
            if (criteria.ProcessId.HasValue)
                result = result.Where(x => x.ProcessId == criteria.ProcessId.Value);

            if (criteria.FactoryId.HasValue)
                result = result.Where(x => x.FactoryId == criteria.FactoryId.Value);

            if (criteria.BaseType.HasValue)
                result = result.Where(x => x.BaseType == criteria.BaseType.Value);

            result.OrderBy(criteria.OrderInfoList);            
            // Paging comes from criteria.PagingInfo. LoadWithViewProperty loads view properties
            // together with the rows.
            return result.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}

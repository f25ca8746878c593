/*
 * Loads fixture records for two query paths. GetFixtureRecordList takes a list of fixture ids plus
 * optional extra predicates. QueryFixtureRecordList builds its filters from a
 * FixtureRecordCriteria, whose Fetch calls it. Both eager-load view properties, so each record
 * comes back with the fixture name, location and model name.
 */
using CYVIVO.Core;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.EMS.Fixtures.FixtureRecords;


namespace CYVIVO.EMS.Fixtures.FixtureRecords
{
    public class FixtureRecordController : DomainController
    {
        public virtual EntityList<FixtureRecord> GetFixtureRecordList(List<double> fixtureIds, params Expression<Func<FixtureRecord, bool>>[] exps)
        {
            // Only records whose FixtureId is in fixtureIds match, so an empty list returns no
            // records.
            var query = this.Query<FixtureRecord>().Where(w => fixtureIds.Contains(w.FixtureId));
            foreach (var exp in exps)
            {
                // Null entries in exps are skipped, so callers can pass a conditional predicate as
                // null instead of building a separate array.
                if (exp != null)
                    query.Where(exp);
            }
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());

        }

        /// <summary>
        /// 按查询条件取工装领用记录
        /// </summary>
        public virtual EntityList<FixtureRecord> QueryFixtureRecordList(FixtureRecordCriteria criteria)
        {
            var query = this.Query<FixtureRecord>();
            // Each condition is added only when its criteria field is set, so an empty criteria
            // object returns all records, subject to paging.
            if (criteria.FixtureId.HasValue)
                query.Where(w => w.FixtureId == criteria.FixtureId);
            if (!string.IsNullOrEmpty(criteria.FixtureName))
                query.Where(w => w.Fixture.Name.Contains(criteria.FixtureName));
            if (criteria.FixtureModelId.HasValue)
                query.Where(w => w.FixtureModelId == criteria.FixtureModelId);
            // Each date bound applies only when it has a value, and both bounds are inclusive. For
            // example, a range with only a BeginValue returns records received at or after that
            // moment.
            if (criteria.ReceiveDate != null && criteria.ReceiveDate.BeginValue.HasValue)
                query.Where(w => w.ReceiveDate >= criteria.ReceiveDate.BeginValue);
            if (criteria.ReceiveDate != null && criteria.ReceiveDate.EndValue.HasValue)
                query.Where(w => w.ReceiveDate <= criteria.ReceiveDate.EndValue);
            if (criteria.RestoreDate != null && criteria.RestoreDate.BeginValue.HasValue)
                query.Where(w => w.RestoreDate >= criteria.RestoreDate.BeginValue);
            if (criteria.RestoreDate != null && criteria.RestoreDate.EndValue.HasValue)
                query.Where(w => w.RestoreDate <= criteria.RestoreDate.EndValue);
            // Ordering and paging come from the criteria, and view properties are eager-loaded as
            // in GetFixtureRecordList.
            return query.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}

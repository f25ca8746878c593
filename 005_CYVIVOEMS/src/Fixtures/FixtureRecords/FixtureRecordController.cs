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
        /// <summary>
        /// Returns records whose FixtureId is in fixtureIds. Null entries in exps are skipped. An
        /// empty id list matches no records.
        /// </summary>
        public virtual EntityList<FixtureRecord> GetFixtureRecordList(List<double> fixtureIds, params Expression<Func<FixtureRecord, bool>>[] exps)
        {
            var query = this.Query<FixtureRecord>().Where(w => fixtureIds.Contains(w.FixtureId));
            foreach (var exp in exps)
            {
                if (exp != null)
                    query.Where(exp);
            }
            // Loads view properties eagerly, so FixtureName, Location and FixtureModelName are
            // filled on the returned records.
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());

        }
    }
}

/*
 * Queries MSR action priority rows. Rows can be listed for one standard id or for a set of ids. A
 * single AP level can be resolved for a plan by matching the S, O and D values against each row's
 * inclusive ranges. The two plan lookups join each row to its FmeaStandard and then to the
 * FmeaRangePlan with the given id, so only rows of the standard used by that plan qualify.
 */
using CYVIVO.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System.Collections.Generic;
using System.Linq;


namespace CYVIVO.FMEA.Standards.ApStandards
{
    public  class MsrActionPriorityStandardDao : BaseDao<MsrActionPriorityStandard>
    {
        /// <summary>
        /// Rows come back sorted by S1 from highest to lowest, with view properties eagerly loaded.
        /// </summary>
        public virtual EntityList<MsrActionPriorityStandard> GetListByFmeaStandarId(double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            return
            Query().
              Where(c => c.FmeaStandardId == fmeaStandardId)
              .OrderByDescending(c => c.S1)
              .ToList(null, new EagerLoadOptions().LoadWithViewProperty());

        }

        public virtual EntityList<MsrActionPriorityStandard> GetListByFmeaStandarIds(List<double> fmeaStandardIds)
        {
            // An empty list returns a new empty EntityList without touching the database.
            if (fmeaStandardIds.IsNotEmpty())
            {
                return
                Query().
                  Where(c => fmeaStandardIds.Contains(c.FmeaStandardId))
                  .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            }
            else
            {
                return new EntityList<MsrActionPriorityStandard>();
            }
        }


        /// <summary>
        /// Every bound is inclusive. For example, s=7, o=4 and d=6 match a row with S 7–8, O 4–5
        /// and D 5–10. The first matching row's ApLevel is returned.
        /// </summary>
        public virtual ApLevel? GetFmeaStandardByPlan(double planId, double s, double o, int d)
        {

            var apLevel =
                 Query()
                .Where(p => p.S1 <= s
                && p.S2 >= s
                && p.O1 <= o
                && p.O2 >= o
                && p.D1 <= d
                && p.D2 >= d
                )
                .Join<FmeaStandard>((dap, fs) => dap.FmeaStandardId == fs.Id)
                .Join<FmeaStandard, CYVIVO.FMEA.FmeaRangePlans.FmeaRangePlan>((fs, frp) => fs.Id == frp.FmeaStandardId && frp.Id == planId)
                .FirstOrDefault();
            // No matching row, or a plan whose standard has no such row, yields null rather than a
            // default level.
            if (apLevel != null)
                return apLevel.ApLevel;
            return null;
        }

        /// <summary>
        /// Only severity is filtered here, so every row whose S range covers s is returned for the
        /// plan, whatever its O and D ranges.
        /// </summary>
        public virtual EntityList<MsrActionPriorityStandard> GetFmeaStandardByPlan(double planId, double s)
        {

            return
                 Query()
                .Where(p => p.S1 <= s
                && p.S2 >= s
                )
                .Join<FmeaStandard>((dap, fs) => dap.FmeaStandardId == fs.Id)
                .Join<FmeaStandard, CYVIVO.FMEA.FmeaRangePlans.FmeaRangePlan>((fs, frp) => fs.Id == frp.FmeaStandardId && frp.Id == planId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());

        }
    }
}

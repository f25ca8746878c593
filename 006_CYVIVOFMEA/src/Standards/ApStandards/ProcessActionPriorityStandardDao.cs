/*
 * Data access for process action priority rows. It lists rows by one standard id or by several
 * ids. Through the two plan lookups, it also finds the AP level, or the candidate rows, for an
 * FMEA range plan. Those lookups join each row to FmeaStandard and then to the FmeaRangePlan with
 * the requested id, so rows outside that plan's standard never match.
 */
using CYVIVO.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System.Collections.Generic;
using System.Linq;



namespace CYVIVO.FMEA.Standards.ApStandards
{
    public  class ProcessActionPriorityStandardDao : BaseDao<ProcessActionPriorityStandard>
    {
        /// <summary>
        /// The list is ordered by S1 descending and loads view properties eagerly.
        /// </summary>
        public virtual EntityList<ProcessActionPriorityStandard> GetListByFmeaStandarId(double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            return
            Query().
              Where(c => c.FmeaStandardId == fmeaStandardId)
              .OrderByDescending(c => c.S1)
              .ToList(null, new EagerLoadOptions().LoadWithViewProperty());

        }

        /// <summary>
        /// A null-free empty id list short-circuits to an empty EntityList, so no query with an
        /// empty Contains is built.
        /// </summary>
        public virtual EntityList<ProcessActionPriorityStandard> GetListByFmeaStandarIds(List<double> fmeaStandardIds)
        {
            if (fmeaStandardIds.IsNotEmpty())
            {
                return
                Query().
                  Where(c => fmeaStandardIds.Contains(c.FmeaStandardId))
                  .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            }
            else
            {
                return new EntityList<ProcessActionPriorityStandard>();
            }
        }

        /// <summary>
        /// S and O arrive as double and D as int; all six comparisons are inclusive. For example,
        /// s=9, o=2 and d=3 fall inside a row with S 9–10, O 1–3 and D 1–4. FirstOrDefault picks
        /// one matching row.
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
            // When no row covers all three values for this plan, the caller receives null instead
            // of an ApLevel.
            if (apLevel != null)
                return apLevel.ApLevel;
            return null;
        }

        /// <summary>
        /// Returns all of the plan's rows whose S range includes s; O and D are not constrained.
        /// </summary>
        public virtual EntityList<ProcessActionPriorityStandard> GetFmeaStandardByPlan(double planId, double s)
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

/*
 * Force-closes fixture demands, either by a list of demand ids or by production note. Both
 * overloads select only demands whose Close is not true, so demands already closed keep their
 * first reason, and both pass their selection to the private Close, which sets the flag and reason
 * on each demand and then hands the whole list to RF.Save in one call.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Fixtures.FixtureDemands;

namespace CYVIVO.Fixtures
{
    /// <summary>
    /// 工治具核心控制器
    /// </summary>
    public partial class CoreFixtureController : DomainController
    {
        /// <summary>
        /// 强制关闭工治具需求单（已关闭的不再处理），记下关闭原因
        /// </summary>
        public virtual void ForcedShutdown(List<double> demandIds, string reason)
        {
            // A null list becomes empty and duplicates are dropped, e.g. [3, 3, 7] becomes [3, 7];
            // an empty result returns before any query runs.
            var ids = (demandIds ?? new List<double>()).Distinct().ToList();
            if (ids.Count == 0) return;
            // The ids go through SplitContains, whose lambda queries one part of the list with
            // Contains; Close != true keeps demands whose flag is null or false.
            var demands = ids.SplitContains(part => Query<FixtureDemand>().Where(p => part.Contains(p.Id) && p.Close != true).ToList());
            Close(demands, reason);
        }

        /// <summary>
        /// 强制关闭生产通知单的未关闭工治具需求单
        /// </summary>
        public virtual void ForcedShutdown(double productionNoteId, string reason)
        {
            // Every open demand of the note is selected; a note with none leaves Close nothing to
            // do.
            var demands = Query<FixtureDemand>().Where(p => p.ProdNoteId == productionNoteId && p.Close != true).ToList();
            Close(demands, reason);
        }

        private void Close(EntityList<FixtureDemand> demands, string reason)
        {
            // Returns before saving when the selection is empty.
            if (demands.Count == 0) return;
            foreach (var demand in demands)
            {
                // All demands in the list get the same reason text, including a null reason.
                demand.Close = true;
                demand.CloseReason = reason;
            }
            RF.Save(demands);
        }
    }
}

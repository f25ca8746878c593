/*
 * Holds extended route nodes grouped by route id, loaded in one pass from
 * ProcessTechRouteNodeController. Load fetches every node, groups them by ProcessTechRouteId,
 * numbers each group's levels backwards from its end node, and stores the groups.
 * GetProcessTechRouteNode then reads from that store, so Load must run first.
 */
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 工艺路线对象池
    /// </summary>
    public class ProcessTechRoutesPool
    {
        /// <summary>
        /// Created only by Load, so GetProcessTechRouteNode throws a NullReferenceException if Load
        /// has not run.
        /// </summary>
        private Dictionary<double, List<ProcessTechRouteNodeEx>> DicData { get; set; }
        protected ProcessTechRouteNodeController _processTechRouteNodeCtrl { get; set; }
        public ProcessTechRoutesPool()
        {
            _processTechRouteNodeCtrl = AppRuntime.Service.Resolve<ProcessTechRouteNodeController>();
        }
        public void Load()
        {
            var nodes = _processTechRouteNodeCtrl.GetTechRouteEx();
            var routeGroup = nodes.GroupBy(x => x.ProcessTechRouteId);
            DicData = new Dictionary<double, List<ProcessTechRouteNodeEx>>();
            foreach (var item in routeGroup)
            {
                SetLevelNo(item);
                DicData[item.Key] = item.ToList();
            }
        }
        private void SetLevelNo(IEnumerable<ProcessTechRouteNodeEx> nodes)
        {
            // Routes with zero or one node keep the LevelNo values they were loaded with.
            if (nodes == null || nodes.Count() <= 1) return;
            // Numbering starts at the end node, the one with no next node; if no such node exists,
            // nothing is renumbered.
            var firstNode = nodes.FirstOrDefault(x => x.NextRouteNodeId == null);
            SetLevelNo(firstNode, nodes);
        }
        private void SetLevelNo(ProcessTechRouteNodeEx curentNode, IEnumerable<ProcessTechRouteNodeEx> nodes)
        {
            if (curentNode == null) return;
            var children = nodes.Where(x => x.NextRouteNodeId == curentNode.Id).ToList();
            foreach (var item in children)
            {
                // Each predecessor sits one level above its successor: an end node at level 0
                // gives its direct predecessors 1, and theirs 2.
                item.LevelNo = curentNode.LevelNo + 1;
                SetLevelNo(item, nodes);
            }
        }
        public List<ProcessTechRouteNodeEx> GetProcessTechRouteNode(double routeId)
        {
            List<ProcessTechRouteNodeEx> values = null;
            // An unknown route gets a new empty list; a known route returns the stored list
            // instance, so changes by the caller affect the pool.
            if (!DicData.TryGetValue(routeId, out values))
                return new List<ProcessTechRouteNodeEx>();
            return values;
        }
    }
}

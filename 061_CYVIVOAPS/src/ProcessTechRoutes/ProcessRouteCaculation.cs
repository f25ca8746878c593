/*
 * Works out, for one process route, the longest total working time along any chain of its nodes.
 * The constructor indexes nodes by route and by Id, and process techs by Id. The public
 * GetRouteMax picks each node that no other node points to and has the private overload walk
 * NextRouteNodeId links from it. It sums each chain from the techs' WorkingHours and returns the
 * largest sum.
 */
using CYVIVO.EventMessages;
using CYVIVO.Resources.ProcessTechs;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.ProcessTechRoutes
{
    public class ProcessRouteCaculation
    {
        public ProcessRouteCaculation(List<ProcessTechRouteNode> nodes, List<ProcessTech> techs)
        {
            // With null or empty input the dictionaries stay null, and GetRouteMax then returns
            // null for every route.
            if (nodes == null || nodes.Count == 0 || techs == null || techs.Count == 0) return;

            var grouyRoute = nodes.GroupBy(x => x.ProcessTechRouteId);

            DicRouteNodes = new Dictionary<double, List<ProcessTechRouteNode>>();

            grouyRoute.ForEach(x=>  DicRouteNodes[x.Key]= x.ToList());
            
            // Indexed over all routes, so a chain may be followed into a node of another route;
            // ToDictionary throws on duplicate Ids.
            DicNodes = nodes.ToDictionary(x => x.Id);

            DicTechs = techs.ToDictionary(x => x.Id);
        }

        Dictionary<double, ProcessTech> DicTechs { get; set; }



        Dictionary<double, ProcessTechRouteNode> DicNodes { get; set; }

        Dictionary<double, List<ProcessTechRouteNode>> DicRouteNodes { get; set; }

        public decimal? GetRouteMax(double routeId)
        {
            if (DicRouteNodes == null || !DicRouteNodes.ContainsKey(routeId)) return null;

            var nodes = DicRouteNodes[routeId];

            var nextIds = nodes.Select(x => x.NextRouteNodeId);

            // Nodes whose Id is no node's NextRouteNodeId, i.e. chain heads: for A→B→C with D→C
            // these are A and D.
            var endNodes = nodes.Where(x => !nextIds.Contains(x.Id)).ToList();

            if (endNodes.Count == 0) return null;

            var list = new List<decimal>();
            foreach (var endNode in endNodes)
            {
                var result = new List<ProcessTechRouteNode>();
                GetRouteMax(endNode, result);
                // Example: hours A=2, B=3, C=4, D=1 give 9 for A's chain and 5 for D's, so 9 is
                // returned.
                list.Add(result.Sum(x => GetProcessTechWorkDuration(x)));
            }

            return list.Max();
        }
        decimal GetProcessTechWorkDuration(ProcessTechRouteNode node)
        {
            return DicTechs.ContainsKey(node.ProcessTechId.Value) ? DicTechs[node.ProcessTechId.Value].WorkingHours : decimal.Zero;
        }
        void GetRouteMax(ProcessTechRouteNode currentNode, List<ProcessTechRouteNode> nodes)
        {
            if (nodes == null) nodes = new List<ProcessTechRouteNode>();

            nodes.Add(currentNode);

            // The walk stops at a node whose next id is missing, not positive or not among the
            // loaded nodes.
            if (currentNode.NextRouteNodeId.HasValue && currentNode.NextRouteNodeId.Value >0 && DicNodes.ContainsKey(currentNode.NextRouteNodeId.Value))
                GetRouteMax(DicNodes[currentNode.NextRouteNodeId.Value], nodes);

        }
    }
}

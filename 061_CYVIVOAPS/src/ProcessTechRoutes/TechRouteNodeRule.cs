/*
 * Save-time rule for ProcessTechRoute that checks the route's node chain. Validate gathers the
 * changed nodes plus, for an existing route, the nodes the controller returns for this route
 * excluding the current and deleted ids. It then checks each node's successor link, repeated
 * process techs, the count of end nodes and loops. Only if there is one end node and no loop does
 * it renumber No. Each failing check assigns e.BrokenDescription, so a later failure replaces an
 * earlier message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Services;
/*
 * 制程路线节点验证
 */
namespace CYVIVO.APS.ProcessTechRoutes
{
    [System.ComponentModel.DisplayName("制程路线节点验证规则")]
    [System.ComponentModel.Description("制程路线节点验证")]
    public class TechRouteNodeRule : EntityRule<ProcessTechRoute>
    {
        private Dictionary<double, ProcessTechRouteNode> _processTechsDictionary { get; set; }
        private Dictionary<string, ProcessTech> _processTechStringDictionary { get; set; }
        public TechRouteNodeRule()
        {
            // Limits this rule to save operations.
            this.Scope = EntityStatusScopes.Save;
            this._processTechsDictionary = new Dictionary<double, ProcessTechRouteNode>();
            this._processTechStringDictionary = new Dictionary<string, ProcessTech>();
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ProcessTechRoute;
            // Ids of the current nodes and of the deleted-list nodes are passed to the controller
            // so that it excludes them.
            List<double> Ids = item.ProcessTechRouteNodeList.Select(x => x.Id).ToList();
            Ids.AddRange(item.ProcessTechRouteNodeList.DeletedList.Select(x => (double)x.GetId()));
            // Unchanged nodes are left out of the checked set, and their ids are among those
            // excluded from the controller query.
            List<ProcessTechRouteNode> no_save_nodes = item.ProcessTechRouteNodeList.Where(x => x.PersistenceStatus != PersistenceStatus.Unchanged).ToList();//更改的节点
            if (!item.IsNew)
            {
                var deleted_nodes = AppRuntime.Service.Resolve<ProcessTechRouteNodeController>().GetTechRouteExceptNots(item.Id, Ids);
                no_save_nodes.AddRange(deleted_nodes);
            }

            if (no_save_nodes.Count > 0)
            {
                foreach (var node in no_save_nodes)
                {
                    if (node.NextRouteNodeId != null)
                    {
                        // This compares a node's own Id with its NextRouteNodeId, so it catches a
                        // node linked to itself.
                        if (node.Id == node.NextRouteNodeId)
                        { 
                            e.BrokenDescription = "[{0}]制程工艺和下一节点的制程工艺不能相同".L10N().FormatArgs(node.ProcessTech?.Name);
                        }
                        if (node.ProductRelation == null)
                        {
                            e.BrokenDescription = "下一节点关系为空!".L10N();
                        }
                        if (node.BatchRatio <= 0m)
                        {
                            e.BrokenDescription = "制程工艺节点[{0}]批量系数[{1}]必须大于零!".L10N().FormatArgs(node.ProcessTech?.Name, node.BatchRatio);
                        }
                    }
                    else
                    {
                        // The end node's batch ratio must be exactly 1.
                        if (node.BatchRatio != 1m)
                        { 
                            e.BrokenDescription = "最后一个节点批量系数[{0}]必须等于1!".L10N().FormatArgs( node.BatchRatio); 
                        }
                    }
                }
                // Nodes without a ProcessTechId are ignored; for example, techs 5, 5 and 7 give 2
                // distinct values against 3 nodes, so the rule breaks.
                var tempNodes= no_save_nodes.Where(p => p.ProcessTechId.HasValue).ToList();
                if (tempNodes.Select(p => p.ProcessTechId).Distinct().Count() != tempNodes.Count)
                {
                    e.BrokenDescription = "制程路线存在相同制程工艺!".L10N();
                }
                if (no_save_nodes.Count(p => !p.NextRouteNodeId.HasValue) != 1)
                {
                    e.BrokenDescription = "制程路线只能存在一个终点!".L10N();
                }
                else if (!CheckIFloop(no_save_nodes, e))
                {
                    // Renumbering happens even if an earlier check in this method has already set
                    // a message.
                    SetRouteNodesNo(no_save_nodes);
                }

            }

        }

        /// <summary>
        /// Returns true when a loop is found. Start nodes are those no other node points to, and
        /// each start is followed along NextRouteNodeId until the chain leaves the set.
        /// </summary>
        public bool CheckIFloop(List<ProcessTechRouteNode> miRoutingProcessList, RuleArgs e)
        {
            var nextRouteNodeIds = miRoutingProcessList.Where(p => p.NextRouteNodeId != null).Select(p => p.NextRouteNodeId.Value).Distinct().ToList();
            var first = miRoutingProcessList.Where(p => !nextRouteNodeIds.Contains(p.Id)).ToList();
            if (!first.Any())
            {
                e.BrokenDescription = "制程路线存在回路!".L10N();
                return true;
            }
            else
            {
                // ToDictionary throws if two nodes in the set share an Id.
                var dic = miRoutingProcessList.ToDictionary(p => p.Id);
                HashSet<double> visited = new HashSet<double>();
                foreach (var node in first)
                {
                    HashSet<double> ids = new HashSet<double>();
                    ProcessTechRouteNode tempNode = node;
                    while (tempNode != null)
                    {
                        // Seeing an id again on the same walk means the chain returns to itself.
                        if (ids.Contains(tempNode.Id))
                        {
                            e.BrokenDescription = "制程路线存在回路!".L10N();
                            return true;
                        }
                        ids.Add(tempNode.Id);
                        visited.Add(tempNode.Id);
                        // A null successor looks up key 0; when no node matches, tempNode becomes
                        // null and the walk ends.
                        dic.TryGetValue(tempNode.NextRouteNodeId.GetValueOrDefault(), out tempNode);
                    }
                }
                // Nodes not reached from any start node can only belong to a detached cycle.
                if (visited.Count != miRoutingProcessList.Count)
                {
                    e.BrokenDescription = "制程路线存在回路!".L10N();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Numbers nodes backwards from the end node, level by level, starting at the node count.
        /// For A→B→C, C gets 3, B gets 2 and A gets 1. Nodes on the same level get consecutive
        /// numbers in list order. This terminates only because it is called after CheckIFloop has
        /// found no loop.
        /// </summary>
        public void SetRouteNodesNo(List<ProcessTechRouteNode> nodes)
        {
            int no = nodes.Count;
            // Maps each node Id to the nodes that point to it, which are its predecessors.
            var dic = nodes.Where(p => p.NextRouteNodeId.HasValue).GroupBy(p => p.NextRouteNodeId.Value).ToDictionary(p => p.Key, p => p.ToList());
            var temp = nodes.Where(p => p.NextRouteNodeId == null).ToList();
            List<ProcessTechRouteNode> tempList = new List<ProcessTechRouteNode>();
            while (temp.Any())
            {
                foreach (var item in temp)
                {
                    item.No = no--;
                    List<ProcessTechRouteNode> values;
                    if (dic.TryGetValue(item.Id, out values))
                    {
                        tempList.AddRange(values);
                    }
                }
                temp.Clear();
                temp.AddRange(tempList);
                tempList.Clear();
            }
        }



    }
}

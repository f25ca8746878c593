/*
 * Builds and caches, per product, one merged route made from the product's own route plus the
 * routes of its BOM child items, found recursively. Each item's nodes are copied, and the end node
 * of a child's route is linked through NextTempId to the first node of its parent's route.
 * GetRouteNodeByProductId caches a merged route only if it has exactly one end node.
 * GetMaxRouteNodeCount walks from that end node back through predecessors to list every branch,
 * caches the branches, and returns the length of the longest one.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 成品路线对象池
    /// </summary>
    public class ProductRoutePool
    {
        protected ProductBomPool BomPool { get; set; }
        protected ProcessRoutePool BaseRoutePool { get; set; }
        /// <summary>
        /// Merged node lists keyed by product id; a list is added only after it passes the
        /// single-end check.
        /// </summary>
        protected Dictionary<double, List<ProcessTechRouteNode>> DicRouteNode { get; set; }
        /// <summary>
        /// Per product, every branch as a list of TempIds running from the end node back to a start
        /// node.
        /// </summary>
        protected Dictionary<double, List<List<double>>> DicBranchs { get; set; }
        public ProductRoutePool(ProductBomPool bomPool, ProcessRoutePool routePool)
        {
            BomPool = bomPool;
            BaseRoutePool = routePool;
            DicRouteNode = new Dictionary<double, List<ProcessTechRouteNode>>();
            DicBranchs = new Dictionary<double, List<List<double>>>();
        }
        public virtual List<ProcessTechRouteNode> GetRouteNodeByProductId(double productId)
        {
            List<ProcessTechRouteNode> nodes = null;
            if (DicRouteNode.TryGetValue(productId, out nodes))
            {
                return nodes;
            }
            else
            {
                nodes = new List<ProcessTechRouteNode>();
                // The top-level call passes no successor, so the product's own end node stays the
                // end of the merged route.
                GenerateProductRouteNode(productId, nodes, null);
                // A product with no route (0 end nodes) throws here, and so does a child whose end
                // could not be linked (2 or more end nodes). Failed products are not cached, so
                // each later call rebuilds and throws again.
                if (nodes.Count(p => p.NextTempId == null) != 1)
                {
                    throw new ValidationException("成品生成的路线节点存在异常，请检查相关数据!");
                }
                DicRouteNode.Add(productId, nodes);
                return nodes;
            }
        }
        public virtual int GetMaxRouteNodeCount(double productId)
        {
            List<List<double>> branchs = null;
            if (DicBranchs.TryGetValue(productId, out branchs))
            {
                return branchs.Max(p => p.Count);
            }
            else
            {
                var routeNodes = GetRouteNodeByProductId(productId);
                // The walk starts at the end node; the earlier check guarantees one node with a
                // null NextTempId.
                var first = routeNodes.First(p => p.NextTempId == null || p.NextTempId <= 0);
                // Grouping by successor TempId maps each node's TempId to the list of its
                // predecessors.
                var dic = routeNodes.Where(p => p.NextTempId != null).GroupBy(p => p.NextTempId.Value).ToDictionary(p => p.Key, p => p.ToList());
                List<double> currBranch = new List<double>();
                var allBranchs = new List<List<double>>();
                GetRouteLevel(first, dic, currBranch, allBranchs);
                DicBranchs.Add(productId, allBranchs);
                return allBranchs.Max(p => p.Count);
            }
        }
        protected virtual void GenerateProductRouteNode(double itemId, List<ProcessTechRouteNode> nodeList, double? nextNodeId)
        {
            List<ProcessTechRouteNode> processNodes = BaseRoutePool.GetRouteNodeByItemId(itemId, true);
            if (processNodes.Count == 0) return;
            // The nodes are copied so that relinking NextTempId below leaves the nodes held by
            // BaseRoutePool unchanged.
            List<ProcessTechRouteNode> currNodes = CopyRouteNode(processNodes);

            if (nextNodeId != null)
            {
                // The child route's end node is pointed at the parent's first node, joining the
                // two routes.
                ProcessTechRouteNode last_node = currNodes.FirstOrDefault(p => p.NextTempId == null);
                if (last_node != null)
                {
                    last_node.NextTempId = nextNodeId;
                }
            }
            nodeList.AddRange(currNodes);
            List<double> nextTempIds = currNodes.Where(p => p.NextTempId != null).Select(p => p.NextTempId.Value).Distinct().ToList();
            // The parent's first node is the one no other copied node points to; if several
            // qualify, the first in list order is used.
            var first = currNodes.FirstOrDefault(p => !nextTempIds.Contains(p.TempId));
            List<ProductBomRelationViewModel> childBomList = BomPool.GetChildBomList(itemId, new List<ItemPropertyInfo>());
            // Duplicate child item ids are dropped, so each child route is merged only once under
            // this parent.
            List<double> itemIds = childBomList.Where(p => p.ChildItemId != null).Select(p => p.ChildItemId.Value).Distinct().ToList();
            foreach (var item in itemIds)
            {
                // If no first node was found, children get a null successor, their end nodes stay
                // unlinked, and the check in GetRouteNodeByProductId then throws.
                GenerateProductRouteNode(item, nodeList, first?.TempId);
            }
        }

        /// <summary>
        /// Copies only the listed properties into new objects; any other property keeps its
        /// default.
        /// </summary>
        protected virtual List<ProcessTechRouteNode> CopyRouteNode(List<ProcessTechRouteNode> sourceNodes)
        {
            List<ProcessTechRouteNode> routeNodes = new List<ProcessTechRouteNode>();
            foreach (var item in sourceNodes)
            {
                ProcessTechRouteNode node = new ProcessTechRouteNode();
                node.Id = item.Id;
                node.Code = item.Code;
                node.No = item.No;
                node.BatchRatio = item.BatchRatio;
                node.TransferBatch = item.TransferBatch;
                node.TransportTime = item.TransportTime;
                node.ProductRelation = item.ProductRelation;
                node.NextRouteNodeId = item.NextRouteNodeId;
                node.ProcessTechId = item.ProcessTechId;
                node.HierarchyCode = item.HierarchyCode;
                node.ProcessTechRouteId = item.ProcessTechRouteId;
                node.IntervalDays = item.IntervalDays;
                node.TempId = item.TempId;
                node.NextTempId = item.NextTempId;
                routeNodes.Add(node);
            }
            return routeNodes;
        }

        /// <summary>
        /// Depth-first walk from the end node toward the start nodes, adding one finished branch
        /// per start node reached.
        /// </summary>
        protected virtual void GetRouteLevel(ProcessTechRouteNode currNode, Dictionary<double, List<ProcessTechRouteNode>> dicPreNodes, List<double> currBranch, List<List<double>> allBranchs)
        {
            currBranch.Add(currNode.TempId);
            List<ProcessTechRouteNode> children = null;
            if (dicPreNodes.TryGetValue(currNode.TempId, out children))
            {
                bool hasMore = children.Count > 1;
                int indx = 0;
                foreach (var child in children)
                {
                    indx++;
                    // Every child except the last gets its own copy of the path so far, and the
                    // last reuses the current list. For example, if A has predecessors B and C, B
                    // continues on a copy of [A] and C continues on the original.
                    var branch_tempt = currBranch;
                    if (hasMore && !(indx == children.Count))
                    {
                        branch_tempt = new List<double>();
                        branch_tempt.AddRange(currBranch);
                    }
                    GetRouteLevel(child, dicPreNodes, branch_tempt, allBranchs);
                }
            }
            else
            {
                // A node with no predecessor closes the branch, and the list is stored as it
                // stands.
                allBranchs.Add(currBranch);
            }
        }
    }
}

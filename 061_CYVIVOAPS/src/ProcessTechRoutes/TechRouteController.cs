/*
 * Manages process tech routes and their nodes: queries, saving from a designer layout, enabling
 * and disabling, clearing, copying modeling data and building an export table. Nodes form a chain
 * through NextRouteNodeId. The node with no next id is the route's final node. SetRouteNodeNo
 * walks that chain backwards from the final node to number every node it reaches. SaveRoutingBS
 * matches incoming nodes against stored ones, writes node values into the layout XML held by
 * TechContainerModel, validates the batch ratio and process tech rules, then saves.
 * CopyTechModeling clones nodes under new ids and rewrites the ids inside the layout XML through
 * id maps, so the copied layout points at the copied nodes.
 */
using CYVIVO.Domain;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Utils;
using CYVIVO.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using CYVIVO.Common;
using CYVIVO.Common.NumberRules;
using CYVIVO.EventMessages;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Configs;
using CYVIVO.APS.ProcessTechRoutes.Configs;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Services;
using CYVIVO.CSM;
using CYVIVO.APS.ProcessTechs;
using CYVIVO.Resources.ProcessSegments;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Data.Transaction;
using CYVIVO.APS.Items;
using CYVIVO.APS.ProcessTechRoutes.Models;
using OrderState = CYVIVO.APS.Common.Schedulings.ProductOrderState;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 工艺路线控制器
    /// </summary>
    public class TechRouteController : DomainController
    {
        /// <summary>
        /// Names of the two container elements in the layout XML that ReplaceLayoutInfo rewrites
        /// and merges.
        /// </summary>
        private const string ACTIVITYS = "Activitys";
        private const string RULES = "Rules";
        /// <summary>
        /// Type name resolved in CreateTableColumn, so every export column is a string column.
        /// </summary>
        private const string SYSTEMSTRING = "System.String";

        /// <summary>
        /// 全部制程路线的 Id、编码、名称
        /// </summary>
        public virtual List<SimpleProcessTechRouteViewModel> GetAllTechRoute()
        {
            // All routes are loaded as full entities first, and only then reduced to Id, Code and
            // Name in memory.
            return Query<ProcessTechRoute>().ToList()
                .Select(p => new SimpleProcessTechRouteViewModel { Id = p.Id, Code = p.Code, Name = p.Name }).ToList();
        }

        /// <summary>
        /// 根据条件查询制程路线列表
        /// </summary>
        public virtual EntityList<ProcessTechRoute> GetTechRouteList(ProcessTechRouteCriteria criteria)
        {
            // Each criterion that is set adds a condition. Code and Name match by substring, while
            // State and Qty must match exactly. Empty or null criteria add nothing.
            var entityQueryer = Query<ProcessTechRoute>();

            if (criteria.Code.IsNotEmpty())
            {
                entityQueryer.Where(p => p.Code.Contains(criteria.Code));
            }
            if (criteria.Name.IsNotEmpty())
            {
                entityQueryer.Where(p => p.Name.Contains(criteria.Name));
            }
            if (criteria.State.HasValue)
            {
                entityQueryer.Where(p => p.State == criteria.State);
            }
            if (criteria.Qty.HasValue)
            {
                entityQueryer.Where(p => p.Qty == criteria.Qty);
            }
            var query =
                entityQueryer.OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return query;
        }

        /// <summary>
        /// 根据条件查询制程路线列表
        /// </summary>
        public virtual EntityList<ProcessTechRoute> GetTechRouteList(PagingInfo pagingInfo = null, string keyword = null)
        {
            var entityQueryer = Query<ProcessTechRoute>();

            // One keyword is matched as a substring of either the code or the name.
            if (!keyword.IsNullOrEmpty())
                entityQueryer.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));

            // Both branches eager-load the node list, and a null pagingInfo is passed on as it is.
            if (pagingInfo != null)
                return entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWith(ProcessTechRoute.ProcessTechRouteNodeListProperty));
            else
                return entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWith(ProcessTechRoute.ProcessTechRouteNodeListProperty));
        }

        /// <summary>
        /// 查询制程路线列表
        /// </summary>
        public virtual EntityList<ProcessTechRoute> GetTechRouteList(List<double> techRouteIds, EagerLoadOptions elo = null)
        {
            // Returns the routes whose Id is in techRouteIds. elo chooses what related data is
            // loaded and may be null.
            return techRouteIds.SplitContains<ProcessTechRoute, double>(tmpTechRouteIds =>
            {
                return Query<ProcessTechRoute>().Where(p => tmpTechRouteIds.Contains(p.Id)).ToList(elo);
            });
        }

        /// <summary>
        /// 根据制程路线名称查询制程路线列表
        /// </summary>
        public virtual EntityList<ProcessTechRoute> GetTechRouteByNameList(List<string> techRouteNameList)
        {
            // Names must match exactly. Names with no route simply produce no entry.
            var techRouteList = Query<ProcessTechRoute>().Where(p => techRouteNameList.Contains(p.Name)).ToList();
            return techRouteList;
        }

        /// <summary>
        /// 根据制程路线编码查询制程路线列表
        /// </summary>
        public virtual EntityList<ProcessTechRoute> GetTechRouteByCodeList(List<string> codeList)
        {
            // Codes must match exactly, and codes with no route are skipped.
            var techRouteList = Query<ProcessTechRoute>().Where(p => codeList.Contains(p.Code)).ToList();
            return techRouteList;
        }

        /// <summary>
        /// 根据节点ID查询节点
        /// </summary>
        public virtual EntityList<ProcessTechRouteNode> GetProcessTechRouteNodeList(List<double> nodeIds)
        {
            // Nodes are loaded with view properties, so display fields of related entities come
            // back with them.
            var nodeList = nodeIds.SplitContains<ProcessTechRouteNode, double>(tmpNodeIds =>
            {
                return Query<ProcessTechRouteNode>().Where(p => tmpNodeIds.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            });
            return nodeList;
        }

        /// <summary>
        /// 查询可用的制程路线列表
        /// </summary>
        public virtual EntityList<ProcessTechRoute> GetTechRoute()
        {
            // Only routes in the Enable state, without paging.
            return Query<ProcessTechRoute>().Where(p => p.State == State.Enable).ToList();
        }

        /// <summary>
        /// 查询制程路线
        /// </summary>
        public virtual ProcessTechRoute GetTechRoute(double techRouteId)
        {
            // Returns null when no route has this id.
            return Query<ProcessTechRoute>().Where(p => p.Id == techRouteId).FirstOrDefault();
        }

        /// <summary>
        /// 查询制程路线
        /// </summary>
        public virtual ProcessTechRoute GetTechRoute(string cxt)
        {
            // The text is compared with both Code and Name. If several routes match, the first row
            // the query returns is used.
            return Query<ProcessTechRoute>().Where(p => p.Code == cxt || p.Name == cxt).FirstOrDefault();
        }

        /// <summary>
        /// 查询制程路线节点列表
        /// </summary>
        public virtual EntityList<ProcessTechRouteNode> GetTechRouteNodeList(double techRouteId, PagingInfo pagingInfo = null, string keyword = null)
        {
            // Leaves out nodes whose NextRouteNode is null, which means the route's final node is
            // never listed here.
            var entityQueryer = Query<ProcessTechRouteNode>()
                .Where(p => p.ProcessTechRouteId == techRouteId && p.NextRouteNode != null);

            if (!keyword.IsNullOrEmpty())
                entityQueryer.Where(p => p.Code.Contains(keyword));

            return entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据工艺路线Id查询工艺路线节点
        /// </summary>
        public virtual EntityList<ProcessTechRouteNode> GetTechRouteNodeListNew(double? techRouteId)
        {
            // Same filter as GetTechRouteNodeList but unpaged and without a keyword, so the final
            // node is excluded here as well.
            var entityQueryer = Query<ProcessTechRouteNode>()
                .Where(p => p.ProcessTechRouteId == techRouteId && p.NextRouteNode != null);
            return entityQueryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 查询制程路线节点列表(后台查询去除is null条件)
        /// </summary>
        public virtual EntityList<ProcessTechRouteNode> GetTechRouteNodeListBS(double techRouteId)
        {
            // Unlike the methods above, the final node is included.
            var entityQueryer = Query<ProcessTechRouteNode>()
                .Where(p => p.ProcessTechRouteId == techRouteId)
                .ToList();

            return entityQueryer;
        }

        /// <summary>
        /// 更具编码规则生成制程路线编码
        /// </summary>
        public virtual string GetTechRouteNo()
        {
            // The code rule is read from the TechRouteNoConfig stored for ProcessTechRoute. A
            // missing config or a config without a number rule fails validation.
            var config = ConfigService.GetConfig<TechRouteNoConfigValue>(new TechRouteNoConfig(), typeof(ProcessTechRoute));
            if (config == null || config.NumberRule == null)
            {
                throw new ValidationException("未找到制程路线编码配置规则，请检查规则配置".L10N());
            }
            // Asks for one segment and returns the first one, or null if the rule produced none.
            return Resolve<NumberRuleController>().GenerateSegment(config.NumberRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 保存制程路线
        /// </summary>
        public virtual ProcessTechRoute SaveTechRoute(ProcessTechRoute techRoute)
        {
            // Qty is set to the node count, including the final node.
            techRoute.Qty = techRoute.ProcessTechRouteNodeList.Count;
            // The final node is the one with no next node. It gets no product relation and a batch
            // ratio of 1, which is the same rule SaveRoutingBS enforces.
            techRoute.ProcessTechRouteNodeList.Where(p => !p.NextRouteNodeId.HasValue).ForEach(p =>
            {
                p.ProductRelation = null;
                p.BatchRatio = 1m;
            });

            // Numbering runs before the save so the new No values are stored with the route.
            SetRouteNodeNo(techRoute);
            RepositoryFactory.Save(techRoute);
            return techRoute;
        }

        /// <summary>
        /// Saves a route edited in the designer. nodeList is the full set of nodes the route should
        /// end up with, and xml is the designer layout. If routeId matches no route, nothing is
        /// saved and null is returned.
        /// </summary>
        public virtual ProcessTechRoute SaveRoutingBS(double routeId, string xml, EntityList<ProcessTechRouteNode> nodeList)
        {
            ProcessTechRoute route = RF.GetById<ProcessTechRoute>(routeId);
            if (route != null)
            {
                // The duplicate process tech check runs only when there are at least two nodes.
                if (nodeList.Count > 1)
                {
                    //前台新增制程路线验证节点重复
                    ValidateRouteNode(nodeList);
                }
                List<ProcessTechRouteNode> deleteNodeList = new List<ProcessTechRouteNode>();
                List<ProcessTechRouteNode> updatedNodeList = new List<ProcessTechRouteNode>();
                //获取不同节点状态的数据集合
                foreach (var dbNode in route.ProcessTechRouteNodeList)
                {
                    var node = nodeList.FirstOrDefault(x => x.Id == dbNode.Id);
                    //update
                    if (node != null)
                    {
                        node.PersistenceStatus = PersistenceStatus.Modified;
                        updatedNodeList.Add(node);
                    }
                    else//delete
                    {
                        dbNode.PersistenceStatus = PersistenceStatus.Deleted;
                        deleteNodeList.Add(dbNode);
                    }
                }
                //add
                List<ProcessTechRouteNode> insertedNodeList = nodeList.Where(x => route.ProcessTechRouteNodeList.FirstOrDefault(p => p.Id == x.Id) == null).ToList();
                insertedNodeList.ForEach(x => x.PersistenceStatus = PersistenceStatus.New);
                // The collection is rebuilt with explicit statuses. Example: stored {1,2,3} and
                // incoming {2,3,4} give Deleted 1, Modified 2 and 3, and New 4. DeletedList is
                // cleared so the only deletions carried into the save are the ones set here.
                route.ProcessTechRouteNodeList.Clear();
                route.ProcessTechRouteNodeList.DeletedList.Clear();
                route.ProcessTechRouteNodeList.AddRange(deleteNodeList);
                route.ProcessTechRouteNodeList.AddRange(updatedNodeList);
                route.ProcessTechRouteNodeList.AddRange(insertedNodeList);

                List<ProcessTechRouteNode> saveNodeList = route.ProcessTechRouteNodeList.Where(x => x.PersistenceStatus != PersistenceStatus.Deleted).ToList();
                List<ProcessTechRouteNode> removeNodeList = route.ProcessTechRouteNodeList.Where(x => x.PersistenceStatus == PersistenceStatus.Deleted).ToList();
                // An enabled route may still gain or change nodes, but any deletion is rejected.
                if (removeNodeList.Count > 0 && route.State == State.Enable)
                    throw new ValidationException("制程路线[{0}]已可用，不能删除节点".L10nFormat(route.Code));

                // The layout XML is loaded and checked, then linked to the route before node
                // values are copied into its display models.
                TechContainerModel tcm = new TechContainerModel();
                tcm.Deserialize(xml);
                tcm.ValidateSave();
                tcm.SetTechModelingInfo(route);

                // Relation codes for the layout display: 筹不足不转 becomes "ES", 可以快筹 becomes "SS",
                // and any other value, including none, becomes an empty string.
                string productRelation = string.Empty;
                saveNodeList.ForEach(item =>
                {
                    switch (item.ProductRelation)
                    {
                        case ProductRelation.筹不足不转:
                            productRelation = "ES";
                            break;
                        case ProductRelation.可以快筹:
                            productRelation = "SS";
                            break;
                        default:
                            productRelation = "";
                            break;
                    }
                    // The layout activity for a node is the one whose ProcessId equals the node's
                    // Id.
                    IProcess process = tcm.Activitys.FirstOrDefault(x => x.ProcessId == item.Id);
                    process.DisplayModel.BatchRatio = item.BatchRatio;
                    process.DisplayModel.ProcessTechCode = item.ProcessTech?.Name;
                    process.DisplayModel.ProductRelation = productRelation;
                });

                // A batch ratio of zero or below is rejected for every saved node.
                if (saveNodeList.Any(p => p.BatchRatio <= 0m))
                {
                    throw new ValidationException("制程路线节点批量系数必须大于零".L10N());
                }

                // The saved node with no next node must have a batch ratio of exactly 1.
                if (saveNodeList.Count > 0 && saveNodeList.FirstOrDefault(p => !p.NextRouteNodeId.HasValue).BatchRatio != 1m)
                {
                    throw new ValidationException("制程路线最后节点批量系数必须等于1".L10N());
                }

                if (saveNodeList.Count > 0)
                {
                    //最后一个节点制程工艺为排产
                    var lastNodeModel = nodeList.FirstOrDefault(p => !p.NextRouteNodeId.HasValue);
                    if (lastNodeModel.ProcessTech != null && lastNodeModel.ProcessTech.IsScheduling == false)
                        throw new ValidationException("制程路线最后节点制程工艺必须为排产".L10N());
                }

                if (saveNodeList.Any(p => p.ProcessTech == null))
                {
                    throw new ValidationException("存在制程路线节点未维护制程工艺".L10N());
                }

                // Every non-final node without a product relation defaults to 筹不足不转. The final
                // node keeps whatever it has.
                saveNodeList.Where(p => p.NextRouteNodeId.HasValue && !p.ProductRelation.HasValue)
                            .ForEach(p => p.ProductRelation = ProductRelation.筹不足不转);
                // The layout is serialized after the display models are updated, so the stored XML
                // carries the new ratios, names and relation codes.
                route.Layout = tcm.Serialize();
                // Qty counts only the nodes that are not being deleted.
                route.Qty = saveNodeList.Count;
                SetRouteNodeNo(route);

                RepositoryFactory.Save(route);
            }
            return route;
        }

        /// <summary>
        /// 新增制程路线验证节点重复
        /// </summary>
        private void ValidateRouteNode(EntityList<ProcessTechRouteNode> techRouteNodeList)
        {
            // Stops at the first node without a process tech, so nodes after it are not checked.
            // The error names the first node whose process tech also appears on another node with
            // a different Id.
            foreach (var techRouteNode in techRouteNodeList)
            {
                if (techRouteNode.ProcessTech == null)
                    return;

                var tmpTechRouteNodeList = techRouteNodeList.Where(p => p.Id != techRouteNode.Id);
                if (tmpTechRouteNodeList.Any(p => p.ProcessTechId == techRouteNode.ProcessTechId))
                    throw new ValidationException("制程路线节点存在相同制程工艺[{0}]".L10nFormat(techRouteNode.ProcessTech.Name));
            }
        }

        /// <summary>
        /// 生成制程路线节点序号
        /// </summary>
        private void SetRouteNodeNo(ProcessTechRoute techRoute)
        {
            // The route's persistence status is captured here and put back at the end, so
            // numbering leaves the route's status as it was.
            var status = techRoute.PersistenceStatus;
            var nodeModels = techRoute.ProcessTechRouteNodeList.ToList();
            // Numbering starts from the first node with no next node. Nodes that cannot reach it
            // keep their old No.
            var faultNode = nodeModels.FirstOrDefault(p => !p.NextRouteNodeId.HasValue);
            List<double> orderNodeId = new List<double>();
            // Fills orderNodeId with every node leading to the final node, earliest first.
            // Example: for A→B→C, the call on C recurses into B, which recurses into A. A is
            // added, then B, and C is appended below, giving No 1, 2, 3.
            OrderByRouteNodeNo(orderNodeId, nodeModels, faultNode);

            if (faultNode != null)
            {
                orderNodeId.Add(faultNode.Id);
            }
            orderNodeId.ForEach(e =>
            {
                // The number is the node's 1-based position in the ordered id list.
                int no = orderNodeId.IndexOf(e) + 1;
                ProcessTechRouteNode routeNode = nodeModels.FirstOrDefault(p => p.Id == e);
                if (routeNode != null)
                {
                    routeNode.No = no;
                }
            });

            techRoute.PersistenceStatus = status;
        }

        /// <summary>
        /// 排序工艺路线节点序号
        /// </summary>
        private void OrderByRouteNodeNo(List<double> orderNodeId, List<ProcessTechRouteNode> models, ProcessTechRouteNode model)
        {
            if (model != null)
            {
                // These are the predecessors of model, meaning the nodes whose next node it is.
                // Each is recursed into before being added, so its own predecessors get lower
                // numbers.
                var lastRouteNode = models.Where(e => e.NextRouteNodeId == model.Id);
                lastRouteNode.ForEach(e =>
                {
                    OrderByRouteNodeNo(orderNodeId, models, e);
                    if (e != null)
                    {
                        orderNodeId.Add(e.Id);
                    }
                });
            }
        }

        /// <summary>
        /// 可用制程路线
        /// </summary>
        public virtual ProcessTechRoute EnableTechRoute(ProcessTechRoute techRoute)
        {
            // Relies on the stored Qty, so a route whose Qty is 0 cannot be enabled even if it has
            // nodes.
            if (techRoute.Qty <= 0)
            {
                throw new ValidationException("可用失败，当前没有制程路线节点".L10N());
            }
            //验证节点的下一节点是否存在
            var nextRouteNodeIdList = techRoute.ProcessTechRouteNodeList.Where(p => p.NextRouteNodeId != null).ToList();
            var distinctNextRouteNodeIdList = nextRouteNodeIdList.Select(p => p.NextRouteNodeId.Value).Distinct().ToList();
            var routeNodeList = Resolve<ProcessTechRouteNodeController>().GetProcessTechRouteNodeList(distinctNextRouteNodeIdList, new EagerLoadOptions().LoadWithViewProperty());
            var routeNodeIdList = routeNodeList.Select(p => p.Id).ToList();

            nextRouteNodeIdList.ForEach(p =>
            {
                if (!routeNodeIdList.Contains(p.NextRouteNodeId.Value))
                {
                    throw new ValidationException("可用失败，制程路线节点[{0}]的下一节点不存在".L10nFormat(p.Code));
                }
            });

            // The state check comes after the link checks, so an already enabled route with a
            // broken link reports the link error first.
            if (techRoute.State != State.Disable)
            {
                throw new ValidationException("可用失败，制程路线[{0}]已可用".L10nFormat(techRoute.Code));
            }
            // Qty is refreshed from the node list before saving.
            techRoute.Qty = techRoute.ProcessTechRouteNodeList.Count;
            techRoute.State = State.Enable;
            RepositoryFactory.Save(techRoute);
            return techRoute;
        }

        /// <summary>
        /// 禁用制程路线
        /// </summary>
        public virtual ProcessTechRoute DisableTechRoute(ProcessTechRoute techRoute)
        {
            if (techRoute.State != State.Enable)
            {
                throw new ValidationException("禁用失败，制程路线[{0}]已禁用".L10nFormat(techRoute.Code));
            }

            // Disabling is refused while any product order in a generated state uses the route.
            if (IsExistGenerateOrder(techRoute.Id))
            {
                throw new ValidationException("禁用失败，制程路线被已生成的生产订单引用");
            }

            techRoute.Qty = techRoute.ProcessTechRouteNodeList.Count;
            techRoute.State = State.Disable;
            RepositoryFactory.Save(techRoute);
            return techRoute;
        }

        /// <summary>
        /// 制程路线是否被生产订单引用
        /// </summary>
        public virtual bool IsExistGenerateOrder(double techRouteId)
        {
            // An order counts as generated in any of these five states: 待生产, 生产中, 成品入库, 投料 or 下线.
            var count = Query<ProductOrder>().Where(x => x.ProcessTechRouteId == techRouteId && (x.OrderState == OrderState.待生产 || x.OrderState == OrderState.生产中 || x.OrderState == OrderState.成品入库 ||
                                                                                                 x.OrderState == OrderState.投料 || x.OrderState == OrderState.下线)).Count();
            return count > 0;
        }

        /// <summary>
        /// 可用制程路线
        /// </summary>
        public virtual void EnableTechRoutes(List<double> routeIds)
        {
            // Bulk version of EnableTechRoute, with nodes eager-loaded. Any failure throws before
            // the single save at the end, so no route in the batch is saved.
            var techRouteList = routeIds.SplitContains<ProcessTechRoute, double>(ids =>
            {
                return Query<ProcessTechRoute>().Where(p => ids.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWith(ProcessTechRoute.ProcessTechRouteNodeListProperty));
            });

            foreach (var techRoute in techRouteList)
            {
                if (techRoute.Qty <= 0)
                {
                    throw new ValidationException("可用失败，制程路线[{0}]没有制程路线节点".L10nFormat(techRoute.Name));
                }

                var nextRouteNodeIdList = techRoute.ProcessTechRouteNodeList.Where(p => p.NextRouteNodeId != null).ToList();
                // Unlike EnableTechRoute, next-node ids are checked only against this route's own
                // nodes.
                var routeNodeIdList = techRoute.ProcessTechRouteNodeList.Select(p => p.Id).ToList();

                nextRouteNodeIdList.ForEach(p =>
                {
                    if (!routeNodeIdList.Contains(p.NextRouteNodeId.Value))
                    {
                        throw new ValidationException("可用失败，制程路线[{0}]的制程路线节点[{1}]的下一节点不存在".L10nFormat(techRoute.Name, p.Code));
                    }
                });

                if (techRoute.State != State.Disable)
                {
                    throw new ValidationException("可用失败，制程路线[{0}]已可用".L10nFormat(techRoute.Code));
                }
                techRoute.Qty = techRoute.ProcessTechRouteNodeList.Count;
                techRoute.State = State.Enable;
            }

            RepositoryFactory.Save(techRouteList);
        }

        /// <summary>
        /// 禁用制程路线
        /// </summary>
        public virtual void DisableTechRoutes(List<double> routeIds)
        {
            // Bulk disable. As with bulk enable, one failing route stops the whole batch before
            // anything is saved.
            var techRouteList = routeIds.SplitContains<ProcessTechRoute, double>(ids =>
            {
                return Query<ProcessTechRoute>().Where(p => ids.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWith(ProcessTechRoute.ProcessTechRouteNodeListProperty));
            });
            // Order references for all requested ids are fetched once, instead of once per route.
            Dictionary<double, ProductOrder> existGenerateOrderDic = GetExistGenerateOrderDic(routeIds);
            foreach (var techRoute in techRouteList)
            {
                if (techRoute.State != State.Enable)
                {
                    throw new ValidationException("禁用失败，制程路线[{0}]已禁用".L10nFormat(techRoute.Code));
                }

                if (existGenerateOrderDic.ContainsKey(techRoute.Id))
                {
                    throw new ValidationException("禁用失败，制程路线[{0}]被已生成的生产订单引用".L10nFormat(techRoute.Name));
                }

                techRoute.Qty = techRoute.ProcessTechRouteNodeList.Count;
                techRoute.State = State.Disable;
            }

            RepositoryFactory.Save(techRouteList);
        }

        /// <summary>
        /// 可用生成生产订单的生产路线字典
        /// </summary>
        public virtual Dictionary<double, ProductOrder> GetExistGenerateOrderDic(List<double> techRouteIds)
        {
            // Orders without a route id are skipped. The state filter is the same as in
            // IsExistGenerateOrder.
            var orderList = techRouteIds.SplitContains<ProductOrder, double>(ids =>
            {
                return Query<ProductOrder>().Where(x => x.ProcessTechRouteId != null && ids.Contains(x.ProcessTechRouteId.Value) &&
                                                                              (x.OrderState == OrderState.待生产 || x.OrderState == OrderState.生产中 || x.OrderState == OrderState.成品入库 ||
                                                                                                 x.OrderState == OrderState.投料 || x.OrderState == OrderState.下线)).ToList();
            });

            // Keyed by route id, keeping one order per route because only the presence of a key is
            // used.
            return orderList.GroupBy(p => p.ProcessTechRouteId.Value).ToDictionary(p => p.Key, p => p.FirstOrDefault());
        }

        /// <summary>
        /// 删除制程路线
        /// </summary>
        public virtual ProcessTechRoute DeletedTechRoute(ProcessTechRoute techRoute)
        {
            // An enabled route is rejected before the transaction opens.
            ValidateDelTechRoute(techRoute);
            // Node deletion and the route update commit together. If an exception skips
            // ts.Complete, neither is kept.
            using (var ts = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Nodes are reloaded from the database by route id, so every stored node is
                // deleted, not only those loaded on the passed route.
                var routeNodeList = GetRouteNodeList(techRoute.Id);
                routeNodeList.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                RepositoryFactory.Save(routeNodeList);
                // The route row itself is kept. Its nodes and layout are emptied and Qty becomes
                // 0, then it is saved as Modified.
                techRoute.ProcessTechRouteNodeList.Clear();
                techRoute.Qty = techRoute.ProcessTechRouteNodeList.Count;
                techRoute.Layout = string.Empty;
                techRoute.PersistenceStatus = PersistenceStatus.Modified;
                RepositoryFactory.Save(techRoute);
                ts.Complete();
            }
            return techRoute;
        }

        /// <summary>
        /// 验证制程路线是否存在
        /// </summary>
        private void ValidateDelTechRoute(ProcessTechRoute techRoute)
        {
            if (techRoute.State == State.Enable)
            {
                throw new ValidationException("不允许删除，制程路线[{0}]可用".L10nFormat(techRoute.Code));
            }
        }

        /// <summary>
        /// 查询可用制程路线
        /// </summary>
        public virtual EntityList<ProcessTechRoute> GetEnableProcessTechRoute(PagingInfo pagingInfo, string keyword)
        {
            // Only enabled routes. A keyword, if given, matches code or name by substring.
            var entityQueryer = Query<ProcessTechRoute>().Where(p => p.State == State.Enable);
            if (keyword.IsNotEmpty())
                entityQueryer.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));

            return entityQueryer.ToList(pagingInfo);
        }

        /// <summary>
        /// 根据Id查询工艺路线Layout信息
        /// </summary>
        public virtual string GetRouteLayout(double techRouteId)
        {
            // Only the Layout column is read. Returns null when no route has this id.
            return Query<ProcessTechRoute>().Where(p => p.Id == techRouteId).Select(p => p.Layout).ToList<string>().FirstOrDefault();
        }

        /// <summary>
        /// 复制制程路线建模信息
        /// </summary>
        public virtual ProcessTechRoute CopyTechModeling(ProcessTechRoute techRoute, ProcessTechRoute newTechRoute, bool isCopyProcessTech, bool isRetainTargeModelData)
        {
            // The target route is changed in place and returned but not saved here. It is always
            // left Disabled and Modified.
            ProcessTechRoute copyTechRoute = CloneTechModeling(techRoute, newTechRoute, isCopyProcessTech, isRetainTargeModelData);

            copyTechRoute.State = State.Disable;
            // The route is marked modified whether target data is kept or cleared, so the
            // appended or replaced layout and the disabled state are written.
            copyTechRoute.PersistenceStatus = PersistenceStatus.Modified;//指定状态

            return copyTechRoute;
        }

        /// <summary>
        /// 克隆制程路线建模信息
        /// </summary>
        private ProcessTechRoute CloneTechModeling(ProcessTechRoute techRoute, ProcessTechRoute newTechRoute, bool isCopyProcessTech, bool isRetainTargeModelData)
        {
            // Maps each source node id, as a string, to the id of its copy. It is used to remap
            // both NextRouteNodeId and the layout's process ids.
            Dictionary<string, string> dicModelIds = new Dictionary<string, string>();
            ProcessTechRoute copyTechRoute = newTechRoute;
            // Without retention, the target's nodes and layout are cleared. With retention, copied
            // nodes and layout elements are added to the existing ones.
            if (!isRetainTargeModelData)
            {
                //清空目标建模数据
                copyTechRoute.ProcessTechRouteNodeList.Clear();
                copyTechRoute.Layout = string.Empty;
            }
            //复制节点数据
            techRoute.ProcessTechRouteNodeList.ForEach(e =>
            {
                //复制节点时替换speedModeling-EleID
                var id = e.Id;
                ProcessTechRouteNode routeNode = new ProcessTechRouteNode();
                // Each copy draws a new code from the node number rule, so a missing rule config
                // aborts the copy.
                routeNode.Code = GetTechRouteNodeNo();
                // This still points at a source node id at this stage. It is remapped after all
                // copies exist.
                routeNode.NextRouteNodeId = e.NextRouteNodeId;
                routeNode.ProcessTech = null;
                routeNode.ProcessTechId = null;
                routeNode.BatchRatio = e.BatchRatio;
                routeNode.TransferBatch = e.TransferBatch;
                routeNode.ProductRelation = e.ProductRelation;
                routeNode.IntervalDays = e.IntervalDays;
                routeNode.PersistenceStatus = PersistenceStatus.New;//指定状态
                // The id is generated here so the map can be filled before any next links are
                // rewritten.
                routeNode.GenerateId();
                if (!dicModelIds.ContainsKey(id.ToString()))
                {
                    dicModelIds[id.ToString()] = routeNode.Id.ToString();
                }

                //复制制程工艺
                if (isCopyProcessTech)
                {
                    routeNode.ProcessTechId = e.ProcessTechId;
                    routeNode.ProcessTech = e.ProcessTech;
                }
                copyTechRoute.ProcessTechRouteNodeList.Add(routeNode);
            });

            //处理下一节点
            copyTechRoute.ProcessTechRouteNodeList.Where(p => p.NextRouteNode != null).ForEach(e =>
            {
                string id;
                if (dicModelIds.TryGetValue(e.NextRouteNodeId.ToString(), out id))
                {
                    e.NextRouteNodeId = Convert.ToDouble(id);
                }
            });

            //替换layout-id
            ReplaceLayoutInfo(techRoute, dicModelIds, copyTechRoute);
            return copyTechRoute;
        }

        /// <summary>
        /// 替换layout-Id
        /// </summary>
        private void ReplaceLayoutInfo(ProcessTechRoute techRoute, Dictionary<string, string> dicModelIds, ProcessTechRoute copyTechRoute)
        {
            // The source layout must be valid XML. A null or empty Layout makes XElement.Parse
            // throw, so the source route needs a layout to be copied.
            var modelXml = XElement.Parse(techRoute.Layout);
            var activityXml = modelXml.Element(ACTIVITYS);
            var activitys = activityXml?.Elements("Activity");
            // Maps old element Ids to new 32-character GUID strings. Activities and rules share
            // this map so rules can follow the activities they reference.
            var dicElementId = new Dictionary<string, string>();
            activitys.ForEach(e =>
            {
                string tempId = string.Empty;
                string elementId = e.GetAttributeValue("Id", string.Empty);
                if (!dicElementId.TryGetValue(elementId, out tempId))
                {
                    tempId = Guid.NewGuid().ToString("N");
                    dicElementId[elementId] = tempId;
                }
                e.SetAttributeValue("Id", tempId);

                // ProcessId and NextProcessId hold node ids. They are swapped for the copied node
                // ids, and values not in the map stay as they are.
                string processId = e.GetAttributeValue("ProcessId", string.Empty);
                string tmp = string.Empty;
                if (dicModelIds.TryGetValue(processId, out tmp))
                {
                    e.SetAttributeValue("ProcessId", tmp);
                }

                string processNextId = e.GetAttributeValue("NextProcessId", string.Empty);
                tmp = string.Empty;
                if (dicModelIds.TryGetValue(processNextId, out tmp))
                {
                    e.SetAttributeValue("NextProcessId", tmp);
                }
            });

            // Rules are handled after activities, so SourceActivityId, BeginActivityId and
            // EndActivityId can be looked up in dicElementId. Example: a rule ending at activity
            // "a1" ends at a1's new GUID.
            var ruleXml = modelXml.Element(RULES);
            var ruleNodes = ruleXml?.Elements("Rule");
            if (ruleNodes != null)
            {
                ruleNodes.ForEach(e =>
                {
                    string tempId = string.Empty;
                    string elementId = e.GetAttributeValue("Id", string.Empty);
                    if (!dicElementId.TryGetValue(elementId, out tempId))
                    {
                        tempId = Guid.NewGuid().ToString("N");
                        dicElementId[elementId] = tempId;
                    }
                    e.SetAttributeValue("Id", tempId);

                    string tmp = string.Empty;
                    string sourceActivityId = e.GetAttributeValue("SourceActivityId", string.Empty);
                    if (dicElementId.TryGetValue(sourceActivityId, out tmp))
                        e.SetAttributeValue("SourceActivityId", tmp);

                    tmp = string.Empty;
                    string beginActivityId = e.GetAttributeValue("BeginActivityId", string.Empty);
                    if (dicElementId.TryGetValue(beginActivityId, out tmp))
                        e.SetAttributeValue("BeginActivityId", tmp);

                    tmp = string.Empty;
                    string endActivityId = e.GetAttributeValue("EndActivityId", string.Empty);
                    if (dicElementId.TryGetValue(endActivityId, out tmp))
                        e.SetAttributeValue("EndActivityId", tmp);

                });
            }

            // An empty target layout takes the whole rewritten source layout. Otherwise the
            // activities and rules are appended into the target's containers, which are created
            // first if they are missing.
            if (copyTechRoute.Layout.IsNullOrEmpty())
            {
                copyTechRoute.Layout = modelXml.ToString();
            }
            else
            {
                var copyModelXml = XElement.Parse(copyTechRoute.Layout);
                var copyActivitys = copyModelXml.Element(ACTIVITYS);
                if (copyActivitys == null)
                {
                    copyModelXml.Add(new XElement(ACTIVITYS));
                    copyActivitys = copyModelXml.Element(ACTIVITYS);
                }

                activitys.ForEach(e => copyActivitys.Add(e));

                var copyRules = copyModelXml.Element(RULES);
                if (copyRules == null)
                {
                    copyModelXml.Add(new XElement(RULES));
                    copyRules = copyModelXml.Element(RULES);
                }

                ruleNodes.ForEach(e => copyRules.Add(e));

                copyTechRoute.Layout = copyModelXml.ToString();
            }
        }

        /// <summary>
        /// 根据条件查询制程路线列表并带出合并信息
        /// </summary>
        public virtual ExportData GetTechRouteTable(List<double> techRouteIds)
        {
            //初始化变量
            int from = 1;
            // from and to are the 1-based row range one route takes in the export, used to merge
            // its route columns. Example: a route with 3 nodes starting at row 1 takes rows 1–3,
            // and the next route starts at row 4.
            int to = 1;

            var data = new ExportData();
            var techRouteList = GetTechRouteList(techRouteIds);
            // These nodes come with their process tech eager-loaded, which rows 6–8 read.
            var routenodeList = GetRouteNodeList(techRouteIds);
            var routeNodeGroupList = routenodeList.GroupBy(p => p.ProcessTechRouteId).ToDictionary(p => p.Key, p => p.ToList());

            CreateTableColumn(data.DtTechRoute);
            List<ProcessTechRouteNode> routeNodes = null;
            foreach (var p in techRouteList)
            {
                // A route with nodes gets one row per node, with its route columns repeated on
                // each row.
                if (routeNodeGroupList.TryGetValue(p.Id, out routeNodes))
                {
                    to = from + routeNodes.Count - 1; ;

                    // Sorted by next-node id value, highest first, not by chain order. A null
                    // sorts lowest in LINQ ordering, so the final node comes last.
                    foreach (var q in routeNodes.OrderByDescending(n => n.NextRouteNodeId))
                    {
                        DataRow row = data.DtTechRoute.NewRow();
                        row[0] = p.Code;
                        row[1] = p.Name;
                        row[2] = p.State.EnumToLabel();
                        row[3] = p.Qty;
                        row[4] = p.Remark;

                        row[5] = q.Code;
                        row[6] = q.ProcessTech?.Code;
                        row[7] = q.ProcessTech?.Name;
                        row[8] = q.NextRouteNode?.ProcessTech?.Name;
                        row[9] = q.ProductRelation.HasValue ? q.ProductRelation.EnumToLabel() : string.Empty;
                        row[10] = q.TransferBatch;
                        row[11] = q.BatchRatio;
                        row[12] = q.TransportTime;
                        data.DtTechRoute.Rows.Add(row);
                    }
                }
                else
                {
                    // A route with no nodes still takes exactly one row, with empty node columns.
                    DataRow row0 = data.DtTechRoute.NewRow();
                    row0[0] = p.Code;
                    row0[1] = p.Name;
                    row0[2] = p.State.EnumToLabel();
                    row0[3] = p.Qty;
                    row0[4] = p.Remark;

                    row0[5] = string.Empty;
                    row0[6] = string.Empty;
                    row0[7] = string.Empty;
                    row0[8] = string.Empty;
                    row0[9] = string.Empty;
                    row0[10] = string.Empty;
                    row0[11] = string.Empty;
                    row0[12] = string.Empty;
                    data.DtTechRoute.Rows.Add(row0);
                    to = from;
                }
                // Records the merged row range for this route before moving on.
                data.MergeRowDatas.Add(from, to);
                from = to + 1;//当明细为N行时下一个开始行
            }
            return data;
        }

        /// <summary>
        /// 创建数据表列
        /// </summary>
        private void CreateTableColumn(DataTable dtTechRoute)
        {
            // All thirteen columns are string typed, so numeric values such as Qty and BatchRatio
            // are stored as text.
            dtTechRoute.Columns.Add("制程路线编号", System.Type.GetType(SYSTEMSTRING));
            dtTechRoute.Columns.Add("制程路线名称", System.Type.GetType(SYSTEMSTRING));
            dtTechRoute.Columns.Add("状态", System.Type.GetType(SYSTEMSTRING));
            dtTechRoute.Columns.Add("制程数", System.Type.GetType(SYSTEMSTRING));
            dtTechRoute.Columns.Add("备注", System.Type.GetType(SYSTEMSTRING));

            dtTechRoute.Columns.Add("节点编号", System.Type.GetType(SYSTEMSTRING));
            dtTechRoute.Columns.Add("制程编号", System.Type.GetType(SYSTEMSTRING));
            dtTechRoute.Columns.Add("制程名称", System.Type.GetType(SYSTEMSTRING));
            dtTechRoute.Columns.Add("下一节点制程名称", System.Type.GetType(SYSTEMSTRING));
            dtTechRoute.Columns.Add("与下一节点关系", System.Type.GetType(SYSTEMSTRING));
            dtTechRoute.Columns.Add("转运批量", System.Type.GetType(SYSTEMSTRING));
            dtTechRoute.Columns.Add("批量系数", System.Type.GetType(SYSTEMSTRING));
            dtTechRoute.Columns.Add("运输时间(秒)", System.Type.GetType(SYSTEMSTRING));
        }

        /// <summary>
        /// 根据编码规则生成制程路线节点编码
        /// </summary>
        public virtual string GetTechRouteNodeNo()
        {
            // Same lookup as GetTechRouteNo, but using the node code config, still stored under
            // the ProcessTechRoute type.
            var config = ConfigService.GetConfig<TechRouteNodeNoConfigValue>(new TechRouteNodeNoConfig(), typeof(ProcessTechRoute));
            if (config == null || config.NumberRule == null)
            {
                throw new ValidationException("未找到制程路线节点编码配置规则，请检查规则配置".L10N());
            }
            return Resolve<NumberRuleController>().GenerateSegment(config.NumberRule.Id, 1).FirstOrDefault();
        }

        /// <summary>
        /// 查询最后一个制程路线节点列表
        /// </summary>
        public virtual EntityList<ProcessTechRouteNode> GetLastRouteNodeList(double? techRouteId)
        {
            // A null route id returns an empty list without querying.
            if (techRouteId == null) return new EntityList<ProcessTechRouteNode>();
            // Nodes with no next node, which are the final nodes of the route.
            var entityQueryer = Query<ProcessTechRouteNode>().Where(p => p.ProcessTechRouteId == techRouteId && p.NextRouteNodeId == null);

            return entityQueryer.ToList();
        }

        /// <summary>
        /// 查询开始制程路线节点列表
        /// </summary>
        public virtual EntityList<ProcessTechRouteNode> GetStartRouteNodeList(double? techRouteId, PagingInfo pagingInfo)
        {
            // Returns every node of the route, paged, with view properties. It does not filter to
            // start nodes.
            if (techRouteId == null) return new EntityList<ProcessTechRouteNode>();
            var entityQueryer = Query<ProcessTechRouteNode>()
                .Where(p => p.ProcessTechRouteId == techRouteId);

            var result = entityQueryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }

        /// <summary>
        /// 查询制程路线节点列表
        /// </summary>
        public virtual EntityList<ProcessTechRouteNode> GetRouteNodeList(double techRouteId)
        {
            var entityQueryer = Query<ProcessTechRouteNode>().Where(p => p.ProcessTechRouteId == techRouteId);
            return entityQueryer.ToList();
        }

        /// <summary>
        /// 查询制程路线节点列表
        /// </summary>
        public virtual EntityList<ProcessTechRouteNode> GetRouteNodeList()
        {
            // Every node of every route, without paging.
            var entityQueryer = Query<ProcessTechRouteNode>();
            return entityQueryer.ToList();
        }

        /// <summary>
        /// 根据制程路线查询对应的制程路线节点
        /// </summary>
        public virtual EntityList<ProcessTechRouteNode> GetRouteNodeList(List<double> techRouteIds)
        {
            // Eager-loads ProcessTech so callers such as the export can read tech code and name
            // without extra queries.
            var options = new EagerLoadOptions().LoadWith(ProcessTechRouteNode.ProcessTechProperty);
            return GetRouteNodeList(techRouteIds, options);
        }

        /// <summary>
        /// 根据制程路线查询对应的制程路线节点
        /// </summary>
        public virtual EntityList<ProcessTechRouteNode> GetRouteNodeList(List<double> techRouteIds, EagerLoadOptions elo)
        {
            return techRouteIds.SplitContains<ProcessTechRouteNode, double>(tmpTechRouteIds =>
            {
                // Selects nodes by their route id, not by node id.
                return Query<ProcessTechRouteNode>().Where(p => tmpTechRouteIds.Contains(p.ProcessTechRouteId)).ToList(elo);
            });
        }

        /// <summary>
        /// 根据工艺路线节点Id查询工艺路线节点
        /// </summary>
        public virtual ProcessTechRouteNode GetTechRouteNodeById(double techRouteNodeId)
        {
            return Query<ProcessTechRouteNode>().Where(p => p.Id == techRouteNodeId).FirstOrDefault();
        }

        /// <summary>
        /// 制程是否可修改，删除
        /// </summary>
        public virtual string CanModifyOrDeleteProcessTech(ProcessTechRouteNode newTechRouteNode, SubmitAction action)
        {
            // An empty string means the change is allowed. Otherwise the returned text explains
            // why it is not.
            string result = string.Empty;
            // The stored node is read so its current process tech can be compared with the
            // submitted one.
            var oldTecnRouteNode = GetTechRouteNodeById(newTechRouteNode.Id);
            if (oldTecnRouteNode?.ProcessTech != null)
            {
                var controller = Resolve<ProcessTechSamController>();
                // Blocked only when a quota exists for the route and the old tech, and the action
                // is a delete or an update that changes the tech. An update keeping the same tech
                // passes.
                if (controller.IsExistTechSamOfProcessTech(oldTecnRouteNode.ProcessTechRouteId, oldTecnRouteNode.ProcessTechId.Value)
                    && (action == SubmitAction.Delete || (action == SubmitAction.Update && newTechRouteNode.ProcessTechId != oldTecnRouteNode.ProcessTechId)))
                {
                    // The localized message embeds "删除" or "修改" according to the action, then
                    // fills in the node code and the old tech code.
                    result = ("制程路线节点[{0}]的制程工艺[{1}]已存在制程工艺定额，不能".L10N() + (action == SubmitAction.Delete ? "删除" : "修改") + "！".L10N()).FormatArgs(oldTecnRouteNode.Code, oldTecnRouteNode.ProcessTech.Code);
                }
            }
            return result;
        }

        /// <summary>
        /// 查询可用制程工艺
        /// </summary>
        public virtual EntityList<ProcessTech> GetProcessTechList(PagingInfo pagingInfo = null, string keyword = null)
        {
            var entityQueryer = Query<ProcessTech>();

            // The keyword matches tech code or name by substring. Both branches below run the same
            // call.
            if (!keyword.IsNullOrEmpty())
                entityQueryer.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));

            if (pagingInfo != null)
                return entityQueryer.ToList(pagingInfo);
            else
                return entityQueryer.ToList(pagingInfo);
        }

        /// <summary>
        /// 判断制程是否被定额引用
        /// </summary>
        public virtual bool ProcessTechSamIsReferenceProcessTech(double processTechId)
        {
            // True if any quota row references this process tech.
            return Query<ProcessTechSam>().Where(p => p.ProcessTechId == processTechId).Count() > 0;
        }

        /// <summary>
        /// 判断制程是否被制程路线引用
        /// </summary>
        public virtual bool ProcessTechRouteNodeIsReferenceProcessTech(double processTechId)
        {
            // Only nodes on enabled routes count as references.
            return Query<ProcessTechRouteNode>().Where(p => p.ProcessTechRoute.State == State.Enable && p.ProcessTechId == processTechId).Count() > 0;
        }

        /// <summary>
        /// 根据制程路线ID查询所属制程
        /// </summary>
        public virtual EntityList<ProcessTech> GetProcessTechByRoute(double techRouteId)
        {
            // Techs are joined to the nodes of the given route through ProcessTechId.
            var processTechList = Query<ProcessTech>().Join<ProcessTechRouteNode>((x, y) => x.Id == y.ProcessTechId)
                .Where<ProcessTechRouteNode>((x, y) => y.ProcessTechRouteId == techRouteId).ToList(new EagerLoadOptions().LoadWithViewProperty());
            return processTechList;
        }

        /// <summary>
        /// 根据物料ID查询适用制程列表
        /// </summary>
        public virtual EntityList<ProcessTech> GetProcessTechListByItem(double itemId)
        {
            // Follows tech → route node → route → ItemPlanEx, keeping techs on routes planned for
            // this item.
            var processTechList = Query<ProcessTech>().Join<ProcessTechRouteNode>((x, y) => x.Id == y.ProcessTechId)
                .Join<ProcessTechRouteNode, ProcessTechRoute>((x, y) => x.ProcessTechRouteId == y.Id)
                .Join<ProcessTechRoute, ItemPlanEx>((x, y) => x.Id == y.ProcessTechRouteId)
                .Where<ItemPlanEx>((x, y) => y.ItemId == itemId).ToList();

            return processTechList;
        }

        /// <summary>
        /// Returns a confirmation message when another tech in the list shares the first tech's
        /// process segment, and an empty string otherwise. Only the first id is compared against
        /// the others, and an empty list makes processTechIds[0] throw.
        /// </summary>
        public virtual string ValidatedSameProcessSegment(List<double> processTechIds)
        {
            string msg = string.Empty;
            var processTechService = Resolve<ProcessTechBaseController>();

            var processTechs = processTechService.GetProcessTechList(processTechIds);
            var processTech = processTechs.FirstOrDefault(p => p.Id == processTechIds[0]);
            // A first tech that has no segment, or has a segment id of 0 or below, produces no
            // message.
            if (processTech != null && processTech.ProcessSegmentId != null && processTech.ProcessSegmentId > 0)
            {
                var ptModel = processTechs.FirstOrDefault(p => p.ProcessSegmentId == processTech.ProcessSegmentId && p.Id != processTech.Id);
                if (ptModel != null)
                {
                    msg = "“已存在相同工段【{0}】的制程【{1}】，是否继续添加？物料分配时同工段相同制程只有首个制程有效”".L10nFormat(ptModel.ProcessSegment.Code, ptModel.Code);
                }
            }

            return msg;
        }
    }
}

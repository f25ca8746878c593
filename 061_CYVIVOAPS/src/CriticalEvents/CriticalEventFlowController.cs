/*
 * Manages critical event flows and their ordered nodes and node owners. It assigns numbers from
 * configured rules, enables, disables and clears flows, and loads flows, nodes and owners.
 * SaveFlowNode merges an edited node list and its owners into the stored flow, rewrites the flow's
 * XML layout, and validates the result. The stored flow is saved only after all checks pass.
 * SaveFlow and SaveFlowNode both number the nodes by walking the chain of NextEventFlowNodeId
 * links (SetFlowNodeNo). They then classify each node as before or after the producing node
 * (SetFlowNode) and reject flows whose producing node shares its successor with another node.
 */
using CYVIVO.APS.CriticalEvents.Configs;
using CYVIVO.APS.CriticalEvents.Interfaces;
using CYVIVO.APS.CriticalEvents.Models;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Employees;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Users;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.APS.CriticalEvents
{
    public class CriticalEventFlowController : DomainController
    {
        /// <summary>
        /// 获取关键事件编号
        /// </summary>
        /// <returns></returns>
        public virtual string GetCriticalEventFlowNo()
        {
            // The number rule is looked up through the config keyed by the CriticalEventFlow type;
            // a missing config or a config with no rule is reported as a validation error instead
            // of producing a number.
            var config = ConfigService.GetConfig(new CriticalEventFlowNoConfig(), typeof(CriticalEventFlow));
            if (null == config || null == config.NumberRule)
            {
                throw new ValidationException("未找到关键事件流程编码配置规则，请检查规则配置".L10N());
            }
            // Only the first generated segment is returned, and FirstOrDefault yields null if the
            // rule generates none.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.NumberRule.Id).FirstOrDefault();
        }

        /// <summary>
        /// 关键事件流程启用
        /// </summary>
        /// <param name="flow"></param>
        /// <returns></returns>
        public virtual CriticalEventFlow EnableCriticalEventFlow(CriticalEventFlow flow)
        {
            // The stored row is read only to copy its CriticalEventFlowType, so the saved type
            // comes from the database rather than from the caller's object.
            CriticalEventFlow db = RF.GetById<CriticalEventFlow>(flow.Id);
            // This check reads the caller's EventCount before it is recounted from the node list
            // below, so a flow arriving with a count of zero or less is refused.
            if (!(flow.EventCount > 0))
            {
                throw new ValidationException("启用失败，当前没有关键事件流程节点".L10N());
            }
            if (flow.IsEnable)
            {
                throw new ValidationException("启用失败，关键事件流程[{0}]已启用".L10nFormat(flow.Code));
            }

            // EventCount is resynchronised from the in-memory node list before saving.
            flow.EventCount = flow.CriticalEventFlowNodeList.Count;
            flow.CriticalEventFlowType = db.CriticalEventFlowType;
            flow.IsEnable = true;
            RepositoryFactory.Save(flow);

            return flow;
        }

        /// <summary>
        /// 关键事件流程禁用
        /// </summary>
        /// <param name="flow"></param>
        /// <returns></returns>
        public virtual CriticalEventFlow DisableCriticalEventFlow(CriticalEventFlow flow)
        {
            // As in enabling, the stored row supplies only the flow type; the rest of the caller's
            // object is saved as given.
            CriticalEventFlow db = RF.GetById<CriticalEventFlow>(flow.Id);
            if (!flow.IsEnable)
            {
                throw new ValidationException("禁用失败，关键事件流程[{0}]已禁用".L10nFormat(flow.Code));
            }

            flow.EventCount = flow.CriticalEventFlowNodeList.Count;
            flow.CriticalEventFlowType = db.CriticalEventFlowType;
            flow.IsEnable = false;
            RepositoryFactory.Save(flow);

            return flow;
        }

        /// <summary>
        /// 删除流程
        /// </summary>
        /// <param name="flow"></param>
        /// <returns></returns>
        public virtual CriticalEventFlow DeletedFlow(CriticalEventFlow flow)
        {
            // Deletion is allowed only while the flow is disabled. The flow record itself is kept,
            // emptied and marked Modified.
            ValidateDelFlow(flow);
            EntityList<CriticalEventFlowNode> nodeList;
            CriticalEventFlow db;
            // The node deletions and the flow update are saved inside one transaction scope, which
            // is completed after the flow save.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                nodeList = GetFlowNodeList(flow.Id);
                // The nodes are reloaded from the database by flow id, not taken from the caller's
                // list, so every stored node of the flow is marked Deleted.
                nodeList.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                RepositoryFactory.Save(nodeList);

                db = RF.GetById<CriticalEventFlow>(flow.Id);
                flow.CriticalEventFlowType = db.CriticalEventFlowType;
                // After clearing, EventCount is recomputed and ends up 0, and the layout is
                // blanked to match the empty node list.
                flow.CriticalEventFlowNodeList.Clear();
                flow.EventCount = flow.CriticalEventFlowNodeList.Count;
                flow.Layout = string.Empty;
                flow.PersistenceStatus = PersistenceStatus.Modified;

                RepositoryFactory.Save(flow);

                scope.Complete();
            }

            return flow;
        }

        private void ValidateDelFlow(CriticalEventFlow flow)
        {
            if (flow.IsEnable)
            {
                throw new ValidationException("不允许删除，关键事件流程[{0}]可用".L10nFormat(flow.Code));
            }
        }

        /// <summary>
        /// 判断流程是否存在关联数据
        /// </summary>
        /// <param name="flowId"></param>
        /// <returns></returns>
        public virtual bool IsExistFlow(double flowId)
        {
            // Returns true when at least one CriticalEventRule references the flow id.
            return Query<CriticalEventRule>().Where(x => x.CriticalEventFlowId == flowId).Count() > 0;
        }

        /// <summary>
        /// 获取关键事件流节点编号
        /// </summary>
        /// <returns></returns>
        public virtual string GetCriticalEventFlowNodeNo()
        {
            // Node numbers use their own config type, but the lookup is still keyed by the
            // CriticalEventFlow type.
            var config = ConfigService.GetConfig(new CriticalEventFlowNodeNoConfig(), typeof(CriticalEventFlow));
            if (null == config || null == config.NumberRule)
            {
                throw new ValidationException("未找到关键事件流程节点编码配置规则，请检查规则配置".L10N());
            }
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.NumberRule.Id).FirstOrDefault();
        }

        /// <summary>
        /// 获取关键事件流节点
        /// </summary>
        /// <param name="flowId"></param>
        /// <returns></returns>
        public virtual EntityList<CriticalEventFlowNode> GetFlowNodeList(double flowId)
        {
            EntityList<CriticalEventFlowNode> nodeList = Query<CriticalEventFlowNode>()
                    .Where(p => p.CriticalEventFlowId == flowId)
                    .ToList();
            return nodeList;
        }

        /// <summary>
        /// 获取关键事件参与人列表
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        public virtual EntityList<CriticalEventOwner> GetEventOwnerList(double eventId)
        {
            // Inner joins keep only owners whose user row and that user's employee row both match.
            EntityList<CriticalEventOwner> nodeOwnerList = Query<CriticalEventOwner>()
                 .Join<User>((x, y) => x.UserId == y.Id)
                 .Join<User, Employee>((x, y) => x.EmployeeId == y.Id)
                .Where(p => p.CriticalEventId == eventId)
                .ToList();
            // Copies the user's code, employee name and state onto display fields of each owner;
            // the name stays null when no employee is loaded.
            nodeOwnerList.ForEach(p =>
            {
                p.UserCode = p.User.Code;
                p.UserName = p.User.Employee?.Name;
                p.UserStatus = p.User.State;
            });
            return nodeOwnerList;
        }

        /// <summary>
        /// 获取关键事件流节点参与人列表
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public virtual EntityList<CriticalEventFlowNodeOwner> GetFlowNodeOwnerList(double nodeId)
        {
            // Left joins keep owner rows without a matching user or employee. The loop below reads
            // p.User.Code, so each returned owner needs its User loaded.
            EntityList<CriticalEventFlowNodeOwner> nodeOwnerList = Query<CriticalEventFlowNodeOwner>()
                 .LeftJoin<User>((x, y) => x.UserId == y.Id)
                 .LeftJoin<User, Employee>((x, y) => x.EmployeeId == y.Id)
                .Where(p => p.CriticalEventFlowNodeId == nodeId)
                .ToList();
            nodeOwnerList.ForEach(p =>
            {
                p.UserCode = p.User.Code;
                p.UserName = p.User.Employee?.Name;
                p.UserStatus = p.User.State;
            });
            return nodeOwnerList;
        }

        /// <summary>
        /// 获取关键事件流程节点
        /// </summary>
        /// <param name="eventFlowIds"></param>
        /// <returns></returns>
        public virtual EntityList<CriticalEventFlowNode> GetFlowNodes(List<double> eventFlowIds)
        {
            var query = Query<CriticalEventFlowNode>();
            if (eventFlowIds != null)
            {
                // An empty id list returns an empty list without querying; a null list skips this
                // branch and runs the query as built.
                if (eventFlowIds.Count == 0)
                    return new EntityList<CriticalEventFlowNode>();
                query.Where(p => eventFlowIds.Contains(p.CriticalEventFlowId));
            }
            return query.ToList();
        }

        /// <summary>
        /// 保存流程
        /// </summary>
        /// <param name="flow"></param>
        /// <returns></returns>
        public virtual CriticalEventFlow SaveFlow(CriticalEventFlow flow)
        {
            // The flow must exist in the database, because its stored type is copied over the
            // caller's.
            CriticalEventFlow db = RF.GetById<CriticalEventFlow>(flow.Id);
            flow.CriticalEventFlowType = db.CriticalEventFlowType;
            flow.EventCount = flow.CriticalEventFlowNodeList.Count;
            // Numbering runs before classification. The producing-node check below relies on the
            // NextEventFlowNodeId links, not on the numbers.
            SetFlowNodeNo(flow);
            SetFlowNode(flow);
            // Takes the successor of the first Producting node, then looks for a non-producing
            // node with that same successor. Example: P→7 and A→7 gives 7 == 7, so the save is
            // refused; if P has no successor, both values are null and nothing is thrown.
            var productingNextId = flow.CriticalEventFlowNodeList.Where(p => p.CriticalNodeType == CriticalNodeType.Producting)
                        .Select(p => p.NextEventFlowNodeId).FirstOrDefault();
            var notProductingNextId = flow.CriticalEventFlowNodeList.Where(p => p.CriticalNodeType != CriticalNodeType.Producting
                                    && p.NextEventFlowNodeId == productingNextId).Select(p => p.NextEventFlowNodeId).FirstOrDefault();
            if ((productingNextId == notProductingNextId) && (productingNextId != null && notProductingNextId != null))
            {
                throw new ValidationException("产后事件只能串行".L10N());
            }
            RepositoryFactory.Save(flow);
            return flow;
        }

        /// <summary>
        /// 获取关键事件流程
        /// </summary>
        /// <param name="flowId"></param>
        /// <returns></returns>
        public virtual CriticalEventFlow GetEventFlow(double flowId)
        {
            EagerLoadOptions options = new EagerLoadOptions();
            options.LoadWith(CriticalEventFlow.CriticalEventFlowNodeListProperty);
            options.LoadWith(CriticalEventFlowNode.CriticalEventFlowNodeOwnerListProperty);

            var query = Query<CriticalEventFlow>().Where(p => p.Id == flowId);
            return query.ToList(options: options).FirstOrDefault();
        }

        /// <summary>
        /// 获取关键事件流程
        /// </summary>
        /// <param name="flowIds"></param>
        /// <returns></returns>
        public virtual EntityList<CriticalEventFlow> GetEventFlowList(List<double> flowIds = null)
        {
            var query = Query<CriticalEventFlow>();
            // A null or empty id list skips this branch, and the query runs as built.
            if (flowIds != null && flowIds.Count > 0)
            {
                query.Where(p => flowIds.Contains(p.Id));
            }

            return query.ToList();
        }

        /// <summary>
        /// 保存流程节点
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="xml"></param>
        /// <param name="nodeList"></param>
        /// <param name="nodeOwnerList"></param>
        /// <returns></returns>
        public virtual CriticalEventFlow SaveFlowNode(double flowId, string xml, EntityList<CriticalEventFlowNode> nodeList, EntityList<CriticalEventFlowNodeOwner> nodeOwnerList)
        {
            // GetEventFlow eager-loads the nodes and their owners, which the merge below compares
            // against. If the flow is not found, the method returns null and saves nothing.
            CriticalEventFlow dbFlow = GetEventFlow(flowId);
            if (dbFlow != null)
            {
                // Duplicate events can only occur with two or more nodes, so a single node skips
                // the check.
                if (nodeList.Count > 1)
                {
                    ValidateFlowNode(nodeList);
                }

                List<CriticalEventFlowNodeOwner> addNodeOwnerList = null;
                // Each stored node is matched by Id against the submitted list. Matched nodes take
                // the new offset time and, unless they are producing nodes, a rebuilt owner list;
                // unmatched nodes are marked Deleted together with their owners.
                foreach (CriticalEventFlowNode dbNode in dbFlow.CriticalEventFlowNodeList)
                {
                    CriticalEventFlowNode fnode = nodeList.FirstOrDefault(x => x.Id == dbNode.Id);
                    if (fnode != null)
                    {
                        dbNode.OffsetTime = fnode.OffsetTime;
                        if (dbNode.CriticalNodeType != CriticalNodeType.Producting)
                        {
                            // 事件是否发生变化
                            if (dbNode.CriticalEventId != fnode.CriticalEventId)
                            {
                                //事件发生变化时，重新复制节点参与人数据
                                dbNode.CriticalEventId = fnode.CriticalEventId;
                                // When the node's event changed, only submitted owners tagged with
                                // the new event id are kept, and they are inserted as Added rows.
                                addNodeOwnerList = nodeOwnerList.Where(x => x.CriticalEventFlowNodeId == fnode.Id && x.CriticalEventId == fnode.CriticalEventId).ToList();
                                addNodeOwnerList.ForEach(x => x.PersistenceStatus = PersistenceStatus.Added);
                            }
                            else
                            {
                                // When the event is unchanged, all submitted owners of the node
                                // are kept; each gets a fresh Id and is marked Modified if it was
                                // Unchanged.
                                addNodeOwnerList = nodeOwnerList.Where(x => x.CriticalEventFlowNodeId == fnode.Id).ToList();
                                addNodeOwnerList.ForEach(p => p.GenerateId()); //生成新的Id
                                addNodeOwnerList.ForEach(x => x.MarkModifiedIfUnchanged());
                            }

                            // The stored owner list is replaced wholesale by the rebuilt one.
                            dbNode.CriticalEventFlowNodeOwnerList.Clear();
                            dbNode.CriticalEventFlowNodeOwnerList.AddRange(addNodeOwnerList);
                        }
                    }
                    else
                    {
                        dbNode.PersistenceStatus = PersistenceStatus.Deleted;
                        if (dbNode.CriticalNodeType != CriticalNodeType.Producting)
                        {
                            dbNode.CriticalEventFlowNodeOwnerList.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                        }
                    }
                }

                // 添加新增节点
                var addNodeList = nodeList.Where(x => dbFlow.CriticalEventFlowNodeList.FirstOrDefault(p => p.Id == x.Id) == null).ToList();
                // Submitted nodes whose Id is not among the stored nodes are attached as Added,
                // together with their submitted owners (producing nodes get none).
                foreach (var addNode in addNodeList)
                {
                    dbFlow.CriticalEventFlowNodeList.Add(addNode);
                    addNode.PersistenceStatus = PersistenceStatus.Added;
                    if (addNode.CriticalNodeType != CriticalNodeType.Producting)
                    {
                        addNodeOwnerList = nodeOwnerList.Where(x => x.CriticalEventFlowNodeId == addNode.Id).ToList();
                        addNodeOwnerList.ForEach(x => x.PersistenceStatus = PersistenceStatus.Added);
                        addNode.CriticalEventFlowNodeOwnerList.AddRange(addNodeOwnerList);
                    }
                }

                // Deleted producing nodes are excluded from the deletion guard, so only the
                // removal of event nodes is blocked on an enabled flow.
                var saveNodeList = dbFlow.CriticalEventFlowNodeList.Where(x => x.PersistenceStatus != PersistenceStatus.Deleted).ToList();
                var deletedNodeList = dbFlow.CriticalEventFlowNodeList.Where(x => x.PersistenceStatus == PersistenceStatus.Deleted && x.CriticalNodeType != CriticalNodeType.Producting).ToList();
                if (deletedNodeList.Count > 0 && dbFlow.IsEnable)
                    throw new ValidationException("关键事件流[{0}]已可用，不能删除节点".L10nFormat(dbFlow.Code));

                // Every remaining non-producing node must reference a critical event before the
                // layout is rebuilt.
                if (saveNodeList.Any(p => p.CriticalNodeType != CriticalNodeType.Producting && p.CriticalEvent is null))
                {
                    throw new ValidationException("存在关键事件流程节点未维护关键事件".L10N());
                }

                // The submitted XML is parsed and validated, then carries the flow's modelling
                // info before its activities are updated.
                FlowContainerModel flowContainerModel = new FlowContainerModel();
                flowContainerModel.Deserialize(xml);
                flowContainerModel.ValidateSave();
                flowContainerModel.SetFlowModelingInfo(dbFlow);

                // Submitted owners are grouped by node id. Each saved node must have an activity
                // whose ProcessId equals the node Id, because the activity is dereferenced without
                // a null check.
                var ownerDic = nodeOwnerList.GroupBy(p => p.CriticalEventFlowNodeId).ToDictionary(p => p.Key, p => p.ToList());
                foreach (var item in saveNodeList)
                {
                    var activity = flowContainerModel.Activitys
                        .FirstOrDefault(x => x.ProcessId == item.Id);

                    if (ownerDic.ContainsKey(item.Id))
                    {
                        // Owner user codes are deduplicated and joined with commas. Example:
                        // owners u1, u2 and u1 give "u1,u2". Nodes without owners get null.
                        var eventOwner = string.Join(",", ownerDic[item.Id].Select(t => t.User.Code).Distinct().ToArray());
                        activity.DisplayModel.CriticalEventOwner = eventOwner;
                    }
                    else
                    {
                        activity.DisplayModel.CriticalEventOwner = null;
                    }
                    activity.DisplayModel.OffsetTime = item.OffsetTime;
                    activity.DisplayModel.CriticalEventName = item.CriticalEvent?.Name;
                }

                // The layout is stored as re-serialized from the updated model, not as the raw
                // submitted XML.
                dbFlow.Layout = flowContainerModel.Serialize();

                // 重新赋值
                dbFlow.EventCount = saveNodeList.Count;

                // Numbering and classification run on the merged list. SetFlowNodeNo includes the
                // nodes marked Deleted, while SetFlowNode skips them.
                SetFlowNodeNo(dbFlow);
                SetFlowNode(dbFlow);

                // Same serial check as in SaveFlow, applied after the merge and before the single
                // save, so a rejection leaves the database untouched.
                var productingNextId = dbFlow.CriticalEventFlowNodeList.Where(p => p.CriticalNodeType == CriticalNodeType.Producting)
                        .Select(p => p.NextEventFlowNodeId).FirstOrDefault();
                var notProductingNextId = dbFlow.CriticalEventFlowNodeList.Where(p => p.CriticalNodeType != CriticalNodeType.Producting
                                    && p.NextEventFlowNodeId == productingNextId).Select(p => p.NextEventFlowNodeId).FirstOrDefault();
                if (productingNextId == notProductingNextId && (productingNextId != null && notProductingNextId != null))
                {
                    throw new ValidationException("产后事件只能串行".L10N());
                }

                RepositoryFactory.Save(dbFlow);
            }

            return dbFlow;
        }

        /// <summary>
        /// 检验关键事件流节点是否存在相同关键事件
        /// </summary>
        /// <param name="flowNodeList"></param>
        protected virtual void ValidateFlowNode(EntityList<CriticalEventFlowNode> flowNodeList)
        {
            foreach (var flowNode in flowNodeList)
            {
                // Each node is compared with every other node. Producing nodes and nodes without a
                // loaded CriticalEvent are ignored on the compared side; the error names the
                // current node's event.
                var flowNodes = flowNodeList.Where(p => p.Id != flowNode.Id);
                if (flowNodes.Any(p => p.CriticalNodeType != CriticalNodeType.Producting
                    && p.CriticalEvent != null && p.CriticalEventId == flowNode.CriticalEventId))
                    throw new ValidationException("关键事件流节点存在相同关键事件[{0}]".L10nFormat(flowNode.CriticalEvent.Name));
            }
        }

        /// <summary>
        /// 设置节点No
        /// </summary>
        /// <param name="flow"></param>
        protected virtual void SetFlowNodeNo(CriticalEventFlow flow)
        {
            // The flow's persistence status is captured here and restored at the end, so
            // renumbering the nodes leaves the flow's own status as it was.
            var orgPersistenceSate = flow.PersistenceStatus;
            var nodeModels = flow.CriticalEventFlowNodeList.ToList();
            // The starting point is the first node with no successor, which is the tail of the
            // chain.
            var frontNode = nodeModels.FirstOrDefault(p => !p.NextEventFlowNodeId.HasValue);

            List<double> orderNodeId = new List<double>();
            // Walks backwards from the tail, so the ids are collected from the earliest
            // predecessors onward and the tail is appended last.
            OrderByFlowNodeNo(orderNodeId, nodeModels, frontNode);
            if (frontNode != null)
            {
                orderNodeId.Add(frontNode.Id);
            }
            // No is the 1-based position in the collected order. Example: for A→B→C the order is
            // A, B, C, giving 1, 2 and 3. A node that cannot reach the tail keeps its old No.
            orderNodeId.ForEach(e =>
            {
                int no = orderNodeId.IndexOf(e) + 1;
                var item = nodeModels.FirstOrDefault(p => p.Id == e);
                if (item != null)
                {
                    item.No = no;
                }
            });
            flow.PersistenceStatus = orgPersistenceSate;
        }

        /// <summary>
        /// 节点排序
        /// </summary>
        /// <param name="orderNodeId"></param>
        /// <param name="models"></param>
        /// <param name="model"></param>
        protected virtual void OrderByFlowNodeNo(List<double> orderNodeId, List<CriticalEventFlowNode> models, CriticalEventFlowNode model)
        {
            // Depth-first over predecessors: for each node pointing to model, its own predecessors
            // are added before it, so every id comes after all nodes upstream of it.
            if (model != null)
            {
                var nodeModels = models.Where(p => p.NextEventFlowNodeId == model.Id);
                nodeModels.ForEach(e =>
                {
                    OrderByFlowNodeNo(orderNodeId, models, e);
                    if (e != null)
                    {
                        orderNodeId.Add(e.Id);
                    }
                });
            }
        }

        /// <summary>
        /// 设置节点参数类型
        /// </summary>
        /// <param name="flow"></param>
        protected virtual void SetFlowNode(CriticalEventFlow flow)
        {
            // Deleted nodes are left out, so links are followed only among remaining nodes; a
            // successor id pointing to a missing or deleted node makes the dictionary lookup
            // throw.
            if (flow.CriticalEventFlowNodeList.Count == 0) return;
            var nodeModels = flow.CriticalEventFlowNodeList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted).ToList();
            var nodeDic = nodeModels.ToDictionary(p => p.Id);
            var nodeIdRelationDic = nodeModels.ToDictionary(p => p.Id, p => p.NextEventFlowNodeId);
            // Start nodes are those whose Id is no other node's successor; each chain is
            // classified from there.
            var otherIds = nodeIdRelationDic.Where(p => !nodeIdRelationDic.ContainsValue(p.Key)).Select(p => p.Key).ToList();
            SetAfterNodeType(nodeDic, otherIds, CriticalNodeType.BeforeProducting);
        }

        /// <summary>
        /// 设置节点类型
        /// </summary>
        /// <param name="nodeDic"></param>
        /// <param name="nodeIds"></param>
        /// <param name="nodeType"></param>
        protected virtual void SetAfterNodeType(Dictionary<double, CriticalEventFlowNode> nodeDic, List<double> nodeIds, CriticalNodeType nodeType)
        {
            foreach (var nodeId in nodeIds)
            {
                // Follows the chain by recursion. The type passed on switches to AfterProducting
                // once a producing node is passed. Example: A→P→B gives A BeforeProducting, P
                // unchanged, B AfterProducting.
                var model = nodeDic[nodeId];
                var current = nodeType;
                // The producing node keeps its own type and only changes what is passed to its
                // successors.
                if (model.CriticalNodeType == CriticalNodeType.Producting)
                {
                    current = CriticalNodeType.AfterProducting;
                }
                else
                {
                    model.CriticalNodeType = current;
                }

                // Recursion stops at a node with no successor or a non-positive successor id.
                if (model.NextEventFlowNodeId.HasValue && model.NextEventFlowNodeId > 0)
                {
                    SetAfterNodeType(nodeDic, new List<double>() { model.NextEventFlowNodeId.Value }, current);
                }
            }

        }
    }
}

/*
 * Turns a set of stored product advices into new production orders and parent/child order
 * relations, then saves them and deletes the advices in one transaction. The constructor loads the
 * advices. Callers then run Init, ValidAndFill and Upload in that order: Init creates the
 * dictionaries and the property pool that the fill steps write into, and Upload reads what they
 * produced. ValidAndFill first loads saved orders named by the advices' upper and lower codes. It
 * then builds route and node lookups, creates one order per advice and links the orders. Any
 * validation failure records a message and clears DoUpload, so Upload then saves nothing and
 * returns the collected errors instead.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.MrpAssignReports.Services;
using CYVIVO.APS.Kitting.MrpPriorAssigns.Services;
using CYVIVO.APS.Kitting.ProductAdvices;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace CYVIVO.APS.ProductionOrders.ProductOrderHandle
{
    /// <summary>
    /// 上传生产订单处理类
    /// </summary>
    public class UploadProductAdvicesHandle
    {
        #region FIELD
        /// <summary>
        /// Hands out ids before anything is saved, so relations can point at the Id of an order
        /// that is still only in memory.
        /// </summary>
        private QuickGenerateIdHelper IdHelper;
        /// <summary>
        /// Set to true by Init and cleared by every path that records an error, so a single bad
        /// advice blocks the upload of the whole batch.
        /// </summary>
        private bool DoUpload;
        /// <summary>
        /// Kept as given by the caller and used only to delete the advice rows after the orders are
        /// saved.
        /// </summary>
        private readonly List<double> AdviceIds;
        private readonly List<string> AdviceCodes;
        /// <summary>
        /// The advices loaded once in the constructor; every fill step iterates this same list.
        /// </summary>
        private readonly EntityList<ProductAdvice> ProductAdvices;

        /// <summary>
        /// 错误类型对应错误信息字典
        /// </summary>
        private Dictionary<ErrorType, HashSet<string>> OutputTypeAndMessageDic { get; set; }

        /// <summary>
        /// 订单Code对应于已保存生产订单的字典
        /// </summary>
        private Dictionary<string, ProductOrder> DBProductOrderCodeDic { get; set; }

        /// <summary>
        /// 订单Code对应于采购建议生成的生产订单的字典
        /// </summary>
        private Dictionary<string, ProductOrder> ProductOrderCodeDic { get; set; }

        /// <summary>
        /// 订单实体元组（父Code,子Code）对应于生产订单关系
        /// </summary>
        private Dictionary<Tuple<string, string>, ProductOrderRelation> CodeTupleProductOrderRelationDic { get; set; }

        /// <summary>
        /// 物件Id对应于其激活的生产工艺路线的字典
        /// </summary>
        private Dictionary<double, List<Tuple<List<CYVIVO.Items.ProductBoms.Models.ItemPropertyInfo>, ProcessTechRoute>>> ItemPropertyRouteDic;

        /// <summary>
        /// 生产工艺路线Id对应其节点集合的字典
        /// </summary>
        private Dictionary<double, EntityList<ProcessTechRouteNode>> RouteNodeListDic;

        /// <summary>
        /// 物件属性值对象池， 用于复用物件属性值对象， 释放重复占用的资源
        /// </summary>
        private CYVIVO.Items.ItemPropertyValuePool PvPool;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Loads the advices straight away; all later steps depend on this list and on the codes
        /// taken from it.
        /// </summary>
        public UploadProductAdvicesHandle(List<double> productAdviceIds)
        {
            AdviceIds = productAdviceIds;
            // The advice codes are captured here because Upload needs them after the advice rows
            // have been deleted.
            ProductAdvices = AppRuntime.Service.Resolve<ProductAdviceService>().GetAdvicesByIds(productAdviceIds);
            AdviceCodes = ProductAdvices.Select(p => p.Code).ToList();
        }
        #endregion

        #region METHOD
        /// <summary>
        /// 初始化属性和字段
        /// </summary>
        public virtual void Init()
        {
            // Starts as true; validation in ValidAndFill may clear it.
            DoUpload = true;
            IdHelper = new QuickGenerateIdHelper();
            OutputTypeAndMessageDic = new Dictionary<ErrorType, HashSet<string>>();
            ProductOrderCodeDic = new Dictionary<string, ProductOrder>();
            CodeTupleProductOrderRelationDic = new Dictionary<Tuple<string, string>, ProductOrderRelation>();
            ItemPropertyRouteDic = new Dictionary<double, List<Tuple<List<CYVIVO.Items.ProductBoms.Models.ItemPropertyInfo>, ProcessTechRoute>>>();
            RouteNodeListDic = new Dictionary<double, EntityList<ProcessTechRouteNode>>();

            // The pool is loaded with the item ids of the advices, so property groups built later
            // for those items come from it.
            PvPool = new CYVIVO.Items.ItemPropertyValuePool();
            PvPool.Load(ProductAdvices.Select(p => p.ItemId).ToList());
        }

        /// <summary>
        /// 校验并填充数据
        /// </summary>
        public virtual void ValidAndFill()
        {
            // The order matters. FillProductOrders reads the route lookup that FillRoutesAndNodes
            // builds. FillRelations needs both the saved orders and the new orders, and
            // GetNewRelation reads the route node lists.
            FillDBProductOrders();
            FillRoutesAndNodes();
            FillProductOrders();
            FillRelations();
        }

        /// <summary>
        /// 保存生产订单及订单关系并删除已上传的采购建议，返回上传结果信息
        /// </summary>
        public virtual string Upload()
        {
            StringBuilder res;
            // DoUpload is false whenever any error was recorded, so the save and the error report
            // never happen together.
            if (DoUpload)
            {
                var svr = AppRuntime.Service.Resolve<ToolController>();
                // Complete is reached only after the saves, the delete and both source updates
                // have all run without throwing.
                using (var trans = DbAccesserFactory.TransactionScope(ApsCommonEntityDataProvider.ConnectionStringName))
                {
                    // Orders are saved before relations because each relation carries the Ids of
                    // its parent and child orders.
                    svr.CustomBatchSave(ProductOrderCodeDic.Values.AsEntityList());
                    svr.CustomBatchSave(CodeTupleProductOrderRelationDic.Values.AsEntityList());
                    // The lambda parameter is used with Contains, so each call deletes a
                    // collection of advice ids handed over by SplitDataExecute, with 1000 passed
                    // as its size argument.
                    AdviceIds.SplitDataExecute(adviceId => DB.Delete<ProductAdvice>().Where(p => adviceId.Contains(p.Id)).Execute(), 1000);
                    // Both services receive the advice codes. These codes equal the new order
                    // codes, because GetNewOrderByAdvice copies advice.Code.
                    AppRuntime.Service.Resolve<MrpPriorAssignService>().UpdateSourceFromAdviceToOrder(AdviceCodes);
                    AppRuntime.Service.Resolve<MrpAssignReportService>().UpdateSourceFromAdviceToOrder(AdviceCodes);
                    trans.Complete();
                }
            }

            // With no recorded errors, the success text is returned.
            if (!OutputTypeAndMessageDic.Keys.Any())
                return "全部上传成功";

            res = new StringBuilder();
            // Writes one line per error type: the type's label, followed directly by all of its
            // messages. Because the messages sit in a HashSet, an item reported by several advices
            // appears only once.
            OutputTypeAndMessageDic.ForEach(p =>
            {
                res.Append(p.Key.ToLabel());
                p.Value.ForEach(v => { res.Append(v); });
                res.AppendLine();
            });
            return "上传失败\r\n" + res?.ToString();
        }

        /// <summary>
        /// 填充已保存生产订单数据（生产订单key也没办法筛选，只能筛选成功上传的采购建议相关的生产订单代码，接着重新筛选数据库中的生产订单，而不是在上传完成后筛选）
        /// </summary>
        private void FillDBProductOrders()
        {
            //获取上传成采购建议中的所有代码
            var code = new List<string>();
            //有上级订单的订单代码
            code.AddRange(ProductAdvices.Where(p => p.UpperOrderCode.IsNotEmpty()).Select(p => p.UpperOrderCode));
            //有下级订单的订单代码，被拆分后还有那个做那个
            foreach (var p in ProductAdvices)
            {
                // LowerOrderCode can hold several codes joined by commas, for example when an
                // order was split.
                if (p.LowerOrderCode.IsNotEmpty())
                {
                    // For "A,,B" the split gives "A", "" and "B"; the blank entry is dropped by
                    // the filter below.
                    var lowerOrderCodes = p.LowerOrderCode.Split(',');
                    code.AddRange(lowerOrderCodes.Where(s => !s.IsNullOrWhiteSpace()).ToList());
                }
            }

            // With no upper or lower codes, the service is not queried and an empty lookup is used
            // instead, so FillRelations can still call TryGetValue on it.
            if (code.Count > 0)
            {
                // Grouping by Code and keeping the first order stops ToDictionary from throwing
                // when the query returns several orders with the same code.
                DBProductOrderCodeDic = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrderByCodes(code)
                                                .GroupBy(p => p.Code).ToDictionary(p => p.Key, p => p.First());
            }
            else
            {
                DBProductOrderCodeDic = new Dictionary<string, ProductOrder>();
            }
        }

        /// <summary>
        /// 填充工艺路线数据，物件Id跟路线关联数据，路线Id跟节点集合关联数据
        /// </summary>
        private void FillRoutesAndNodes()
        {
            //获取需要找到默认工艺路线的物件Id集合
            List<double> itemIds = AppRuntime.Service.Resolve<ProductOrderController>().GetItemIdsByProOrderCodes(ProductAdvices.Select(p => p.UpperOrderCode).Distinct().ToList());//从数据库中的生产订单找物件Id
            // Item ids can repeat here; duplicates only add more default plans for the same item
            // to the lookup below.
            itemIds.AddRange(ProductAdvices.Select(p => p.ItemId).ToList());//从采购建议中筛选出还没保存的物件Id，因为生成还没保存而无法在上面步骤查到

            //获取物件的工艺路线数据
            EntityList<Items.ItemPlanEx> itemDefault = AppRuntime.Service.Resolve<Items.ItemPlanExController>().GetDefaultItemPlanEx(itemIds);

            //保存默认工艺路线，物件Id跟工艺路线的关系
            var processRouteIds = AppRuntime.Service.Resolve<ProductOrderController>().GetProcTechRouteIdByProdOrderCodes(ProductAdvices.Select(p => p.UpperOrderCode).Distinct().ToList());//从数据库中的生产订单找工艺路线的Id
            // One item can have several default plans, each with its own property group. Each plan
            // is added to that item's list as a pair of property group and route.
            itemDefault.ForEach(p =>
            {
                // The group is built through the pool from the plan's extension properties. An
                // empty group means the route applies to any property combination of the item.
                List<CYVIVO.Items.ProductBoms.Models.ItemPropertyInfo> ips = PvPool.SetPropertyGroup(CYVIVO.Items.ProductBoms.ItemPropertyExtension.ItemExtPropToList(p.ItemExtProp, p.ItemId));
                List<Tuple<List<CYVIVO.Items.ProductBoms.Models.ItemPropertyInfo>, ProcessTechRoute>> rs = null;
                // Creates the item's list on first sight, so later plans for the same item are
                // appended to it.
                ItemPropertyRouteDic.TryGetValue(p.ItemId, out rs);
                if (rs == null)
                {
                    ItemPropertyRouteDic.Add(p.ItemId, new List<Tuple<List<CYVIVO.Items.ProductBoms.Models.ItemPropertyInfo>, ProcessTechRoute>>());
                    ItemPropertyRouteDic.TryGetValue(p.ItemId, out rs);
                }
                rs.Add(new Tuple<List<CYVIVO.Items.ProductBoms.Models.ItemPropertyInfo>, ProcessTechRoute>(ips, p.ProcessTechRoute));
            });
            // Route ids from the saved upper orders and from the default plans are merged, so node
            // lists exist both for new orders and for saved parent orders.
            processRouteIds.AddRange(itemDefault.Select(p => p.ProcessTechRouteId).ToList());//联合所有工艺路线Id以确保完整
            processRouteIds = processRouteIds.Distinct().ToList();
            // Nodes are grouped by route id below, so a route gets an entry in RouteNodeListDic
            // only if at least one node came back for it.
            EntityList<ProcessTechRouteNode> routeNodes = AppRuntime.Service.Resolve<TechRouteController>().GetRouteNodeList(processRouteIds);

            //通过节点跟工艺路线Id关系，生成工艺路线对应工艺路线节点的字典
            routeNodes.ForEach(p =>
            {
                EntityList<ProcessTechRouteNode> nodes = null;
                // The list is created the first time a route id is seen, then each node is
                // appended to it.
                RouteNodeListDic.TryGetValue(p.ProcessTechRouteId, out nodes);
                if (nodes == null)
                {
                    RouteNodeListDic.Add(p.ProcessTechRouteId, new EntityList<ProcessTechRouteNode>());
                    RouteNodeListDic.TryGetValue(p.ProcessTechRouteId, out nodes);
                }
                nodes.Add(p);
            });

        }

        /// <summary>
        /// 填充采购建议对应的生产订单数据
        /// </summary>
        private void FillProductOrders()
        {
            // An item name is needed both for the order and for error messages.
            Dictionary<double, string> itemNameDic = AppRuntime.Service.Resolve<CYVIVO.Items.ItemController>()
                                        .GetSimpleItemNameList(ProductAdvices.Select(p => p.ItemId).Distinct().ToList())
                                        .ToDictionary(p => p.ItemId, p => p.ItemName);
            // An advice whose item has no name entry is skipped without creating an order or
            // recording an error.
            foreach (ProductAdvice p in ProductAdvices)
            {
                // Extension properties of the advice are turned into a pool-backed group so they
                // can be compared with the route groups.
                if (itemNameDic.TryGetValue(p.ItemId, out string itemName))
                {
                    List<CYVIVO.Items.ProductBoms.Models.ItemPropertyInfo> extPropList = PvPool.SetPropertyGroup(CYVIVO.Items.ProductBoms.ItemPropertyExtension.ItemExtPropToList(p.ItemExtProp, p.ItemId));
                    // An item with no default plan at all is reported under
                    // DefaultProTechRouteForItem, and the advice is skipped.
                    if (!ItemPropertyRouteDic.TryGetValue(p.ItemId, out List<Tuple<List<CYVIVO.Items.ProductBoms.Models.ItemPropertyInfo>, ProcessTechRoute>> routes))
                    {
                        //找不到默认工艺路线的物件记录错误
                        if (!OutputTypeAndMessageDic.TryGetValue(ErrorType.DefaultProTechRouteForItem, out HashSet<string> strs))
                        {
                            OutputTypeAndMessageDic.Add(ErrorType.DefaultProTechRouteForItem, new HashSet<string>());
                            strs = OutputTypeAndMessageDic[ErrorType.DefaultProTechRouteForItem];
                        }
                        strs.Add("【{0}】".L10nFormat(itemName));
                        DoUpload = false;
                        continue;
                    }

                    // Each candidate is stored with a flag that is true when its route has an
                    // empty property group, meaning it matches any properties.
                    List<Tuple<bool, ProcessTechRoute>> nullExtProp_Routes = new List<Tuple<bool, ProcessTechRoute>>();
                    routes.ForEach(r =>
                    {
                        // A route qualifies when its group is empty or when IntersectPropertyGroup
                        // accepts it against the advice's properties.
                        if (r.Item1.Count == 0 || CYVIVO.Items.ProductBoms.ItemPropertyExtension.IntersectPropertyGroup(r.Item1, extPropList))
                        {
                            nullExtProp_Routes.Add(new Tuple<bool, ProcessTechRoute>(r.Item1.Count == 0, r.Item2));
                        }
                    });
                    // Plans exist for the item, but none fits these properties, so the error names
                    // both the item and the property text.
                    if (nullExtProp_Routes.Count == 0)
                    {
                        //找不到匹配特征的默认工艺路线的物件记录错误
                        if (!OutputTypeAndMessageDic.TryGetValue(ErrorType.DefaultProTechRouteForItemProperty, out HashSet<string> strs))
                        {
                            OutputTypeAndMessageDic.Add(ErrorType.DefaultProTechRouteForItemProperty, new HashSet<string>());
                            strs = OutputTypeAndMessageDic[ErrorType.DefaultProTechRouteForItemProperty];
                        }
                        strs.Add("【{0} + {1}】".L10nFormat(itemName, p.ItemExtPropName));
                        DoUpload = false;
                        continue;
                    }
                    ProcessTechRoute route;
                    // Example: with a generic route R1 (empty group) and a property-specific route
                    // R2 that both match, R2 is chosen. If only R1 matches, R1 is used.
                    if (nullExtProp_Routes.Count == 1)
                    {
                        route = nullExtProp_Routes[0].Item2;
                    }
                    else
                    {
                        // Several matches are narrowed to the first route that has property
                        // groups. If every match has an empty group, the first match is used.
                        route = nullExtProp_Routes.Where(r => !r.Item1).Select(r => r.Item2).FirstOrDefault() ?? nullExtProp_Routes[0].Item2;
                    }


                    // The order code is the advice code, so two advices with the same code produce
                    // a single order; the first one is kept.
                    ProductOrder order = GetNewOrderByAdvice(p, route);
                    order.ItemName = itemName;
                    if (!ProductOrderCodeDic.ContainsKey(order.Code))
                    {
                        ProductOrderCodeDic.Add(order.Code, order);
                    }
                }
            }
        }

        /// <summary>
        /// 通过采购建议生成生产订单
        /// </summary>
        /// <param name="advice"></param>
        /// <returns></returns>
        private ProductOrder GetNewOrderByAdvice(ProductAdvice advice, ProcessTechRoute route)
        {
            // The promised delivery falls back to the required delivery when the advice has none.
            // New orders start in Dispatch state with priority 1 and a Replenish data source.
            var res = new ProductOrder()
            {
                Id = this.IdHelper.GetNewId<ProductOrder>(),
                Code = advice.Code,
                Qty = advice.DemandQty,
                RequireDelivery = advice.RequireDelivery,
                PromiseDelivery = advice.PromiseDelivery.HasValue ? advice.PromiseDelivery.Value : advice.RequireDelivery,
                SaleNo = advice.SaleOrder,
                OrderState = ProductOrderState.Dispatch,
                CustomerId = advice.CustomerId,
                ItemId = advice.ItemId,
                ItemExtProp = advice.ItemExtProp,
                ItemExtPropName = advice.ItemExtPropName,
                ProcessTechRouteId = route.Id,
                ProcessTechRouteName = route.Name,
                Priority = 1,
                RawMaterialDate = advice.RawMaterialDate,
                ProductBomId = advice.ProductBomId,
                DataSource = DataSource.Replenish
            };

            return res;
        }

        /// <summary>
        /// 填充采购建议对应的生产订单关系数据
        /// </summary>
        private void FillRelations()
        {
            foreach (var p in ProductAdvices)
            {
                // Links the advice's new order as a child under its upper order. An upper code
                // equal to the advice's own code is skipped so an order is never made its own
                // parent.
                if (!p.UpperOrderCode.IsNullOrWhiteSpace() && p.UpperOrderCode != p.Code)
                {
                    //获取上级订单，并以child为对象生成关系
                    DBProductOrderCodeDic.TryGetValue(p.UpperOrderCode, out ProductOrder parentOrder);//先查找已保存生产订单
                    // A saved order wins over a new one with the same code, because the saved
                    // lookup is checked first.
                    if (parentOrder == null)//再查找还没保存的生产订单
                    {
                        ProductOrderCodeDic.TryGetValue(p.UpperOrderCode, out parentOrder);
                    }
                    // The child is only ever the new order built from this advice; if that advice
                    // was skipped, no relation is made.
                    ProductOrderCodeDic.TryGetValue(p.Code, out ProductOrder childOrder);
                    // A pair already recorded, for example when the lower-code pass of another
                    // advice produced it, is not built a second time.
                    if (parentOrder != null && childOrder != null && !IsThereAlreadyRelation(parentOrder.Code, childOrder.Code))
                    {
                        ProductOrderRelation relation = GetNewRelation(parentOrder, childOrder);
                        if (relation != null)
                        {
                            // Tuple keys compare by value, so the same parent and child codes
                            // always land on the same entry.
                            var t = new Tuple<string, string>(relation.ProductOrder.Code, relation.RelationProductOrder.Code);
                            if (!CodeTupleProductOrderRelationDic.ContainsKey(t))
                                CodeTupleProductOrderRelationDic.Add(t, relation);
                        }
                    }
                }
                // Links each listed lower order as a child of this advice's new order, looking the
                // child up first among saved orders and then among new ones.
                if (!p.LowerOrderCode.IsNullOrWhiteSpace())
                {
                    //在拆单中采购建议的下级订单可能多个，以分割符分开
                    var lowerCodes = p.LowerOrderCode.Split(',');
                    //获取下级订单，并以parent为对象生成关系
                    foreach (var l in lowerCodes)
                    {
                        // The parent is the same for every lower code, because it depends only on
                        // p.Code.
                        ProductOrderCodeDic.TryGetValue(p.Code, out ProductOrder parentOrder);
                        DBProductOrderCodeDic.TryGetValue(l, out ProductOrder childOrder);//先查找已保存生产订单
                        if (childOrder == null)//再查找还没保存的生产订单
                        {
                            ProductOrderCodeDic.TryGetValue(l, out childOrder);
                        }

                        if (parentOrder != null && childOrder != null && !IsThereAlreadyRelation(parentOrder.Code, childOrder.Code))
                        {
                            ProductOrderRelation relation = GetNewRelation(parentOrder, childOrder);
                            if (relation != null)
                            {
                                var t = new Tuple<string, string>(relation.ProductOrder.Code, relation.RelationProductOrder.Code);
                                if (!CodeTupleProductOrderRelationDic.ContainsKey(t))
                                    CodeTupleProductOrderRelationDic.Add(t, relation);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查是否存在重复的订单合并关系
        /// </summary>
        /// <param name="parentCode">父订单编号</param>
        /// <param name="lowerCode">下级订单编号</param>
        /// <returns></returns>
        private bool IsThereAlreadyRelation(string parentCode, string lowerCode)
        {
            // The key is the (parent code, child code) pair, in the same order used when relations
            // are added.
            var t = new Tuple<string, string>(parentCode, lowerCode);
            return CodeTupleProductOrderRelationDic.ContainsKey(t);
        }

        /// <summary>
        /// 通过采购建议生成生产订单关系 
        /// </summary>
        /// <returns></returns>
        private ProductOrderRelation GetNewRelation(ProductOrder parent, ProductOrder lower)
        {
            // Relations are created as finish-to-finish, with zero transfer batch and transport
            // time.
            var res = new ProductOrderRelation()
            {
                Id = this.IdHelper.GetNewId<ProductOrderRelation>(),
                ProductOrderId = parent.Id,
                ProductOrder = parent,
                RelationProductOrderId = lower.Id,
                RelationProductOrder = lower,
                TransferBatch = 0,
                TransportTime = 0,
                ProductRelation = ProductRelation.FinishToFinish
            };

            // A saved parent may have no route; new orders always get one from
            // GetNewOrderByAdvice. Either way, a parent without a route is reported and no
            // relation is returned.
            if (!parent.ProcessTechRouteId.HasValue)
            {
                //异常  本订单没有指定工艺路线
                if (!OutputTypeAndMessageDic.TryGetValue(ErrorType.NoProTechRoute, out HashSet<string> strs))
                {
                    OutputTypeAndMessageDic.Add(ErrorType.NoProTechRoute, new HashSet<string>());
                    strs = OutputTypeAndMessageDic[ErrorType.NoProTechRoute];
                }
                strs.Add("【{0} + {1}】".L10nFormat(lower.Code, parent.Code));
                DoUpload = false;
                return null;
            }
            // Node lists exist only for routes collected in FillRoutesAndNodes, so a saved parent
            // whose route was not collected, or has no nodes, ends up here with null.
            RouteNodeListDic.TryGetValue(parent.ProcessTechRouteId.Value, out EntityList<ProcessTechRouteNode> routeNodes);

            // Each of the three failures records a message as "child + parent", clears DoUpload
            // and returns null, so the callers skip the pair.
            if (routeNodes == null)
            {
                //异常  本订单工艺路线节点出错
                if (!OutputTypeAndMessageDic.TryGetValue(ErrorType.NoProTechRouteNode, out HashSet<string> strs))
                {
                    OutputTypeAndMessageDic.Add(ErrorType.NoProTechRouteNode, new HashSet<string>());
                    strs = OutputTypeAndMessageDic[ErrorType.NoProTechRouteNode];
                }
                strs.Add("【{0} + {1}】".L10nFormat(lower.Code, parent.Code));
                DoUpload = false;
                return null;
            }
            //下级工艺路线节点id
            List<double> nextNodeIds = routeNodes.Where(p => p.NextRouteNodeId != null).Select(p => p.NextRouteNodeId.Value).ToList();
            //找到第一个工艺路线节点，通过：它的Id==其它节点的下级节点id【非首节点id（!=）肯定出现在nextNodeIds里】
            ProcessTechRouteNode node = routeNodes.FirstOrDefault(p => !nextNodeIds.Contains(p.Id));
            // Example: for nodes 1→2→3, the next ids are {2,3}, so node 1 is the first node. For
            // 1→2→1, every id also appears as a next id, so no first node is found and a loop is
            // reported.
            if (node == null)
            {
                //错误 路线中存在环状下级节点
                if (!OutputTypeAndMessageDic.TryGetValue(ErrorType.ProTechRouteLoop, out HashSet<string> strs))
                {
                    OutputTypeAndMessageDic.Add(ErrorType.ProTechRouteLoop, new HashSet<string>());
                    strs = OutputTypeAndMessageDic[ErrorType.ProTechRouteLoop];
                }
                strs.Add("【{0} + {1}】".L10nFormat(lower.Code, parent.Code));
                DoUpload = false;
                return null;
            }
            // The relation is attached to the first node of the parent's route.
            res.RelRouteNodeId = node.Id;

            return res;
        }
        #endregion
    }
}

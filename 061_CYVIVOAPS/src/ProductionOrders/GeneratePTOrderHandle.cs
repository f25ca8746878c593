/*
 * Turns production orders into chains of process-tech orders, one for each node of each order's
 * process-tech route. Both public entry points first load the orders and their lookup tables into
 * the handler's shared dictionaries and fill in default routes. They then validate each order and
 * append the passing ones to ValidateProductOrderList. Generation matches each valid order to a
 * plan extension by property group and route, takes per-node items from that extension, and builds
 * each chain from the last node back to the first so that each order can read the quantity of the
 * order after it. GenerateIntentionTechOrder stops after building and returns the orders unsaved,
 * while GenerateTechOrder(List<double>) goes on into DoRelevantData and SaveOrders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Tools;
using CYVIVO.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Utils;
using System.Data;
using CYVIVO.Resources;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Items.ProductBoms;
using CYVIVO.APS.CriticalEvents;

namespace CYVIVO.APS.ProductionOrders
{
    /// <summary>
    /// The public entry points are virtual, and the loaded lookup tables are protected properties
    /// that each load call replaces.
    /// </summary>
    public class GeneratePTOrderHandle
    {
        
        /// <summary>
        /// Holds every order from the last load, including orders that validation later rejects.
        /// </summary>
        public List<ProductOrder> ProductOrderList { get; set; }

        //建议订单的验证
        public List<ProductOrder> ValidateProductOrderList { get; set; }

        /// <summary>
        /// 制程路线被主键索引值
        /// </summary>
        protected Dictionary<double, ProcessTechRoute> ProcessTechRouteDic { get; set; }

        /// <summary>
        /// 制程路线节点被制程路线ID索引值
        /// </summary>
        protected Dictionary<double, List<ProcessTechRouteNode>> ProcessTechRouteNodeDic { get; set; }

        /// <summary>
        /// 制程被制程ID索引值
        /// </summary>
        protected Dictionary<double, ProcessTech> ProcessTechDic { get; set; }

        /// <summary>
        /// 集物料属性被ItemId
        /// </summary>
        protected Dictionary<double, List<Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>>>> ItemPlanExItemExtDic { get; set; }

        /// <summary>
        /// 制程路线节点物料被计划扩展id索引
        /// </summary>
        protected Dictionary<double, List<APS.Items.ProcessTechRNodeItem>> ItemPlanExIdNodeItemsDic { get; set; }

        /// <summary>
        /// 集中物料被ID索引
        /// </summary>
        protected Dictionary<double, Item> ItemDic { get; set; }

        /// <summary>
        /// Resolved once in the constructor and used only by LoadBaseData to fetch orders by id.
        /// </summary>
        ProductOrderController orderCtrl { get; set; }
        /// <summary>
        /// 快速生成id
        /// </summary>
        protected QuickGenerateIdHelper GenerateIdHelper { get; set; }

        /// <summary>
        /// Rebuilt on every load. It is loaded first with the order items so that plan-extension
        /// property groups can be built, then loaded again with the items reached through those
        /// extensions.
        /// </summary>
        private ItemPropertyValuePool pvpool { get; set; }

        public GeneratePTOrderHandle()
        {
            // Hands out ids to new process-tech orders in memory, so next-order links and id-keyed
            // lookups work before anything is saved.
            GenerateIdHelper = new Common.Tools.QuickGenerateIdHelper();
            orderCtrl = AppRuntime.Service.Resolve<ProductOrderController>();
            // Created only here and only appended to by ValidateTechOrder; no method shown clears
            // it.
            ValidateProductOrderList = new List<ProductOrder>();
        }

        /// <summary>
        /// 意向订单投料
        /// </summary>
        /// <returns></returns>
        public virtual List<ProcessTechOrder> GenerateIntentionTechOrder (List<ProductOrder>orderList)
        {
            // An empty input returns an empty list without loading anything.
            List<ProcessTechOrder> result = new List<ProcessTechOrder>();
            if (orderList.Count == 0)
                return result;
            // This loader does not fill ItemPlanExIdNodeItemsDic; the private GenerateTechOrder
            // loads that dictionary when it is still null.
            LoadBaseOrderData(orderList);
            ValidateTechOrder();
            // When no order passes, the validation messages are dropped and an empty list is
            // returned.
            if (ValidateProductOrderList.Count <= 0)
            {
                return result;
            }
            string errMsg = string.Empty;
            // Generation errors end up in errMsg and are discarded. The orders are returned
            // unsaved, but every product order that produced nodes is already marked
            // GeneratedProcssOrder in memory.
            result = GenerateTechOrder(out errMsg);
            return result;
        }

        /// <summary>
        /// Does the same loading as LoadBaseData, but for orders the caller already holds and
        /// without the node-item dictionary.
        /// </summary>
        private void LoadBaseOrderData(List<ProductOrder> orderList)
        {
            APS.Items.ItemPlanExController ItemExtctrl = AppRuntime.Service.Resolve<APS.Items.ItemPlanExController>();
            APS.ProcessTechRoutes.TechRouteController techRouteCtrl = AppRuntime.Service.Resolve<APS.ProcessTechRoutes.TechRouteController>();

            //订单
            ProductOrderList = orderList;
            // Runs before the id lists are taken, so routes filled in from item defaults are
            // included in techRouteIds.
            SetDefaultRoute(ProductOrderList);
            List<double> itemIds = ProductOrderList.Select(p => p.ItemId).Distinct().ToList();

            pvpool = new ItemPropertyValuePool();
            pvpool.Load(itemIds);
            List<double> techRouteIds = ProductOrderList.Where(p => p.ProcessTechRouteId != null).Select(p => p.ProcessTechRouteId.Value).Distinct().ToList();
            // Plan extensions for the order items, grouped by item id.
            Dictionary<double, List<APS.Items.ItemPlanEx>> tmpItemPlanEx = ItemExtctrl.GetItemPlanExList(itemIds).GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.ToList());
            ItemPlanExItemExtDic = new Dictionary<double, List<Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>>>>();

            List<double> itemPlanExIds = new List<double>();

            // For each item, extensions are put into buckets by property group. Each extension
            // joins the first existing bucket whose group IntersectPropertyGroup accepts, or else
            // starts a new bucket. For example, extensions A and B with matching groups and C with
            // a different one give two tuples: (group of A, [A, B]) and (group of C, [C]).
            tmpItemPlanEx.ForEach(p =>
            {
                if (!ItemPlanExItemExtDic.ContainsKey(p.Key))
                {
                    ItemPlanExItemExtDic.Add(p.Key, new List<Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>>>());
                }
                p.Value.ForEach(ex =>
                {
                    // Every extension id is collected, whichever bucket it lands in, for the item
                    // lookup further down.
                    itemPlanExIds.Add(ex.Id);
                    List<ItemPropertyInfo> pInfos = pvpool.SetPropertyGroup(ex.ItemExtProp.ItemExtPropToList(ex.ItemId));

                    List<Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>>> getPlanExs = null;
                    if (!ItemPlanExItemExtDic.TryGetValue(p.Key, out getPlanExs))
                    {
                        ItemPlanExItemExtDic.Add(p.Key, new List<Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>>>());
                        ItemPlanExItemExtDic.TryGetValue(p.Key, out getPlanExs);
                    }
                    bool ishave = false;
                    if (getPlanExs != null)
                    {
                        foreach (Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>> tp in getPlanExs)
                        {
                            //交集的个数要一致
                            if (pInfos.IntersectPropertyGroup(tp.Item1))
                            {
                                ishave = true;
                                tp.Item2.Add(ex);
                                break;
                            }
                        }
                        if (!ishave)
                        {
                            // The new bucket keeps this extension's property group, which later
                            // extensions and orders are compared against.
                            getPlanExs.Add(new Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>>(pInfos, new List<APS.Items.ItemPlanEx>() { ex }));
                        }
                    }
                });
            });

            // Adds the items reached through the plan extensions, so ItemDic can resolve the
            // per-node item ids used in GenerateChildTechOrders; Distinct keeps each id once
            // before the reload.
            List<double> itemIdsForBom = ItemExtctrl.GetItemIdsByPlanExIds(itemPlanExIds);
            itemIds.AddRange(itemIdsForBom);
            itemIds = itemIds.Distinct().ToList();
            pvpool.Load(itemIds);
            // Keyed by Id. An item that is not returned is absent, and CheckGenerateOrder then
            // reports a missing item.
            ItemDic = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id);

#region 根据制程路线ID从数据库查询需要的制程路线
            // Routes that are not found stay out of the dictionary, and CheckGenerateOrder rejects
            // orders that point to them.
            ProcessTechRouteDic = techRouteCtrl.GetTechRouteList(techRouteIds).ToDictionary(p => p.Id);

            // Fetches the nodes of all routes in one call, then groups them by route id for
            // GenerateChildTechOrders.
            EntityList<ProcessTechRouteNode> tmpProcessTechRouteNodeList = techRouteCtrl.GetRouteNodeList(techRouteIds);
            //制程路线ID对制程路线节点
            ProcessTechRouteNodeDic = tmpProcessTechRouteNodeList.GroupBy(p => p.ProcessTechRouteId)
                .ToDictionary(p => p.Key, p => p.ToList());

#region 根据制程ID查询制程
            // Only nodes with a positive process-tech id contribute here; the rest get a code
            // built from their node number during generation.
            List<double> techProcessIds = tmpProcessTechRouteNodeList.Where(p => p.ProcessTechId != null && p.ProcessTechId > 0)
                .Select(p => p.ProcessTechId.Value).Distinct().ToList();

            ProcessTechDic = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechList(techProcessIds).ToDictionary(p => p.Id);
#endregion
#endregion
        }

        /// <summary>
        /// 生成工序单
        /// </summary>
        /// <returns>返回消息文本</returns>
        public virtual string GenerateTechOrder(List<double> productOrderIds)
        {
            // Each phase is timed from tDateTime, which is reset after every trace.
            DateTime tDateTime = DateTime.Now;

            LoadBaseData(productOrderIds);
            TraceHelper.TraceCostMsg("加载数据", tDateTime, DateTime.Now);
            tDateTime = DateTime.Now;
            // With no orders loaded there is nothing to do, so an empty message is returned.
            if (ProductOrderList.Count == 0) return string.Empty;
            // Returns the joined messages of the rejected orders, in order.
            string msg = ValidateTechOrder();

            if (ValidateProductOrderList.Count <= 0)
            {
                return msg;
            }

            TraceHelper.TraceCostMsg("验证数据", tDateTime, DateTime.Now);
            tDateTime = DateTime.Now;

            // The out parameter replaces msg, so from here on only generation messages are carried
            // forward.
            List<ProcessTechOrder> techOrderList = GenerateTechOrder(out msg);

            // If any valid order produced no nodes, the whole batch returns before saving,
            // including the orders that did generate.
            if (msg.IsNotEmpty())
            {
                return msg;
            }
            TraceHelper.TraceCostMsg("生成制程单", tDateTime, DateTime.Now);
            tDateTime = DateTime.Now;

            if (techOrderList.Count <= 0)
            {
                return msg;
            }
            // Saving happens inside DoRelevantData. msg is empty at this point, so the returned
            // text starts with the BOM messages.
            msg = DoRelevantData(techOrderList, msg);
            TraceHelper.TraceCostMsg("处理相关数据，并保存", tDateTime, DateTime.Now);

            return msg;
        }


        /// <summary>
        /// Loads the orders by id and builds the same lookup tables as LoadBaseOrderData, plus the
        /// dictionary from plan extension to node items.
        /// </summary>
        void LoadBaseData(List<double> productOrderIds)
        {
            APS.Items.ItemPlanExController ItemExtctrl = AppRuntime.Service.Resolve<APS.Items.ItemPlanExController>();
            APS.ProcessTechRoutes.TechRouteController techRouteCtrl = AppRuntime.Service.Resolve<APS.ProcessTechRoutes.TechRouteController>();
            //订单
            ProductOrderList = orderCtrl.GetProductOrders(productOrderIds).ToList();
            SetDefaultRoute(ProductOrderList);
            List<double> itemIds = ProductOrderList.Select(p => p.ItemId).Distinct().ToList();

            pvpool = new ItemPropertyValuePool();
            pvpool.Load(itemIds);
            List<double> techRouteIds = ProductOrderList.Where(p => p.ProcessTechRouteId != null)
                .Select(p => p.ProcessTechRouteId.Value).Distinct().ToList();
            Dictionary<double, List<APS.Items.ItemPlanEx>> tmpItemPlanEx = ItemExtctrl.GetItemPlanExList(itemIds).GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.ToList());
            ItemPlanExItemExtDic = new Dictionary<double, List<Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>>>>();

            List<double> itemPlanExIds = new List<double>();

            tmpItemPlanEx.ForEach(p =>
            {
                if (!ItemPlanExItemExtDic.ContainsKey(p.Key))
                {
                    ItemPlanExItemExtDic.Add(p.Key, new List<Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>>>());
                }
                p.Value.ForEach(ex =>
                {
                    itemPlanExIds.Add(ex.Id);
                    List<ItemPropertyInfo> pInfos = pvpool.SetPropertyGroup(ex.ItemExtProp.ItemExtPropToList(ex.ItemId));

                    List<Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>>> getPlanExs = null;
                    if (!ItemPlanExItemExtDic.TryGetValue(p.Key, out getPlanExs))
                    {
                        ItemPlanExItemExtDic.Add(p.Key, new List<Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>>>());
                        ItemPlanExItemExtDic.TryGetValue(p.Key, out getPlanExs);
                    }
                    bool ishave = false;
                    foreach (Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>> tp in getPlanExs)
                    {
                        //交集的个数要一致
                        if (pInfos.IntersectPropertyGroup(tp.Item1))
                        {
                            ishave = true;
                            tp.Item2.Add(ex);
                            break;
                        }
                    }
                    if (!ishave)
                    {
                        getPlanExs.Add(new Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>>(pInfos, new List<APS.Items.ItemPlanEx>() { ex }));
                    }
                });
            });
            List<double> itemIdsForBom = ItemExtctrl.GetItemIdsByPlanExIds(itemPlanExIds);
            itemIds.AddRange(itemIdsForBom);
            itemIds = itemIds.Distinct().ToList();
            pvpool.Load(itemIds);
            ItemDic = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id);

            #region 根据制程路线ID从数据库查询需要的制程路线
            ProcessTechRouteDic = techRouteCtrl.GetTechRouteList(techRouteIds).ToDictionary(p => p.Id);

            EntityList<ProcessTechRouteNode> tmpProcessTechRouteNodeList = techRouteCtrl.GetRouteNodeList(techRouteIds);
            //制程路线ID对制程路线节点
            ProcessTechRouteNodeDic = tmpProcessTechRouteNodeList.GroupBy(p => p.ProcessTechRouteId)
                .ToDictionary(p => p.Key, p => p.ToList());

            #region 根据制程ID查询制程
            List<double> techProcessIds = tmpProcessTechRouteNodeList.Where(p => p.ProcessTechId != null && p.ProcessTechId > 0).Select(p => p.ProcessTechId.Value).Distinct().ToList();

            ProcessTechDic = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechList(techProcessIds).ToDictionary(p => p.Id);
            #endregion
            #endregion

            // Maps a plan-extension id to its route-node items, so the private GenerateTechOrder
            // finds it already filled on this path.
            ItemPlanExIdNodeItemsDic = AppRuntime.Service.Resolve<APS.Items.ItemPlanExController>().GetItemPlanExIdNodeItemsDic();
        }

        /// <summary>
        /// Fills ProcessTechRouteId only for orders that lack one, using item defaults keyed by
        /// item id and extended-property name.
        /// </summary>
        void SetDefaultRoute(List<ProductOrder>pos)
        {
            APS.Items.ItemPlanExController ItemExtctrl = AppRuntime.Service.Resolve<APS.Items.ItemPlanExController>();
            List<ProductOrder> filterOrder = pos.Where(p => p.ProcessTechRouteId == null).ToList();
            if (filterOrder.Count == 0)
                return;
            List<double> itemIds = filterOrder.Select(p => p.ItemId).ToList();
            // Tuple keys compare by value, so a freshly built (ItemId, ItemExtPropName) tuple
            // finds its entry. ToDictionary throws if the defaults contain the same pair twice.
            Dictionary<Tuple<double, string>, double> tmpItem_ExtPropName_RouteDic = ItemExtctrl.GetDefaultItemPlanEx(itemIds).ToDictionary(p => new Tuple<double, string>(p.ItemId, p.ItemExtPropName), p => p.ProcessTechRouteId);

            filterOrder.ForEach(p => {
                if (tmpItem_ExtPropName_RouteDic.ContainsKey(new Tuple<double, string>(p.ItemId, p.ItemExtPropName)))
                    p.ProcessTechRouteId = tmpItem_ExtPropName_RouteDic[new Tuple<double, string>(p.ItemId, p.ItemExtPropName)];
                else
                {
                    // When the item has no default for this exact property name, the item's
                    // default with an empty property name is used. This happens only when the
                    // order has a property name; orders with no matching default keep
                    // a null route and fail validation later.
                    double defaultRouteId;
                    if (p.ItemExtPropName.IsNotEmpty() && tmpItem_ExtPropName_RouteDic.TryGetValue(new Tuple<double, string>(p.ItemId, string.Empty), out defaultRouteId))
                        p.ProcessTechRouteId = defaultRouteId;
                }
            });
        }

        /// <summary>
        /// 订单验证
        /// </summary>
        /// <returns></returns>
        string ValidateTechOrder()
        {
            // Runs every loaded order through CheckGenerateOrder, passing along the text gathered
            // so far.
            string errMsg = string.Empty;
            foreach (ProductOrder productOrder in ProductOrderList)
            {
                string orderErrMsg = CheckGenerateOrder(errMsg, productOrder);
                // A pass is detected by message length: CheckGenerateOrder appends to the text
                // only on failure. For example, starting from an empty text, a rejected order
                // makes it longer and is not added; the next order returns the same text and is
                // added.
                if (orderErrMsg.Length <= errMsg.Length)
                {
                    ValidateProductOrderList.Add(productOrder);
                }
                errMsg = orderErrMsg;
            }
            return errMsg;
        }

        /// <summary>
        /// 检查订单
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="productOrder"></param>
        /// <returns></returns>
        string CheckGenerateOrder(string errMsg, ProductOrder productOrder)
        {
            // The checks run in a fixed order (state, route found, item found, route not
            // forbidden) and stop at the first failure, so each rejected order adds exactly one
            // message.
            if (productOrder.OrderState != ProductOrderState.Normal)
            {
                errMsg += ("生产订单[{0}]的状态为：{1},生成制程单失败！\n".L10N()).FormatArgs(productOrder.Code,
                    productOrder.OrderState.EnumToLabel());

                return errMsg;
            }
            Item item;
            ProcessTechRoute processTechRoute;
            // Covers both an order still without a route after SetDefaultRoute and a route id that
            // was not loaded.
            if (productOrder.ProcessTechRouteId == null || !ProcessTechRouteDic.ContainsKey(productOrder.ProcessTechRouteId.Value))
            {
                errMsg += "生产订单[{0}]匹配不到制程路线,生成制程单失败！！".L10nFormat(productOrder.Code) ;
                return errMsg;
            }
            //判断物料
            item = null;
            if (!ItemDic.TryGetValue(productOrder.ItemId, out item))
            {

                errMsg += ("生产订单[{0}]的物料不存在，生成制程单失败！\n").L10N().FormatArgs(productOrder.Code);
                return errMsg;
            }

            //判断对应的制成路线是否被禁用
            processTechRoute = null;
            // The lookup always succeeds here because of the route check above, so only a
            // Forbidden state rejects the order.
            if (ProcessTechRouteDic.TryGetValue(productOrder.ProcessTechRouteId.Value, out processTechRoute) && processTechRoute.State == State.Forbidden)
            {
                errMsg += ("生产订单[{0}]指定的制程路线禁用，生成制程单失败！\n").L10N().FormatArgs(productOrder.Code);
                return errMsg;
            }

            return errMsg;
        }

        /// <summary>
        /// 投料逻辑
        /// </summary>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>制程单列表</returns>
        List<ProcessTechOrder> GenerateTechOrder(out string errorMsg)
        {
            // Needed on the GenerateIntentionTechOrder path, whose loader leaves this dictionary
            // unset.
            if (ItemPlanExIdNodeItemsDic == null)
            {
                ItemPlanExIdNodeItemsDic = AppRuntime.Service.Resolve<APS.Items.ItemPlanExController>().GetItemPlanExIdNodeItemsDic();
            }
            errorMsg = string.Empty;
            StringBuilder stBuilder = new StringBuilder();
            List<ProcessTechOrder> techOrderList = new List<ProcessTechOrder>();
            foreach (var productOrder in ValidateProductOrderList)
            {
                List<APS.Items.ProcessTechRNodeItem> techRNodeItems = null;
                // The order's own property group, compared against the buckets built at load time.
                List<ItemPropertyInfo> pInfo = pvpool.SetPropertyGroup(productOrder.ItemExtProp.ItemExtPropToList(productOrder.ItemId));

                List<Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>>> getPlanExs = null;
                APS.Items.ItemPlanEx getItemPlanEx = null;
                // An item with no plan extensions leaves getItemPlanEx null, and the order then
                // gets nodes with no per-node items.
                if (ItemPlanExItemExtDic.TryGetValue(productOrder.ItemId, out getPlanExs))
                {
                    if (getPlanExs == null)
                    {
                        break;
                    }
                    foreach (Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>> tp in getPlanExs)
                    {
                        //交集的个数要一致
                        if (tp.Item1.IntersectPropertyGroup(pInfo))
                        {
                            getItemPlanEx = tp.Item2.FirstOrDefault(p => p.ProcessTechRouteId == productOrder.ProcessTechRouteId.Value);
                            break;
                        }
                    }
                    //属性查不到且属性为空，可直接取，没有找到属性为空的
                    if (pInfo.Count > 0 && getItemPlanEx == null)
                    {
                        foreach (Tuple<List<ItemPropertyInfo>, List<APS.Items.ItemPlanEx>> tp in getPlanExs)
                        {
                            if (tp.Item1.Count == 0)
                            {
                                getItemPlanEx = tp.Item2.FirstOrDefault(p => p.ProcessTechRouteId == productOrder.ProcessTechRouteId.Value);
                                break;
                            }
                        }
                    }
                }
                if (getItemPlanEx != null)
                {
                    // A plan extension without node items leaves techRNodeItems null.
                    ItemPlanExIdNodeItemsDic.TryGetValue(getItemPlanEx.Id, out techRNodeItems);
                }
                if (techRNodeItems != null)
                    techRNodeItems = techRNodeItems.Where(p => p.ProcessTechRouteId == productOrder.ProcessTechRouteId.Value).ToList();
                // A route with no loaded nodes gives an empty list.
                var childProTechOrders = GenerateChildTechOrders(productOrder, techRNodeItems);
                if (childProTechOrders == null || childProTechOrders.Count == 0)
                {
                    stBuilder.Append("生产订单[{0}]对应的制程路线没有节点，生成制程单失败！\n".L10nFormat(productOrder.Code));

                    continue;
                }
                // GenerateChildTechOrders builds from the highest node number down, and reversing
                // puts the orders in ascending node order.
                childProTechOrders.Reverse();
                techOrderList.AddRange(childProTechOrders);
                // Only orders that produced nodes change state and become their own top order;
                // MarkModifiedIfUnchanged flags them for the batch save.
                productOrder.OrderState = ProductOrderState.GeneratedProcssOrder;
                productOrder.TopOrder = productOrder;
                productOrder.TopOrderId = productOrder.Id;

                productOrder.MarkModifiedIfUnchanged();
            }

            if (stBuilder.Length > 0)
                errorMsg = stBuilder.ToString();
            return techOrderList;
        }

        /// <summary>
        /// 关联数据的
        /// </summary>
        /// <param name="techOrderList"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual string DoRelevantData(List<ProcessTechOrder> techOrderList, string msg)
        {
            // Builds BOM data for the valid orders from the generated process-tech orders.
            ProductOrderHandle.GenerateProcessTechOrderBomHandle generateProcessTechOrderBomHandle = new ProductOrderHandle.GenerateProcessTechOrderBomHandle();
            generateProcessTechOrderBomHandle.Load(ValidateProductOrderList, techOrderList);
            msg += generateProcessTechOrderBomHandle.GenerateProcessTechOrderrderBom();
            // techOrderList is passed by ref, so every later step uses whatever list this call
            // leaves there.
            EntityList<ProcessTechOrderBom> techOrderBoms = generateProcessTechOrderBomHandle.GetSaveProcessTechOrderBoms(ValidateProductOrderList,ref techOrderList);
            var orderComReplates= generateProcessTechOrderBomHandle.GetSaveOrderCombinationReplates(techOrderList);

            // This check runs after the BOM step and returns without saving anything.
            if (ValidateProductOrderList.Count == 0)
                return msg;

            GenerateCriticalEventHandle generateCriticalEventHandle = new GenerateCriticalEventHandle();
            //生成关键事件
            EntityList<EventSchedule> eventScheduleList = generateCriticalEventHandle.GenerateEventSchedule(techOrderList);
            //通过主件物料及所有的通用属性关联订单进行排序
            List<ProductOrder> poslist = new List<ProductOrder>();
            // Copies the valid orders into a new list because UpdateOrdersRelation takes it by
            // ref; the saved orders come from poslist afterwards.
            poslist.AddRange(ValidateProductOrderList);
            UpdateOrdersRelationHandle updateOrdersRelationHandle = new UpdateOrdersRelationHandle();
            updateOrdersRelationHandle.UpdateOrdersRelation(ref poslist, ref techOrderList, null);
            EntityList<ProductOrder> productOrders = new EntityList<ProductOrder>();
            productOrders.AddRange(poslist);
            EntityList<ProcessTechOrder> techOrders = new EntityList<ProcessTechOrder>();
            techOrders.AddRange(techOrderList);
            // The success text is appended before the save, so it is returned only if SaveOrders
            // does not throw.
            msg += "生成制程单成功！\n".L10N();
            SaveOrders(productOrders, techOrders, eventScheduleList, techOrderBoms,orderComReplates);

            return msg;
        }

        public void SaveOrders(EntityList<ProductOrder> productOrders, EntityList<ProcessTechOrder> techOrders, EntityList<EventSchedule> eventScheduleList, EntityList<ProcessTechOrderBom> techOrderBoms, EntityList<OrderCombinationReplate> orderComReplates)
        {
            ToolController toolctrl = AppRuntime.Service.Resolve<ToolController>();
            // All five batches share one transaction scope, and ts.Complete runs only after every
            // save has returned.
            using (var ts = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName,IsolationLevel.Unspecified))
            {
                toolctrl.CustomBatchSave(techOrders, false);
                toolctrl.CustomBatchSave(productOrders, false);
                toolctrl.CustomBatchSave(eventScheduleList, false);
                toolctrl.CustomBatchSave(techOrderBoms, false);
                toolctrl.CustomBatchSave(orderComReplates, true);

                ts.Complete();
            }
        }

        #region 生成子层级制程单
        /// <summary>
        /// 生成子制程投制程单
        /// </summary>
        /// <returns></returns>
        List<ProcessTechOrder> GenerateChildTechOrders(ProductOrder productOrder, List<APS.Items.ProcessTechRNodeItem> techRNodeItems)
        {
            // Processes the nodes in descending No, so the order for a node's next node already
            // exists when the node reads its quantity and id.
            ProcessTechOrderController controller = AppRuntime.Service.Resolve<ProcessTechOrderController>();

            // Maps a route node id to its generated order. It fills up as nodes are visited and is
            // read both for the next-order link and by GetNextSchedulingOrder.
            Dictionary<double, ProcessTechOrder> Id_TechOrderDic = new Dictionary<double, ProcessTechOrder>();
            List<ProcessTechOrder> techOrders = new List<ProcessTechOrder>();

            List<ProcessTechRouteNode> routeNodes = null;
            ProcessTechRouteNodeDic.TryGetValue(productOrder.ProcessTechRouteId.Value, out routeNodes);
            if (routeNodes == null)
                return techOrders;
            // Relies on each node's next node having a higher No; otherwise the lookup below
            // misses, and the order keeps its default Qty and no next link.
            routeNodes = routeNodes.OrderByDescending(p => p.No).ToList();
            Dictionary<double, APS.Items.ProcessTechRNodeItem> techRNodeItemDic = null;
            foreach (var techRouteNode in routeNodes)
            {
                ProcessTechOrder procTechOrder = new ProcessTechOrder();
                procTechOrder.Id = GenerateIdHelper.GetNewId<ProcessTechOrder>();
                procTechOrder.ProductOrderId = productOrder.Id;
                procTechOrder.ProductOrder = productOrder;
                procTechOrder.ProcessTechRouteId = productOrder.ProcessTechRouteId.Value;
                procTechOrder.BatchRatio = techRouteNode.BatchRatio;
                procTechOrder.TransferBatch = techRouteNode.TransferBatch;
                procTechOrder.ProductRelation = techRouteNode.ProductRelation;
                procTechOrder.RawMaterialDate = productOrder.RawMaterialDate;
                procTechOrder.OrderState = ProcessTechOrderState.Normal;
                procTechOrder.TransportTime = techRouteNode.TransportTime;
                procTechOrder.NodeNumber = techRouteNode.No;
                procTechOrder.IntervalDays = techRouteNode.IntervalDays;
                procTechOrder.CombinedOrderCode = productOrder.CombinedOrderCode;
                if (!Id_TechOrderDic.ContainsKey(techRouteNode.Id))
                {
                    Id_TechOrderDic.Add(techRouteNode.Id, procTechOrder);
                }
                // A node that no other node points to is marked as a start node, so a route can
                // have several.
                if (!routeNodes.Any(p => p.NextRouteNodeId == techRouteNode.Id))
                {
                    procTechOrder.IsStartNode = true;
                }
                // A node with no positive next id is the end node: it produces the order's own
                // item, property and quantity.
                if (techRouteNode.NextRouteNodeId == null || techRouteNode.NextRouteNodeId <= 0)
                {
                    procTechOrder.Qty = productOrder.Qty;
                    procTechOrder.NextProcessTechOrderId = null;
                    procTechOrder.ProcessTechItemId = productOrder.ItemId;
                    procTechOrder.ItemExtProp = productOrder.ItemExtProp;
                    procTechOrder.ItemExtPropName = productOrder.ItemExtPropName;
                    procTechOrder.IsEndNode = true;
                }
                else
                {
                    ProcessTechOrder nextProTechOrder = null;
                    if (Id_TechOrderDic.TryGetValue(techRouteNode.NextRouteNodeId.Value, out nextProTechOrder))
                    {
                        // Quantities scale back from the end. With an end quantity of 100 and a
                        // BatchRatio of 1.05, this node gets 105. Math.Round rounds halves to
                        // even, so 102.5 becomes 102.
                        procTechOrder.Qty = Math.Round(techRouteNode.BatchRatio * nextProTechOrder.Qty);
                        procTechOrder.NextProcessTechOrderId = nextProTechOrder.Id;
                        procTechOrder.NextProcessTechOrder = nextProTechOrder;
                    }
                }

                // Node items, when present, override the produced item for that node, but only for
                // items that were loaded into ItemDic.
                if (techRNodeItems != null)
                {
                    APS.Items.ProcessTechRNodeItem itemNode = null;
                    if (techRNodeItems != null)
                    {
                        // Rebuilt for every node from the same list. ToDictionary throws if two
                        // node items share a route node id.
                        techRNodeItemDic = techRNodeItems.ToDictionary(p => p.ProcessTechRouteNodeId);
                    }
                    if (techRNodeItemDic.TryGetValue(techRouteNode.Id, out itemNode))
                    {
                        if (ItemDic.ContainsKey(itemNode.ProcessTechItemId))
                        {
                            procTechOrder.ProcessTechItemId = itemNode.ProcessTechItemId;
                            procTechOrder.ProTechItemName = ItemDic[itemNode.ProcessTechItemId].Name;
                            procTechOrder.ItemExtProp = itemNode.ItemExtProp;
                            procTechOrder.ItemExtPropName = itemNode.ItemExtPropName;
                        }
                    }
                }
                ProcessTech processTech = null;
                // A node without a ProcessTechId takes the node-number fallback below.
                if (techRouteNode.ProcessTechId != null && ProcessTechDic.TryGetValue(techRouteNode.ProcessTechId.Value, out processTech))
                {
                    // The next scheduling order is set only for nodes whose process tech was
                    // loaded.
                    procTechOrder.NextSchedulingOrderId = GetNextSchedulingOrder(techRouteNode.NextRouteNodeId, routeNodes, Id_TechOrderDic);
                    procTechOrder.ProcessTechId = processTech.Id;
                    procTechOrder.ProcessTech = processTech;
                    procTechOrder.ProTechName = processTech.Name;
                    // The code joins the product order code with the process-tech code; the
                    // fallback below uses the node number instead.
                    procTechOrder.Code = controller.GenerateProcessTechOrderCode(productOrder.Code, processTech.Code);
                }
                else
                {
                    procTechOrder.Code = controller.GenerateProcessTechOrderCode(productOrder.Code, techRouteNode.No.ToString());
                }
                // Marked New for the batch save in SaveOrders.
                procTechOrder.PersistenceStatus = PersistenceStatus.New;
                techOrders.Add(procTechOrder);
            }
            return techOrders;
        }
        /// <summary>
        /// 获取下一个流程卡
        /// </summary>
        /// <param name="techRouteNodeId"></param>
        /// <returns></returns>
        double? GetNextSchedulingOrder(double? techRouteNodeId, List<ProcessTechRouteNode> techRouteNodes, Dictionary<double, ProcessTechOrder> techOrderIdOfRouteNode)
        {
            // Walks forward from the given node, skipping nodes whose process tech has
            // IsScheduling false. For example, in A→B→C where B is not scheduling and C is, A gets
            // the order of C.
            if (techRouteNodeId == null || techRouteNodeId <= 0)
                return null;
            ProcessTechRouteNode currentRouteNode = techRouteNodes.FirstOrDefault(p => p.Id == techRouteNodeId.Value);
            if (currentRouteNode == null)
                return null;

            ProcessTech processTech = null;

            // A node without a loaded process tech ends the walk with null rather than being
            // skipped.
            if (currentRouteNode.ProcessTechId != null && ProcessTechDic.TryGetValue(currentRouteNode.ProcessTechId.Value, out processTech))
            {
                //要使制程节点所对应的制程是进行排产的时候才获取此流程卡
                if (processTech.IsScheduling)
                {
                    ProcessTechOrder tmptechOrder = null;
                    // The order is normally found because later nodes are built first; if it is
                    // missing, null is returned.
                    if (techOrderIdOfRouteNode.TryGetValue(currentRouteNode.Id, out tmptechOrder))
                    {
                        return tmptechOrder.Id;
                    }
                }
                else
                {
                    // Each call moves one node forward, and the recursion ends at a node with no
                    // positive next id.
                    return GetNextSchedulingOrder(currentRouteNode.NextRouteNodeId, techRouteNodes, techOrderIdOfRouteNode);
                }
            }
            return null;
        }
        #endregion
    }
}

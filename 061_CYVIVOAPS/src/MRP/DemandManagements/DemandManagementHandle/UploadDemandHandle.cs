/*
 * Turns selected demand records into production orders and parent-child order links, then saves
 * them together. UploadDemand runs a fixed sequence. LoadBaseData fills the demand list and the
 * route lookup dictionaries. MergeValidate stops at the first demand not in Warehoused state or
 * the first composition without a usable process route. InitProductOrderList creates one order per
 * JIT composition and records which composition codes sit under which.
 * InitProductOrderRelationList turns that code map into relation rows. The dictionaries, id helper
 * and lists are instance fields shared by these steps, so each step depends on the earlier ones
 * having run on the same instance.
 */
using CYVIVO;
using CYVIVO.APS;
using CYVIVO.APS.Common;
using CYVIVO.APS.MRP.DemandAssignPrograms;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.APS.Items;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using Newtonsoft.Json;
using CYVIVO.Common;
using CSRedis;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.EventMessages;

namespace CYVIVO.APS.MRP.DemandManagements.DemandManagementHandle
{
    /// <summary>
    /// The transient lifestyle gives each resolve its own instance, so the cached dictionaries and
    /// lists belong to one upload.
    /// </summary>
    [Service(FallbackType = typeof(UploadDemandHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class UploadDemandHandle
    { 
        /// <summary>
        /// Maps (ItemId, ItemExtPropName) to a process route id; an entry keyed with an empty
        /// extension property name is what the fallback lookups hit.
        /// </summary>
        private Dictionary<(double, string), double> Item_ExtPropName_ProcessTechRouteDic;

        private Dictionary<double, ProcessTechRouteObject> ProcessTechRouteDic;

        private Dictionary<double, string> ItemProcessTechRouteNameDic;

        /// <summary>
        /// Maps a composition code to the codes of JIT compositions whose TreePId points at it;
        /// filled by InitProductOrderList and read by InitProductOrderRelationList.
        /// </summary>
        private Dictionary<string, List<string>> dicCodeRel;
      

        protected QuickGenerateIdHelper GenerateIdHelper { get; set; }

        /// <summary>
        /// Route id to its nodes, holding only routes named in the item extension-property list
        /// that LoadBaseData reads.
        /// </summary>
        protected Dictionary<double, List<ProcessTechRouteNode>> ProcessTechRouteNodeDic { get; set; }

        private EntityList<DemandManagement> UploadDemandList { get; set; } = new EntityList<DemandManagement>();

        private EntityList<ProductOrder> ProductOrderList { get; set; } = new EntityList<ProductOrder>();

        private EntityList<ProductOrderRelation> ProductOrderRelationList { get; set; } = new EntityList<ProductOrderRelation>();

        /// <summary>
        /// 上传需求
        /// </summary>
        public virtual string UploadDemand(List<double> Ids)
        {
            var result = string.Empty;
            //1.初始化基础数据字典
            LoadBaseData(Ids);   
            //2.校验 1.净需求状态是否是已处理 2.Item_ExtPropName 制程路线是否存在
            MergeValidate();
            //3.初始化ProductOrderList
            InitProductOrderList();
            //4.初始化关系列表
            InitProductOrderRelationList();
            // These checks run after the build steps. With no demands, validation and building do
            // nothing, and the exception here stops the upload before anything is saved.
            if (UploadDemandList == null||UploadDemandList.Count<=0)
            {
                throw new ValidationException("选中的需求管理数据不存在。");
            }
            // Empty when no composition has CreateType JIT, even if demands were found.
            if (ProductOrderList == null || ProductOrderList.Count<=0)
            {
                throw new ValidationException("需求管理没有需要上传为生产订单的数据。");
            }
            //5.保存需求列表 生产订单列表 关系列表
            SaveDemandManagementList(Ids);
            return result;
        }

        /// <summary>
        /// 初始化 根据需求管理Id
        /// </summary>
        /// <param name="ids"></param>
        public virtual void LoadBaseData(List<double> ids)
        {
            UploadDemandList = AppRuntime.Service.Resolve<DemandManagementController>().GetUploadDemandList(ids);

            var itemExtPropProcessList = AppRuntime.Service.Resolve<ItemPlanExController>().GetItemExtPropProcessTechRouteList();

            // The item route map is built only while null, so a second LoadBaseData on the same
            // instance keeps the first map; Add throws if two rows share an (ItemId,
            // ItemExtPropName) pair.
            if (Item_ExtPropName_ProcessTechRouteDic == null)
            {
                Item_ExtPropName_ProcessTechRouteDic = new Dictionary<(double, string), double>();

                foreach (var item in itemExtPropProcessList)
                {
                    Item_ExtPropName_ProcessTechRouteDic.Add((item.ItemId, item.ItemExtPropName), item.ProcessTechRouteId);
                }
            }

            // Grouping by Id keeps the first route for a repeated id instead of throwing, while
            // the name map below uses ToDictionary directly and throws on a repeated id.
            ProcessTechRouteDic = AppRuntime.Service.Resolve<ProcessTechRouteController>().GetAllProcessTechRoute()
                .GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p.FirstOrDefault());

            ItemProcessTechRouteNameDic = AppRuntime.Service.Resolve<ProcessTechRouteController>().GetAllProcessTechRouteList()
                .ToDictionary(p => p.Id, p => p.Name);
            //制程路线节点字典
            var processTechRouteIdList = itemExtPropProcessList.Select(p => p.ProcessTechRouteId).Distinct().ToList();
            var techController = AppRuntime.Service.Resolve<TechRouteController>();
            var routeNodeList = techController.GetRouteNodeList(processTechRouteIdList).ToList();
            // A route with no nodes gets no key here, and GetProcessTechRouteNodeList then hands
            // back an empty list.
            ProcessTechRouteNodeDic = routeNodeList.GroupBy(p => p.ProcessTechRouteId).ToDictionary(p => p.Key, p => p.ToList());
        }
       
        /// <summary>
        /// 1.判断净需求状态是已处理
        /// 2.扩展属性查询制程路线
        /// </summary>
        public virtual void MergeValidate()
        {
            UploadDemandList.ForEach(p =>
            {
                // The whole upload fails on the first demand not in Warehoused state, before
                // anything is saved.
                if (p.DemandState != DemandState.Warehoused)
                    throw new ValidationException("订单编号:{0}净需求状态状态非已处理。".L10nFormat(p.Code));
                p.DemandCompositionList.ForEach(d =>
                {
                    // Tries the exact pair first, then the item with string.Empty, but only when
                    // the extension property is not empty. Example: item 7 with "Red" tries (7,
                    // "Red") and then (7, ""). CreateProductOrder repeats this fallback, and the
                    // two must stay alike so each order gets the route that was validated here.
                    var processTechRouteId = GetItem_ExtPropName_ProcessTechRoute(d.ItemId, d.ItemExtPropName);
                    if (processTechRouteId == null && d.ItemExtPropName.IsNotEmpty())
                    {
                        processTechRouteId = GetItem_ExtPropName_ProcessTechRoute(d.ItemId, string.Empty);
                    }
                    if (processTechRouteId != null)
                    {
                       var processObject= GetProcessTechRoute(processTechRouteId.Value);
                        // A route id found in the map but missing from ProcessTechRouteDic is
                        // rejected, as is one whose State is 无效.
                        if (processObject == null)
                        {
                            throw new ValidationException("物料:[{0}]+扩展属性:[{1}]的制程路线不存在。".L10nFormat(d.Item.Code, d.ItemExtPropName));
                        }
                        if (processObject.State==Domain.State.无效)
                        {
                            throw new ValidationException("物料:[{0}]+扩展属性:[{1}]的制程路线已禁用。".L10nFormat(d.Item.Code, d.ItemExtPropName));
                        }
                    }
                    else
                    {
                        throw new ValidationException("物料:[{0}]+扩展属性:[{1}]未维护制程路线无法上传。".L10nFormat(d.Item.Code, d.ItemExtPropName));
                    }

                });
            }
            );
        }

        /// <summary>
        /// 初始化生产订单
        /// </summary>
        public virtual void InitProductOrderList()
        {
            // A new id helper and code map are made on each call, so InitProductOrderRelationList
            // and CreateProductOrder need this method to have run first; until then dicCodeRel and
            // GenerateIdHelper are null.
            GenerateIdHelper = new QuickGenerateIdHelper();

            dicCodeRel = new Dictionary<string, List<string>>();

            foreach (var item in UploadDemandList)
            {
                // Only JIT compositions become orders, and they are taken in ascending Id order.
                var demandCompList = item.DemandCompositionList.Where(s => s.CreateType == CreateType.JIT).OrderBy(s => s.Id).ToList();

                for (int i = 0; i < demandCompList.Count; i++)
                {
                    var comp = demandCompList[i];
                    //处理相互关系缓存
                    var childRel = demandCompList.Where(p => p.TreePId == comp.Id).Select(p => p.Code).ToList();
                    if (!dicCodeRel.ContainsKey(comp.Code))
                    {
                        dicCodeRel.Add(comp.Code, childRel);
                    }
                    //构建生产订单信息
                    var productOrder = CreateProductOrder(item, comp);
                    ProductOrderList.Add(productOrder);
                    // Links the composition, in memory, to the order created for it.
                    comp.SourceOrderId = productOrder.Id;
                }
                //缓存需求状态
                item.DemandState = DemandState.ProductOrdered;
            }
        }

        /// <summary>
        /// 初始化生产订单的关系链
        /// </summary>
        public virtual void InitProductOrderRelationList()
        {
            foreach (var productOrder in ProductOrderList)
            {
                // Parent and child orders are matched by Code, which works because
                // CreateProductOrder copies the composition code onto the order.
                var childCodeList = GetDicCodeRelList(productOrder.Code);
                if (childCodeList.Any())
                {
                    foreach (var code in childCodeList)
                    {
                        var childProductOrder = ProductOrderList.FirstOrDefault(s => s.Code == code);
                        ProcessTechRouteNode tailProcessTechRouteNode = null;
                        if (productOrder.ProcessTechRouteId.HasValue)
                        {
                            var routeNodeList = GetProcessTechRouteNodeList(productOrder.ProcessTechRouteId.Value).ToList();
                            if (routeNodeList.Any())
                            {
                                // Picks the first node whose Id is no node's NextRouteNodeId.
                                // Example: nodes A→B→C give nextNodeIds {B, C}, so A is chosen.
                                // First throws if every node is some node's next.
                                var nextNodeIds = routeNodeList.Where(p => p.NextRouteNodeId != null).Select(p => p.NextRouteNodeId.Value).ToList();
                                tailProcessTechRouteNode = routeNodeList.First(p => !nextNodeIds.Contains(p.Id));
                            }
                        }
                        // With no route or no nodes on the parent order, no relation row is added
                        // for any of its children.
                        if (tailProcessTechRouteNode != null)
                        {
                            // The row points from the parent order (ProductOrderId) to the child
                            // order (RelationProductOrderId) at the chosen node of the parent's
                            // route.
                            var productOrderRelation = new ProductOrderRelation()
                            {
                                Id = GenerateIdHelper.GetNewId<ProductOrderRelation>(),
                                RelRouteNodeId = tailProcessTechRouteNode.Id,
                                RelationProductOrderId = childProductOrder.Id,
                                ProductRelation = ProductRelation.Child,
                                ProductOrderId = productOrder.Id,

                            };
                            ProductOrderRelationList.Add(productOrderRelation);
                        }
                    }
                }
            }
        }
       
        /// <summary>
        /// 保存1.净需求的状态 2.生成为生产订单列表 3.生产订单的关系列表 
        /// </summary>
        public virtual void SaveDemandManagementList(List<double> Ids)
        {
            // Demands, orders and relations are saved in one transaction scope. Complete is
            // reached only when SaveProductOrderCode and all three saves return without an
            // exception.
            using (var scope = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                SaveProductOrderCode(Ids);
                RepositoryFactory.Save(UploadDemandList);
                RepositoryFactory.Save(ProductOrderList);
                RepositoryFactory.Save(ProductOrderRelationList);
                scope.Complete();
            }
        }
      
        /// <summary>
        /// 更新净需求来源编号
        /// </summary>
        public virtual void SaveProductOrderCode(List<double> Ids)
        {
        }

        /// <summary>
        /// These lookups return null, or a fresh empty list, for a missing key instead of throwing,
        /// so callers test the result.
        /// </summary>
        public ProcessTechRouteObject GetProcessTechRoute(double id)
        {
            return ProcessTechRouteDic.ContainsKey(id) ? ProcessTechRouteDic[id] : null;
        }
        public double? GetItem_ExtPropName_ProcessTechRoute(double itemId, string itemExtPropName)
        {
            return Item_ExtPropName_ProcessTechRouteDic.ContainsKey((itemId, itemExtPropName)) ? Item_ExtPropName_ProcessTechRouteDic[(itemId, itemExtPropName)] : default(Nullable<double>);
        }
        public string GetItemProcessTechRouteName(double key)
        {
            return ItemProcessTechRouteNameDic.ContainsKey(key) ? ItemProcessTechRouteNameDic[key] : null;
        }
        public List<ProcessTechRouteNode> GetProcessTechRouteNodeList(double key)
        {
            return ProcessTechRouteNodeDic.ContainsKey(key) ? ProcessTechRouteNodeDic[key] : new List<ProcessTechRouteNode>();
        }
        public List<string> GetDicCodeRelList(string key)
        {
            return dicCodeRel.ContainsKey(key) ? dicCodeRel[key] : new List<string>();
        }
        /// <summary>
        /// 构建生产订单信息
        /// </summary>
        /// <param name="item"></param>
        /// <param name="comp"></param>
        /// <returns></returns>
        public virtual ProductOrder CreateProductOrder(DemandManagement item, DemandComposition comp)
        {
            var processTechRouteId = GetItem_ExtPropName_ProcessTechRoute(comp.ItemId, comp.ItemExtPropName);
            if (processTechRouteId == null && comp.ItemExtPropName.IsNotEmpty())
            {
                processTechRouteId = GetItem_ExtPropName_ProcessTechRoute(comp.ItemId, string.Empty);
            }
            // If no route is found, the order is still built with a null route id and an empty
            // name; MergeValidate has already rejected that case during an upload.
            var processTechRouteName = string.Empty;
            if (processTechRouteId != null)
            {
                // A route id with no entry in the name map yields null here, not the empty string.
                processTechRouteName = GetItemProcessTechRouteName(processTechRouteId.Value);
            }
            var order = new ProductOrder();
            // The id comes from the helper created in InitProductOrderList, so this method cannot
            // run before it.
            order.Id = GenerateIdHelper.GetNewId<ProductOrder>();
            order.Code = comp.Code;
            order.ItemId = comp.ItemId;
            order.ItemName = comp.Item.Name;
            order.ItemExtProp = comp.ItemExtProp;
            order.ItemExtPropName = comp.ItemExtPropName;
            order.Qty = comp.DemandQty;
            order.Priority = item.Priority;
            order.OrderState = ProductOrderState.Ready;
            order.RequireDelivery = comp.RequireDelivery;
            // The promised date starts out equal to the required date.
            order.PromiseDelivery = comp.RequireDelivery;
            order.RealStatus = RealStatus.Normal;
            order.ReviewStatus = ReviewStatus.Pending;
            order.DataSource = DataSource.SelfCreate;
            order.SaleNo = string.Format("{0}_{1}", item.Code, item.LineNo);
            //客户信息
            order.CustomerId = item.CustomerId;
            // This later assignment replaces SelfCreate, so each order is saved with DataSource
            // Replenish.
            order.DataSource = DataSource.Replenish;
            order.ProcessTechRouteId = processTechRouteId;
            order.ProcessTechRouteName = processTechRouteName;
            order.DemandOrderType = item.OrderType;
            return order;
        }

    }
}

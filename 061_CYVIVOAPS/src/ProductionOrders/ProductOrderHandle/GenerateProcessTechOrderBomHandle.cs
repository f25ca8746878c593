using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders.Configs;
using CYVIVO.APS.ProductionOrderBoms;
using CYVIVO.Common.Configs;
using CYVIVO.APS.Common.Tools;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms.Models;

namespace CYVIVO.APS.ProductionOrders.ProductOrderHandle
{

    /// <summary>
    /// All working state lives in instance members, and nothing clears it between runs. Several
    /// strategies insert with Dictionary.Add, which throws on an existing key, so each
    /// Load-and-generate run needs a fresh instance.
    /// </summary>
    public class GenerateProcessTechOrderBomHandle
    {
        private decimal totalQty;//数量变化

        /// <summary>
        /// 生产订单BOM
        /// </summary>
        private ProductionOrderBomController OrderBomCtrl { get; set; }
        /// <summary>
        /// 物料BOM
        /// </summary>
        private ProductBomController ProductBomCtrl { get; set; }
        /// <summary>
        /// 项次ID生成工具
        /// </summary>
        protected QuickGenerateIdHelper GenerateIdHelper { get; set; }
        /// <summary>
        /// Resolves both BOM controllers from the application service container and creates the
        /// collections that Load and the generation methods fill. TechOrderListDic, OrderDic,
        /// ProductBomDic and the ext-prop lookups stay null until Load runs. CombinationReplateDic
        /// stays null unless LoadCombinationReplates runs with IsRefPTBom off, so Load must come
        /// before any Generate call.
        /// </summary>
        public GenerateProcessTechOrderBomHandle()
        {
            OrderBomCtrl = AppRuntime.Service.Resolve<ProductionOrderBomController>();
            ProductBomCtrl = AppRuntime.Service.Resolve<ProductBomController>();
            GenerateIdHelper = new QuickGenerateIdHelper();
            ErrorOrder = new List<double>();
            OrderBomDetailDic = new Dictionary<double, List<ProductionOrderBomDetail>>();
            ProcessTechOrderBomDic = new Dictionary<double, List<ProcessTechOrderBom>>();
            PvlistProductBomDetailDic = new Dictionary<double, List<Tuple<List<ItemPropertyInfo>, List<ProductBomDetail>>>> ();
            // The four-level demand pool starts empty here and is filled per order at the end of
            // Load. Its levels are order id, segment id, item id and ext-prop string.
            ProcessSegmentQtyDic = new Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<string, decimal>>>>();
            OrderCombinationReplateDic = new Dictionary<double, List<OrderCombinationReplate>>();
            pvpool = new ItemPropertyValuePool();
        }
        /// <summary>
        /// 是否参考生产订单BOM或产品BOM
        /// </summary>
        public bool IsRefPTBom { get; set; }

        /// <summary>
        /// 是否参考半成品BOM
        /// </summary>
        public bool IsRefSemiProductBom { get; set; }
        /// <summary>
        /// 是否有工艺信息
        /// </summary>
        public bool IsHasTechInfo { get; set; }
        /// <summary>
        /// OrderID,TechOrderBom
        /// </summary>
        public Dictionary<double, List<ProcessTechOrderBom>> ProcessTechOrderBomDic { get; private set; }
        /// <summary>
        /// Combination-substitute rows per production order id. CreateOrderCombinationReplate
        /// appends to it, and GetSaveOrderCombinationReplates reads it back filtered to the orders
        /// still present.
        /// </summary>
        public Dictionary<double, List<OrderCombinationReplate>> OrderCombinationReplateDic { get; set; }
        /// <summary>
        /// Tech orders grouped by ProductOrderId, built in Load. An order without tech orders has
        /// no key here, and the strategies treat that as nothing to generate rather than as an
        /// error.
        /// </summary>
        public Dictionary<double, List<ProcessTechOrder>> TechOrderListDic { get; private set; }
        /// <summary>
        /// OrderID=List of ProductionOrderBomDetail
        /// </summary>
        public Dictionary<double, List<ProductionOrderBomDetail>> OrderBomDetailDic { get; private set; }
        /// <summary>
        /// ID=生产订单
        /// </summary>
        public Dictionary<double, ProductOrder> OrderDic { get; set; }
        /// <summary>
        /// 记录生成BOM失败的生产订单
        /// </summary>
        public List<double> ErrorOrder { get; set; }
        /// <summary>
        /// 里面保存一组属性值属性定义相同数据
        /// </summary>
        public Dictionary<double, List<Tuple<List<ItemPropertyInfo>, List<ProductBomDetail>>>> PvlistProductBomDetailDic { get; set; }//ItemID，ProductBomDetail
        /// <summary>
        /// Combination substitutes keyed by product item id, not by product BOM id, using the
        /// BOM-to-product map passed to LoadCombinationReplates. Left null when IsRefPTBom is true.
        /// </summary>
        public Dictionary<double, List<CombinationReplate>> CombinationReplateDic { get; private set; }//ItemID,CombinationReplate
        /// <summary>
        /// 用于判断本道工序前面所有未组盘状态的生产订单都量
        /// </summary>
        public Dictionary<double, ProductOrder> ProductOrderIdEntity { get; private set; }
        /// <summary>
        /// 产品物料对应产品物料默认配方字典
        /// </summary>
        public Dictionary<double, ProductBom> ProductBomDic { get; private set; }
        /// <summary>
        /// 订单id，工序id，itemid, 数量
        /// </summary>
        public Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<string, decimal>>>> ProcessSegmentQtyDic { get; set; }
        /// <summary>
        /// 保存生产订单BOM按OrderId分组
        /// </summary>
        public Dictionary<double, List<BaseBomDtlPropertyValue>> OrderBomDetailPropertyValue { get; set; }
        /// <summary>
        /// 保存产品BOM按OrderId分组
        /// </summary>
        public Dictionary<double, List<ProductBomDetailPropertyValue>> ProductBomDetailPropertyValue { get; set; }

        /// <summary>
        /// Maps a product BOM detail id to its ext-prop value string, keeping the first entry when
        /// the controller returns several for one detail. Read through GetItemExtProp and
        /// GetExtPropByProductBomDetail.
        /// </summary>
        public Dictionary<double, string> ProductBomDetailExtProp { get; set; }
        /// <summary>
        /// Same keys as ProductBomDetailExtProp, holding the display-name form of the ext props.
        /// Read through GetItemExtPropName.
        /// </summary>
        public Dictionary<double, string> ProductBomDetailExtPropName { get; set; }

        /// <summary>
        /// Property values of each combination substitute, keyed by CombinationReplate.Id.
        /// GetPropertyValues and GetPropertyNameValues turn them into ext-prop strings.
        /// </summary>
        public Dictionary<double, List<CombinationReplatePropertyValue>> CombinationReplatePropertyValueDic { get; set; }

        /// <summary>
        /// Property definition cache filled in Load for every product and detail item.
        /// SetPropertyGroup turns an item's ext-prop list into the property group that
        /// IntersectPropertyGroup compares when matching a tech order or order to a product BOM
        /// bucket.
        /// </summary>
        public ItemPropertyValuePool pvpool { get; set; }

        /// <summary>
        /// 根据制程单和生产订单，取得生产订单BOM,产品BOM
        /// </summary>
        /// <param name="orders">生产订单集合</param>
        /// <param name="techOrders">制程单集合</param>
        public virtual void Load(List<ProductOrder> orders, List<ProcessTechOrder> techOrders)
        {
            // Together these three flags decide which strategy GenerateProcessTechOrderrderBom
            // runs. They also decide whether segment ids are flattened to 0 further down in Load.
            var config = ConfigService.GetConfig<ProductOrderBomConfigValue>(new ProductOrderBomConfig(), typeof(ProductOrder));
            this.IsRefPTBom = config.IsRefPTBom;
            IsHasTechInfo = config.IsHasTechInfo;
            this.IsRefSemiProductBom = config.IsRefSemiProductBom;
            TechOrderListDic = techOrders.GroupBy(x => x.ProductOrderId).ToDictionary(x => x.Key, y => y.ToList());
            // ToDictionary throws on a repeated id, so the order list must be distinct.
            // ProductOrderIdEntity on the next line holds the same id-to-order map.
            OrderDic = orders.ToDictionary(x => x.Id);
            ProductOrderIdEntity = orders.ToDictionary(x => x.Id, y => y);
            //Load生产订单Bom信息
            var productionOrderBoms = OrderBomCtrl.GetProductionOrderBoms(OrderDic.Keys.ToList());
            // Keyed by production order id, so each order may have at most one production order
            // BOM; a second one makes ToDictionary throw.
            var productionOrderBomDic = productionOrderBoms.ToDictionary(x => x.ProductionOrderId, y => y);
            var productionOrderBomIds = productionOrderBoms.Select(x => x.Id).ToList();
            var productionOrderBomDetails = OrderBomCtrl.GetProductionOrderBomDetails(productionOrderBomIds);
            //如果本组是不参考BOM的，默认分配到工序序列中第一道工序替代料就是第一道工序
            if ((!IsHasTechInfo) && IsRefPTBom)
                productionOrderBomDetails.ForEach(x => x.ProcessSegmentId = 0);//循环BOM没有工艺信息的情况单独处理
            // Details still without a segment also go to 0. The pool, the GroupBy keys and later
            // ProcessSegmentId comparisons therefore all use 0 as the "no segment" key.
            productionOrderBomDetails.Where(x => !x.ProcessSegmentId.HasValue).ForEach(x => x.ProcessSegmentId = 0);

            //OrderID,生产订单ID
            var orderBomDetailDic = productionOrderBomDetails.GroupBy(x => x.ProductionOrderBomId).
                ToDictionary(x => x.Key, y => y.ToList());
            foreach (var productionOrderBom in productionOrderBomDic)
            {
                // An order whose BOM has no details gets no entry here. The strategies then report
                // it as an order without a production order BOM.
                if (orderBomDetailDic.ContainsKey(productionOrderBom.Value.Id))
                    OrderBomDetailDic.Add(productionOrderBom.Key, orderBomDetailDic[productionOrderBom.Value.Id]);
            }


            //Load产品Bom信息
            var ItemIds = techOrders.Where(m => m.ProcessTechItemId != null).Select(m => m.ProcessTechItemId.Value).Distinct().ToList();
            var productBoms = ProductBomCtrl.GetProductBomsByItemIds(ItemIds);
            //如果获取某个工艺中存在两个及以上则需要选出默认为true的配方
            ProductBomDic = productBoms.Where(x => x.IsDefault == true).GroupBy(x => x.ProductId).
                ToDictionary(x => x.Key, y => y.FirstOrDefault());
            //保存产品配方ID和产品物料ID对应的字典
            var productBomIdProductIdDic = ProductBomDic.Values.ToDictionary(p => p.Id, p => p.ProductId);
            //保存这次需要加载的配方的ID
            var pbIds = productBoms.Where(x => x.IsDefault == true).Select(x => x.Id).ToList();
            // ProductBom and AlternativeList are loaded with the details for two readers: the
            // bucketing below reads detail.ProductBom, and
            // CreateProcessTechOrderBom(ProcessTechOrder, ...) walks detail.AlternativeList.
            var eagerLoadOption = new EagerLoadOptions();
            eagerLoadOption.LoadWithViewProperty();
            eagerLoadOption.LoadWith(ProductBomDetail.ProductBomProperty);
            eagerLoadOption.LoadWith(ProductBomDetail.AlternativeListProperty);
            var productBomDetails = ProductBomCtrl.GetProductBomDetails(pbIds, eagerLoadOption);
            //载入所有的产品BOM明细物料及产品的属性值
            var propertyItemIds = productBomDetails.Select(p => p.ItemId).ToList();
            propertyItemIds.AddRange(productBoms.Select(p => p.ProductId).ToList());
            propertyItemIds = propertyItemIds.Distinct().ToList();
            pvpool.Load(propertyItemIds);
            //用于保存多个产品物料拥有一组相同的属性值定义的情况，属性值定义相同
            var productBomDetailDic = productBomDetails.GroupBy(x => x.ProductBom.ProductId).
                                                            ToDictionary(x => x.Key, y => y.ToList());
            productBomDetailDic.ForEach(p =>
            {
                p.Value.ForEach(detail =>
                {
                    // The group comes from the parent BOM's ItemExtProp, read under the product
                    // id, not from the detail's own item.
                    var extPropList = pvpool.SetPropertyGroup(detail.ProductBom.ItemExtProp.ItemExtPropToList(detail.ProductBom.ProductId));
                    List<Tuple<List<ItemPropertyInfo>, List<ProductBomDetail>>> tuples = null;
                    PvlistProductBomDetailDic.TryGetValue(p.Key, out tuples);
                    if (tuples == null)
                    {
                        PvlistProductBomDetailDic[p.Key] = new List<Tuple<List<ItemPropertyInfo>, List<ProductBomDetail>>>();
                        tuples = PvlistProductBomDetailDic[p.Key];
                    }
                    bool match = false;
                    // A detail is added to every existing bucket whose group intersects its own,
                    // so it can appear in more than one bucket.
                    tuples.ForEach(t =>
                    {
                        if (ItemPropertyExtension.IntersectPropertyGroup(t.Item1, extPropList))
                        {
                            t.Item2.Add(detail);
                            match = true;
                        }
                    });
                    // No bucket intersects yet, so this detail starts a new one keyed by its own
                    // group, and later intersecting details join it.
                    if (!match)
                    {
                        tuples.Add(new Tuple<List<ItemPropertyInfo>, List<ProductBomDetail>>(extPropList, new List<ProductBomDetail> { detail }));
                    }
                });
            });

            var changeId = productBomDetails.Select(x => x.Id).ToList();

            // Each result pairs a detail id with a (value, name) pair of ext-prop strings. The two
            // dictionaries below keep the first pair for each id.
            var ItemExtPropdicStr = ProductBomCtrl.GetBomDetailExtProps(changeId);

            ProductBomDetailExtProp = ItemExtPropdicStr.GroupBy(x => x.Item1).ToDictionary(x => x.Key, x =>
                x.Select(y => y.Item2.Item1).FirstOrDefault());

            ProductBomDetailExtPropName = ItemExtPropdicStr.GroupBy(x => x.Item1).ToDictionary(x => x.Key, x =>
                x.Select(y => y.Item2.Item2).FirstOrDefault());

            // Product BOM details get the same flattening to segment 0 as production BOM details.
            // This runs after bucketing, but the buckets hold these same objects, so they see the
            // change.
            if ((!IsHasTechInfo) && IsRefPTBom)
                productBomDetails.ForEach(x => x.ProcessSegmentId = 0);//循环BOM没有工艺信息的情况单独处理
            // Combination substitutes need the BOM-to-product map so they can be keyed by product
            // item id. The call does nothing when IsRefPTBom is true.
            LoadCombinationReplates(pbIds, productBomIdProductIdDic);
            // Builds the remaining-demand pool for each order: segment, then item, then
            // ItemExtProp string, mapped to the summed DemandQty. For example, two details of item
            // 100 on segment 0 with ext prop "A" and demands 3 and 4 give pool[order][0][100]["A"]
            // = 7.
            foreach (var item in OrderBomDetailDic)
            {
                var orderId = item.Key;
                var LengthQty = item.Value.GroupBy(y1 => y1.ProcessSegmentId.GetValueOrDefault())
                    .ToDictionary(y1 => y1.Key,
                    y2 => y2.GroupBy(y3 => y3.ItemId)
                    .ToDictionary(y3 => y3.Key,
                    y4 => y4.GroupBy(y6 => GetItemValueDefinitionByProductionOrderBomDetail(y6))
                    .ToDictionary(y7 => y7.Key, y8 => y8.Sum(y9 => y9.DemandQty))));
                // An existing pool for the order is replaced, not merged.
                if (ProcessSegmentQtyDic.ContainsKey(orderId))
                    ProcessSegmentQtyDic[orderId] = LengthQty;
                else
                    ProcessSegmentQtyDic.Add(orderId, LengthQty);
            }
        }
        /// <summary>
        /// 载入组合替代料
        /// </summary>
        /// <param name="productBomIds">产品BOMId列表</param>
        /// <param name="bomItemIdDic">产品BOMId和产品物料ID对应字典</param>
        protected void LoadCombinationReplates(List<double> productBomIds, Dictionary<double, double> bomItemIdDic)
        {
            // With IsRefPTBom on, the dispatcher never picks the strategy that reads combination
            // substitutes. Nothing is loaded and CombinationReplateDic stays null.
            if (this.IsRefPTBom)//如果是检索工艺的话就不需要继续循环
            {
                return;
            }
            var combinationReplates = this.ProductBomCtrl.GetCombinationReplates(productBomIds);
            var combinationReplateGroup = combinationReplates.GroupBy(p => p.ProductBomId).ToList();
            CombinationReplateDic = new Dictionary<double, List<CombinationReplate>>();
            foreach (var group in combinationReplateGroup)
            {
                // Maps the substitute's product BOM id to its product id. The indexer throws if a
                // BOM id has no entry in the map.
                var productId = bomItemIdDic[group.Key];
                CombinationReplateDic.Add(productId, group.ToList());
            }
            var combinationIds = combinationReplates.Select(p => p.Id).ToList();
            var combinationPropertyCollcetions = this.ProductBomCtrl.GetCombinationReplatePropertyValues(combinationIds);
            // Groups property values by the combination substitute they belong to, for building
            // ext-prop strings in CreateOrderCombinationReplate.
            CombinationReplatePropertyValueDic = combinationPropertyCollcetions.GroupBy(p => p.CombinationReplateId).
                ToDictionary(p => p.Key, p => p.ToList());
        }
        /// <summary>
        /// 生成制程单BOM
        /// </summary>
        /// <returns></returns>
        public virtual string GenerateProcessTechOrderrderBom()
        {
            var returnValue = "";
            // IsRefPTBom picks the source: production order BOM when on, product BOM when off.
            // IsHasTechInfo picks whether rows follow BOM segments or are derived per tech order.
            // On/on copies production BOM details by segment. On/off allocates the production BOM
            // demand pool across tech orders. Off/on copies product BOM details by segment.
            // Off/off expands product BOM details with alternatives and combination substitutes.
            // The result is the joined error text, empty when nothing failed.
            if (IsRefPTBom)
            {
                if (IsHasTechInfo)
                {
                    returnValue = this.GenerateProcessTechOrderBomByHasProcessInfo();
                }
                else
                {
                    returnValue = this.GenerateProcessTechOrderBomByProductOrderBom();
                }
            }
            if (!IsRefPTBom)
            {
                if (IsHasTechInfo)
                {
                    returnValue = this.GenerateTechOrderBomByHasProcessSegment();
                }
                else
                {
                    returnValue = this.GenerateTechOrderBomByProductBom();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 删除制程单BOM
        /// </summary>
        /// <param name="productOrderIds">生产订单ID</param>
        public virtual void DeleteProcessTechOrderBom(List<double> productOrderIds)
        {
            // Deletes stored tech order BOMs for the given production orders through
            // ProcessTechOrderBomController. This handler's dictionaries are not touched.
            AppRuntime.Service.Resolve<ProcessTechOrders.ProcessTechOrderBomController>().DeleteProcessTechOrderBoms(productOrderIds);
        }


        /// <summary>
        ///整理出正确的制程单BOM和去掉了生产订单
        /// </summary>
        /// <param name="orders"></param>
        /// <param name="techOrders"></param>
        /// <returns></returns>
        public EntityList<ProcessTechOrderBom> GetSaveProcessTechOrderBoms(List<ProductOrder> orders, ref List<ProcessTechOrder> techOrders)
        {
            // Each failed order is removed from the caller's list by reference, found via
            // OrderDic, and its generated rows are dropped. Every id in ErrorOrder must exist in
            // OrderDic, or the indexer throws.
            foreach (var errororder in ErrorOrder)
            {
                var order = OrderDic[errororder];
                orders.Remove(order);
                if (ProcessTechOrderBomDic.ContainsKey(errororder)) ProcessTechOrderBomDic.Remove(errororder);

            }
            // Through ref, the caller's variable is reassigned to a new list without the tech
            // orders of failed orders; the list originally passed in is not modified.
            techOrders = techOrders.Where(x => !ErrorOrder.Contains(x.ProductOrderId)).ToList();
            var processTechOrderBoms = new EntityList<ProcessTechOrderBom>();
            // Rows sourced from the product BOM are kept even at zero quantity, since the product
            // BOM strategies of the dispatcher create them with RequireQty 0. Other rows are kept
            // only when RequireQty is positive, so fully drained allocation rows are not saved.
            var processTechOrderBomList = ProcessTechOrderBomDic.SelectMany(x => x.Value).Where(x => x.SourceType.GetValueOrDefault() == BomSourceType.ProductBom || x.RequireQty > 0);
            processTechOrderBoms.AddRange(processTechOrderBomList);
            return processTechOrderBoms;
        }

        /// <summary>
        /// 创建制程单BOM
        /// </summary>
        /// <param name="productOrderId"></param>
        /// <param name="itemId"></param>
        /// <param name="unitQty"></param>
        /// <param name="requireQty"></param>
        /// <param name="lossRate"></param>
        /// <param name="type"></param>
        /// <param name="processSegmentId"></param>
        /// <param name="techOrder"></param>
        /// <returns></returns>
        public ProcessTechOrderBom CreateProcessTechOrderBom(double productOrderId, double itemId, decimal unitQty, decimal requireQty, decimal? lossRate, BomSourceType type = BomSourceType.ProductionOrderBom, double? processSegmentId = null, ProcessTechOrder techOrder = null)
        {
            // Builds one row with a fresh id from GenerateIdHelper. Tech order id, process tech
            // and navigation are filled only when a tech order is given, so rows created without
            // one belong to the production order but to no tech order.
            ProcessTechOrderBom processTechOrderBom = new ProcessTechOrderBom();
            processTechOrderBom.Id = GenerateIdHelper.GetNewId<ProcessTechOrderBom>();
            processTechOrderBom.ProductOrderId = productOrderId;
            if (techOrder != null)
            {
                processTechOrderBom.ProcessTechId = techOrder.ProcessTechId;
                processTechOrderBom.ProcessTechOrderId = techOrder.Id;
                processTechOrderBom.ProcessTechOrder = techOrder;
            }
            processTechOrderBom.ItemId = itemId;
            processTechOrderBom.UnitQty = unitQty;
            processTechOrderBom.RequireQty = requireQty;
            processTechOrderBom.SourceType = type;
            processTechOrderBom.ProcessSegmentId = processSegmentId;
            // A zero, negative or missing loss rate leaves LossRate at its default instead of
            // being stored.
            if (lossRate.HasValue && lossRate.Value>0)
            {
                processTechOrderBom.LossRate = lossRate;
            }
            return processTechOrderBom;
        }
        /// <summary>
        /// 保存制程单BOM
        /// </summary>
        /// <param name="processTechOrderBom"></param>
        public void PutProcessTechOrderBomDic(ProcessTechOrderBom processTechOrderBom)
        {
            // Appends to the order's list, creating it on first use. Later methods receive this
            // same list object from ProcessTechOrderBomDic, so they see rows added here.
            var key = processTechOrderBom.ProductOrderId;
            if (ProcessTechOrderBomDic.ContainsKey(key))
            {
                ProcessTechOrderBomDic[key].Add(processTechOrderBom);
            }
            else
            {
                ProcessTechOrderBomDic.Add(key, new List<ProcessTechOrderBom> { processTechOrderBom });
            }

        }
        /// <summary>
        /// 保存制程单BOM
        /// </summary>
        /// <param name="processTechOrderBoms"></param>
        public void PutProcessTechOrderBomDic(List<ProcessTechOrderBom> processTechOrderBoms)
        {
            foreach (var item in processTechOrderBoms)
            {
                PutProcessTechOrderBomDic(item);
            }
        }

        /// <summary>
        /// Returns the detail's ext-prop value string, or an empty string when Load found none.
        /// CheckTechItemProcessTechOrderBom uses this string as the innermost pool key.
        /// </summary>
        public string GetExtPropByProductBomDetail(ProductBomDetail bomDetail)
        {
            if (ProductBomDetailExtProp.ContainsKey(bomDetail.Id))
            {
                return ProductBomDetailExtProp[bomDetail.Id];
            }
            return string.Empty;
        }

        /// <summary>
        /// Pool keys and row matching in SurplusMaterialUpdateProcessTechOrderBom both go through
        /// these two accessors. A row therefore matches a pool entry only when its ItemExtProp
        /// string equals the detail's exactly.
        /// </summary>
        public string GetItemValueDefinitionByProcessTechOrderBom(ProcessTechOrderBom bomDetail)
        {
            return bomDetail.ItemExtProp;
        }

        public string GetItemValueDefinitionByProductionOrderBomDetail(ProductionOrderBomDetail bomDetail)
        {
            return bomDetail.ItemExtProp;
        }

        #region 按工艺路径顺序自动创建订单BOM
        /// <summary>
        /// Strategy for IsRefPTBom with IsHasTechInfo. Each production order BOM detail becomes one
        /// row on its own segment, with UnitQty 1 and RequireQty equal to the detail's DemandQty;
        /// nothing is split or drawn from the pool.
        /// </summary>
        public virtual string GenerateProcessTechOrderBomByHasProcessInfo()
        {
            StringBuilder errorMessage = new StringBuilder();
            foreach (var item in OrderDic)
            {
                //生产订单
                var order = item.Value;
                var orderId = item.Key;
                List<ProductionOrderBomDetail> productionOrderBomDetails;
                // A missing production BOM, or a missing process segment on any detail, fails the
                // whole order and adds it to ErrorOrder with a message. An order without tech
                // orders is skipped silently and gets no rows.
                if (!OrderBomDetailDic.TryGetValue(orderId, out productionOrderBomDetails))
                {
                    errorMessage.Append("生产订单[" + order.Code + "]生成制程单BOM，发生错误：未维护生产订单BOM \n");
                    ErrorOrder.Add(orderId);
                    continue;
                }
                if (productionOrderBomDetails.Any(x => x.ProcessSegment == null))
                {
                    errorMessage.Append("生产订单[{0}]生成制程单BOM，发生错误：生产订单BOM存在没有维护制程信息的明细 \n".L10nFormat(order.Code));
                    ErrorOrder.Add(orderId);
                    continue;
                }
                List<ProcessTechOrder> ptOrders;
                if (!TechOrderListDic.TryGetValue(orderId, out ptOrders))
                {
                    continue;
                }
                List<ProcessTechOrderBom> processTechOrderBoms = new List<ProcessTechOrderBom>();
                foreach (ProductionOrderBomDetail bomDetail in productionOrderBomDetails)
                {
                    // The row goes to the first tech order whose process tech sits on the detail's
                    // segment. When none matches, the row is still created, with no tech order
                    // attached.
                    var techOrder = ptOrders.FirstOrDefault(x => x.ProcessTech.ProcessSegmentId == bomDetail.ProcessSegmentId.Value);
                    ProcessTechOrderBom pto = CreateProcessTechOrderBom(orderId, bomDetail.ItemId, 1, bomDetail.DemandQty, null, BomSourceType.ProductionOrderBom, bomDetail.ProcessSegmentId, techOrder);
                    pto.MainMaterialId = bomDetail.MainMaterialId;
                    pto.ItemExtProp = bomDetail.ItemExtProp;
                    pto.ItemExtPropName = bomDetail.ItemExtPropName;
                    processTechOrderBoms.Add(pto);
                }
                // Add throws if the order already has rows. OrderDic keys are distinct, so one
                // call adds each order at most once.
                ProcessTechOrderBomDic.Add(orderId, processTechOrderBoms);
            }
            return errorMessage.ToString();
        }
        #endregion

        #region 按工艺路径顺序自动创建订单BOM
        /// <summary>
        /// Strategy for product BOM without process info. For each tech order that makes an item,
        /// the matching product BOM bucket is expanded into rows with RequireQty 0: the main item
        /// plus its alternatives. The item's combination substitutes are copied into
        /// OrderCombinationReplateDic. This strategy reports no errors.
        /// </summary>
        public virtual string GenerateTechOrderBomByProductBom()
        {
            foreach (var item in TechOrderListDic)
            {
                var orderId = item.Key;
                var ptOrders = item.Value;
                List<ProcessTechOrderBom> processTechOrderBoms = new List<ProcessTechOrderBom>();
                foreach (var techOrder in ptOrders)
                {
                    // The tech order's own ext props, read under its ItemId, form the group that
                    // selects a bucket. When several buckets intersect it, the last one in the
                    // list wins, because the ForEach keeps overwriting.
                    List<ItemPropertyInfo> propertyInfos = pvpool.SetPropertyGroup(techOrder.ItemExtProp.ItemExtPropToList(techOrder.ItemId));
                    if (techOrder.ProcessTechItemId.HasValue)
                    {
                        List<Tuple<List<ItemPropertyInfo>, List<ProductBomDetail>>> tuples = null;
                        List<ProductBomDetail> bomDetails = null;
                        if (this.PvlistProductBomDetailDic.TryGetValue(techOrder.ProcessTechItemId.Value, out tuples))
                        {
                            tuples.ForEach(p =>
                            {
                                //如果两者求相交
                                if (ItemPropertyExtension.IntersectPropertyGroup(propertyInfos, p.Item1))
                                {
                                    bomDetails = p.Item2;
                                }
                            });
                            // If no bucket intersects, this tech order is skipped entirely,
                            // including its combination substitutes below.
                            if(bomDetails == null)
                            {
                                continue;
                            }
                            foreach (var bomDetail in bomDetails)
                            {
                                var detail = CreateProcessTechOrderBom(techOrder, bomDetail, BomSourceType.ProductBom);
                                processTechOrderBoms.AddRange(detail);
                            }
                        }
                        //组合替代料的生成;当存在组合替代料的时候，制程单组合替代料订单应该包含所有物料的信息
                        List<CombinationReplate> replates;
                        // Combination substitutes are looked up by the tech order's item whether
                        // or not a bucket exists for it. Load fills CombinationReplateDic whenever
                        // IsRefPTBom is off, which is the case in which the dispatcher picks this
                        // strategy.
                        if (this.CombinationReplateDic.TryGetValue(techOrder.ProcessTechItemId.Value, out replates))
                        {
                            foreach (var combine in replates)
                            {
                                this.CreateOrderCombinationReplate(techOrder, combine);
                            }
                        }
                    }
                }
                // Every tech-order group gets a key even when it produced no rows, so
                // GetSaveProcessTechOrderBoms sees an empty list for it.
                ProcessTechOrderBomDic.Add(orderId, processTechOrderBoms);
            }
            return string.Empty;
        }
        #endregion



        /// <summary>
        /// GetItemExtPropName and GetItemExtProp read the two lookups Load built from
        /// GetBomDetailExtProps. Both fall back to an empty string for details without ext props.
        /// </summary>
        public string GetItemExtPropName(ProductBomDetail bomDetail)
        {
            if (ProductBomDetailExtPropName.ContainsKey(bomDetail.Id))
            {
                return ProductBomDetailExtPropName[bomDetail.Id];
            }
            return string.Empty;
        }

        public string GetItemExtProp(ProductBomDetail bomDetail)
        {
            if (ProductBomDetailExtProp.ContainsKey(bomDetail.Id))
            {
                return ProductBomDetailExtProp[bomDetail.Id];
            }
            return string.Empty;
        }

        /// <summary>
        /// 生成工艺BOM的信息，包含替代料
        /// </summary>
        /// <param name="ptOrder"></param>
        /// <param name="detail"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        protected virtual List<ProcessTechOrderBom> CreateProcessTechOrderBom(ProcessTechOrder ptOrder, ProductBomDetail detail, BomSourceType type)
        {
            // Produces the main row first, then one row per alternative item. Every row starts
            // with RequireQty 0 and ReplaceRate 1 and copies the main detail's unit quantity, loss
            // rate, remark, segment and ext props. Example: a detail for item 100 with
            // alternatives 200 and 300 yields three rows, the last two with MainMaterialId 100.
            List<ProcessTechOrderBom> returnList = new List<ProcessTechOrderBom>();
            string itemExtProp = this.GetItemExtProp(detail);
            string itemExtPropName = this.GetItemExtPropName(detail);
            var ptOrderBom = new ProcessTechOrderBom();
            ptOrderBom.Id = GenerateIdHelper.GetNewId<ProcessTechOrderBom>();
            ptOrderBom.LossRate = detail.LossRate;
            ptOrderBom.Remark = detail.Remark;
            ptOrderBom.ItemId = detail.ItemId;
            ptOrderBom.RequireQty = 0;//制程单备料数量最初为0，根据主物料实际投入数量变化后计算获得；
            ptOrderBom.UnitQty = detail.UnitQty;
            ptOrderBom.ProcessTechOrderId = ptOrder.Id;
            ptOrderBom.ProcessTechOrder = ptOrder;
            ptOrderBom.ProductOrderId = ptOrder.ProductOrderId;
            ptOrderBom.ProcessTechId = ptOrder.ProcessTechId;
            ptOrderBom.SourceType = type;
            // A null MainMaterialId marks the main row; the alternative rows below point back to
            // the detail's item.
            ptOrderBom.MainMaterialId = null;
            ptOrderBom.ProcessSegmentId = detail.ProcessSegmentId;
            ptOrderBom.ReplaceRate = 1;//替代料的元素信息保存到制程单BOM
            ptOrderBom.ItemExtProp = itemExtProp;
            ptOrderBom.ItemExtPropName = itemExtPropName;
            returnList.Add(ptOrderBom);
            // AlternativeList must be loaded; Load's eager-load options do this for the details it
            // fetched.
            if (detail.AlternativeList.Count > 0)
            {
                foreach (var item in detail.AlternativeList)
                {
                    var ptOrderBomReplate = new ProcessTechOrderBom();
                    ptOrderBomReplate.Id = GenerateIdHelper.GetNewId<ProcessTechOrderBom>();
                    ptOrderBomReplate.LossRate = detail.LossRate;
                    ptOrderBomReplate.Remark = detail.Remark;
                    ptOrderBomReplate.ItemId = item.ItemId;
                    ptOrderBomReplate.RequireQty = 0;//制程单备料数量最初为0，根据主物料实际投入数量变化后计算获得；
                    ptOrderBomReplate.UnitQty = detail.UnitQty;
                    ptOrderBomReplate.ProcessTechOrderId = ptOrder.Id;
                    ptOrderBomReplate.ProcessTechOrder = ptOrder;
                    ptOrderBomReplate.ProductOrderId = ptOrder.ProductOrderId;
                    ptOrderBomReplate.ProcessTechId = ptOrder.ProcessTechId;
                    ptOrderBomReplate.SourceType = type;
                    ptOrderBomReplate.MainMaterialId = detail.ItemId;
                    ptOrderBomReplate.ProcessSegmentId = detail.ProcessSegmentId;
                    ptOrderBomReplate.ReplaceRate = 1;
                    ptOrderBomReplate.ItemExtProp = itemExtProp;
                    ptOrderBomReplate.ItemExtPropName = itemExtPropName;
                    returnList.Add(ptOrderBomReplate);
                }
            }
            return returnList;
        }

        /// <summary>
        /// Copies one product-level combination substitute onto a tech order. It is appended to the
        /// production order's list in OrderCombinationReplateDic with a new id and the tech order
        /// id.
        /// </summary>
        protected virtual void CreateOrderCombinationReplate(ProcessTechOrder ptOrder, CombinationReplate comReplate)
        {
            List<OrderCombinationReplate> returnList = null;
            // 制程单组合替代料
            if (!this.OrderCombinationReplateDic.TryGetValue(ptOrder.ProductOrderId, out returnList))
            {
                returnList = new List<OrderCombinationReplate>();
                this.OrderCombinationReplateDic.Add(ptOrder.ProductOrderId, returnList);
            }
            var comOrderReplate = new OrderCombinationReplate();
            comOrderReplate.Id = GenerateIdHelper.GetNewId<OrderCombinationReplate>();
            comOrderReplate.ReplateGroup = comReplate.ReplateGroup;
            comOrderReplate.ProcessTechOrderId = ptOrder.Id;
            comOrderReplate.ItemId = comReplate.ItemId;
            comOrderReplate.MainMaterialId = Convert.ToDouble(comReplate.MainMaterialId);
            returnList.Add(comOrderReplate);
            List<CombinationReplatePropertyValue> propertieValues;
            // Ext-prop strings are set only when the substitute has property values; otherwise
            // they keep their defaults.
            if (this.CombinationReplatePropertyValueDic.TryGetValue(comReplate.Id, out propertieValues))
            {
                var itemExtPropVal = GetPropertyValues(propertieValues);
                var itemExtPropName = GetPropertyNameValues(propertieValues);
                comOrderReplate.ItemExtProp = itemExtPropVal;
                comOrderReplate.ItemExtPropName = itemExtPropName;
            }
        }
        /// <summary>
        /// 取得组合替代料的属性值
        /// </summary>
        /// <param name="itemPropertieValues"></param>
        /// <returns></returns>
        public static string GetPropertyValues(List<CombinationReplatePropertyValue> itemPropertieValues)
        {
            // Groups values by definition id, joins each group's values with commas, and writes
            // "definitionId:values" pairs separated by semicolons. Example: definition 1 with
            // values a and b and definition 2 with value c gives "1:a,b;2:c", with pairs in the
            // dictionary's enumeration order. An empty list gives an empty string.
            StringBuilder extProp = new StringBuilder();
            var dic = new Dictionary<double, string>();
            foreach (var item in itemPropertieValues)
            {
                if (dic.ContainsKey(item.DefinitionId))
                {
                    var value = dic[item.DefinitionId] + "," + item.Value;
                    dic[item.DefinitionId] = value;
                }
                else
                    dic.Add(item.DefinitionId, item.Value);
            }
            foreach (var item in dic.Keys)
            {
                extProp.Append(item);
                extProp.Append(":");
                extProp.Append(dic[item]);
                extProp.Append(";");
            }
            // Drops the trailing semicolon. The length check keeps an empty builder untouched.
            if (extProp.Length > 0)
                extProp.Length--;
            return extProp.ToString();
        }
        /// <summary>
        /// 取得组合替代料的属性定义及属性值
        /// </summary>
        /// <param name="itemPropertieValues"></param>
        /// <returns></returns>
        public static string GetPropertyNameValues(List<CombinationReplatePropertyValue> itemPropertieValues)
        {
            // Same layout as GetPropertyValues but keyed by the definition's Name. Definition must
            // be loaded on each value, and two definitions sharing a name merge into one pair.
            StringBuilder extProp = new StringBuilder();
            var dic = new Dictionary<string, string>();
            foreach (var item in itemPropertieValues)
            {
                var key = item.Definition.Name;
                if (dic.ContainsKey(key))
                {
                    var value = dic[key] + "," + item.Value;
                    dic[key] = value;
                }
                else
                    dic.Add(key, item.Value);
            }
            foreach (var item in dic.Keys)
            {
                extProp.Append(item);
                extProp.Append(":");
                extProp.Append(dic[item]);
                extProp.Append(";");
            }
            if (extProp.Length > 0)
                extProp.Length--;
            return extProp.ToString();
        }
        public virtual EntityList<OrderCombinationReplate> GetSaveOrderCombinationReplates(List<ProcessTechOrder> ptOrders)
        {
            // Returns combination substitutes only for production orders that still have tech
            // orders in the given list. Passing the list already filtered by
            // GetSaveProcessTechOrderBoms leaves out failed orders.
            var poIds = ptOrders.Select(p => p.ProductOrderId).Distinct().ToList();
            var returnValue = new EntityList<OrderCombinationReplate>();
            var comReplates = this.OrderCombinationReplateDic.Where(p => poIds.Contains(p.Key)).SelectMany(p => p.Value).ToList();
            returnValue.AddRange(comReplates);
            return returnValue;

        }
        /// <summary>
        /// 按工艺路径顺序自动创建订单BOM
        /// </summary>
        public virtual string GenerateProcessTechOrderBomByProductBom()
        {
            // Variant of the product BOM strategy that computes quantities instead of leaving them
            // at 0. Each detail of the matching bucket becomes one row with RequireQty equal to
            // tech order Qty times UnitQty, carrying the detail's loss rate and ext props, without
            // alternatives or combination substitutes. The bucket is chosen by the same
            // last-intersecting-wins rule.
            foreach (var item in TechOrderListDic)
            {
                var orderId = item.Key;
                var ptOrders = item.Value;
                List<ProcessTechOrderBom> processTechOrderBoms = new List<ProcessTechOrderBom>();
                foreach (var techOrder in ptOrders)
                {
                    var propertyInfos = pvpool.SetPropertyGroup(techOrder.ItemExtProp.ItemExtPropToList(techOrder.ItemId));
                    if (techOrder.ProcessTechItemId.HasValue)
                    {
                        List<Tuple<List<ItemPropertyInfo>, List<ProductBomDetail>>> tuples = null;
                        List<ProductBomDetail> details = null;
                        var id = techOrder.ProcessTechItemId.Value;
                        if (this.PvlistProductBomDetailDic.ContainsKey(id))
                        {
                            tuples = this.PvlistProductBomDetailDic[id];
                            tuples.ForEach(p =>
                            {
                                if (ItemPropertyExtension.IntersectPropertyGroup(propertyInfos, p.Item1))
                                {
                                    details = p.Item2;
                                }
                            });
                            if (details == null)
                            {
                                continue;
                            }
                            foreach (var bomDetail in details)
                            {
                                // Example: a tech order with Qty 50 and a detail with UnitQty 2
                                // give a row with UnitQty 2 and RequireQty 100.
                                var pto = CreateProcessTechOrderBom(techOrder.ProductOrderId, bomDetail.ItemId, bomDetail.UnitQty, techOrder.Qty * bomDetail.UnitQty, bomDetail.LossRate, BomSourceType.ProductBom, bomDetail.ProcessSegmentId, techOrder);
                                var extProp = GetItemExtProp(bomDetail);
                                var extPropName = GetItemExtPropName(bomDetail);
                                pto.ItemExtProp = extProp;
                                pto.ItemExtPropName = extPropName;
                                processTechOrderBoms.Add(pto);
                            }
                        }
                    }
                }
                ProcessTechOrderBomDic.Add(orderId, processTechOrderBoms);
            }
            return "";
        }
        /// <summary>
        /// 已经填写制程信息
        /// </summary>
        /// <returns></returns>
        private string GenerateProcessTechOrderBomByProductOrderBom()
        {
            // Strategy for IsRefPTBom without process info. Production BOM demand sits in the pool
            // on segment 0 and is handed out to tech orders in NodeNumber order; then leftovers
            // and substitutes are settled. A distribution error skips the later steps for that
            // order. The order is already in ErrorOrder, so GetSaveProcessTechOrderBoms drops
            // whatever rows it got.
            StringBuilder errorMessage = new StringBuilder();
            foreach (var item in OrderDic)
            {
                //生产订单
                var order = item.Value;
                var orderId = item.Key;
                List<ProductionOrderBomDetail> productionOrderBomDetails;
                if (!OrderBomDetailDic.TryGetValue(orderId, out productionOrderBomDetails))
                {
                    errorMessage.Append("生产订单[{0}]生成制程单BOM，发生错误：未维护生产订单BOM \n".L10nFormat(order.Code));
                    ErrorOrder.Add(orderId);
                    continue;
                }
                List<ProcessTechOrder> ptOrders;
                if (TechOrderListDic.TryGetValue(orderId, out ptOrders))
                {
                    // Sorting by NodeNumber makes earlier steps draw from the pool first, so any
                    // shortage falls on later steps.
                    ptOrders = ptOrders.OrderBy(x => x.NodeNumber).ToList();
                    var DisReslut = DistributionProcessTechOrders(orderId, ptOrders, productionOrderBomDetails);
                    if (!DisReslut.IsNullOrEmpty())
                    {
                        errorMessage.Append(DisReslut);
                        continue;
                    }
                }
                List<ProcessTechOrderBom> processTechOrderBoms = new List<ProcessTechOrderBom>();

                // Every order with BOM details has a pool, so this mainly checks that distribution
                // put rows for the order. The steps below run in a required order: first, leftover
                // main-item demand is spread over existing rows; next, what is still unassigned
                // gets rows without a tech order; last, substitute demand is settled against the
                // main-item quantities the first two steps fixed.
                if (ProcessTechOrderBomDic.ContainsKey(orderId) && ProcessSegmentQtyDic.ContainsKey(orderId))
                {
                    PutProcessTechOrderBomDic(processTechOrderBoms);
                    //分配剩余物料
                    SurplusMaterialUpdateProcessTechOrderBom(orderId, ProcessTechOrderBomDic[orderId], productionOrderBomDetails, ProcessSegmentQtyDic[orderId]);
                    //物料替代
                    PutNotTechItemProcessTechOrderBom(processTechOrderBoms, productionOrderBomDetails, ProcessSegmentQtyDic[orderId], orderId);
                    //替代料投料，修改需求数量
                    SurplusSubstitutesUpdateProcessTechOrderBom(orderId, ProcessTechOrderBomDic[orderId], productionOrderBomDetails, ProcessSegmentQtyDic[orderId]);

                }
            }
            return errorMessage.ToString();
        }
        /// <summary>
        /// 替代料投料，修改需求数量
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="TechBomlists">制程Bom明细</param>
        /// <param name="orderBomDetails">生产订单Bom的明细</param>
        /// <param name="processSegmentQtyDic">这个用来保存物料的实际数量</param>
        public void SurplusSubstitutesUpdateProcessTechOrderBom(double orderId, List<ProcessTechOrderBom> TechBomlists, List<ProductionOrderBomDetail> orderBomDetails, Dictionary<double, Dictionary<double, Dictionary<string, decimal>>> processSegmentQtyDic)
        {
            // Maps each tech order id of the order to its NodeNumber, used to pick the latest step
            // when a remainder has to be placed.
            var NodeNumberDic = TechOrderListDic[orderId].ToDictionary(x => (double)x.Id, y => y.NodeNumber);
            foreach (var ps in processSegmentQtyDic.Keys)//按工序
            {
                Dictionary<double, Dictionary<string, decimal>> itemQtyDic = processSegmentQtyDic[ps];
                foreach (var itemid in itemQtyDic.Keys)//工序-物料属性ID
                {
                    foreach (string definition in itemQtyDic[itemid].Keys)//工序-物料属性名称
                    {
                        // Only pool entries with demand still left are settled.
                        if (itemQtyDic[itemid][definition] <= 0)
                            continue;
                        // The item's first production BOM detail, from any segment, decides
                        // whether the item is a substitute. Entries for main items are left alone.
                        var OrderBomDetail = orderBomDetails.FirstOrDefault(x => x.ItemId == itemid);
                        //如果不是替代料继续下一个
                        if (OrderBomDetail.MainMaterialId.HasValue == false)
                            continue;
                        var mianitemId = OrderBomDetail.MainMaterialId.Value;
                        var mianTechBomlists = TechBomlists.Where(x => x.ItemId == mianitemId && x.ProcessSegmentId == ps).ToList();
                        if (mianTechBomlists.Count == 0)
                            continue;
                        // mustQty is what the main item's rows on this segment already require,
                        // and sumQty is what the substitute's rows on all segments require. allQty
                        // adds the pool's remainder, giving the total that main item and
                        // substitute must cover together.
                        decimal mustQty = mianTechBomlists.Sum(x => x.RequireQty);//制程单主投料时候是计算出来的，这样就可以知道至少有多少物料
                        decimal sumQty = TechBomlists.Where(x => x.ItemId == itemid).Sum(x => x.RequireQty);//已经计算出副物料的数量
                        decimal allQty = mustQty + sumQty + itemQtyDic[itemid][definition];
                        decimal unitTotalQty = mianTechBomlists.Sum(x => x.UnitQty);
                        // With no unit quantity on the main rows there is no ratio to split by.
                        // Instead, the substitute's remainder is spread over its own rows,
                        // restricted to details whose main material is this main item.
                        if (unitTotalQty == 0)
                            SurplusMaterialUpdateProcessTechOrderBom(orderId, TechBomlists, orderBomDetails, processSegmentQtyDic, mianitemId);
                        else
                        {
                            // Splits allQty into whole sets of the main rows' unit quantities.
                            // Example: main rows A (UnitQty 2, RequireQty 10) and B (UnitQty 3,
                            // RequireQty 5), with 7 left in the pool and no substitute rows, give
                            // mustQty 15, allQty 22, unitTotalQty 5, number 4 and SurplusQty 2.
                            decimal SurplusQty = allQty % unitTotalQty;//余数
                            var number = (allQty - SurplusQty) / unitTotalQty;
                            foreach (var techOrderBom in mianTechBomlists)
                            {
                                // Each main row's target is its share of the whole sets.
                                // Continuing the example: A's target of 8 is below its 10, so A is
                                // left alone. B's target of 12 exceeds its 5, and mustQty 15
                                // covers 12, so B is raised to 12, mustQty drops to 3 and allQty
                                // to 10.
                                decimal tempQty = number * techOrderBom.UnitQty;
                                decimal reallyQty = techOrderBom.RequireQty;
                                if (reallyQty < tempQty)
                                {
                                    if (mustQty >= tempQty)
                                    {
                                        techOrderBom.RequireQty = tempQty;
                                        mustQty = mustQty - tempQty;
                                        allQty = allQty - tempQty;
                                        //其他制程的主料数量
                                        var itembom = mianTechBomlists.FirstOrDefault(x => x.ItemId == mianitemId && x.ProcessTechId != techOrderBom.ProcessTechId);
                                        // The raise is taken back from a main row of another
                                        // process tech, keeping the main item's total unchanged.
                                        // In the example, if A belongs to a different process
                                        // tech, A drops by 7 to 3.
                                        if (itembom != null)
                                            itembom.RequireQty = itembom.RequireQty - (tempQty - reallyQty);
                                    }
                                    else
                                    {
                                        // When the remaining main quantity cannot reach the
                                        // target, SubstituteMaterial fills the gap with the
                                        // substitute. The target is passed as its mustQty
                                        // parameter and the remaining main quantity as its sumQty
                                        // parameter.
                                        SubstituteMaterial(TechBomlists, itemid, techOrderBom, mianTechBomlists, mianitemId, tempQty, mustQty);
                                    }
                                }
                            }
                            // The part that does not fill a whole set goes to the substitute's row
                            // on the tech order with the highest NodeNumber; in the example, the 2
                            // left over go there.
                            if (SurplusQty > 0)//这段代码防止制程单BOM物料比例改变而生产订单BOM及其库存无法改变
                            {
                                var mianitem = TechBomlists.Where(x => x.ItemId == itemid).OrderByDescending(x => NodeNumberDic[(double)x.ProcessTechOrderId]).FirstOrDefault();
                                if (mianitem != null)
                                    mianitem.RequireQty += SurplusQty;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Makes a main row and its substitute together reach the target mustQty. If the substitute
        /// already has a row on the same process tech, that row is raised by the target minus both
        /// RequireQty values: target 12, main 5 and substitute 3 give +4, so 5 + 7 = 12. Otherwise
        /// the main row is cut to sumQty and a copy of it for the substitute takes the rest: target
        /// 12 and sumQty 8 give main 8 and substitute 4.
        /// </summary>
        public void SubstituteMaterial(List<ProcessTechOrderBom> TechBomlists, double itemid, ProcessTechOrderBom techOrderBom, List<ProcessTechOrderBom> mianTechBomlists, double mianitemId, decimal mustQty, decimal sumQty)
        {
            var itembom = TechBomlists.FirstOrDefault(x => x.ItemId == itemid && x.ProcessTechId == techOrderBom.ProcessTechId);
            if (itembom != null)
            {
                decimal QuantityReqPP = 0;//主料的需求数量
                var olitembom = mianTechBomlists.FirstOrDefault(x => x.ItemId == mianitemId && x.ProcessTechId == techOrderBom.ProcessTechId);
                if (olitembom != null)
                    QuantityReqPP = olitembom.RequireQty;
                decimal differ = mustQty - QuantityReqPP - itembom.RequireQty;
                totalQty = totalQty - QuantityReqPP - differ - itembom.RequireQty;
                itembom.RequireQty = itembom.RequireQty + differ;
            }
            else
            {
                techOrderBom.RequireQty = sumQty;
                sumQty = 0;
                totalQty -= sumQty;
                //替代品
                var cloneNew = new ProcessTechOrderBom();
                // The copy starts from the main row's values via Clone, then gets its own id, the
                // substitute item, the main item as MainMaterialId and the remaining quantity. It
                // is appended to the order's list, so later lookups in the same pass see it.
                cloneNew.Clone(techOrderBom, CloneOptions.ReadDbRow());
                cloneNew.Id = GenerateIdHelper.GetNewId<ProcessTechOrderBom>();
                cloneNew.ItemId = itemid;
                cloneNew.MainMaterialId = mianitemId;
                cloneNew.RequireQty = mustQty - techOrderBom.RequireQty;
                TechBomlists.Add(cloneNew);
            }
        }
        /// <summary>
        /// Gives a row without a tech order to each main-item pool entry that still has demand
        /// after the surplus step, matched by item, segment and ext-prop string. The row records
        /// the detail's DemandQty. Substitute entries are left to
        /// SurplusSubstitutesUpdateProcessTechOrderBom.
        /// </summary>
        public virtual void PutNotTechItemProcessTechOrderBom(List<ProcessTechOrderBom> processTechOrderBoms, List<ProductionOrderBomDetail> orderBomDetails, Dictionary<double, Dictionary<double, Dictionary<string, decimal>>> processSegmentQtyDic, double orderId)
        {
            foreach (var bps in processSegmentQtyDic.Keys)
            {
                foreach (var itemid in processSegmentQtyDic[bps].Keys)
                {
                    foreach (string definition in processSegmentQtyDic[bps][itemid].Keys)
                    {
                        if (processSegmentQtyDic[bps][itemid][definition] > 0)
                        {
                            // 0 in the pool stands for "no segment"; Load keys such details on 0
                            // as well, so the pool key is compared as is.
                            var OrderBomDetail = orderBomDetails.FirstOrDefault(x => x.ItemId == itemid && x.ProcessSegmentId == bps && GetItemValueDefinitionByProductionOrderBomDetail(x) == definition);
                            if (OrderBomDetail != null && OrderBomDetail.MainMaterialId.HasValue == false)
                            {
                                // No tech order is passed, so the row carries only the production
                                // order and segment, with UnitQty 1.
                                var techOrderBom = CreateProcessTechOrderBom(orderId, OrderBomDetail.ItemId, 1, OrderBomDetail.DemandQty, null, BomSourceType.ProductionOrderBom, bps);
                                techOrderBom.ItemExtPropName = OrderBomDetail.ItemExtPropName;
                                techOrderBom.ItemExtProp = OrderBomDetail.ItemExtProp;
                                PutProcessTechOrderBomDic(techOrderBom);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 将剩余物料数量分配到制程单BOM
        /// </summary>
        public void SurplusMaterialUpdateProcessTechOrderBom(double orderId, List<ProcessTechOrderBom> processTechOrderBoms, List<ProductionOrderBomDetail> orderBomDetails, Dictionary<double, Dictionary<double, Dictionary<string, decimal>>> processSegmentQtyDic, double? mainMaterialId = null)
        {
            // Walks the instance pool for the order rather than the parameter; callers in this
            // class pass ProcessSegmentQtyDic[orderId], so both refer to the same dictionaries.
            // Keys are copied to lists first so the loop can write zeros back through
            // DeductMaterialQuantity while iterating.
            var list = ProcessSegmentQtyDic[orderId].Keys.ToList();
            foreach (var ps in list)
            {
                List<double> itemList = ProcessSegmentQtyDic[orderId][ps].Keys.ToList();
                foreach (var itemId in itemList)
                {
                    List<string> definitionList = ProcessSegmentQtyDic[orderId][ps][itemId].Keys.ToList();
                    foreach (var definition in definitionList)
                    {
                        decimal qty = ProcessSegmentQtyDic[orderId][ps][itemId][definition];
                        if (qty <= 0)
                            continue;
                        // In the quantity pool segment 0 stands for "no segment", and Load keys
                        // such details and rows on 0 too, so the pool key is compared as is.
                        var OrderBomDetail = orderBomDetails.FirstOrDefault(x => x.ItemId == itemId && x.ProcessSegmentId == ps && GetItemValueDefinitionByProductionOrderBomDetail(x) == definition);
                        // With mainMaterialId null (the default), only main-item details qualify.
                        // SurplusSubstitutesUpdateProcessTechOrderBom passes a main item id to
                        // limit the pass to that item's substitutes.
                        if (OrderBomDetail != null && OrderBomDetail.MainMaterialId == mainMaterialId)
                        {
                            decimal average = 0;
                            var techBomList =
                                processTechOrderBoms.Where(
                                    x =>
                                        x.ItemId == itemId && x.ProcessSegmentId == ps
                                        && GetItemValueDefinitionByProcessTechOrderBom(x) ==
                                        definition).ToList();
                            // Rows of the same item, segment and ext-prop string share the
                            // remainder in proportion to their UnitQty.
                            var value = techBomList.Sum(x => x.UnitQty);
                            decimal leftNumber = 0;
                            if ((techBomList != null) && (techBomList.Count > 0))
                            {
                                // Example: 17 left and rows with UnitQty 2 and 3 give value 5,
                                // average 3 and leftNumber 2. The rows gain 6 and 9, the last row
                                // gains 2 more, and the pool entry is set to 0.
                                leftNumber = qty % value;
                                average = (qty - leftNumber) / value;//一组的数量
                                if (average > 0)
                                {
                                    techBomList.ForEach(su =>
                                    {
                                        su.RequireQty = su.RequireQty + su.UnitQty * average;
                                    });
                                    if (leftNumber > 0)
                                    {
                                        techBomList[techBomList.Count - 1].RequireQty += leftNumber;
                                    }
                                    DeductMaterialQuantity(orderId, ps, itemId, definition, -1);//已全部分配，剩余数量清零
                                }
                                // A remainder smaller than one set (4 left against a value of 5)
                                // goes entirely to the row on the earliest tech order by
                                // NodeNumber. That needs ProcessTechOrder loaded on each row.
                                if (average == 0 && (leftNumber > 0))
                                {
                                    techBomList = techBomList.OrderBy(x => x.ProcessTechOrder.NodeNumber).ToList(); //按工序从小到大
                                    techBomList[0].RequireQty = techBomList[0].RequireQty + leftNumber;
                                    DeductMaterialQuantity(orderId, ps, itemId, definition, -1);//已全部分配，剩余数量清零
                                }
                            }
                        }
                    }
                }
            }
        }
        #region 按加工过程顺序自动创建订单BOM
        /// <summary>
        /// 分配现有的制程单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="processTechOrders">制程单明细</param>
        /// <param name="orderBomDetails">生产订单BOM明细</param>
        private string DistributionProcessTechOrders(double orderId, List<ProcessTechOrder> processTechOrders, List<ProductionOrderBomDetail> orderBomDetails)
        {
            // Walks the tech orders in the caller's order and expands the product BOM bucket
            // matching each one's item and ext props into rows. The first error from
            // CheckTechItemProcessTechOrderBom ends the walk and is returned; rows already put for
            // earlier tech orders stay in ProcessTechOrderBomDic.
            string ErrorStr = string.Empty;
            foreach (var techOrderDetail in processTechOrders)
            {
                // A tech order without ProcessTechItemId looks up item 0; when no bucket has that
                // key, the tech order contributes nothing.
                var ItemId = techOrderDetail.ProcessTechItemId.GetValueOrDefault();
                var propInfoGrps = this.pvpool.SetPropertyGroup(techOrderDetail.ItemExtProp.ItemExtPropToList(techOrderDetail.ItemId));
                List<Tuple<List<ItemPropertyInfo>, List<ProductBomDetail>>> itemPropertyTuples = null;
                List<ProductBomDetail> details = null;
                if (PvlistProductBomDetailDic.TryGetValue(ItemId, out itemPropertyTuples))
                {
                    itemPropertyTuples.ForEach(p =>
                    {
                        // The last intersecting bucket wins, as in the other strategies.
                        if (ItemPropertyExtension.IntersectPropertyGroup(propInfoGrps, p.Item1))
                        {
                            details = p.Item2;
                        }
                    });
                    if (details == null)
                    {
                        continue;
                    }
                    foreach (var bomdetail in details)
                    {
                        double BomItemId = bomdetail.ItemId;
                        //存在生产该物料且有下道工序的制程单
                        var NextProceserr = processTechOrders.Exists(x => x.NextProcessTechOrderId.HasValue && x.ProcessTechItemId == BomItemId);
                        if (NextProceserr)
                        {
                            var techOrderBom = CreateProcessTechOrderBom(techOrderDetail.ProductOrderId, bomdetail.ItemId,
                                bomdetail.UnitQty, techOrderDetail.Qty * bomdetail.UnitQty, bomdetail.LossRate,
                                BomSourceType.ProductionOrderBom, bomdetail.ProcessSegmentId, techOrderDetail);
                            var extProp = this.GetItemExtProp(bomdetail);
                            var extPropName = this.GetItemExtPropName(bomdetail);
                            techOrderBom.ItemExtProp = extProp;
                            techOrderBom.ItemExtPropName = extPropName;
                            PutProcessTechOrderBomDic(techOrderBom);
                        }
                        //没有下部工序
                        else
                        {
                            // Example: UnitQty 2 on a tech order with Qty 5 needs 10 from the
                            // pool.
                            decimal yuliao = bomdetail.UnitQty * techOrderDetail.Qty;
                            ErrorStr = CheckTechItemProcessTechOrderBom(orderId, techOrderDetail, yuliao, ProcessSegmentQtyDic[orderId],
                                bomdetail, orderBomDetails);
                            if (!ErrorStr.IsNullOrEmpty())
                            {
                                // The first failure ends the whole distribution for this order,
                                // which is already in ErrorOrder.
                                return ErrorStr;
                            }
                        }
                    }
                }
            }

            return ErrorStr;
        }

        /// <summary>
        /// 判断制程单Bom明细
        /// </summary>
        /// <param name="orderId">订单</param>
        /// <param name="techOrder">制程单</param>
        /// <param name="requiredQty">制程配方明细数量</param>
        /// <param name="processSegmentQtyDic">分配到每个制程工序的物料</param>
        /// <param name="detail"></param>
        /// <param name="orderBomDetails"></param>
        /// <returns></returns>
        public string CheckTechItemProcessTechOrderBom(double orderId, ProcessTechOrder techOrder, decimal requiredQty, Dictionary<double, Dictionary<double, Dictionary<string, decimal>>> processSegmentQtyDic, ProductBomDetail detail, List<ProductionOrderBomDetail> orderBomDetails)
        {
            // Draws requiredQty of one product BOM item for one tech order from the pool, topping
            // up with substitutes when the item is short. The resulting rows go into
            // ProcessTechOrderBomDic. On failure it records the order in ErrorOrder and returns
            // the message; on success it returns an empty string.
            List<ProcessTechOrderBom> ptBoms = new List<ProcessTechOrderBom>();
            StringBuilder resultString = new StringBuilder();
            double itemId = detail.ItemId;
            // The segment key is 0 unless process info is on and the detail has a segment,
            // matching how Load keyed the pool.
            double ProcessSegmentId = 0;
            if (detail.ProcessSegmentId.HasValue && this.IsHasTechInfo)
                ProcessSegmentId = detail.ProcessSegmentId.Value;
            string definition = GetExtPropByProductBomDetail(detail);
            // If the item has no pool entry on this segment, the whole need must come from
            // substitutes, with 0 of the main item available. This branch creates no main-item
            // row.
            if (!processSegmentQtyDic[ProcessSegmentId].ContainsKey(itemId))
            {
                var clonereplate = GetSubstituteMaterial(techOrder, detail, itemId, 0, orderBomDetails, ProcessSegmentId, ref requiredQty);
                if (clonereplate == null || clonereplate.Count == 0)
                {
                    resultString.Append("生产订单[" + OrderDic[orderId].Code + "]，发生错误：[" + techOrder.ProTechName + "]未找到足够的替代料[" + detail.ItemCode + "] \n");
                    ErrorOrder.Add(orderId);
                    return resultString.ToString();
                }
                ptBoms.AddRange(clonereplate);
                PutProcessTechOrderBomDic(ptBoms);
                return resultString.ToString();
            }
            else if (!processSegmentQtyDic[ProcessSegmentId][itemId].ContainsKey(definition))
            {
                // The item exists, but not with this ext-prop string, so the order fails without
                // trying substitutes.
                resultString.Append("生产订单[" + OrderDic[orderId].Code + "]，发生错误：[" + techOrder.ProTechName + "]未找到足够的物料[" + detail.ItemCode + "] \n");
                ErrorOrder.Add(orderId);
                return resultString.ToString();
            }
            var leftqty = processSegmentQtyDic[ProcessSegmentId][itemId][definition];
            // The main item is short, so substitutes cover the gap, and requiredQty comes back
            // through ref lowered to what the main item supplies. Example: need 10 with 6 left,
            // and substitutes with demand 3 and 2. They give rows of 3 and 1, requiredQty becomes
            // 6, and the pool entry drops to 0.
            if (leftqty < requiredQty)
            {
                var clonereplate = GetSubstituteMaterial(techOrder, detail, itemId, leftqty, orderBomDetails, ProcessSegmentId, ref requiredQty);
                if (clonereplate == null || clonereplate.Count == 0)
                {
                    resultString.Append("生产订单[" + OrderDic[orderId].Code + "]，发生错误：[" + techOrder.ProTechName + "]未找到足够的替代料[" + detail.ItemCode + "] \n");
                    ErrorOrder.Add(orderId);
                    return resultString.ToString();
                }
                ptBoms.AddRange(clonereplate);
            }
            // The pool keeps what the main item has left after this draw; with enough stock, 10
            // available and 4 needed leave 6.
            processSegmentQtyDic[ProcessSegmentId][itemId][definition] = leftqty - requiredQty;
            // The main-item row carries requiredQty, possibly lowered by the substitute step, and
            // is put together with any substitute rows.
            var pobBomDetail = CreateProcessTechOrderBom(techOrder.ProductOrderId, detail.ItemId, detail.UnitQty, requiredQty, detail.LossRate, BomSourceType.ProductionOrderBom, detail.ProcessSegmentId, techOrder);
            var extProp = this.GetItemExtProp(detail);
            var extPropName = this.GetItemExtPropName(detail);
            pobBomDetail.ItemExtProp = extProp;
            pobBomDetail.ItemExtPropName = extPropName;
            ptBoms.Add(pobBomDetail);
            PutProcessTechOrderBomDic(ptBoms);
            return resultString.ToString();
        }
        /// <summary>
        /// Covers the shortfall (requiredQty minus productionBomQty) from production BOM details on
        /// the same segment whose MainMaterialId is itemId, largest remaining DemandQty first. Each
        /// pick lowers that detail's DemandQty and its pool entry, and requiredQty ends equal to
        /// productionBomQty. Returns an empty list when the substitutes' total demand is 0 or less
        /// before the shortfall is covered.
        /// </summary>
        public virtual EntityList<ProcessTechOrderBom> GetSubstituteMaterial(ProcessTechOrder techOrder, ProductBomDetail detail, double itemId, decimal productionBomQty, List<ProductionOrderBomDetail> orderBomDetails, double ProcessSegmentId, ref decimal requiredQty)
        {
            var returnProcessTechOrderBom = new EntityList<ProcessTechOrderBom>();
            var SubstituteMaterials = orderBomDetails.Where(x => x.MainMaterialId == itemId && x.ProcessSegmentId == ProcessSegmentId).ToList();
            var productOrderId = techOrder.ProductOrderId;
            // Each pass either uses up the largest substitute and loops again, or covers the rest
            // and sets requiredQty to productionBomQty, which ends the loop.
            while ((requiredQty - productionBomQty) > 0)
            {
                var QuantityAvailable = SubstituteMaterials.Sum(x => x.DemandQty);
                if (QuantityAvailable <= 0)
                    return new EntityList<ProcessTechOrderBom>();
                var OrderBomDetail = SubstituteMaterials.OrderByDescending(x => x.DemandQty).FirstOrDefault();
                var OrderBomDetailItemValueDefinition = GetItemValueDefinitionByProductionOrderBomDetail(OrderBomDetail);
                var OrderBomDetailItemId = OrderBomDetail.ItemId;
                var OrderBomDetailDemandQty = OrderBomDetail.DemandQty;
                // The shortfall exceeds this substitute, so it is taken whole: its DemandQty
                // becomes 0 and its pool entry is cleared with the -1 marker.
                if ((requiredQty - productionBomQty) > OrderBomDetailDemandQty)
                {
                    var newTechOrderBom = new ProcessTechOrderBom();
                    newTechOrderBom.ProductOrderId = techOrder.ProductOrderId;
                    newTechOrderBom.ProcessTechId = techOrder.ProcessTechId;
                    newTechOrderBom.ProcessTechOrderId = techOrder.Id;
                    newTechOrderBom.MainMaterialId = itemId;
                    newTechOrderBom.ItemId = OrderBomDetailItemId;
                    newTechOrderBom.UnitQty = detail.UnitQty;
                    newTechOrderBom.RequireQty = OrderBomDetailDemandQty;
                    newTechOrderBom.SourceType = BomSourceType.ProductionOrderBom;
                    returnProcessTechOrderBom.Add(newTechOrderBom);
                    requiredQty = requiredQty - OrderBomDetailDemandQty;
                    OrderBomDetail.DemandQty = 0;
                    DeductMaterialQuantity(productOrderId, detail.ProcessSegmentId.GetValueOrDefault(), OrderBomDetailItemId, OrderBomDetailItemValueDefinition, -1);
                }
                else
                {
                    // This substitute covers the rest; only the shortfall is taken from its
                    // DemandQty and from the pool.
                    var leftQty = (requiredQty - productionBomQty);
                    var newTechOrderBom = new ProcessTechOrderBom();
                    newTechOrderBom.ProductOrderId = techOrder.ProductOrderId;
                    newTechOrderBom.ProcessTechId = techOrder.ProcessTechId;
                    newTechOrderBom.ItemId = OrderBomDetailItemId;
                    newTechOrderBom.UnitQty = detail.UnitQty;
                    newTechOrderBom.RequireQty = leftQty;
                    newTechOrderBom.ProcessTechOrderId = techOrder.Id;
                    newTechOrderBom.MainMaterialId = itemId;
                    newTechOrderBom.SourceType = BomSourceType.ProductionOrderBom;
                    returnProcessTechOrderBom.Add(newTechOrderBom);
                    OrderBomDetail.DemandQty = OrderBomDetailDemandQty - (requiredQty - productionBomQty);
                    DeductMaterialQuantity(productOrderId, detail.ProcessSegmentId.GetValueOrDefault(), OrderBomDetailItemId, OrderBomDetailItemValueDefinition, requiredQty - productionBomQty);
                    requiredQty = productionBomQty;
                }
            }
            return returnProcessTechOrderBom;
        }

        /// <summary>
        /// Changes the pool entry for one order, segment, item and ext-prop string. Nothing happens
        /// when any level is missing.
        /// </summary>
        public void DeductMaterialQuantity(double orderId, double processSegmentId, double itemId, string definition, decimal qty)
        {
            if (ProcessSegmentQtyDic.ContainsKey(orderId))
            {
                if (ProcessSegmentQtyDic[orderId].ContainsKey(processSegmentId))
                {
                    if (ProcessSegmentQtyDic[orderId][processSegmentId].ContainsKey(itemId))
                    {
                        if (ProcessSegmentQtyDic[orderId][processSegmentId][itemId].ContainsKey(definition))
                        {
                            // -1 is a marker that clears the entry to 0, not an amount. Any other
                            // qty is subtracted, so 7 less 3 leaves 4.
                            if (qty == -1)
                            {
                                ProcessSegmentQtyDic[orderId][processSegmentId][itemId][definition] = 0;
                            }
                            else
                            {
                                ProcessSegmentQtyDic[orderId][processSegmentId][itemId][definition] -= qty;
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region 按工艺路径顺序自动创建订单BOM
        /// <summary>
        /// Strategy for product BOM with process info. Each production order's own item selects a
        /// product BOM bucket by the order's ext props. Each detail then becomes one row on the
        /// tech order whose process tech sits on the detail's segment, with the detail's UnitQty
        /// and RequireQty 0.
        /// </summary>
        public virtual string GenerateTechOrderBomByHasProcessSegment()
        {
            StringBuilder errorMessage = new StringBuilder();
            foreach (var item in OrderDic)
            {
                //生产订单
                var order = item.Value;
                var orderId = item.Key;
                List<Tuple<List<ItemPropertyInfo>, List<ProductBomDetail>>> tuples = null;
                List<ProductBomDetail> bomDetails = null;
                var ItemId = order.ItemId;
                // Load fetched product BOMs only for tech orders' ProcessTechItemIds, so a bucket
                // exists only if the order's item is also one of those. A bucket without an
                // intersecting group skips the order silently.
                if (PvlistProductBomDetailDic.ContainsKey(ItemId))
                {
                    var propertyInfos = pvpool.SetPropertyGroup(order.ItemExtProp.ItemExtPropToList(ItemId));
                    tuples = this.PvlistProductBomDetailDic[ItemId];
                    tuples.ForEach(p =>
                    {
                        if (ItemPropertyExtension.IntersectPropertyGroup(propertyInfos, p.Item1))
                        {
                            bomDetails = p.Item2;
                        }
                    });
                    if (bomDetails == null)
                    {
                        continue;
                    }
                }
                // An item with no bucket at all fails the order as having no product BOM.
                if (!PvlistProductBomDetailDic.TryGetValue(ItemId, out tuples))
                {
                    errorMessage.Append("生产订单[" + order.Code + "]生成制程单BOM，发生错误：未维护产品BOM \n");
                    ErrorOrder.Add(orderId);
                    continue;
                }

                // Rows are placed by segment, so any detail without a process segment fails the
                // order.
                if (bomDetails.Any(x => x.ProcessSegment == null))
                {
                    errorMessage.Append("生产订单[{0}]生成制程单BOM，发生错误：产品BOM存在没有维护制程信息的明细 \n".L10nFormat(order.Code));
                    ErrorOrder.Add(orderId);
                    continue;
                }
                List<ProcessTechOrder> ptOrders;
                if (!TechOrderListDic.TryGetValue(orderId, out ptOrders))
                {
                    continue;
                }
                // Tech orders without a process tech, or whose process tech has no segment, cannot
                // be matched and are dropped before matching.
                var processTechOrders = ptOrders.Where(X => X.ProcessTech != null).ToList();
                processTechOrders = processTechOrders.Where(X => X.ProcessTech.ProcessSegmentId != null).ToList();
                var processTechOrderBoms = new List<ProcessTechOrderBom>();
                foreach (ProductBomDetail bomDetail in bomDetails)
                {
                    // The row goes to the first tech order on the detail's segment; with none, the
                    // row has no tech order.
                    var techOrder = processTechOrders.FirstOrDefault(x => x.ProcessTech.ProcessSegmentId == bomDetail.ProcessSegmentId.Value);
                    ProcessTechOrderBom pto = CreateProcessTechOrderBom(orderId, bomDetail.ItemId, bomDetail.UnitQty, 0, null, BomSourceType.ProductBom, bomDetail.ProcessSegmentId, techOrder);
                    processTechOrderBoms.Add(pto);
                }
                ProcessTechOrderBomDic.Add(orderId, processTechOrderBoms);
            }
            return errorMessage.ToString();
        }
        #endregion

    }
}

/*
 * Splits production orders of an advance-plan simulation into several orders, following a list of
 * split settings, and copies the process tech orders, order relations and event schedules for each
 * new part. SaveSplitOrder runs four steps in a fixed order. Load reads the requested orders, plus
 * the orders linked above and below them, into keyed dictionaries. Validate rejects the whole
 * request if any loaded order is already split or merged, has no tech sheet yet, is locked or
 * reviewed, or has arranged tech orders. GenerateSplitOrders then builds new entities by walking
 * each order chain recursively, using the Gen dictionaries both as results and as the visited set.
 * SaveSplitOrders writes them all in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Services;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;

using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Scheduling.EventSchedules;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// The per-setting dictionaries are rebuilt for each split setting, while the Gen* collections
    /// are created with the instance and only ever added to. Results from every setting of a call
    /// therefore end up in the same collections.
    /// </summary>
    public class SaveSplitOrderHandle
    {
        /// <summary>
        /// Settings passed to SaveSplitOrder; Load takes the order ids from them and
        /// GenerateSplitOrders takes the split details.
        /// </summary>
        private List<SplitOrderSetting> SplitOrderParams{get;set;}

        #region 属性
        /// <summary>
        /// Every loaded product order, both the requested ones and the orders related above or
        /// below them, keyed by Code. Building it throws if two loaded orders share a code.
        /// </summary>
        private Dictionary<string, ProductOrder> PoOrderDic{get;set;}

        /// <summary>
        /// Loaded tech orders grouped by the Code of their product order, so split details that
        /// carry an original order code can find the source tech orders.
        /// </summary>
        private Dictionary<string, List<ProcessTechOrder>> PoTechOrderDic{get;set;}

        /// <summary>
        /// Relations whose NextOrderId is positive, keyed by NextOrderId; only the first relation
        /// per NextOrderId is kept.
        /// </summary>
        protected Dictionary<double, ProductOrderRealtionViewModel> TopOrderRelDic{get;set;}
            
        /// <summary>
        /// Relations keyed by the upper order's OrderId, each listing the lower orders
        /// (NextOrderId). SetTopOrderId reads it to find which operation of a parent a child feeds
        /// into.
        /// </summary>
        protected Dictionary<double, List<ProductOrderRealtionViewModel>> BottomOrderRelDic{get;set;}

        /// <summary>
        /// Stored relations keyed by the owning ProductOrderId. An entry's RelationProductOrderId
        /// points to the related order; the walk copies these relations for each split pair.
        /// </summary>
        private Dictionary<double, List<ProductOrderRelation>> OrderRelDic{get;set;}

        /// <summary>
        /// Event schedules of the loaded tech orders, keyed by ProcessTechOrderId, which are copied
        /// when a tech order is copied.
        /// </summary>
        private Dictionary<double, List<EventSchedule>> EventScheduleDic{get;set;}

        /// <summary>
        /// Split details of the current setting that reuse an existing order (IsSplited), keyed by
        /// Code; they are also the nodes of the chain walk.
        /// </summary>
        private Dictionary<string, SplitOrderDetail> SplitedOrgOrderDic{get;set;}

        /// <summary>
        /// Details of newly created parts grouped by OriginalCode, sorted by code length and then
        /// by code, so that list position j pairs the j-th part of linked orders.
        /// </summary>
        private Dictionary<string, List<SplitOrderDetail>> SplitedPoOrderDic{get;set;}

        /// <summary>
        /// Tech order details (PoType 1) of the current setting, grouped by the code of the product
        /// order they belong to.
        /// </summary>
        private Dictionary<string, List<SplitOrderDetail>> SplitPTOrderDic{get;set;}

        /// <summary>
        /// Every product order produced so far, mapped to its tech orders. Its keys are what gets
        /// saved and what SaveSplitOrder returns.
        /// </summary>
        private Dictionary<ProductOrder, List<ProcessTechOrder>> GenPoTechOrderDic{get;set;} = new Dictionary<ProductOrder, List<ProcessTechOrder>>();

        /// <summary>
        /// Produced orders keyed by Code. A key present here means that detail was already
        /// generated, which ends recursion and skips repeated settings.
        /// </summary>
        private Dictionary<string, ProductOrder> GenPoOrderDic{get;set;} = new Dictionary<string, ProductOrder>();

        /// <summary>
        /// New relations between split parts, keyed by the owning (upper) order.
        /// </summary>
        private Dictionary<ProductOrder, List<ProductOrderRelation>> GenPoOrderRelDic{get;set;} = new Dictionary<ProductOrder, List<ProductOrderRelation>>();

        /// <summary>
        /// Copied event schedules for copied tech orders, saved together with the other entities.
        /// </summary>
        private List<EventSchedule> GenEventScheduleList{get;set;} = new List<EventSchedule>();
        #endregion

        #region 控制类
        /// <summary>
        /// The three controllers are resolved from the service container when the instance is
        /// constructed.
        /// </summary>
        private ProductOrderController PoCtrl{get;set;} = AppRuntime.Service.Resolve<ProductOrderController>();

        private ProcessTechOrderController PoTechCtrl{get;set;} = AppRuntime.Service.Resolve<ProcessTechOrderController>();

        private ProductOrderRelationController OrderRelCtrl{get;set;} = AppRuntime.Service.Resolve<ProductOrderRelationController>();
        #endregion

        /// <summary>
        /// The order matters: Validate reads the dictionaries filled by Load, and Generate throws
        /// away nothing it built when Validate throws, because nothing is generated before
        /// validation passes.
        /// </summary>
        public List<double> SaveSplitOrder(List<SplitOrderSetting> splitOrderParams)
        {
            //赋值
            this.SplitOrderParams = splitOrderParams;
            
            //加载
            this.Load();

            //校验
            this.Validate();

            //生成
            this.GenerateSplitOrders();

            //保存
            this.SaveSplitOrders();

            // Returns the Ids of all produced orders, both reused originals and new copies.
            return this.GenPoTechOrderDic.Keys.Select(p => p.Id).ToList();
        }

        /// <summary>
        /// Loads the requested orders plus their direct neighbours above and below. It then loads
        /// the siblings reachable through those neighbours, so relations of the whole local group
        /// are available.
        /// </summary>
        private void Load()
        {
            var poIds = this.SplitOrderParams.Select(p=>p.OrderId).ToList();

            var poOrderList = this.PoCtrl.GetProductOrderList(poIds);
            var poTechOrderList = this.PoTechCtrl.GetTechOrderListByOrderIds(poIds);

            // Top relations give orders above the requested ones; bottom relations give orders
            // below them.
            var topPoOrderList = this.OrderRelCtrl.GetTopOrderList(poIds); 
            var bottomPoOrderList = this.OrderRelCtrl.GetBottomOrderList(poIds); 

            // For orders above that were not requested, also fetch what lies below them, which
            // picks up sibling branches of the requested orders.
            var oPoIds = topPoOrderList.Where(p => !poIds.Contains(p.OrderId)).Select(p=>p.OrderId).Distinct().ToList();
            var oBPOrderList = this.OrderRelCtrl.GetBottomOrderList(oPoIds);

            // Likewise, fetch what lies above the orders below that were not requested.
            oPoIds = bottomPoOrderList.Where(p => !poIds.Contains(p.OrderId)).Select(p => p.OrderId).Distinct().ToList();
            var oTPOrderList = this.OrderRelCtrl.GetTopOrderList(oPoIds);

            // Merges are deduplicated on the (OrderId, NextOrderId) pair, so a relation reached
            // both ways is kept once.
            topPoOrderList.AddRange(oTPOrderList.Where(p => !topPoOrderList.Any(q=>p.OrderId == q.OrderId && p.NextOrderId == q.NextOrderId)));
            bottomPoOrderList.AddRange(oBPOrderList.Where(p => !bottomPoOrderList.Any(q => p.OrderId == q.OrderId && p.NextOrderId == q.NextOrderId)));

            this.TopOrderRelDic = topPoOrderList.Where(p=> p.NextOrderId > 0).GroupBy(p=>p.NextOrderId).ToDictionary(p=>p.Key,p=>p.First());
            this.BottomOrderRelDic = bottomPoOrderList.GroupBy(p=>p.OrderId).ToDictionary(p=>p.Key,p=>p.ToList());

            // Collects the ids of every neighbouring order that is not already loaded, so their
            // orders and tech orders are loaded in one extra round.
            var opoId = new List<double>();
            opoId.AddRange(topPoOrderList.Select(p=>p.OrderId));
            opoId.AddRange(bottomPoOrderList.Select(p=>p.NextOrderId));
            opoId.RemoveAll(p => poIds.Contains(p));
            opoId = opoId.Distinct().ToList();

            var oPoOrderList = this.PoCtrl.GetProductOrderList(opoId);
            var oPoTechOrderList = this.PoTechCtrl.GetTechOrderListByOrderIds(opoId);
            poOrderList.AddRange(oPoOrderList);
            poTechOrderList.AddRange(oPoTechOrderList);

            // PoOrderDic and the grouping below require each tech order's ProductOrderId to belong
            // to a loaded order; otherwise the poCodeIdDic lookup throws.
            this.PoOrderDic = poOrderList.ToDictionary(p=>p.Code);
            var poCodeIdDic = poOrderList.ToDictionary(p=>p.Id,p=>p.Code);
            this.PoTechOrderDic = poTechOrderList.GroupBy(p=>poCodeIdDic[p.ProductOrderId]).ToDictionary(p=>p.Key,p=>p.ToList());

            var poIdList = poOrderList.Select(p=>p.Id).Distinct().ToList();
            // Relations are fetched for every loaded order, not only the requested ones, because
            // the walk copies relations between neighbours too.
            this.OrderRelDic = AppRuntime.Service.Resolve<ProductOrderController>()
                                                    .GetProductOrderRelations(poIdList)
                                                    .GroupBy(p=>p.ProductOrderId)
                                                    .ToDictionary(p=>p.Key,p=>p.ToList());

            // Tech order ids drive the event schedule load, so schedules exist for any tech order
            // that may be copied.
            var ptIdList = poTechOrderList.Select(p=>p.Id).Distinct().ToList();

            var eventScheduleList =  AppRuntime.Service.Resolve<CriticalEventScheduleController>().GetEventSchedules(ptIdList); 
            this.EventScheduleDic = eventScheduleList.GroupBy(p=>p.ProcessTechOrderId)
                                                     .ToDictionary(p=>p.Key,p=>p.ToList());
        }

        /// <summary>
        /// Each check covers every loaded order, including neighbours. The first failing check
        /// throws a ValidationException listing the offending order codes, and later checks are not
        /// run.
        /// </summary>
        private void Validate()
        {
            var unArrangeStates = new List<ProductOrderState>(){
                                        ProductOrderState.UnGenProcessTechSheet,
                                        ProductOrderState.SubcontractProcurement,
                                        ProductOrderState.OnGenProcessTechSheet
                                    };

            var arrangeStates = new List<ProcessTechOrderState>(){
                                        ProcessTechOrderState.GeneratedSheet,
                                        ProcessTechOrderState.ArrangeSchedule,
                                        ProcessTechOrderState.Executing,
                                        ProcessTechOrderState.Executed
                                    };

            // A non-empty RelevantCode marks an order that was already split or merged, which
            // CreateProductOrder itself sets on split originals.
            var isSplitPos = this.PoOrderDic.Values.Where(p=>!string.IsNullOrEmpty(p.RelevantCode)).ToList();
            if(isSplitPos.Count > 0)
            {
                var poCodes = isSplitPos.Select(p=>p.Code).Concat("、");
                var errMsg = "生产订单【{0}】已拆单或者合单，不允许拆单".L10nFormat(poCodes);
                throw new ValidationException(errMsg);
            }

            // These order states mean no process tech sheet exists yet, so there is nothing to
            // split.
            var unArrangePoOrders = this.PoOrderDic.Values.Where(p=> unArrangeStates.Contains(p.OrderState)).ToList();
            if(unArrangePoOrders.Count > 0)
            {
                var poCodes = unArrangePoOrders.Select(p=>p.Code).Concat("、");
                var errMsg = "生产订单【{0}】未生成制程工艺单，不允许拆单".L10nFormat(poCodes);
                throw new ValidationException(errMsg);
            }

            // Locked or reviewed orders cannot be split.
            var lockedOrReviewedPoOrders = this.PoOrderDic.Values.Where(p=>p.IsLocked || p.ReviewStatus == ReviewStatus.Reviewed).ToList();
            if(lockedOrReviewedPoOrders.Count > 0)
            {
                var poCodes = lockedOrReviewedPoOrders.Select(p=>p.Code).Concat("、");
                var errMsg = "生产订单【{0}】已经锁定或评审，不允许拆单".L10nFormat(poCodes);
                throw new ValidationException(errMsg);
            }

            // An order counts as scheduled if any of its tech orders is in a generated, arranged,
            // executing or executed state.
            var arrangeOrderCodes = this.PoTechOrderDic.Where(p=>p.Value.Any(q=> arrangeStates.Contains(q.OrderState))).Select(p=>p.Key).ToList();
            var arrangedPoOrders = this.PoOrderDic.Where(p=>arrangeOrderCodes.Contains(p.Key)).Select(p=>p.Value).ToList();
            if(arrangedPoOrders.Count > 0)
            {
                var poCodes = arrangedPoOrders.Select(p=>p.Code).Concat("、");
                var errMsg = "生产订单【{0}】已排程，不允许拆单".L10nFormat(poCodes);
                throw new ValidationException(errMsg);
            }
        }
        #region 保存对象
        /// <summary>
        /// Gathers everything generated into entity lists and saves them inside a single
        /// transaction scope, which is completed only after all four saves return.
        /// </summary>
        private void SaveSplitOrders()
        {
            //计划订单
            EntityList<ProductOrder> poOrderList = new EntityList<ProductOrder>();

            //订单工艺单
            EntityList<ProcessTechOrder> poTechOrderList = new EntityList<ProcessTechOrder>();

            EntityList<ProductOrderRelation> poOrderRelList = new EntityList<ProductOrderRelation>();

            //工艺单事件
            EntityList<EventSchedule> poEventScheduleList = new EntityList<EventSchedule>();

            // Top orders (Id equals TopOrderId) sort first, because OrderByDescending places true
            // before false; the rest follow by Code.
            var newPoOrders = this.GenPoTechOrderDic.Select(p=>p.Key)
                                                    .OrderByDescending(p => p.Id == p.TopOrderId)
                                                    .ThenBy(p=>p.Code)
                                                    .ToList();
            poOrderList.AddRange(newPoOrders);
            
            var newPoTechOrders = this.GenPoTechOrderDic.SelectMany(p=>p.Value).ToList();
            poTechOrderList.AddRange(newPoTechOrders);

            var newPoOrderRels = this.GenPoOrderRelDic.SelectMany(p=>p.Value).ToList();
            poOrderRelList.AddRange(newPoOrderRels);

            poEventScheduleList.AddRange(this.GenEventScheduleList);

            using(var trans = DbAccesserFactory.TransactionScope(ApsAdvanceSimCoreEntityDataProvider.ConnectionStringName))
            {
                // Orders are saved first, then relations, tech orders and event schedules, which
                // reference the orders and tech orders by Id.
                RepositoryFactory.Save(poOrderList);
                RepositoryFactory.Save(poOrderRelList);
                RepositoryFactory.Save(poTechOrderList);
                RepositoryFactory.Save(poEventScheduleList);
                trans.Complete();
            }
        }
        #endregion
        
        /// <summary>
        /// For each setting, rebuilds the three detail dictionaries, generates from the setting's
        /// own reused original, walks the linked orders up and down, and then sets top ids for the
        /// new parts.
        /// </summary>
        private void GenerateSplitOrders()
        {
            foreach(var tmpSplitOrder in this.SplitOrderParams)
            {
                // Details of the setting's own order and of its related orders are combined, so
                // one walk can cover the whole linked group.
                var splitOrderDetails = new List<SplitOrderDetail>();
                splitOrderDetails.AddRange(tmpSplitOrder.SplitOrderDetailList);
                splitOrderDetails.AddRange(tmpSplitOrder.RelSplitOrderDetailList);

                // Throws if two reused-original details share a Code.
                this.SplitedOrgOrderDic = splitOrderDetails.Where(p=> p.PoType == 0 && p.IsSplited)
                                                           .ToDictionary(p=>p.Code);

                // Example: parts PO1-10 and PO1-2 sort as PO1-2 (length 5) before PO1-10 (length
                // 6), so numeric suffixes keep their natural order.
                this.SplitedPoOrderDic = splitOrderDetails.Where(p=> p.PoType == 0 && !p.IsSplited)
                                                          .GroupBy(p=>p.OriginalCode)
                                                          .ToDictionary(p=>p.Key,p=>p.OrderBy(q=>q.Code.Length).ThenBy(q=>q.Code).ToList());

                this.SplitPTOrderDic = splitOrderDetails.Where(p=>p.PoType == 1)
                                                        .GroupBy(p=>p.ProductOrderCode)
                                                        .ToDictionary(p=>p.Key,p=>p.ToList());

                SplitOrderDetail currPoDetail = null;
                // A request whose own code has no reused-original entry, or whose orders an earlier
                // request's chain walk already generated, is skipped entirely.
                if(!SplitedOrgOrderDic.TryGetValue(tmpSplitOrder.Code, out currPoDetail) || currPoDetail == null
                    || this.GenPoOrderDic.ContainsKey(currPoDetail.Code))
                {
                    continue;
                }

                // Index 0 of the result is the reused original and indexes 1..n are the new parts,
                // in SplitedPoOrderDic order.
                var currPoList = this.GenProductOrders(currPoDetail);

                this.SetPreProductOrder(currPoDetail, currPoList);
                this.SetNextProductOrder(currPoDetail, currPoList);
                
                // Only new parts (Code differs from OriginalCode) take part in top id propagation
                // and cross-order tech linking.
                this.SetTopOrderId(splitOrderDetails.Where(p=> p.PoType == 0 && p.Code != p.OriginalCode).ToList());
            }
        }

        /// <summary>
        /// Generates the upper orders whose Code equals the current detail's PreCode and copies
        /// their relation to the current order for each split pair. It then continues the walk from
        /// each upper order in both directions.
        /// </summary>
        private void SetPreProductOrder(SplitOrderDetail currPoDetail, List<ProductOrder> currPoList)
        {
            var prePoDetails = SplitedOrgOrderDic.Values.Where(p=>p.Code == currPoDetail.PreCode).ToList();
            for(var i=0; i<prePoDetails.Count; i++)
            {
                var preSplitOrderDetail = prePoDetails[i];
                // Already generated means already visited, so the walk does not loop back.
                if(GenPoOrderDic.Any(p=>p.Key == preSplitOrderDetail.Code))
                {
                    continue;
                }
                
                var prePoList = this.GenProductOrders(preSplitOrderDetail);

                List<ProductOrderRelation> orderRelations;
                // If the upper original has no stored relations, its split parts are left unlinked
                // and the walk does not continue from it.
                this.OrderRelDic.TryGetValue(prePoList[0].Id, out orderRelations);
                if(orderRelations == null)
                {
                    continue;
                }

                // Keeps only the original relations from the upper original to the current
                // original, both at index 0.
                orderRelations = orderRelations.Where(p=>p.RelationProductOrderId == currPoList[0].Id).ToList();

                List<SplitOrderDetail> origSplitOrderDetails;
                if(this.SplitedPoOrderDic.TryGetValue(preSplitOrderDetail.OriginalCode, out origSplitOrderDetails))
                {
                    // Part j of the upper order is linked to part j of the current order. Example:
                    // A and B each split into 2 new parts: copies A-1→B-1 and A-2→B-2 of the A→B
                    // relation. Both lists need at least Count+1 entries.
                    for(var j = 1; j <= origSplitOrderDetails.Count; j++)
                    {
                        var prePo = prePoList[j];

                        var currPo = currPoList[j];

                        // Fresh copies are made for each pair so every relation gets its own Id.
                        var newOrderRelations = this.CopyOrderRelation(orderRelations);
                        newOrderRelations.ForEach(p=>{
                            p.ProductOrderId = prePo.Id;
                            p.RelationProductOrderId = currPo.Id;
                        });

                        List<ProductOrderRelation> poOrderRels;
                        // Relations are stored under the upper part, matching how OrderRelDic keys
                        // relations by their owning order.
                        if(this.GenPoOrderRelDic.TryGetValue(prePo, out poOrderRels))
                        {
                            poOrderRels.AddRange(newOrderRelations);
                        }
                        else{
                            this.GenPoOrderRelDic.Add(prePo,newOrderRelations);
                        }
                    }
                }

                // Recurses from the upper detail so its own neighbours on both sides are generated
                // as well.
                SetPreProductOrder(preSplitOrderDetail, prePoList);
                SetNextProductOrder(preSplitOrderDetail, prePoList);
            }
        }

        /// <summary>
        /// Mirror of SetPreProductOrder for lower orders, whose PreCode is the current detail's
        /// Code. Here the current order owns the relation to the lower order.
        /// </summary>
        private void SetNextProductOrder(SplitOrderDetail currPoDetail, List<ProductOrder> currPoList)
        {
            var nextPoDetails = this.SplitedOrgOrderDic.Values.Where(p=>p.PreCode == currPoDetail.Code).ToList();
            for(var i=0; i<nextPoDetails.Count; i++)
            {
                var nextSplitOrderDetail = nextPoDetails[i];
                if(GenPoOrderDic.Any(p=>p.Key == nextSplitOrderDetail.Code))
                {
                    continue;
                }

                var nextPoList = this.GenProductOrders(nextSplitOrderDetail);

                List<ProductOrderRelation> orderRelations;
                // Relations are looked up under the current original, because it is the upper side
                // of the link.
                this.OrderRelDic.TryGetValue(currPoList[0].Id, out orderRelations);
                if(orderRelations == null)
                {
                    continue;
                }

                orderRelations = orderRelations.Where(p=>p.RelationProductOrderId == nextPoList[0].Id).ToList();

                List<SplitOrderDetail> origSplitOrderDetails;
                if(this.SplitedPoOrderDic.TryGetValue(nextSplitOrderDetail.OriginalCode, out origSplitOrderDetails))
                {
                    // Pairs part j of the current order with part j of the lower order, in the
                    // same way as in SetPreProductOrder.
                    for(var j = 1; j <= origSplitOrderDetails.Count; j++)
                    {
                        var currPo = currPoList[j];
                        var nextPo = nextPoList[j];

                        var newOrderRelations = this.CopyOrderRelation(orderRelations);
                        newOrderRelations.ForEach(p=>{
                            p.ProductOrderId = currPo.Id;
                            p.RelationProductOrderId = nextPo.Id;
                        });

                        List<ProductOrderRelation> poOrderRels;
                        if(this.GenPoOrderRelDic.TryGetValue(currPo, out poOrderRels))
                        {
                            poOrderRels.AddRange(newOrderRelations);
                        }
                        else{
                            this.GenPoOrderRelDic.Add(currPo,newOrderRelations);
                        }
                    }
                }

                // Recurses down first and then up, so sibling branches of the lower order are
                // reached too.
                SetNextProductOrder(nextSplitOrderDetail, nextPoList);
                SetPreProductOrder(nextSplitOrderDetail, nextPoList);
            }
        }

        /// <summary>
        /// Produces the order for the detail itself and then one order per new part that shares its
        /// OriginalCode. For a reused original this yields the whole split group in index order.
        /// </summary>
        private List<ProductOrder> GenProductOrders(SplitOrderDetail poDetail)
        {
            var genPoList = new List<ProductOrder>();
            genPoList.Add(this.GenProductOrder(poDetail));

            List<SplitOrderDetail> splitOrderDetails;
            if(SplitedPoOrderDic.TryGetValue(poDetail.OriginalCode, out splitOrderDetails))
            {
                foreach(var tmpPoDetail in splitOrderDetails)
                {
                    genPoList.Add(this.GenProductOrder(tmpPoDetail));
                }
            }
            return genPoList;
        }
        private ProductOrder GenProductOrder(SplitOrderDetail poDetail)
        {
            var genPo = CreateProductOrder(poDetail);

            // Registering by code here is what later marks the detail as visited.
            GenPoOrderDic[genPo.Code] = genPo;

            var newPoTechOrders = new List<ProcessTechOrder>();

            List<SplitOrderDetail> ptDetails;
            // The source tech orders are looked up by the OriginalCode of the first tech detail,
            // which names the original product order.
            if(SplitPTOrderDic.TryGetValue(poDetail.Code, out ptDetails) && ptDetails.Count > 0)
            {
                List<ProcessTechOrder> poTechOrders;
                PoTechOrderDic.TryGetValue(ptDetails[0].OriginalCode, out poTechOrders);

                // After this loop, a new copy (not a reused original) gets its Next links rebuilt
                // between its new tech orders. Both lists are sorted by code length and then code,
                // so equal positions correspond.
                foreach(var tmpPtDetail in ptDetails)
                {
                    // Each tech order is reattached to the produced order's Id, which is a fresh
                    // Id for copies.
                    var genPoTechOrder = CreateProcessTechOrder(tmpPtDetail,poTechOrders);
                    genPoTechOrder.ProductOrderId = genPo.Id;
                    newPoTechOrders.Add(genPoTechOrder);
                } 

                //订单节点工序工艺路线连接
                if(!poDetail.IsSplited) this.BulidProcessTechOrderRel(poTechOrders.OrderBy(p=>p.Code.Length).ThenBy(p=>p.Code).ToList(), newPoTechOrders.OrderBy(p=>p.Code.Length).ThenBy(p=>p.Code).ToList());
            }
            // Stored even when empty, so every produced order is saved and returned.
            GenPoTechOrderDic[genPo] = newPoTechOrders;

            return genPo;
        }

        #region 生成对象
        /// <summary>
        /// A reused original (IsSplited) returns the loaded instance itself. Otherwise the original
        /// named by OriginalCode is copied with a new Id, and both are stamped with split markers.
        /// Returns null if the order is not found.
        /// </summary>
        private ProductOrder CreateProductOrder(SplitOrderDetail poDetail)
        {
            ProductOrder splitPo = null;
            ProductOrder orgPo = null;
            if(poDetail.IsSplited)
            {
                this.PoOrderDic.TryGetValue(poDetail.Code, out splitPo);
            }else if(this.PoOrderDic.TryGetValue(poDetail.OriginalCode, out orgPo))
            {
                splitPo = CopyOrder(orgPo);

                // The original is stamped in place. It is the same instance that a reused-original
                // detail returns, so the stamps are saved when that original is generated.
                orgPo.SplitProductOrderId = orgPo.Id;
                orgPo.RelevantCode = orgPo.Code;
                orgPo.ChangeType = OrderChangeType.Splited;
                
                // The copy points back to the original's Id. SetTopOrderId uses this to find the
                // original parent relation.
                splitPo.SplitProductOrderId = orgPo.Id;
                splitPo.RelevantCode = orgPo.Code;
            }
            
            if(splitPo == null) return splitPo;

            //赋值
            splitPo.Code = poDetail.Code;
            // Code, quantity and suggested dates always come from the split detail.
            splitPo.Qty = poDetail.Qty;
            splitPo.SuggestStart = poDetail.StartDate;
            splitPo.SuggestEnd = poDetail.EndDate;

            return splitPo;
        }

        /// <summary>
        /// Finds the source tech order whose code matches the detail's code with the order code
        /// mapped back to the original. It reuses that tech order for the original order, or copies
        /// it and its event schedules for a new part.
        /// </summary>
        private ProcessTechOrder CreateProcessTechOrder(SplitOrderDetail poDetail, List<ProcessTechOrder> poTechOrders)
        {
            ProcessTechOrder poTechOrder = null;
            List<EventSchedule> eventSchedules = null;
            // Example: detail code PO1-1-01 with ProductOrderCode PO1-1 and OriginalCode PO1 gives
            // refCode PO1-01.
            var refCode = poDetail.Code.Replace(poDetail.ProductOrderCode, poDetail.OriginalCode);
            poTechOrder = poTechOrders.FirstOrDefault(p=>p.Code == refCode); 
            if(poDetail.ProductOrderCode != poDetail.OriginalCode)
            {
                // The old Id is kept because the copy has a fresh Id, and schedules are found
                // under the old one.
                var oldPtId = poTechOrder.Id;
                var newPoTechOrder = CopyOrder(poTechOrder);
                poTechOrder = newPoTechOrder;

                if(EventScheduleDic.TryGetValue(oldPtId, out eventSchedules))
                {
                    // Copied schedules are re-pointed to the new tech order and queued for saving.
                    var newEventSchedules = CopyEventSchedule(eventSchedules);

                    newEventSchedules.ForEach(p=>{
                        p.ProcessTechOrderId = newPoTechOrder.Id;
                    });

                    this.GenEventScheduleList.AddRange(newEventSchedules);
                }    
            }

            poTechOrder.Code = poDetail.Code;
            poTechOrder.Qty = poDetail.Qty;
            poTechOrder.SuggestStart = poDetail.StartDate;
            poTechOrder.SuggestEnd = poDetail.EndDate;
            

            return poTechOrder;
        }
        #endregion
       
        /// <summary>
        /// Gives each new top part (no PreCode) its own Id as TopOrderId, then pushes that id down
        /// its chain.
        /// </summary>
        private void SetTopOrderId(List<SplitOrderDetail> splitOrders)
        {
            var topOrders = splitOrders.Where(p=>string.IsNullOrEmpty(p.PreCode)).ToList();
            foreach(var topOrder in topOrders)
            {
                if(this.GenPoOrderDic.ContainsKey(topOrder.Code))
                {
                    // Only parts that were actually generated are handled.
                    this.GenPoOrderDic[topOrder.Code].TopOrderId = this.GenPoOrderDic[topOrder.Code].Id; 
                    SetTopOrderId(splitOrders,topOrder);
                }
            }
        }
        /// <summary>
        /// Copies the parent's TopOrderId to each generated child. It also links the child's end
        /// tech order to the parent's tech order that the original relation names as the entry
        /// point, then recurses into each child.
        /// </summary>
        private void SetTopOrderId(List<SplitOrderDetail> splitOrders, SplitOrderDetail preSplitOrder)
        {
            var nextSplitOrders = splitOrders.Where(p=>p.PreCode == preSplitOrder.Code).ToList();
            if(nextSplitOrders.Count == 0)
            {
                return;
            }

            //上一层的节点
            var preOrder = this.GenPoOrderDic[preSplitOrder.Code];

            //上一层的节点的工序
            List<ProcessTechOrder> preTechOrders = null;
            this.GenPoTechOrderDic.TryGetValue(preOrder, out preTechOrders);

            var tmpPreOrder = preOrder;
            // For a new part, the relations are read from its reused original, because only
            // originals have loaded bottom relations.
            if(preSplitOrder.Code != preSplitOrder.OriginalCode)
                tmpPreOrder = this.GenPoOrderDic[preSplitOrder.OriginalCode];

            // Throws if the original has no bottom relations loaded.
            var preOrderRels = this.BottomOrderRelDic[tmpPreOrder.Id];
            
            foreach(var tmpSplitOrder in nextSplitOrders)
            {
                ProductOrder currPo = null;
                List<ProcessTechOrder> curPoTechOrders = null;
                if(this.GenPoOrderDic.TryGetValue(tmpSplitOrder.Code, out currPo))
                {
                    currPo.TopOrderId = preOrder.TopOrderId;

                    // Tech orders are linked only when both parent and child have some.
                    if(preTechOrders != null && preTechOrders.Count > 0 && this.GenPoTechOrderDic.TryGetValue(currPo, out curPoTechOrders)
                        && curPoTechOrders != null && curPoTechOrders.Count > 0)
                    {
                        // The child's SplitProductOrderId holds its original's Id, which matches
                        // NextOrderId in the original's bottom relations.
                        var currOrderRel = preOrderRels.First(p=>p.NextOrderId == currPo.SplitProductOrderId);
                        // The child's end node is the tech order that hands over to the parent.
                        var preProcessTech = curPoTechOrders.First(p=>p.IsEndNode);
                        var curProcessTech = preTechOrders.First(p=>currOrderRel.FirstProcessTechId == p.ProcessTechId);
                        
                        // Both next pointers point the child's last operation at the parent
                        // operation given by FirstProcessTechId.
                        preProcessTech.NextProcessTechOrderId = curProcessTech.Id;
                        preProcessTech.NextSchedulingOrderId = curProcessTech.Id;
                    }
                }
                
                // Recursion also runs for children that were not generated, so deeper generated
                // parts still receive their top id.
                SetTopOrderId(splitOrders, tmpSplitOrder);
            }
        }
        
        /// <summary>
        /// Rebuilds the Next pointers of new tech orders by position. Example: originals [Id 11 →
        /// Next 12, Id 12] and new [a, b] give a.Next = b.Id. Pointers that leave the original list
        /// become null.
        /// </summary>
        private void BulidProcessTechOrderRel(List<ProcessTechOrder> poOrgOrders, List<ProcessTechOrder> newOrders)
        {
            for(var i = 0; i<poOrgOrders.Count; i++)
            {
                var orgOrder = poOrgOrders[i];
                if(orgOrder.NextProcessTechOrderId.HasValue && orgOrder.NextProcessTechOrderId > 0)
                {
                    var orgNextPo = poOrgOrders.FirstOrDefault(p=>p.Id == orgOrder.NextProcessTechOrderId.Value);
                    if(orgNextPo != null)
                        newOrders[i].NextProcessTechOrderId = newOrders[poOrgOrders.IndexOf(orgNextPo)].Id;
                    else
                        newOrders[i].NextProcessTechOrderId = null;
                }
                else
                {
                    newOrders[i].NextProcessTechOrderId = null;
                }

                if(orgOrder.NextSchedulingOrderId.HasValue && orgOrder.NextSchedulingOrderId > 0)
                {
                    var orgNextPo = poOrgOrders.FirstOrDefault(p=>p.Id == orgOrder.NextSchedulingOrderId.Value);
                    if(orgNextPo != null)
                        newOrders[i].NextSchedulingOrderId = newOrders[poOrgOrders.IndexOf(orgNextPo)].Id;  
                    else 
                        newOrders[i].NextSchedulingOrderId = null;
                }
                else
                {
                    newOrders[i].NextSchedulingOrderId = null;
                }
            }
        }

        #region 复制对象
        /// <summary>
        /// Copies the order's fields onto a new order with a fresh Id. ChangeType is reset to None,
        /// and the caller overwrites Code, quantity and dates.
        /// </summary>
        private ProductOrder CopyOrder(ProductOrder tmpPo)
        {
            ProductOrder po = new ProductOrder();
            po.GenerateId();
            
            po.RequireDelivery = tmpPo.RequireDelivery;
            po.PromiseDelivery = tmpPo.PromiseDelivery;
            po.Priority = tmpPo.Priority;
            po.SaleNo = tmpPo.SaleNo;
            po.RawMaterialDate = tmpPo.RawMaterialDate;
            po.RelevantCode = tmpPo.RelevantCode;
            po.OrderState = tmpPo.OrderState;
            po.CustomerId = tmpPo.CustomerId;
            po.DataSource = tmpPo.DataSource;
            po.ItemId = tmpPo.ItemId;
            po.ItemName = tmpPo.ItemName;
            po.ProcessTechRouteId = tmpPo.ProcessTechRouteId;
            po.ProcessTechRouteName = tmpPo.ProcessTechRouteName;
            po.SplitProductOrderId = tmpPo.SplitProductOrderId;
            po.MergeProductOrderId = tmpPo.MergeProductOrderId;
            po.ChangeType = OrderChangeType.None;
            po.FactoryId = tmpPo.FactoryId;
            po.OrderType = tmpPo.OrderType;
            po.BottleneckPlanNo = tmpPo.BottleneckPlanNo;
            po.ReviewStatus = tmpPo.ReviewStatus;
            po.RealStatus = tmpPo.RealStatus;
            po.AssignUserId = tmpPo.AssignUserId;
            po.AssignDate = tmpPo.AssignDate;
            po.AssignBasis = tmpPo.AssignBasis;
            po.IsLocked = tmpPo.IsLocked;
            po.OrderArea = tmpPo.OrderArea;

            po.Code = tmpPo.Code;
            po.Qty = tmpPo.Qty;
            po.SuggestStart = tmpPo.SuggestStart;
            po.SuggestEnd = tmpPo.SuggestEnd;

            // TopOrderId is carried over until SetTopOrderId replaces it for parts it reaches.
            po.TopOrderId = tmpPo.TopOrderId;

            return po;
        }

        /// <summary>
        /// Copies the tech order's fields with a fresh Id. ProductOrderId and the Next pointers
        /// still refer to the source until the caller rewrites them.
        /// </summary>
        private ProcessTechOrder CopyOrder(ProcessTechOrder tmpPoTech)
        {
            ProcessTechOrder poTech = new ProcessTechOrder();
            poTech.GenerateId();

            poTech.MergeOrderAttr = tmpPoTech.MergeOrderAttr;
            poTech.RawMaterialDate = tmpPoTech.RawMaterialDate;
            poTech.CruxCompleteDate = tmpPoTech.CruxCompleteDate;
            poTech.IsProgressComplete = tmpPoTech.IsProgressComplete;
            poTech.TransferBatch = tmpPoTech.TransferBatch;
            poTech.TransportTime = tmpPoTech.TransportTime;
            poTech.IsStartNode = tmpPoTech.IsStartNode;
            poTech.IsEndNode = tmpPoTech.IsEndNode;
            poTech.ProductRelation = tmpPoTech.ProductRelation;
            poTech.ProcessTechId = tmpPoTech.ProcessTechId;
            poTech.ResourceGroupId = tmpPoTech.ResourceGroupId;
            poTech.ProcessTechRouteId = tmpPoTech.ProcessTechRouteId;
            poTech.ProcessTechItemId = tmpPoTech.ProcessTechItemId;
            poTech.OrderState = tmpPoTech.OrderState;
            poTech.BatchRatio = tmpPoTech.BatchRatio;
            poTech.IsLocked = tmpPoTech.IsLocked;
            poTech.CriticalEventFlowId = tmpPoTech.CriticalEventFlowId;

            poTech.Code = tmpPoTech.Code;
            poTech.Qty = tmpPoTech.Qty;
            poTech.SuggestStart = tmpPoTech.SuggestStart;
            poTech.SuggestEnd = tmpPoTech.SuggestEnd;

            poTech.ProductOrderId = tmpPoTech.ProductOrderId;
            poTech.NextProcessTechOrderId = tmpPoTech.NextProcessTechOrderId;
            poTech.NextSchedulingOrderId = tmpPoTech.NextSchedulingOrderId;

            return poTech;
        }

        /// <summary>
        /// Creates one relation per source with a fresh Id. The endpoints are copied and then
        /// overwritten by the caller.
        /// </summary>
        private List<ProductOrderRelation> CopyOrderRelation(List<ProductOrderRelation> tmpOrderRels)
        {
            var newOrderRels = new List<ProductOrderRelation>();
            foreach(var tmpOrderRel in tmpOrderRels)
            {
                var orderRel = new ProductOrderRelation();
                orderRel.GenerateId();

                orderRel.TransferBatch = tmpOrderRel.TransferBatch;
                orderRel.TransportTime = tmpOrderRel.TransportTime;
                orderRel.ProductRelation = tmpOrderRel.ProductRelation;
                orderRel.RelRouteNodeId = tmpOrderRel.RelRouteNodeId;
                orderRel.ProductOrderId = tmpOrderRel.ProductOrderId;
                orderRel.RelationProductOrderId = tmpOrderRel.RelationProductOrderId;

                newOrderRels.Add(orderRel);
            }
            return newOrderRels;
        }

        /// <summary>
        /// Copies schedules in two passes: the first records, for each source, the list index of
        /// its NextCriticalEventId target (or -1), and the second maps those indexes to the new
        /// Ids.
        /// </summary>
        private List<EventSchedule> CopyEventSchedule(List<EventSchedule> tmpEventSchedules)
        {
            // 下个工艺单事项序号
            var tmpNextEventIndexs = new List<int>();

            var newEventSchedules = new List<EventSchedule>();
            foreach(var tmpEventSchedule in tmpEventSchedules)
            {
                var eventSchedule = new EventSchedule();
                eventSchedule.GenerateId();

                eventSchedule.GuidanceFinishDate = tmpEventSchedule.GuidanceFinishDate;
                eventSchedule.PlanFinishDate = tmpEventSchedule.PlanFinishDate;
                eventSchedule.ActualFinishDate = tmpEventSchedule.ActualFinishDate;
                eventSchedule.OffsetTime = tmpEventSchedule.OffsetTime;
                eventSchedule.SerialNumber = tmpEventSchedule.SerialNumber;
                eventSchedule.CriticalEventId = tmpEventSchedule.CriticalEventId;
                eventSchedule.EventSource = tmpEventSchedule.EventSource;
                eventSchedule.CriticalNodeType = tmpEventSchedule.CriticalNodeType;
                eventSchedule.CriticalEventFlowNodeId = tmpEventSchedule.CriticalEventFlowNodeId;
                eventSchedule.ProcessTechOrderId = tmpEventSchedule.ProcessTechOrderId;
                eventSchedule.NextCriticalEventId = tmpEventSchedule.NextCriticalEventId;

                if(tmpEventSchedule.NextCriticalEventId.HasValue && tmpEventSchedule.NextCriticalEventId > 0)
                {
                    // The target is matched by schedule Id within the same list; a target outside
                    // the list counts as -1.
                    var findTmpEventSchedule = tmpEventSchedules.FirstOrDefault(p=>p.Id == tmpEventSchedule.NextCriticalEventId.Value);
                    if(findTmpEventSchedule != null)
                        tmpNextEventIndexs.Add(tmpEventSchedules.IndexOf(findTmpEventSchedule));
                    else
                        tmpNextEventIndexs.Add(-1);
                }
                else
                {
                    tmpNextEventIndexs.Add(-1);
                }

                newEventSchedules.Add(eventSchedule);
            }

            // Example: sources [Id 5 → Next 6, Id 6] record indexes [1, -1], so new[0] points to
            // new[1].Id and new[1] gets null.
            for(var i=0; i<tmpNextEventIndexs.Count; i++)
            {
                var index = tmpNextEventIndexs[i];
                if(index == -1)
                    newEventSchedules[i].NextCriticalEventId = null;
                else 
                    newEventSchedules[i].NextCriticalEventId = newEventSchedules[index].Id;
            }
            return newEventSchedules;
        }
        #endregion
    }
}

/*
 * Confirms or un-confirms a batch of production orders and carries the effect onto linked demands,
 * realtime inventory and on-way supply, then saves everything in one transaction. ReviewOrder and
 * OrderUnReView both run InitData, a validation hook, a status routine and SaveData in that order.
 * InitData fills the lists and dictionaries that the later steps read and change. The status
 * routines set the review status, move allotted quantities, and queue promise-delivery callbacks
 * that SaveData publishes on the event bus. Two job helpers return ids for a configured number of
 * review days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.AdvancePlan.Configs;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.RealtimeInventorys;
using CYVIVO.APS.Kitting.SupplyOnways;
using CYVIVO.APS.MRP.DemandManagements;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.APS.SaleOrderEvents;
using CYVIVO.Services;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// Transient, so each resolve gets new dictionaries. They are created only in the constructor
    /// and filled with Add in InitData, so one instance should serve a single review or un-review.
    /// </summary>
    [Service(FallbackType = typeof(ReviewOrderHandle), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ReviewOrderHandle
    {
        protected EntityList<DemandManagement> DemandManagementList;
        protected EntityList<ProductOrder> UnoccupiedOrderList;
        protected EntityList<ProductOrder> ProductOrderList;

        /// <summary>
        /// Maps each loaded demand to the source order ids of its Made, non-manual compositions.
        /// The status routines match these ids against ProductOrderList to find the orders behind
        /// each demand.
        /// </summary>
        protected Dictionary<DemandManagement, List<double>> DemandManagementDic { get; set; }
        /// <summary>
        /// Maps a demand id to the latest RequireDelivery among its manual compositions. A demand
        /// with no manual composition has no entry.
        /// </summary>
        protected Dictionary<double, DateTime> DemandManagementDateDic { get; set; }

        private EntityList<DemandComposition> ManualDemandCompositions;
        /// <summary>
        /// Holds summed DemandQty per source id, split into the Stockpile, Purchase and OnWay
        /// buckets. Only these three keys exist, and UpdateAssignQtyOrder reads them.
        /// </summary>
        private Dictionary<DemandSupplyType, Dictionary<double, decimal>> AssignQtyDic;
        /// <summary>
        /// Collects one callback entry per demand that has matching orders. SaveData publishes it
        /// only when the list is non-empty.
        /// </summary>
        protected CallBackPromiseDeliveryEvent PromiseDeliveryEvent { get; set; }
        /// <summary>
        /// Stays null unless CreateAssignQty found Stockpile or Purchase allocations.
        /// UpdateAssignQtyOrder and SaveData both check for null first.
        /// </summary>
        protected EntityList<CYVIVO.APS.Kitting.RealtimeInventorys.RealtimeInventory> Inventories;
        /// <summary>
        /// Stays null unless CreateAssignQty found OnWay allocations.
        /// </summary>
        protected EntityList<CYVIVO.APS.Kitting.SupplyOnways.SupplyOnway> Supplys;

        private CYVIVO.APS.ProductionOrders.ProductOrderController PoCtrl { get; set; }
        private CYVIVO.APS.ProductionOrders.ProductOrderRelationController PoRelCtrl { get; set; }
        private CYVIVO.APS.MRP.DemandManagements.DemandManagementController DemandCtrl { get; set; }
        private CYVIVO.APS.Kitting.RealtimeInventorys.RealtimeInventoryService RealtimeInventoryCtrl { get; set; }
        private CYVIVO.APS.Kitting.SupplyOnways.SupplyOnwayService SupplyOnwayCtrl { get; set; }
        private CYVIVO.APS.AdvancePlan.Configs.AdvancePlanConfigController AdvancePlanConfig { get; set; }

        public ReviewOrderHandle()
        {
            PoCtrl = AppRuntime.Service.Resolve<ProductOrderController>();
            PoRelCtrl = AppRuntime.Service.Resolve<ProductOrderRelationController>();
            DemandCtrl = AppRuntime.Service.Resolve<DemandManagementController>();
            RealtimeInventoryCtrl = AppRuntime.Service.Resolve<RealtimeInventoryService>();
            SupplyOnwayCtrl = AppRuntime.Service.Resolve<SupplyOnwayService>();
            AdvancePlanConfig = AppRuntime.Service.Resolve<AdvancePlanConfigController>();
            PromiseDeliveryEvent = new CallBackPromiseDeliveryEvent();
            PromiseDeliveryEvent.InfoList = new List<CallBackPromiseDeliveryInfo>();
            DemandManagementDic = new Dictionary<DemandManagement, List<double>>();
            DemandManagementDateDic = new Dictionary<double, DateTime>();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="productOrderIds"></param>
        public void InitData(List<double> productOrderIds)
        {
            // Starts empty. The requested orders reach it only through the relation results below
            // or through demand source ids, never directly.
            ProductOrderList = new EntityList<ProductOrder>();
            var currentProductOrder = PoCtrl.GetProductOrderList(productOrderIds);

            var productOrderList = new EntityList<ProductOrder>();
            productOrderList.AddRange(currentProductOrder);

            var productOrderIdsContext = new List<double>();
            var parentIds = productOrderList.Select(p => p.Id).ToList();
            // Every relation row adds both its OrderId and its NextOrderId. Distinct removes
            // repeats before the orders are loaded as context.
            var poRealtion = PoRelCtrl.GetBottomOrderList(parentIds);
            productOrderIdsContext.AddRange(poRealtion.Select(p => p.OrderId));
            productOrderIdsContext.AddRange(poRealtion.Select(p => p.NextOrderId));
            productOrderIdsContext = productOrderIdsContext.Distinct().ToList();
            var contextOrders = PoCtrl.GetProductOrderList(productOrderIdsContext);
            ProductOrderList.AddRange(contextOrders);

            //已完成订单上游关联的需求合并排产励
            List<ProductOrder> completeOrders = new List<ProductOrder>();
            // Only requested orders with DataSource.Plan lead on to demands. Other requested
            // orders add no demand data.
            completeOrders.AddRange(currentProductOrder.Where(p => p.DataSource == DataSource.Plan).ToList());
            var completeOrderIds = completeOrders.Select(p => p.Id).ToList();
            var completePoRealtion = PoRelCtrl.GetBottomOrderList(completeOrderIds);
            List<double> completeParentIds = new List<double>();
            completeParentIds.AddRange(completePoRealtion.Select(p => p.OrderId));
            completeParentIds.AddRange(completePoRealtion.Select(p => p.NextOrderId));
            completeParentIds = completeParentIds.Distinct().ToList();
            //需求
            var demandManagementIds = DemandCtrl.GetDemandManagementListInfo(completeParentIds);
            DemandManagementList = DemandCtrl.GetDemandStateDemandManagementList(demandManagementIds);
            ManualDemandCompositions = DemandCtrl.GetManualDemandCompositions(DemandManagementList.Select(x => x.Id).ToList());

            // Must run after ManualDemandCompositions is loaded, because it totals those
            // compositions and fetches the inventory and supply records they point to.
            CreateAssignQty();
            var orderIds = new List<double>();
            DemandManagementList.ForEach(d =>
            {
                var tmpIds = new List<double>();
                d.DemandCompositionList.ForEach(m =>
                {
                    // Manual compositions are skipped here. They supply the demand's date below
                    // and the allocation totals in CreateAssignQty.
                    if (m.DemandSupplyType == DemandSupplyType.Made && m.CreateType != CreateType.Manual)
                    {
                        if (m.SourceOrderId.HasValue)
                        {
                            tmpIds.Add(m.SourceOrderId.Value);
                        }
                    }
                });
                var demandLst = d.DemandCompositionList.Where(p => p.CreateType == CreateType.Manual).ToList();
                if (demandLst != null && demandLst.Any())
                {
                    // Example: manual compositions due on the 10th and the 14th store the 14th for
                    // this demand. It is compared later with the orders' promise dates.
                    var date = demandLst.Max(p => p.RequireDelivery);
                    DemandManagementDateDic.Add(d.Id, date);
                }

                // Dictionary.Add throws ArgumentException if the same key arrives twice, so every
                // demand in the list must be distinct.
                DemandManagementDic.Add(d, tmpIds);
                orderIds.AddRange(tmpIds);
            });
            // Loads the orders named by the demands' Made compositions, so the status routines and
            // SaveData also cover them.
            ProductOrderList.AddRange(PoCtrl.GetProductOrderList(orderIds));
        }

        /// <summary>
        /// 统计订单物料供需路线分配数量
        /// </summary>
        private void CreateAssignQty()
        {
            AssignQtyDic = new Dictionary<DemandSupplyType, Dictionary<double, decimal>>();
            AssignQtyDic[DemandSupplyType.Stockpile] = new Dictionary<double, decimal>();
            AssignQtyDic[DemandSupplyType.Purchase] = new Dictionary<double, decimal>();
            AssignQtyDic[DemandSupplyType.OnWay] = new Dictionary<double, decimal>();

            // Example: two manual Stockpile compositions with SourceOrderId 7 and DemandQty 3 and
            // 5 give AssignQtyDic[Stockpile][7] = 8.
            foreach (var m in this.ManualDemandCompositions)
            {
                if (m.DemandSupplyType != DemandSupplyType.Made && m.SourceOrderId.HasValue)
                {
                    var sourceOrderId = m.SourceOrderId.Value;
                    // The bucket indexer needs the composition's supply type to be Stockpile,
                    // Purchase or OnWay, the only keys created above.
                    if (AssignQtyDic[m.DemandSupplyType].ContainsKey(sourceOrderId))
                    {
                        AssignQtyDic[m.DemandSupplyType][sourceOrderId] += m.DemandQty;
                    }
                    else
                    {
                        AssignQtyDic[m.DemandSupplyType][sourceOrderId] = m.DemandQty;
                    }
                }
            }

            // Stockpile and Purchase keys are both used as realtime inventory ids, so both buckets
            // are fetched in one call.
            if (this.AssignQtyDic[DemandSupplyType.Stockpile].IsNotEmpty() ||
                this.AssignQtyDic[DemandSupplyType.Purchase].IsNotEmpty())
            {
                var relatedProductIds = new List<double>();

                if (this.AssignQtyDic[DemandSupplyType.Stockpile].IsNotEmpty())
                {
                    relatedProductIds.AddRange(this.AssignQtyDic[DemandSupplyType.Stockpile].Keys.ToList());
                }

                if (this.AssignQtyDic[DemandSupplyType.Purchase].IsNotEmpty())
                {
                    relatedProductIds.AddRange(this.AssignQtyDic[DemandSupplyType.Purchase].Keys.ToList());
                }

                this.Inventories = this.RealtimeInventoryCtrl.GetRealtimeInventory(relatedProductIds);
            }

            // OnWay keys are on-way supply ids. UpdateAssignQtyOrder matches them against each
            // supply's Id.
            if (this.AssignQtyDic[DemandSupplyType.OnWay].Count > 0)
            {
                var supplyIds = this.AssignQtyDic[DemandSupplyType.OnWay].Keys.ToList();
                this.Supplys = this.SupplyOnwayCtrl.GetOnWaySupplys(supplyIds);
            }
        }

        /// <summary>
        /// 审核时更新分配数量
        /// </summary>
        /// <param name="v"></param>
        private void UpdateAssignQtyOrder(bool v)
        {
            // When v is true, quantity moves from available to allotted. When false, the same
            // amount moves back.
            if (this.Inventories != null && this.Inventories.Any())
            {
                this.Inventories.ForEach(x =>
                {
                    // The else-if means an id found in both Stockpile and Purchase is adjusted
                    // only by its Stockpile amount.
                    if (this.AssignQtyDic[DemandSupplyType.Stockpile].ContainsKey(x.Id))
                    {
                        if (v)
                        {
                            x.AvailableQty -= this.AssignQtyDic[DemandSupplyType.Stockpile][x.Id];
                            x.AllottedQty += this.AssignQtyDic[DemandSupplyType.Stockpile][x.Id];
                        }
                        else
                        {
                            x.AvailableQty += this.AssignQtyDic[DemandSupplyType.Stockpile][x.Id];
                            x.AllottedQty -= this.AssignQtyDic[DemandSupplyType.Stockpile][x.Id];
                        }
                    }
                    else if (this.AssignQtyDic[DemandSupplyType.Purchase].ContainsKey(x.Id))
                    {
                        if (v)
                        {
                            x.AvailableQty -= this.AssignQtyDic[DemandSupplyType.Purchase][x.Id];
                            x.AllottedQty += this.AssignQtyDic[DemandSupplyType.Purchase][x.Id];
                        }
                        else
                        {
                            x.AvailableQty += this.AssignQtyDic[DemandSupplyType.Purchase][x.Id];
                            x.AllottedQty -= this.AssignQtyDic[DemandSupplyType.Purchase][x.Id];
                        }
                    }
                });
            }

            if (this.Supplys != null && this.Supplys.Any())
            {
                // On-way supply has no available quantity in this code, so only AllottedQty moves.
                this.Supplys.ForEach(x =>
                {
                    if (this.AssignQtyDic[DemandSupplyType.OnWay].ContainsKey(x.Id))
                    {
                        if (v)
                        {
                            x.AllottedQty += this.AssignQtyDic[DemandSupplyType.OnWay][x.Id];
                        }
                        else
                        {
                            x.AllottedQty -= this.AssignQtyDic[DemandSupplyType.OnWay][x.Id];
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 保存状态
        /// </summary>
        /// <returns></returns>
        public List<double> SaveData()
        {
            // All saves share one transaction scope. Complete is reached only when every save and
            // the publish succeed.
            using (var ts = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName))
            {
                //保存订单数据
                RepositoryFactory.Save(ProductOrderList);
                if (this.DemandManagementList != null && this.DemandManagementList.Any())
                {
                    //保存需求数据
                    RepositoryFactory.Save(DemandManagementList);
                }
                if (this.Inventories != null && this.Inventories.Any())
                {
                    RepositoryFactory.Save(this.Inventories);
                }
                if (this.Supplys != null && this.Supplys.Any())
                {
                    RepositoryFactory.Save(this.Supplys);
                }

                // Publishing happens inside the scope, before Complete.
                if (PromiseDeliveryEvent != null && PromiseDeliveryEvent.InfoList.Count > 0)
                    AppRuntime.EventBus.Publish(PromiseDeliveryEvent);
                ts.Complete();
            }
            // Returns the ids of every order in ProductOrderList, including the context orders,
            // not just the requested ids.
            var ids = ProductOrderList.Select(p => p.Id).ToList();
            return ids;
        }

        /// <summary>
        /// 订单审核
        /// </summary>
        /// <param name="productOrderIds"></param>
        /// <returns></returns>
        public List<double> ReviewOrder(List<double> productOrderIds)
        {
            // The order of calls matters: validation and the status routines work on the lists
            // that InitData fills, and nothing is written until SaveData runs.
            InitData(productOrderIds);
            MergeValidate();
            ReviewOrderData();
            return SaveData();
        }

        /// <summary>
        /// 数据校验
        /// </summary>
        public virtual void MergeValidate()
        {
            // The first order without a suggested start or end throws. SaveData is never reached,
            // so no status or quantity change is saved.
            ProductOrderList.ForEach(x =>
            {
                if (!x.SuggestStart.HasValue || !x.SuggestEnd.HasValue)
                {
                    throw new ValidationException("同批次生产订单号:{0}未分配。".L10nFormat(x.Code));
                }
            });
        }

        /// <summary>
        /// 订单状态修改
        /// </summary>
        public void ReviewOrderData()
        {
            //订单状态
            ProductOrderList.ForEach(x => x.ReviewStatus = ReviewStatus.Confirm);

            //需求状态
            if (this.DemandManagementList != null && this.DemandManagementList.Any())
            {
                // A confirmed demand counts as fully assigned, so AssignQty is set to Qty.
                // Un-review sets it back to 0.
                this.DemandManagementList.ForEach(x => x.AssignQty = x.Qty);
            }

            // Allocates the manual Stockpile, Purchase and OnWay quantities gathered by
            // CreateAssignQty.
            UpdateAssignQtyOrder(true);

            foreach (var demand in this.DemandManagementDic)
            {
                // Only demands whose source orders were actually loaded get a callback.
                var orders = this.ProductOrderList.Where(p => demand.Value.Contains(p.Id)).ToList();
                if (orders.Count > 0)
                {
                    //获取需求承诺期
                    var demandPromiseDate = this.GetDemandManagementDate(demand.Key.Id);
                    //获取订单最大承诺交期
                    var maxOrderPromiseDate = orders.Max(p => p.PromiseDelivery);
                    // The later of two dates wins. Example: the orders' latest promise is the 10th
                    // and the demand's manual date is the 12th, so the 12th is sent. A demand with
                    // no manual date sends the orders' latest promise.
                    DateTime? promiseDate = maxOrderPromiseDate;
                    if (demandPromiseDate != null)
                    {
                        if (maxOrderPromiseDate > demandPromiseDate)
                        {
                            promiseDate = maxOrderPromiseDate;
                        }
                        else
                        {
                            promiseDate = demandPromiseDate;
                        }
                    }
                    else
                    {
                        promiseDate = maxOrderPromiseDate;
                    }
                    //回写最大承诺交期给源业务成品销售计划单
                    var dto = new CallBackPromiseDeliveryInfo();
                    dto.Code = demand.Key.Code;
                    dto.LineNo = demand.Key.LineNo;
                    dto.PromiseDelivery = promiseDate;
                    PromiseDeliveryEvent.InfoList.Add(dto
                        );
                }
            }
        }

        /// <summary>
        /// Returns null when the demand has no manual composition. The caller then keeps the
        /// orders' own promise date.
        /// </summary>
        private DateTime? GetDemandManagementDate(double key)
        {
            if (this.DemandManagementDateDic.ContainsKey(key))
            {
                return this.DemandManagementDateDic[key];
            }
            return null;
        }

        /// <summary>
        /// 订单反审核
        /// </summary>
        /// <param name="productOrderIds"></param>
        /// <returns></returns>
        public List<double> OrderUnReView(List<double> productOrderIds)
        {
            // Follows the same sequence as ReviewOrder, with the un-review hook and routines in
            // place of the review ones.
            InitData(productOrderIds);
            UnMergeValidate();
            UnReviewOrderData();
            return SaveData();
        }

        /// <summary>
        /// 数据校验
        /// </summary>
        public virtual void UnMergeValidate()
        {
        }

        /// <summary>
        /// 订单状态修改
        /// </summary>
        public void UnReviewOrderData()
        {
            //订单状态
            ProductOrderList.ForEach(x => x.ReviewStatus = ReviewStatus.UnConfirm);

            //需求状态
            if (this.DemandManagementList != null && this.DemandManagementList.Any())
            {
                // Assigned quantity is cleared, reversing the AssignQty = Qty step of review.
                this.DemandManagementList.ForEach(x => x.AssignQty = 0);
            }

            // Releases quantities with totals rebuilt from the current manual compositions. The
            // release matches the earlier allocation only if those compositions are unchanged
            // since review.
            UpdateAssignQtyOrder(false);

            foreach (var demand in this.DemandManagementDic)
            {
                var orders = this.ProductOrderList.Where(p => demand.Value.Contains(p.Id)).ToList();
                if (orders.Count > 0)
                {
                    var dto = new CallBackPromiseDeliveryInfo();
                    dto.Code = demand.Key.Code;
                    dto.LineNo = demand.Key.LineNo;
                    // A null PromiseDelivery is sent for each affected demand, marking its promise
                    // date as withdrawn.
                    dto.PromiseDelivery = null;
                    PromiseDeliveryEvent.InfoList.Add(dto);
                }
            }


        }

        /// <summary>
        /// 获取所有非完成订单Id
        /// </summary>
        /// <returns></returns>
        public List<double> GetProductOrderIds_Job()
        {
            // Without a plan config there is no day count, so an empty list is returned.
            var advancePlanConfig = AdvancePlanConfig.GetAdvancePlanConfig();
            if (advancePlanConfig == null)
            {
                return new List<double>();
            }
            var orderIds = PoCtrl.GetProductOrderIdsList(advancePlanConfig.OrderReviewDays);
            return orderIds;
        }

        /// <summary>
        /// 获取所有非完成需求Id
        /// </summary>
        /// <returns></returns>
        public List<double> GetDemandManagementIds_Job()
        {
            // Uses the same configured OrderReviewDays as GetProductOrderIds_Job, and also returns
            // an empty list when no config exists.
            var advancePlanConfig = AdvancePlanConfig.GetAdvancePlanConfig();
            if (advancePlanConfig == null)
            {
                return new List<double>();
            }
            var demandIds = PoCtrl.GetCompleteDemandIdsList(advancePlanConfig.OrderReviewDays);
            return demandIds;
        }
    }
}

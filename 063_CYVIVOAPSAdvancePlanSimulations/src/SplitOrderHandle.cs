/*
 * Splits production orders into consecutive time-range child orders, and each child into its own
 * process tech order details, from a list of split settings. The public AutoIntervalSplit runs
 * Load, then Validate, then the split pass, in that fixed order, because the later steps read the
 * dictionaries Load builds. The split pass fills each setting's SplitOrderDetailList and, when the
 * setting cascades, its RelSplitOrderDetailList. The cascade is recursive: upstream and downstream
 * orders are split with ranges derived from the ranges of the order they were reached from.
 * Calendar, lead-day rule and facility pools supply the working-day and working-hour offsets for
 * all dates.
 */
using CYVIVO.APS.AdvancePlan.Simulations.Pool;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Kitting.LoadingAssignRules;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// 按时间自动拆单处理器
    /// </summary>
    public class SplitOrderHandle
    {
        /// <summary>
        /// The three controllers are resolved from the AppRuntime service container when the
        /// handler is constructed, and serve every later call.
        /// </summary>
        private ProductOrderController PoCtrl { get; set; } = AppRuntime.Service.Resolve<ProductOrderController>();

        private ProcessTechOrderController PoTechCtrl { get; set; } = AppRuntime.Service.Resolve<ProcessTechOrderController>();

        private ProductOrderRelationController OrderRelCtrl { get; set; } = AppRuntime.Service.Resolve<ProductOrderRelationController>();

        /// <summary>
        /// Holds the settings passed to AutoIntervalSplit. The split pass appends detail records to
        /// them, and the same list is returned to the caller.
        /// </summary>
        private List<SplitOrderSetting> SplitOrderParams;

        /// <summary>
        /// 订单Dic, key:订单id
        /// </summary>
        private Dictionary<double, ProductOrder> PoOrderDic { set; get; }

        /// <summary>
        /// 制程工艺单Dic,key：订单id
        /// </summary>
        private Dictionary<double, List<ProcessTechOrder>> PoTechOrderDic { set; get; }

        /// <summary>
        /// 上游订单和下游订单的关系Dic,key:下游订单Id
        /// </summary>
        protected Dictionary<double, ProductOrderRealtionViewModel> TopOrderRelDic { set; get; }

        /// <summary>
        /// 上游订单和下游订单的关系Dic,key:上游订单Id
        /// </summary>
        protected Dictionary<double, List<ProductOrderRealtionViewModel>> BottomOrderRelDic { set; get; }

        /// <summary>
        /// 工艺Dictionary,key:工艺id
        /// </summary>
        private Dictionary<double, CYVIVO.Resources.ProcessTechs.ProcessTech> ProcessTechDic { set; get; }

        /// <summary>
        /// 产品Dictionary,key:产品id
        /// </summary>
        private Dictionary<double, Item> ItemDic { set; get; }

        /// <summary>
        /// 拆分出来的订单和拆分出来的工艺单,key:订单
        /// </summary>
        private Dictionary<SplitOrderDetail, List<SplitOrderDetail>> SplitOrderDetailDic { set; get; }

        /// <summary>
        /// 拆单数量调整比例
        /// </summary>
        private decimal SplitQtyRate { set; get; }

        /// <summary>
        /// 日历Pool
        /// </summary>
        private CalendarPool CalPool { set; get; }

        /// <summary>
        /// 物料提前期规则Pool
        /// </summary>
        private ProductLeadDayRulePool LoadRulePool { set; get; }

        /// <summary>
        /// 加工中心Pool
        /// </summary>
        private FacilityPool FaPool { set; get; }

        /// <summary>
        /// 条件自动拆单
        /// </summary>
        /// <param name="splitOrderParams"></param>
        public List<SplitOrderSetting> AutoIntervalSplit(List<SplitOrderSetting> splitOrderParams)
        {
            // Validate and the split pass read the dictionaries that Load fills, so the three
            // calls must keep this order.
            SplitOrderParams = splitOrderParams;
            this.Load();
            this.Validate();
            this.AutoIntervalSplit();

            // Returns the caller's own list; the settings now carry the generated split details.
            return this.SplitOrderParams;
        }

        /// <summary>
        /// 数据加载
        /// </summary>
        private void Load()
        {
            // Reset on each run so that tech details from an earlier call are not picked up.
            SplitOrderDetailDic = new Dictionary<SplitOrderDetail, List<SplitOrderDetail>>();

            // Loads orders and tech orders for the order of every setting, cascading or not.
            var poIds = this.SplitOrderParams.Select(p => p.OrderId).ToList();
            var poOrderList = PoCtrl.GetProductOrderList(poIds);
            var poTechOrderList = PoTechCtrl.GetTechOrderListByOrderIds(poIds);

            // Relations are loaded only when at least one setting cascades, so TopOrderRelDic and
            // BottomOrderRelDic stay unset otherwise; only cascade code paths read them.
            poIds = this.SplitOrderParams.Where(p => p.IsCascade).Select(p => p.OrderId).ToList();
            if (poIds.Count > 0)
            {
                var topPoOrderList = OrderRelCtrl.GetTopOrderList(poIds);
                var bottomPoOrderList = OrderRelCtrl.GetBottomOrderList(poIds);

                // Second hop: relation rows whose OrderId is not a cascade id are queried again in
                // the opposite direction. Their results are merged below, skipping any (OrderId,
                // NextOrderId) pair already present.
                var poIds2 = topPoOrderList.Where(p => !poIds.Contains(p.OrderId))
                    .Select(p => p.OrderId).Distinct().ToList();
                var topPoOrderList2 = OrderRelCtrl.GetBottomOrderList(poIds2);
                poIds2 = bottomPoOrderList.Where(p => !poIds.Contains(p.OrderId))
                    .Select(p => p.OrderId).Distinct().ToList();
                var bottomPoOrderList2 = OrderRelCtrl.GetTopOrderList(poIds2);
                topPoOrderList.AddRange(bottomPoOrderList2.Where(p =>
                    !topPoOrderList.Any(q => p.OrderId == q.OrderId && p.NextOrderId == q.NextOrderId)));
                bottomPoOrderList.AddRange(topPoOrderList2.Where(p =>
                    !bottomPoOrderList.Any(q => p.OrderId == q.OrderId && p.NextOrderId == q.NextOrderId)));

                // Keyed by downstream id with First(), so each downstream order keeps a single
                // upstream relation even if several were returned. Rows with NextOrderId of zero
                // or less are dropped.
                this.TopOrderRelDic = topPoOrderList.Where(p => p.NextOrderId > 0).GroupBy(p => p.NextOrderId)
                    .ToDictionary(p => p.Key, p => p.First());
                this.BottomOrderRelDic = bottomPoOrderList.GroupBy(p => p.OrderId).ToDictionary(p => p.Key,
                    p => p.ToList());

                // Collects every related order id that is not already a setting's order, so
                // PoOrderDic and PoTechOrderDic also cover the orders the cascade will split.
                poIds2 = new List<double>();
                poIds2.AddRange(topPoOrderList.Select(p => p.OrderId));
                poIds2.AddRange(bottomPoOrderList.Select(p => p.NextOrderId));
                poIds2.RemoveAll(p => this.SplitOrderParams.Any(q => q.OrderId == p));
                poIds2 = poIds2.Distinct().ToList();
                var poOrderList2 = PoCtrl.GetProductOrderList(poIds2);
                var poTechOrderList2 = PoTechCtrl.GetTechOrderListByOrderIds(poIds2);
                poOrderList.AddRange(poOrderList2);
                poTechOrderList.AddRange(poTechOrderList2);
            }

            // ToDictionary throws if the loaded lists contain the same order id twice.
            this.PoOrderDic = poOrderList.ToDictionary(p => p.Id);
            // Groups tech orders by ProductOrderId. Every list in this dictionary therefore
            // belongs to one order, which CreateSplitPoTechOrder relies on.
            this.PoTechOrderDic = poTechOrderList.GroupBy(p => p.ProductOrderId).ToDictionary(p => p.Key, p => p.ToList());

            // Loads the process techs of all loaded tech orders. CalculateSplitRange reads their
            // ProcessTechTypeId to pick a default facility.
            var processTechs = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechList(poTechOrderList.Select(p => p.ProcessTechId).Distinct().ToList());
            ProcessTechDic = processTechs.ToDictionary(p => p.Id);

            // Item ids come from tech order items plus order items. The ItemDic indexer in
            // CreateSplitPoTechOrder expects the id to be found here.
            var itemIds = poTechOrderList.Where(p => p.ProcessTechItemId.HasValue).Select(p => p.ProcessTechItemId.Value)
                .Concat(poOrderList.Select(p => p.ItemId)).Distinct().ToList();
            ItemDic = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id);
        }

        /// <summary>
        /// 数据校验
        /// </summary>
        private void Validate()
        {
            // The checks run over every loaded order, including related orders pulled in for
            // cascading, so one blocked related order rejects the whole batch. The first check
            // that matches throws, listing all codes it matched.
            var unArrangeStates = new List<ProductOrderState>() { ProductOrderState.Released, ProductOrderState.CreatedProcessOrder, ProductOrderState.SubcontractPO };
            var arrangeStates = new List<ProcessTechOrderState>() { ProcessTechOrderState.Issued, ProcessTechOrderState.Kitting, ProcessTechOrderState.InProduction, ProcessTechOrderState.Finish };

            // 已拆单、合单订单
            var mixOrderList = this.PoOrderDic.Values.Where(p => !string.IsNullOrEmpty(p.RelevantCode)).ToList();
            // An order whose RelevantCode is non-empty has already been split or merged and cannot
            // be split again.
            if (mixOrderList.Count > 0)
            {
                var msg = "生产订单【{0}】已拆单或者合单，不允许拆单".L10nFormat(mixOrderList.Select(p => p.Code).Concat("、"));
                throw new ValidationException(msg);
            }

            // 未下发订单
            var unArrangedOrderList = this.PoOrderDic.Values.Where(p => unArrangeStates.Contains(p.OrderState)).ToList();
            // Orders still in Released, CreatedProcessOrder or SubcontractPO state have no tech
            // orders to split.
            if (unArrangedOrderList.Count > 0)
            {
                var msg = "生产订单【{0}】未生成制程工艺单，不允许拆单".L10nFormat(unArrangedOrderList.Select(p => p.Code).Concat("、"));
                throw new ValidationException(msg);
            }

            // 已锁定、评审订单
            var lockedOrderList = this.PoOrderDic.Values.Where(p => p.IsLocked || p.ReviewStatus == CYVIVO.APS.Common.AdvancePlans.ReviewStatus.Audited).ToList();
            // Locked orders, and orders whose review status is Audited, are rejected.
            if (lockedOrderList.Count > 0)
            {
                var msg = "生产订单【{0}】已经锁定或评审，不允许拆单".L10nFormat(lockedOrderList.Select(p => p.Code).Concat("、"));
                throw new ValidationException(msg);
            }

            // 已排订单
            var arrangeOrderIds = this.PoTechOrderDic.Where(p => p.Value.Any(q => arrangeStates.Contains(q.OrderState)))
                .Select(p => p.Key).ToList();
            // An order is rejected if any one of its tech orders is Issued, Kitting, InProduction
            // or Finish.
            var arrangeOrderList = this.PoOrderDic.Where(p => arrangeOrderIds.Contains(p.Key)).Select(p => p.Value).ToList();
            if (arrangeOrderList.Count > 0)
            {
                var msg = "生产订单【{0}】已排程，不允许拆单".L10nFormat(arrangeOrderList.Select(p => p.Code).Concat("、"));
                throw new ValidationException(msg);
            }

            // 未分配订单
            var unAssignOrderIds = this.PoTechOrderDic.Where(p => p.Value.Any(q => !q.SuggestStart.HasValue
            || !q.SuggestEnd.HasValue)).Select(p => p.Key).ToList();
            // Every tech order needs both SuggestStart and SuggestEnd, because the cascaded range
            // calculation reads them with .Value.
            var unAssignOrderList = this.PoOrderDic.Where(p => unAssignOrderIds.Contains(p.Key)).Select(p => p.Value).ToList();
            if (unAssignOrderList.Count > 0)
            {
                var msg = "生产订单【{0}】未分配，不允许拆单".L10nFormat(unAssignOrderList.Select(p => p.Code).Concat("、"));
                throw new ValidationException(msg);
            }
        }

        /// <summary>
        /// 按时间条件拆单
        /// </summary>
        private void AutoIntervalSplit()
        {
            // The calendar window spans two months before the earliest suggested start and two
            // months after the latest suggested end. This gives room for the date offsets computed
            // later. Min and Max throw if no loaded order has the date set.
            var minDate = this.PoOrderDic.Values.Where(p => p.SuggestStart.HasValue).Select(p => p.SuggestStart.Value).Min().AddMonths(-2);
            var maxDate = this.PoOrderDic.Values.Where(p => p.SuggestEnd.HasValue).Select(p => p.SuggestEnd.Value).Max().AddMonths(2);
            this.CalPool = new CalendarPool(minDate, maxDate);
            this.CalPool.Load();

            // The lead-day rule pool supplies each tech step's cycle, in days, in
            // CreateSplitPoTechOrder.
            LoadRulePool = new ProductLeadDayRulePool();
            this.LoadRulePool.Load();

            this.FaPool = new FacilityPool();
            this.FaPool.LoadingFacility(null);

            // Settings are processed in list order. A setting whose order was not loaded is
            // skipped and returned without details.
            foreach (var splitOrderParam in this.SplitOrderParams)
            {
                ProductOrder poOrder = null;
                if (this.PoOrderDic.TryGetValue(splitOrderParam.OrderId, out poOrder))
                {
                    this.AutoSplitPoOrder(splitOrderParam, poOrder);
                }
            }
        }

        /// <summary>
        /// 按条件自动拆分生产订单
        /// </summary>
        /// <param name="splitOrderParam"></param>
        /// <param name="poOrder"></param>
        private void AutoSplitPoOrder(SplitOrderSetting splitOrderParam, ProductOrder poOrder)
        {
            // SplitQtyRate is a shared field. It is set once per setting here and read by every
            // nested range and tech-detail calculation for that setting, including the cascaded
            // ones.
            this.SplitQtyRate = this.CalSplitQtyRate(splitOrderParam);
            // Ranges come back latest first, because CalculateSplitRange walks backward from the
            // setting's end date.
            var splitRangeList = this.CalculateSplitRange(splitOrderParam);

            var poDetails = this.CreateSplitPoOrder(splitOrderParam, splitRangeList, poOrder);
            // The directly split order's details go into SplitOrderDetailList (isRel false).
            // Cascaded orders go into RelSplitOrderDetailList.
            this.AddSplitOrderDetail(splitOrderParam, poDetails, false);

            // Without cascade, only the chosen order is split.
            if (!splitOrderParam.IsCascade)
            {
                return;
            }

            //拆分上游订单
            this.AutoSplitPrePoOrder(splitOrderParam, poOrder, splitRangeList, poDetails);

            //拆分下游订单
            this.AutoSplitNextPoOrder(splitOrderParam, poOrder, splitRangeList, poDetails);
        }

        /// <summary>
        /// 拆分上游订单
        /// </summary>
        /// <param name="splitOrderParam"></param>
        /// <param name="nextOrder"></param>
        /// <param name="nextSplitRangeList"></param>
        /// <param name="poDetails"></param>
        private void AutoSplitPrePoOrder(SplitOrderSetting splitOrderParam, ProductOrder nextOrder,
            List<SplitRange> nextSplitRangeList, List<SplitOrderDetail> poDetails)
        {
            // TopOrderRelDic is keyed by downstream id, so at most one relation matches here,
            // yielding at most one upstream order.
            var poIds = this.TopOrderRelDic.Where(p => p.Value.NextOrderId == nextOrder.Id).Select(p => p.Value.OrderId)
                .ToList();
            if (poIds.Count == 0) return;

            // Only upstream orders loaded by Load can be split. Any id missing from PoOrderDic is
            // ignored.
            var originalPoOrderList = this.PoOrderDic.Values.Where(p => poIds.Contains(p.Id)).ToList();
            if (originalPoOrderList.Count == 0) return;

            foreach (var originalPoOrder in originalPoOrderList)
            {
                // The first detail of every split keeps the original order code. Finding that code
                // in either list therefore means the order was already split for this setting. The
                // check also stops the up-and-down recursion from looping.
                if (splitOrderParam.RelSplitOrderDetailList.Any(p => p.Code == originalPoOrder.Code)) continue; //已拆分过的上游订单过滤
                if (splitOrderParam.SplitOrderDetailList.Any(p => p.Code == originalPoOrder.Code)) continue; //已拆分过的上游订单过滤

                // The upstream ranges are scaled from this order's ranges, so there is one
                // upstream range for each incoming range, and their child counts match.
                var splitRangeList = this.CalculateSplitRange(originalPoOrder, nextSplitRangeList, splitOrderParam.Unit);
                var poDetails2 = this.CreateSplitPoOrder(splitOrderParam, splitRangeList, originalPoOrder);
                // Upstream children go into the related-detail list.
                this.AddSplitOrderDetail(splitOrderParam, poDetails2, true);

                //建立订单关联关系
                this.BulidOrderRelation(poDetails2, poDetails);

                //递归拆分
                this.AutoSplitPrePoOrder(splitOrderParam, originalPoOrder, splitRangeList, poDetails2);
                // Recursing in both directions from the upstream order also reaches its other
                // downstream orders, which are split against the upstream order's ranges.
                this.AutoSplitNextPoOrder(splitOrderParam, originalPoOrder, splitRangeList, poDetails2);
            }
        }

        /// <summary>
        /// 拆分下游订单
        /// </summary>
        /// <param name="splitOrderParam"></param>
        /// <param name="preOrder"></param>
        /// <param name="preSplitRangeList"></param>
        /// <param name="poDetails"></param>
        private void AutoSplitNextPoOrder(SplitOrderSetting splitOrderParam, ProductOrder preOrder, List<SplitRange> preSplitRangeList,
            List<SplitOrderDetail> poDetails)
        {
            // BottomOrderRelDic is keyed by upstream id, so at most one group matches. Its
            // relations supply the downstream order ids.
            var poIds = this.BottomOrderRelDic.Where(p => p.Key == preOrder.Id)
                .SelectMany(p => p.Value.Select(q => q.NextOrderId)).ToList();
            if (poIds.Count == 0) return;

            // Downstream ids that were not loaded are ignored.
            var originalPoOrderList = this.PoOrderDic.Values.Where(p => poIds.Contains(p.Id)).ToList();
            if (originalPoOrderList.Count == 0) return;

            foreach (var originalPoOrder in originalPoOrderList)
            {
                // Same already-split check as for upstream orders, by the first child's unchanged
                // code.
                if (splitOrderParam.RelSplitOrderDetailList.Any(p => p.Code == originalPoOrder.Code)) continue; //已拆分过的下游订单过滤
                if (splitOrderParam.SplitOrderDetailList.Any(p => p.Code == originalPoOrder.Code)) continue; //已拆分过的下游订单过滤

                // Downstream ranges are scaled from this order's ranges, one for each incoming
                // range.
                var splitRangeList = this.CalculateSplitRange(originalPoOrder, preSplitRangeList, splitOrderParam.Unit);
                var poDetails2 = this.CreateSplitPoOrder(splitOrderParam, splitRangeList, originalPoOrder);
                this.AddSplitOrderDetail(splitOrderParam, poDetails2, true);
                // Here the current order's details are the predecessors, so each downstream
                // child's PreCode points to the current order's child at the same index.
                this.BulidOrderRelation(poDetails, poDetails2);

                //递归拆分
                this.AutoSplitNextPoOrder(splitOrderParam, originalPoOrder, splitRangeList, poDetails2);
                // Recursing upward as well reaches the other upstream orders of the downstream
                // order.
                this.AutoSplitPrePoOrder(splitOrderParam, originalPoOrder, splitRangeList, poDetails2);
            }
        }

        /// <summary>
        /// 生产新的拆分订单
        /// </summary>
        /// <param name="splitOrderParam"></param>
        /// <param name="splitRangeList"></param>
        /// <param name="poOrder"></param>
        private List<SplitOrderDetail> CreateSplitPoOrder(SplitOrderSetting splitOrderParam,
            List<SplitRange> splitRangeList, ProductOrder poOrder)
        {
            // The code index is fetched once and advanced for each range after the first. With
            // three ranges, the first keeps the order code, and the other two use index and index
            // + 1.
            var index = this.PoCtrl.GetSplitCodeIndex(poOrder);
            List<ProcessTechOrder> poTechOrders = null;
            // The tech order list stays null when the order has none. CreateSplitPoTechOrder then
            // returns an empty list.
            this.PoTechOrderDic.TryGetValue(poOrder.Id, out poTechOrders);

            var poDetails = new List<SplitOrderDetail>();
            for (var i = 0; i < splitRangeList.Count; i++)
            {
                var splitRange = splitRangeList[i];

                var poCode = poOrder.Code;
                if (i != 0) //第一个order的code不变
                    poCode = this.PoCtrl.GetSplitPoCode(poOrder, index++);
                // IsSplited is true only on the first child, the one that keeps the original code.
                // Qty and SplitQty take the range's quantity, which already includes SplitQtyRate.
                var poDetail = new SplitOrderDetail()
                {
                    Code = poCode,
                    ProductOrderCode = poCode,
                    OriginalCode = poOrder.Code,
                    OriginalQty = poOrder.Qty,
                    Qty = splitRange.SplitQty,
                    SplitQty = splitRange.SplitQty,
                    StartDate = splitRange.StartDate,
                    EndDate = splitRange.EndDate,
                    PoType = 0,
                    IsSplited = i == 0,
                };
                // Item code and name are copied only when the item was loaded.
                this.SetItem(poDetail, poOrder.ItemId);
                poDetails.Add(poDetail);


                // At this point StartDate and EndDate still hold the range's dates.
                // CreateSplitPoTechOrder schedules the tech details from them.
                var poTechOrderList = this.CreateSplitPoTechOrder(splitOrderParam, poDetail, poTechOrders, splitRange);
                if (poTechOrderList.Count > 0)
                {
                    // The child order's dates are then replaced by the span of its tech details.
                    poDetail.StartDate = poTechOrderList.Min(p => p.StartDate);
                    poDetail.EndDate = poTechOrderList.Max(p => p.EndDate);

                    // Keyed by the child detail object. AddSplitOrderDetail and BulidOrderRelation
                    // look up a child's tech details by this key.
                    this.SplitOrderDetailDic[poDetail] = poTechOrderList;
                }
            }

            return poDetails;
        }


        /// <summary>
        /// 生成新的工序单
        /// </summary>
        /// <param name="splitOrderParam"></param>
        /// <param name="splitPoOrder"></param>
        /// <param name="poTechOrders"></param>
        /// <param name="splitRange"></param>
        /// <returns></returns>
        private List<SplitOrderDetail> CreateSplitPoTechOrder(SplitOrderSetting splitOrderParam, SplitOrderDetail splitPoOrder, List<ProcessTechOrder> poTechOrders, SplitRange splitRange)
        {
            // setIds collects the tech orders scheduled by the forward pass, so the backward pass
            // does not schedule them again.
            var setIds = new List<double>();
            var splitPoTechOrderList = new List<SplitOrderDetail>();

            if (poTechOrders == null || poTechOrders.Count == 0) return splitPoTechOrderList;

            // All tech orders in one list share the same ProductOrderId, because PoTechOrderDic
            // groups them by it.
            var poOrder = this.PoOrderDic[poTechOrders.First().ProductOrderId];
            // The forward chain starts at the child order's end date. With day units it starts one
            // day later.
            var nextOrderStartDate = splitPoOrder.EndDate; //下游订单的开始时间
            if (splitOrderParam.Unit == SplitRangeUnit.Day)
                nextOrderStartDate = nextOrderStartDate.AddDays(1);
            // Searches for the dash from about where the order code ends inside the setting's
            // process tech code, and keeps the part after it. If no dash is found, IndexOf gives
            // -1 and the whole code is kept.
            var index = splitOrderParam.ProcessTechCode.IndexOf("-", splitPoOrder.OriginalCode.Length - 2); // 拆分后生成的code: orderCode + yyyyMMdd_splitKitCount + "-ProcessTechCode"
            var processTechCode = splitOrderParam.ProcessTechCode.Substring(index + 1, splitOrderParam.ProcessTechCode.Length - index - 1);
            var prarentCode = $"{splitPoOrder.OriginalCode}-{processTechCode}"; // 拆分后生成的相关工艺单code

            var poTechStartDateDic = new Dictionary<double, DateTime>(); //工序起始时间
            ProcessTechOrder relativePTOrder = null;
            // When the setting's Code equals this child's original code, the reference is the tech
            // order with that suffix under the original code. Otherwise the end-node tech order is
            // the reference.
            if (splitOrderParam.Code == splitPoOrder.OriginalCode) // 生产订单的拆分
            {
                relativePTOrder = poTechOrders.FirstOrDefault(p => p.Code == prarentCode); //相关制程工艺单
            }
            else // 制程订单的拆分
            {
                relativePTOrder = poTechOrders.FirstOrDefault(p => p.IsEndNode); //相关制程工艺单
            }

            // orderQty is the divisor that turns the child quantity back into each tech order's
            // share.
            var orderQty = relativePTOrder.Qty;

            // The forward pass starts after the reference, at the order its NextSchedulingOrderId
            // names. The reference itself is scheduled by the backward pass.
            var nextPTOrders = poTechOrders.Where(p => p.Id == relativePTOrder.NextSchedulingOrderId).ToList(); //下游工艺单
            // Walks the NextProcessTechOrderId chain level by level, scheduling each tech order
            // forward from the previous one's end.
            while (nextPTOrders != null && nextPTOrders.Count > 0)
            {
                var nextPTOrders2 = new List<ProcessTechOrder>();
                for (var i = 0; i < nextPTOrders.Count; i++)
                {
                    var currPTOrder = nextPTOrders[i];
                    setIds.Add(currPTOrder.Id);

                    // A tech order starts at the chain start, or at the start date recorded for it
                    // by the step before it.
                    var preEndDate = nextOrderStartDate;
                    if (poTechStartDateDic.ContainsKey(currPTOrder.Id))
                        preEndDate = poTechStartDateDic[currPTOrder.Id];

                    var code = this.GenerateSplitPoTechCode(currPTOrder, splitPoOrder.Code);
                    // Example: end-node qty 200 and chosen qty 100 make a rate of 2. A child with
                    // qty 100 gives a tech order of qty 100 a quantity of 100 * 100 / 2 / 100 =
                    // 50, and gives the end node 100 * 200 / 2 / 100 = 100.
                    var qty = splitPoOrder.Qty * currPTOrder.Qty / this.SplitQtyRate / orderQty;
                    var itemId = currPTOrder.ProcessTechItemId != null ? currPTOrder.ProcessTechItemId.Value : poOrder.ItemId;
                    // The rule is chosen by the order's factory, the process tech, the item's
                    // model and the computed quantity. FactoryId is read with .Value.
                    var loadRule = this.LoadRulePool.GetLoadingAssignRule(poOrder.FactoryId.Value, currPTOrder.ProcessTechId, this.ItemDic[itemId].ModelId, qty, 0);
                    // With no matching rule, a tech step takes one calendar offset unit.
                    var cycle = loadRule != null ? loadRule.Cycle : 1;
                    // Despite its name, startDate holds this tech step's end. It is offset forward
                    // by cycle on the range's facility calendar.
                    var startDate = this.CalPool.CaculateOffsetDate(splitRange.ResId, preEndDate, (double)cycle); //获取与拆分日历workday相同的日历日期
                    var splitPoTechOrder = new SplitOrderDetail()
                    {
                        Code = code,
                        ProductOrderCode = splitPoOrder.Code,
                        Qty = qty,
                        SplitQty = qty,
                        OriginalQty = currPTOrder.Qty,
                        IsEndNote = currPTOrder.IsEndNode,
                        StartDate = preEndDate,
                        EndDate = startDate,
                        PoType = 1,
                        OriginalCode = splitPoOrder.OriginalCode
                    };
                    this.SetItem(splitPoTechOrder, currPTOrder.ProcessTechItemId);
                    splitPoTechOrderList.Add(splitPoTechOrder);

                    // The successor is scheduled at the next level, starting the day after this
                    // step ends. If two steps share a successor, the last one processed sets its
                    // start.
                    var nextPTOrder = poTechOrders.Where(p => p.Id == currPTOrder.NextProcessTechOrderId).ToList();
                    if (nextPTOrder.Count > 0)
                    {
                        nextPTOrders2.AddRange(nextPTOrder);
                        poTechStartDateDic[currPTOrder.NextProcessTechOrderId.Value] = startDate.AddDays(1);
                    }
                }

                nextPTOrders = nextPTOrders2;
            }

            //上游工艺单
            var lastPTOrder = poTechOrders.FirstOrDefault(p => p.IsEndNode);
            // The backward pass walks from the end node through the tech orders that point to it.
            // It schedules each one to end the day before its successor starts.
            var preOrders = new List<ProcessTechOrder>() { lastPTOrder }; //上游工艺单
            while (preOrders != null && preOrders.Count > 0)
            {
                var preOrders2 = new List<ProcessTechOrder>();
                for (var i = 0; i < preOrders.Count; i++)
                {
                    var currPTOrder = preOrders[i];
                    // Steps already scheduled forward are skipped, but their predecessors are
                    // still walked below.
                    if (!setIds.Contains(currPTOrder.Id))
                    {
                        // Without a recorded successor start, the step ends at the child order's
                        // end date, which is still the range's end at this point.
                        var preEDate = splitPoOrder.EndDate; //上游工艺单的结束日期
                        if (currPTOrder.NextProcessTechOrderId.HasValue && poTechStartDateDic.ContainsKey(currPTOrder.NextProcessTechOrderId.Value))
                            preEDate = poTechStartDateDic[currPTOrder.NextProcessTechOrderId.Value].AddDays(-1);
                        var code = this.GenerateSplitPoTechCode(currPTOrder, splitPoOrder.Code);

                        var qty = splitPoOrder.Qty * currPTOrder.Qty / this.SplitQtyRate / orderQty;
                        var itemId = currPTOrder.ProcessTechItemId != null ? currPTOrder.ProcessTechItemId.Value : poOrder.ItemId;
                        var loadRule = this.LoadRulePool.GetLoadingAssignRule(poOrder.FactoryId.Value, currPTOrder.ProcessTechId, this.ItemDic[itemId].ModelId, qty, 0);
                        var cycle = loadRule != null ? loadRule.Cycle : 1;
                        // The start is offset backward by cycle from the end on the range's
                        // facility calendar.
                        var startDate = this.CalPool.CaculateOffsetDate(splitRange.ResId, preEDate, -1 * (double)cycle); //获取与拆分日历workday相同的日历日期
                        var splitPoTechOrder = new SplitOrderDetail()
                        {
                            Code = code,
                            ProductOrderCode = splitPoOrder.Code,
                            Qty = qty,
                            SplitQty = qty,
                            OriginalQty = currPTOrder.Qty,
                            IsEndNote = currPTOrder.IsEndNode,
                            StartDate = startDate,
                            EndDate = preEDate,
                            PoType = 1,
                            OriginalCode = splitPoOrder.OriginalCode
                        };
                        this.SetItem(splitPoTechOrder, currPTOrder.ProcessTechItemId);
                        splitPoTechOrderList.Add(splitPoTechOrder);

                        // The start is recorded so that this step's predecessors end the day
                        // before it.
                        poTechStartDateDic[currPTOrder.Id] = startDate;
                    }

                    // Predecessors are the tech orders whose NextProcessTechOrderId is the current
                    // one.
                    var orders = poTechOrders.Where(p => p.NextProcessTechOrderId == currPTOrder.Id).ToList();
                    preOrders2.AddRange(orders);
                }

                preOrders = preOrders2;
            }

            return splitPoTechOrderList;
        }

        /// <summary>
        /// 计算拆分区间
        /// </summary>
        /// <param name="splitOrderParam"></param>
        /// <returns></returns>
        private List<SplitRange> CalculateSplitRange(SplitOrderSetting splitOrderParam)
        {
            // Builds ranges for the directly split order from the setting's own start, end,
            // interval and unit.
            var splitRangeList = new List<SplitRange>();

            var endDate = splitOrderParam.EndDate;
            var startDate = splitOrderParam.StartDate.Date;

            // Falls back to the first loaded facility. When the order has tech orders, the default
            // facility for the chosen tech order's process tech type and the order's factory is
            // used instead. First throws if no tech order has the setting's ProcessTechCode.
            var resId = this.FaPool.DicAllFacility.Values.First().ID;

            List<ProcessTechOrder> poTechOrders = null;
            if (this.PoTechOrderDic.TryGetValue(splitOrderParam.OrderId, out poTechOrders))
            {
                var currPoTechOrder = poTechOrders.First(p => p.Code == splitOrderParam.ProcessTechCode);
                resId = this.FaPool.GetDefaultFacility(this.ProcessTechDic[currPoTechOrder.ProcessTechId].ProcessTechTypeId, this.PoOrderDic[splitOrderParam.OrderId].FactoryId)
                    .ID;
            }

            // Walks backward from the end date. Each range covers Interval working days or hours,
            // so ranges are produced latest first until the walk passes the start date.
            while (endDate >= startDate)
            {
                var beforeDate = endDate.AddHours(splitOrderParam.Interval);
                if (splitOrderParam.Unit == SplitRangeUnit.Day)
                {
                    //获取与拆分日历workday相同的日历日期
                    //splitOrderParam.Interval所在单元流水线/WAVE初始化时会把工作日调整为计划日历时间, 在拆单排序后需循环轧制,循环轧制计划日历日期时会向前偏移splitOrderParam.Interval工作日;
                    //这里需要先向后偏移splitOrderParam.Interval工作日, 在初始化时会向前偏移回原来的值.保证计划日历相对工作日是不变的. 具体逻辑参看流水线/WAVE初始化 HandleLessHaltTaktWorkHours方法注释
                    beforeDate = this.CalPool.CaculateOffsetDate(resId, endDate, -1 * splitOrderParam.Interval);
                }
                else if (splitOrderParam.Unit == SplitRangeUnit.Hour)
                {
                    // Hour units offset the end back by Interval working hours on the facility
                    // calendar.
                    beforeDate = this.CalPool.CalculateOffsetDateTime(resId, endDate, -1 * splitOrderParam.Interval, true);
                }

                // Each range's working hours become its weight in the quantity split below.
                var workHours = this.CalculateWorkHours(resId, beforeDate, endDate, splitOrderParam.Unit);

                splitRangeList.Add(new SplitRange()
                {
                    StartDate = beforeDate,
                    EndDate = endDate,
                    WorkHours = workHours,
                    ResId = resId
                });

                // The next range ends two offset units before this range's start.
                endDate = this.CalPool.CaculateOffsetDate(resId, beforeDate, -2);
            }

            // A sum of zero makes the ratio NaN, and Convert.ToDecimal rejects NaN with an
            // OverflowException.
            var sumHours = splitRangeList.Sum(p => p.WorkHours);

            decimal totalSplitQty = 0;
            // Every range except the last gets its share truncated to an integer and then
            // multiplied by SplitQtyRate. The last range, the earliest in time, takes the
            // remainder. Example: qty 100 over three 8-hour ranges gives 33, 33 and 34 at rate 1.
            for (var i = 0; i < splitRangeList.Count; i++)
            {
                var splitRange = splitRangeList[i];
                if (i != splitRangeList.Count - 1)
                {
                    // Truncation happens before the rate is applied, so the shares are whole
                    // multiples of SplitQtyRate.
                    splitRange.SplitQty =
                        (int)(splitOrderParam.Qty * Convert.ToDecimal(splitRange.WorkHours / sumHours)) * this.SplitQtyRate;
                    totalSplitQty += splitRange.SplitQty;
                }
                else
                {
                    //最小的小数位订单分配到第一个子订单
                    splitRange.SplitQty = splitOrderParam.Qty * this.SplitQtyRate - totalSplitQty;
                }
            }

            return splitRangeList;
        }

        /// <summary>
        /// 计算上游订单/产线订单/流水线订单/料库/WAVE拆分出来的订单拆单区间
        /// </summary>
        /// <param name="poOrder"></param>
        /// <param name="splitRangeList"></param>
        /// <param name="splitUnit"></param>
        /// <returns></returns>
        private List<SplitRange> CalculateSplitRange(ProductOrder poOrder, List<SplitRange> splitRangeList, SplitRangeUnit splitUnit)
        {
            // The order's suggested dates and quantity are the defaults. They are replaced by the
            // end-node tech order's when the order has tech orders.
            var endDate = poOrder.SuggestEnd.Value;
            var startDate = poOrder.SuggestStart.Value;
            var qty = poOrder.Qty;

            // The facility choice mirrors the other overload but uses the end-node tech order's
            // process tech type.
            var resId = this.FaPool.DicAllFacility.Values.First().ID;

            List<ProcessTechOrder> poTechOrders = null;
            if (this.PoTechOrderDic.TryGetValue(poOrder.Id, out poTechOrders))
            {
                var endPTOrder = poTechOrders.First(p => p.IsEndNode);
                resId = this.FaPool.GetDefaultFacility(this.ProcessTechDic[endPTOrder.ProcessTechId].ProcessTechTypeId, poOrder.FactoryId).ID;

                endDate = endPTOrder.SuggestEnd.Value;
                startDate = endPTOrder.SuggestStart.Value;
                qty = endPTOrder.Qty;
            }

            // workTime is the total span in work days or work hours, and each new range takes the
            // same share of it as of the quantity.
            double workTime = 0;
            if (splitUnit == SplitRangeUnit.Day)
            {
                workTime = this.CalPool.CaculateWorkDays(resId, startDate, endDate);
            }
            else
            {
                workTime = this.CalPool.CalculateWorkHours(resId, startDate, endDate, false);
            }

            // morningDate is the end of the next range to build. It starts on the date of the end
            // date and moves backward.
            decimal totalSplitQty = 0;
            var morningDate = endDate.Date;
            var splitRangeList2 = new List<SplitRange>();
            // Each incoming range's share of the summed quantities sets both its quantity and its
            // time share here.
            var sumQty = splitRangeList.Sum(p => p.SplitQty);
            for (var i = 0; i < splitRangeList.Count; i++)
            {
                var range = splitRangeList[i];
                var rateQty = range.SplitQty / sumQty;
                // Example: qty 50 against incoming 33, 33 and 34 gives (int)16.5 = 16, 16 and
                // (int)17 = 17, a total of 49. The remainder of 1 then goes to index 0.
                var newQty = (int)(qty * rateQty) * this.SplitQtyRate;
                totalSplitQty += newQty;

                var tempMorningDate = morningDate;
                if (splitUnit == SplitRangeUnit.Day)
                {
                    //获取与拆分日历workday相同的日历日期
                    //上游工艺单级联出来的订单,初始化时会向前偏移,循环轧制时会向后偏移回原来的计划日历时间.保证计划日历相对工作日是不变的. 具体逻辑参看流水线/WAVE初始化 HandleLessHaltTaktWorkHours方法注释
                    var days = Math.Ceiling(workTime * (double)rateQty);
                    // With a workTime of 10 days, a share of 0.33 gives Math.Ceiling(3.3) = 4
                    // working days back from morningDate.
                    tempMorningDate = this.CalPool.CaculateOffsetDate(resId, morningDate, -1 * days);
                }
                else if (splitUnit == SplitRangeUnit.Hour)
                {
                    // Hour units round the share of work hours up and offset by working hours.
                    var ceilHours = Math.Ceiling(workTime * (double)rateQty);
                    tempMorningDate = this.CalPool.CalculateOffsetDateTime(resId, morningDate, -1 * ceilHours, true);
                }

                // Working hours are recorded for each range, matching the other overload.
                var workHours = this.CalculateWorkHours(resId, tempMorningDate, morningDate, splitUnit);
                splitRangeList2.Add(new SplitRange()
                {
                    StartDate = tempMorningDate,
                    EndDate = morningDate,
                    WorkHours = workHours,
                    ResId = resId,
                    SplitQty = newQty
                });

                // The next range ends two offset units before this range's start.
                morningDate = this.CalPool.CaculateOffsetDate(resId, tempMorningDate, -2);
            }

            // The truncation remainder goes to index 0, which is the latest range because the list
            // is built from the end; the ranges stay latest first to match the order they are
            // cascaded from.
            splitRangeList2[0].SplitQty += qty * this.SplitQtyRate - totalSplitQty;
            // The result has the same count as the incoming list, so BulidOrderRelation can pair
            // children by index.
            return splitRangeList2;
        }

        #region Helper

        /// <summary>
        /// 计算工作时间
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="unitType"></param>
        /// <returns></returns>
        private double CalculateWorkHours(double resId, DateTime startDate, DateTime endDate, SplitRangeUnit unitType)
        {
            // With day units the end is moved one day later, so the end date's own day is counted.
            if (unitType == SplitRangeUnit.Day)
            {
                endDate = endDate.AddDays(1);
            }

            // The last argument, false, is passed through to the calendar pool.
            return this.CalPool.CalculateWorkHours(resId, startDate, endDate, false);
        }

        /// <summary>
        /// 设置产品
        /// </summary>
        /// <param name="poDetail"></param>
        /// <param name="itemId"></param>
        private void SetItem(SplitOrderDetail poDetail, double? itemId)
        {
            Item item = null;
            // A null item id, or an id not loaded, leaves ItemCode and ItemName unset.
            if (itemId != null && this.ItemDic.TryGetValue(itemId.Value, out item))
            {
                poDetail.ItemCode = item.Code;
                poDetail.ItemName = item.Name;
            }
        }

        /// <summary>
        /// 添加拆分子订单
        /// </summary>
        /// <param name="splitOrderParam"></param>
        /// <param name="poDetails"></param>
        /// <param name="isRel"></param>
        private void AddSplitOrderDetail(SplitOrderSetting splitOrderParam, List<SplitOrderDetail> poDetails, bool isRel)
        {
            // Each child order is added before its own tech details, so the lists hold an order
            // followed by its tech details.
            foreach (var poDetail in poDetails)
            {
                // isRel picks RelSplitOrderDetailList for cascaded orders and SplitOrderDetailList
                // for the directly split order.
                if (isRel)
                    splitOrderParam.RelSplitOrderDetailList.Add(poDetail);
                else
                    splitOrderParam.SplitOrderDetailList.Add(poDetail);

                // Children without tech details have no entry in the map and are added alone.
                if (this.SplitOrderDetailDic.ContainsKey(poDetail))
                {
                    this.SplitOrderDetailDic[poDetail].ForEach(p =>
                    {
                        if (isRel)
                            splitOrderParam.RelSplitOrderDetailList.Add(p);
                        else
                            splitOrderParam.SplitOrderDetailList.Add(p);
                    });
                }
            }
        }

        /// <summary>
        /// 建立子订单关系
        /// </summary>
        /// <param name="preOrderDetails"></param>
        /// <param name="orderDetails"></param>
        private void BulidOrderRelation(List<SplitOrderDetail> preOrderDetails, List<SplitOrderDetail> orderDetails)
        {
            // Children are paired by index, so unequal counts link nothing. The cascade paths
            // always pass lists of equal length.
            if (preOrderDetails.Count != orderDetails.Count) return;

            //建立之前拆分出来的订单与上游订单的关系
            for (var i = 0; i < preOrderDetails.Count; i++)
            {
                var preOrder = preOrderDetails[i];
                var order = orderDetails[i];
                // PreCode is set on the later child, pointing to its predecessor child's code.
                order.PreCode = preOrder.Code;

                List<SplitOrderDetail> preTechOrders = null;
                // The child's tech details get the same PreCode.
                if (this.SplitOrderDetailDic.TryGetValue(order, out preTechOrders))
                {
                    preTechOrders.ForEach(p => p.PreCode = preOrder.Code);
                }
            }
        }

        /// <summary>
        /// 计算拆分比例
        /// </summary>
        /// <param name="splitOrderParam"></param>
        /// <returns></returns>
        private decimal CalSplitQtyRate(SplitOrderSetting splitOrderParam)
        {
            // Without tech orders, or without a tech order matching the setting's ProcessTechCode,
            // the rate stays 1.
            var splitQtyRate = 1m;

            List<ProcessTechOrder> poTechOrders = null;
            if (this.PoTechOrderDic.TryGetValue(splitOrderParam.OrderId, out poTechOrders))
            {
                var currPoTechOrder = poTechOrders.FirstOrDefault(p => p.Code == splitOrderParam.ProcessTechCode);
                if (currPoTechOrder != null)
                {
                    var lastPoTechOrder = poTechOrders.FirstOrDefault(p => p.IsEndNode);
                    // The rate is the end node's quantity over the chosen tech order's quantity.
                    // For example, 200 / 100 = 2. The range quantities are scaled by it, and the
                    // tech quantities are divided by it again.
                    splitQtyRate = lastPoTechOrder.Qty / currPoTechOrder.Qty;
                }
            }

            return splitQtyRate;
        }

        /// <summary>
        /// 生成拆分制程工艺单编码
        /// </summary>
        /// <param name="relativePTOrder"></param>
        /// <param name="productOrderCode"></param>
        /// <returns></returns>
        private string GenerateSplitPoTechCode(ProcessTechOrder relativePTOrder, string productOrderCode)
        {
            var lastIndex = productOrderCode.LastIndexOf("_");// code: orderCode_yyyyMMdd_splitKitCount
            lastIndex = lastIndex >= 0 ? lastIndex : productOrderCode.Length - 1; //不存在"_" 作为容错
            // The dash is searched for in the tech order code from the position of the last
            // underscore in the product order code. Example: product code "A" has no underscore,
            // so the search starts at 0 and finds the dash of "A-T1" at index 1.
            var index = relativePTOrder.Code.IndexOf("-", lastIndex);
            // The suffix after the dash is kept; in the example it is "T1". If there is no dash,
            // index is -1 and the whole tech code is kept.
            var processTechCode = relativePTOrder.Code.Substring(index + 1, relativePTOrder.Code.Length - index - 1);
            // The controller combines the child order code and the suffix into the new tech detail
            // code.
            var code = PoTechCtrl.GenerateProcessTechOrderCode(productOrderCode, processTechCode);
            return code;
        }

        #endregion
    }
}

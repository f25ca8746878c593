/*
 * Edits an in-memory set of order plans for a planning simulation. It moves planned-order dates
 * along a resource calendar, rolls those dates up to the parent PO, moves a PO and its planned
 * orders to another factory, toggles lock and review state, walks predecessor and successor links,
 * and rebalances quantities after an order is split. A PO and its planned orders are found in
 * opDataManager.OrderPlanList through their shared ProductOrderId, and every edited plan calls
 * MarkChanged. Calendar arithmetic goes through CalPool and factory lookups through FaPool, so all
 * three properties must be set before calling the methods that use them. AppointFactory,
 * LockOrder, ReviewOrder, UnReviewOrder and SyncSplitOrderQty finish their checks before writing
 * any field.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.AdvancePlan.Simulations.Pool;
using CYVIVO.Domain.Validation;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.AdvancePlan.Simulations.OrderPlans
{
    public class OrderPlanController
    {
        /// <summary>
        /// Source of every plan that is searched by ProductOrderId when a PO and its planned orders
        /// are updated together.
        /// </summary>
        public OrderPlanDataManager opDataManager { get; set; }

        public CalendarPool CalPool { get; set; }

        public FacilityPool FaPool { get; set; }

        /// <summary>
        /// Shifts a planned order and keeps its length in working days. For example, a plan
        /// spanning 5 working days that is moved to a new start ends at the date 5 working days
        /// after the snapped start. Non-planned orders are returned unchanged. By default, the
        /// parent PO is then rolled up through UpdatePoOrderDate.
        /// </summary>
        public virtual void SetOrderPlanDate(OrderPlan orderPlan, DateTime startDate, DateTime? endDate = null, bool isUpdatePo = true)
        {
            //非制程工艺单不调整日期
            if (orderPlan.OrderPlanType != OrderPlanType.PlannedOrder)
            {
                return;
            }

            if (orderPlan.SuggestStart != startDate)
            {
                DateTime originalENdDate, originalStartDate = orderPlan.CalStartDate.Value.Date;
                originalENdDate = orderPlan.CalEndDate.Value.Date;
                // Snaps the stored start onto the resource calendar. DateTime.MinValue is the
                // signal that the resource has no usable calendar, which is why the next check
                // throws.
                originalStartDate = CalPool.CalculateActualStartDate(orderPlan.ResId, originalStartDate, true);
                if(originalStartDate == DateTime.MinValue)
                {
                    throw new ValidationException("当前工厂没有可用的产线！".L10N());
                }

                // The requested start is compared before it is snapped, so a request that equals
                // the snapped stored start causes no change.
                if(startDate != originalStartDate)
                {
                    // The working-day count is taken on the old dates before the start moves, so
                    // the span survives the shift even across non-working days.
                    int workDays = CalPool.CaculateWorkDays(orderPlan.ResId, originalStartDate, originalENdDate);
                    startDate = CalPool.CalculateActualStartDate(orderPlan.ResId, startDate, true);
                    originalENdDate = CalPool.CaculateOffsetDate(orderPlan.ResId,startDate,workDays);

                    //运算中不允许调整计划时间
                    if (!orderPlan.IsScheduling)
                    {
                        orderPlan.SuggestStart = startDate;
                        orderPlan.SuggestEnd = originalENdDate;
                        orderPlan.MarkChanged();
                    }
                }
            }

            if (endDate != null && orderPlan.SuggestEnd != endDate)
            {
                // The end date is snapped with the flag set to false, unlike the start snaps, and
                // a MinValue result is rejected the same way.
                DateTime endDate1 = CalPool.CalculateActualStartDate(orderPlan.ResId, endDate.Value, false);
                if(endDate1 == DateTime.MinValue)
                {
                    throw new ValidationException("当前工厂没有可用的产线！".L10N());
                }

                if (orderPlan.SuggestEnd != endDate1)
                {
                    orderPlan.SuggestEnd = endDate1;
                    orderPlan.MarkChanged();
                }
            }

            if (isUpdatePo)
            {
                UpdatePoOrderDate(new List<OrderPlan>() { orderPlan });
            }
        }

        /// <summary>
        /// Recomputes each affected PO's window from its planned orders. The earliest CalStartDate
        /// becomes SuggestStart and the latest CalEndDate becomes SuggestEnd. The calculated dates
        /// are used, not the suggested ones. First throws if a group holds no PO-type plan.
        /// </summary>
        public virtual void UpdatePoOrderDate(List<OrderPlan> orderPlan)
        {
            List<double> poIds = orderPlan.Select(p => p.ProductOrderId).ToList();
            Dictionary<double, List<OrderPlan>> poOPs = opDataManager.OrderPlanList.Where(p => poIds.Contains(p.ProductOrderId)).GroupBy(p => p.ProductOrderId)
                                                                    .ToDictionary(p => p.Key, p => p.ToList());
            foreach (var item in poOPs)
            {
                OrderPlan po = item.Value.First(p => p.OrderPlanType == OrderPlanType.PO);
                List<OrderPlan> pos = item.Value.Where(p => p.OrderPlanType == OrderPlanType.PlannedOrder).ToList();
                // Min and Max over nullable dates skip nulls, and they yield null when the PO has
                // no planned orders.
                po.SuggestStart = pos.Min(p => p.CalStartDate);
                po.SuggestEnd = pos.Max(p => p.CalEndDate);
                po.MarkChanged();
            }
        }

        /// <summary>
        /// Reassigns an unreviewed PO and all its planned orders to another factory. Each planned
        /// order gets that factory's default facility, and its dates are rebuilt on the new
        /// calendar. The dictionary lookup comes first, so an unknown factory id throws
        /// KeyNotFoundException before any of the validation messages below.
        /// </summary>
        public virtual void AppointFactory(OrderPlan orderPlan,double newFaId)
        {
            Dictionary<double, string> faDic = FaPool.GetFactoryNameDic(true);
            string faName = faDic[newFaId];
            if (orderPlan.FacotryId == newFaId)
                throw new ValidationException("当前订单已经存在于[{0}]工厂!".L10nFormat(faName));

            //只有订单才能指定工厂
            if (orderPlan.OrderPlanType != OrderPlanType.PO)
                throw new ValidationException("当前订单不是生产订单，不允许指定工厂!".L10N());

            //评审之后的生产订单不允许手动指定工厂
            if (orderPlan.ReviewStatus != ReviewStatus.UNREVIEW)
                throw new ValidationException("当前订单已经评审，不允许指定工厂!".L10N());

            // Planned orders belong to the PO through the shared ProductOrderId.
            List<OrderPlan> pos = opDataManager.OrderPlanList.Where(p => p.ProductOrderId == orderPlan.ProductOrderId && p.OrderPlanType == OrderPlanType.PlannedOrder).ToList();

            //订单对应的所有制程工艺类型在新工厂下是否有产线
            List<double> processTechIds = pos.Select(p => p.ProcessTechTypeId).Distinct().ToList();
            if (!FaPool.CheckContains(newFaId, processTechIds))
            {
                throw new ValidationException("工厂[{0}]下没有对应的制程工艺类型的产线".L10nFormat(faName));
            }

            //排产之后的制程工艺单不允许手动指定工厂
            List<OrderPlan> reviewPos = pos.Where(p => p.ProcessTechOrderState != ProcessTechOrderState.None).ToList();
            if (reviewPos.Count>0)
            {
                throw new ValidationException("制程工艺单[{0}]已经排产，不允许指定工厂!".L10nFormat(string.Join(",",reviewPos.Select(p=>p.Code))));
            }

            //订单
            orderPlan.FacotryId = newFaId;
            // -1 plus the undefined group name mark the resource group as unassigned. Planned
            // orders may override this below when the new factory has a default group.
            orderPlan.ResourceGroupId = -1;
            orderPlan.FacotryName = faName;
            orderPlan.AppointFactoryId = newFaId;
            orderPlan.ResourceGroupName = Pool.FacilityPool.UnDefineResGroupName;
            orderPlan.AssignBasis = "手工指定".L10N();
            orderPlan.MarkChanged();

            //制程工艺单
            foreach (OrderPlan pio in pos)
            {
                pio.FacotryId = newFaId;
                pio.ResourceGroupId = -1;
                pio.FacotryName = faName;
                pio.AppointFactoryId = newFaId;
                pio.ResourceGroupName = Pool.FacilityPool.UnDefineResGroupName;
                pio.AssignBasis = "手工指定".L10N();

                // The old start and the working-day span are read while ResId still points at the
                // old facility. Reassigning ResId first would measure the span on the wrong
                // calendar.
                DateTime oldStartDate1 = pio.CalStartDate.Value.Date;
                int workDays = CalPool.CaculateWorkDays(pio.ResId, pio.CalStartDate.Value.Date,  pio.CalEndDate.Value.Date);
                pio.ResId =  FaPool.GetDefaultFacility(pio.ProcessTechTypeId, pio.FacotryId).ID;

                // The old start is snapped on the new facility's calendar, and the same number of
                // working days is added to get the new end.
                DateTime newStartDate1 = CalPool.CalculateActualStartDate(pio.ResId, oldStartDate1, true);
                DateTime newEndDate1 = CalPool.CaculateOffsetDate(pio.ResId, newStartDate1, workDays);
                //重新调整PO的计算时间
                pio.SuggestStart = newStartDate1;
                pio.SuggestEnd = newEndDate1;

                Facility defaultResGroup = FaPool.GetDefaultResourceGroup(pio.FacotryId, pio.ProcessTechTypeId);
                // The default group is applied only when it exists and has a positive GroupID.
                // Otherwise the -1 placeholder set above stays.
                if (defaultResGroup!=null && defaultResGroup.GroupID.GetValueOrDefault(-1) > 0)
                {
                    pio.ResourceGroupId = defaultResGroup.GroupID.Value;
                    pio.ResourceGroupName = defaultResGroup.GroupName;
                }
                pio.MarkChanged();
            }           
        }

        /// <summary>
        /// Toggles the lock based on the PO's own old value. Its planned orders are all set to that
        /// same new value, even ones whose lock state differed before.
        /// </summary>
        public virtual void LockOrder(OrderPlan orderPlan)
        {
            //只有订单才能锁定工厂
            bool oldLocked = orderPlan.IsLocked;
            if (orderPlan.OrderPlanType != OrderPlanType.PO)
                throw new ValidationException("当前订单不是生产订单，不允许锁定!".L10N());

            List<OrderPlan> pos = opDataManager.OrderPlanList.Where(p => p.ProductOrderId == orderPlan.ProductOrderId && p.OrderPlanType == OrderPlanType.PlannedOrder).ToList();

            //订单
            orderPlan.IsLocked = !oldLocked;
            orderPlan.MarkChanged();
            //制程工艺单
            pos.ForEach(p => { p.IsLocked = !oldLocked;p.MarkChanged(); });          
        }

        /// <summary>
        /// Marks a PO and all its planned orders reviewed and sets RealStatus to D. After this,
        /// AppointFactory refuses the PO.
        /// </summary>
        public virtual void ReviewOrder(OrderPlan orderPlan)
        {
            //只有订单才能评审
            if (orderPlan.OrderPlanType != OrderPlanType.PO)
                throw new ValidationException("当前订单不是生产订单，不允许评审!".L10N());

            if (orderPlan.ReviewStatus != ReviewStatus.UNREVIEW)
                throw new ValidationException("当前订单已经评审，不允许评审!".L10N());

            List<OrderPlan> pos = opDataManager.OrderPlanList.Where(p => p.ProductOrderId == orderPlan.ProductOrderId && p.OrderPlanType == OrderPlanType.PlannedOrder).ToList();

            //订单           
            orderPlan.ReviewStatus = ReviewStatus.REVIEWED;
            orderPlan.RealStatus = RealStatus.D;
            orderPlan.MarkChanged();
            //制程工艺单
            pos.ForEach(p => { p.RealStatus = RealStatus.D; p.ReviewStatus = ReviewStatus.REVIEWED; p.MarkChanged(); });          
        }

        /// <summary>
        /// Reverses ReviewOrder: RealStatus goes back to None and review status to UNREVIEW, for
        /// the PO and every planned order.
        /// </summary>
        public virtual void UnReviewOrder(OrderPlan orderPlan)
        {
            //只有订单才能撤销评审
            if (orderPlan.OrderPlanType != OrderPlanType.PO)
                throw new ValidationException("当前订单不是生产订单，不允许撤销评审!".L10N());

            if (orderPlan.ReviewStatus == ReviewStatus.UNREVIEW)
                throw new ValidationException("当前订单还没评审，不允许撤销评审!".L10N());

            List<OrderPlan> pos = opDataManager.OrderPlanList.Where(p => p.ProductOrderId == orderPlan.ProductOrderId && p.OrderPlanType == OrderPlanType.PlannedOrder).ToList();

            //订单           
            orderPlan.ReviewStatus = ReviewStatus.UNREVIEW;
            orderPlan.RealStatus = RealStatus.None;
            orderPlan.MarkChanged();
            //制程工艺单
            pos.ForEach(p => { p.RealStatus = RealStatus.None; p.ReviewStatus = ReviewStatus.UNREVIEW; p.MarkChanged(); });           
        }

        #region 订单关系

        //获取某订单的紧前依赖订单
        public List<OrderPlan> GetPreOrderPlan(OrderPlan op)
        {
            // PreOrderPlans maps a key to a list of plans. The lists are flattened into one list.
            return op.PreOrderPlans.Values.SelectMany(p => p).ToList();
        }
        //获取某订单的全部紧前依赖订单
        public List<OrderPlan> GetAllPreOrderPlan(OrderPlan op)
        {
            List<OrderPlan> ops = new List<OrderPlan>();
            foreach(OrderPlan p in GetPreOrderPlan(op))
            {
                ops.Add(p);
                ops.AddRange(GetAllPreOrderPlan(p));
            }

            return ops;            
        }

        //获取某订单的紧后依赖订单
        public  List<OrderPlan> GetPostOrderPlan(OrderPlan op)
        {
           return  op.PostOrderPlans.Values.SelectMany(p => p).ToList();
        }
        //获取某订单的全部紧后依赖订单
        public List<OrderPlan> GetAllPostOrderPlan(OrderPlan op)
        {
            List<OrderPlan> ops = new List<OrderPlan>();
            foreach (OrderPlan p in GetPostOrderPlan(op))
            {
                ops.Add(p);
                ops.AddRange(GetAllPostOrderPlan(p));
            }

            // Unlike GetAllPreOrderPlan, repeats reached through several paths are removed at each
            // level with Distinct.
            return ops.Distinct().ToList();            
        }

        //获取某订单的全部依赖订单
        public List<OrderPlan> GetAboutAllOrderPlan(OrderPlan op)
        {
            List<OrderPlan> ops = new List<OrderPlan>();
            ops.Add(op);
            GetAboutAllOrderPlan(op, ops);

            return ops;
        }

      
        /// <summary>
        /// ops doubles as the visited set. A plan is added before recursing into it, so each plan
        /// is expanded once even when links form loops. Contains is a linear scan.
        /// </summary>
        private void GetAboutAllOrderPlan(OrderPlan op,List<OrderPlan> ops)
        {          
            foreach (OrderPlan p in GetPreOrderPlan(op))
            {
                if(!ops.Contains(p))
                {
                    ops.Add(p);
                    GetAboutAllOrderPlan(p,ops);
                }               
            }

            foreach (OrderPlan p in GetPostOrderPlan(op))
            {
                if (!ops.Contains(p))
                {
                    ops.Add(p);
                    GetAboutAllOrderPlan(p, ops);
                }
            }
        }

        #endregion

        //同步数量
        public virtual void SyncSplitOrderQty(SplitOrderSetting Settings)
        {
            // An empty split list means there is nothing to validate or sync.
            if (Settings.SplitOrderDetailList.Count == 0)
            {
                return;
            }

            //同代订单数量是否一致
            var errorOrders = Settings.SplitOrderDetailList.Where(p => p.PoType == 0).GroupBy(p => p.OriginalCode).Select(p => new
            {
                p.Key,
                Qty = p.Sum(q => q.Qty),
                OriginalQty = p.Max(q => q.OriginalQty)
            }).Where(p=>p.Qty != p.OriginalQty).ToList();
            if (errorOrders.Count>0)
            {
                var errorOrder = errorOrders.First();
                string msg = "拆分前订单[{0}]的原始数量为{1},拆分后总数量为：{2}".L10nFormat(errorOrder.Key,errorOrder.OriginalQty, errorOrder.Qty);
                throw new ValidationException(msg);
            }


            List<SplitOrderDetail> currSplitOrderList = new List<SplitOrderDetail>();
            currSplitOrderList.AddRange(Settings.RelSplitOrderDetailList);
            currSplitOrderList.AddRange(Settings.SplitOrderDetailList);
            // All details, related and split, are indexed two ways: by their own ProductOrderCode
            // for looking back, and by PreCode for looking forward.
            Dictionary<string, List<SplitOrderDetail>> currSplitOrderDic = currSplitOrderList.GroupBy(p => p.ProductOrderCode).ToDictionary(p => p.Key, p => p.ToList());
            Dictionary<string, List<SplitOrderDetail>> preSplitOrderDic = currSplitOrderList.Where(p => !string.IsNullOrEmpty(p.PreCode)).GroupBy(p => p.PreCode).ToDictionary(p => p.Key, p => p.ToList());
            // Shared across every group and both directions. Once a code has been set, it is never
            // rescaled again in this call, which also stops the recursion.
            List<string> excludeCodes = new List<string>();
            List<IGrouping<string, SplitOrderDetail>> currSplitOrderGrpList = Settings.SplitOrderDetailList.GroupBy(p => p.ProductOrderCode).ToList();
            for(int i=0;i<currSplitOrderGrpList.Count;i++)
            {
                // First throws if a group has no PoType 0 detail. The group's own codes are
                // excluded first, so propagation cannot overwrite the quantities the user entered.
                SplitOrderDetail po = currSplitOrderGrpList[i].First(p=>p.PoType == 0);
                excludeCodes.AddRange(currSplitOrderGrpList[i].Select(p => p.Code).Distinct());
                SyncPreSplitOrderQty(currSplitOrderDic, preSplitOrderDic, po, excludeCodes);
                SyncNextSplitOrderQty(currSplitOrderDic, preSplitOrderDic, po, excludeCodes);
            }

            //虚拟订单的数量调整
            var orderCodes = currSplitOrderList.GroupBy(p => {
                string postFix = "0";
                int suffixIndex = p.Code.LastIndexOf("-");
                if(suffixIndex >= 0)
                {
                    postFix = p.Code.Substring(suffixIndex, p.Code.Length - suffixIndex);
                }
                return new
                {
                    PostFix = postFix,
                    p.OriginalCode
                };
            });
            foreach(var poGrp in orderCodes)
            {
                // The detail with the greatest code absorbs the group's surplus over its own
                // OriginalQty. For example, quantities 34, 33 and 34 with OriginalQty 100 sum to
                // 101, so that detail drops by 1. A shortfall raises it instead.
                SplitOrderDetail po = poGrp.OrderByDescending(p=>p.Code).First();
                po.Qty -= (poGrp.Sum(p => p.Qty) - po.OriginalQty);
            }
        }

        /// <summary>
        /// 同代前工艺数量调整
        /// </summary>
        private void SyncPreSplitOrderQty(Dictionary<string, List<SplitOrderDetail>> currSplitOrderDic,Dictionary<string, List<SplitOrderDetail>> preSplitOrderDic, SplitOrderDetail currOrder, List<string> excludeCodes)
        {
            // Details with no predecessor code have nothing to sync backward.
            if (string.IsNullOrEmpty(currOrder.PreCode))
            {
                return;
            }

            List<SplitOrderDetail> preSplitList = null;
            if(currSplitOrderDic.TryGetValue(currOrder.PreCode,out preSplitList))
            {
                List<SplitOrderDetail> syncList = preSplitList.Where(p => !excludeCodes.Contains(p.Code)).ToList();
                // The predecessor is scaled by currOrder's ratio and rounded up. For example,
                // OriginalQty 45 with currOrder at 33 of 100 gives ceil(14.85) = 15.
                syncList.ForEach(p => p.Qty = Math.Ceiling(p.OriginalQty * currOrder.Qty / currOrder.OriginalQty));
                // These codes are marked done before recursing, so the calls below cannot come
                // back and rescale them.
                excludeCodes.AddRange(syncList.Select(p => p.Code).Distinct());
                // Only PoType 0 details spread the change further, both backward and forward from
                // themselves.
                List<SplitOrderDetail> syncPOs = syncList.Where(p => p.PoType == 0).ToList();
                foreach(SplitOrderDetail syncPo in syncPOs)
                {
                    SyncPreSplitOrderQty(currSplitOrderDic, preSplitOrderDic, syncPo, excludeCodes);//往前迭代
                    SyncNextSplitOrderQty(currSplitOrderDic, preSplitOrderDic, syncPo, excludeCodes);//再往后迭代
                }
                
            }
        }
       
        /// <summary>
        /// 同代后工艺数量调整
        /// </summary>
        private void SyncNextSplitOrderQty(Dictionary<string, List<SplitOrderDetail>> currSplitOrderDic, Dictionary<string, List<SplitOrderDetail>> preSplitOrderDic, SplitOrderDetail preOrder,List<string> excludeCodes)
        {
            List<SplitOrderDetail> nextSplitList = null;
            // Successors are the details whose PreCode equals this detail's Code, found through
            // preSplitOrderDic.
            if (preSplitOrderDic.TryGetValue(preOrder.Code, out nextSplitList))
            {
                List < SplitOrderDetail > syncList = nextSplitList.Where(p => !excludeCodes.Contains(p.Code)).ToList();
                // Same proportional rounding-up as the backward pass, using preOrder's quantity
                // over its original quantity.
                syncList.ForEach(p => p.Qty = Math.Ceiling(p.OriginalQty * preOrder.Qty / preOrder.OriginalQty));
                excludeCodes.AddRange(syncList.Select(p => p.Code).Distinct());
                List<SplitOrderDetail> syncPOs = syncList.Where(p => p.PoType == 0).ToList();
                foreach (SplitOrderDetail syncPo in syncPOs)
                {
                    SyncNextSplitOrderQty(currSplitOrderDic, preSplitOrderDic, syncPo, excludeCodes);//往后迭代
                    SyncPreSplitOrderQty(currSplitOrderDic, preSplitOrderDic, syncPo, excludeCodes);//再往前迭代
                }

            }
        }
    }
}

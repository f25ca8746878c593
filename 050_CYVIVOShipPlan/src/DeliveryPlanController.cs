/*
 * Loads delivery plans and shipping notice plans by id, and recomputes their state from quantities
 * in memory. The two GetDeliveryPlans overloads share one query path: the nullable-id version
 * cleans its list and passes it to the plain one, which returns an empty list when there are no
 * ids. Both state updaters send each plan to SetPlanState and save nothing, so callers must
 * persist the plans themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.ShipPlan
{
    /// <summary>
    /// 发货计划控制器
    /// </summary>
    public class DeliveryPlanController : DomainController
    {
        /// <summary>
        /// 按Id获取发货计划
        /// </summary>
        public virtual EntityList<DeliveryPlan> GetDeliveryPlans(List<double> planIds)
        {
            // A null or empty id list returns an empty list without running a query.
            if (planIds == null || planIds.Count == 0)
            {
                return new EntityList<DeliveryPlan>();
            }
            return Query<DeliveryPlan>().Where(p => planIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按Id获取发货计划（空Id忽略）
        /// </summary>
        public virtual EntityList<DeliveryPlan> GetDeliveryPlans(List<double?> planIds)
        {
            // Null ids are dropped and duplicates removed, so [3, null, 3] queries only id 3. A
            // null list stays null and so also yields an empty result.
            return GetDeliveryPlans(planIds?.Where(p => p.HasValue).Select(p => p.Value).Distinct().ToList());
        }

        /// <summary>
        /// 按Id获取发货通知计划
        /// </summary>
        public virtual EntityList<ShippingNoticePlan> GetShippingNoticePlans(List<double> planIds)
        {
            // Same empty-input rule as the delivery plan lookup: no ids, no query.
            if (planIds == null || planIds.Count == 0)
            {
                return new EntityList<ShippingNoticePlan>();
            }
            return Query<ShippingNoticePlan>().Where(p => planIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按数量重算发货计划状态（不保存）
        /// </summary>
        public virtual void UpdateDeliveryPlanState(EntityList<DeliveryPlan> plans)
        {
            // A null list is ignored; states change only on the objects in memory.
            plans?.ForEach(p => SetPlanState(p));
        }

        /// <summary>
        /// 按数量重算发货通知计划状态（不保存）
        /// </summary>
        public virtual void UpdateDeliveryPlanState2(EntityList<ShippingNoticePlan> plans)
        {
            // Each ShippingNoticePlan is passed where a DeliveryPlan is expected, so both kinds
            // follow the same state rules.
            plans?.ForEach(p => SetPlanState(p));
        }

        /// <summary>
        /// 已取消量达到需求量为取消；已发量加已取消量达到需求量为已完成；
        /// 已下单或已发货为执行中；否则退回审核。未审核的计划不变。
        /// </summary>
        private static void SetPlanState(DeliveryPlan p)
        {
            // Plans still in Created are left unchanged.
            if (p.State == DeliveryState.Created) return;
            // 计划上的发货/取消量与出货需求汇总的数量取大者
            var shippedQty = Math.Max(p.DeliveryQty, p.ShipmentQty);
            var cancelledQty = Math.Max(p.CancelQty, p.CancelledQty);
            // The RequireQty > 0 guard stops a plan with zero requirement from becoming Cancel; it
            // falls to Finished instead, since 0 + 0 >= 0.
            if (p.RequireQty > 0 && cancelledQty >= p.RequireQty)
                p.State = DeliveryState.Cancel;
            else if (shippedQty + cancelledQty >= p.RequireQty)
                p.State = DeliveryState.Finished;
            else if (shippedQty > 0 || p.NoCreateQty + cancelledQty < p.RequireQty)
                p.State = DeliveryState.Executing;
            else
                p.State = DeliveryState.Aduited;
        }
    }
}

/*
 * Builds a wave-plan query from the criteria object, adding a condition only for each criterion
 * that has a value, then narrows it by shipping order number and by item through their link
 * tables. If either lookup finds no wave, an empty list is returned without running the main
 * query. Results are paged, newest first, with view properties loaded.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment
{
    public partial class WavePlanController
    {
        /// <summary>
        /// 按查询条件取波次：编码、仓库、状态、单据类型、波次规则、播种台、来源、创建日期、创建人，
        /// 以及所含发运单号、物料
        /// </summary>
        public virtual EntityList<WavePlan> GetWavePlan(WavePlanCriteria criteria)
        {
            var query = Query<WavePlan>();
            // Code, wave rule code and sow station code are matched by substring, and an empty
            // string adds no condition.
            if (!string.IsNullOrEmpty(criteria.Code)) query.Where(p => p.Code.Contains(criteria.Code));
            if (criteria.WarehouseId.HasValue) query.Where(p => p.WarehouseId == criteria.WarehouseId.Value);
            if (criteria.State.HasValue) query.Where(p => p.WaveState == criteria.State.Value);
            if (criteria.OrderType.HasValue) query.Where(p => p.OrderType == criteria.OrderType.Value);
            if (!string.IsNullOrEmpty(criteria.WaveRlueCode)) query.Where(p => p.WaveRuleCode.Contains(criteria.WaveRlueCode));
            if (!string.IsNullOrEmpty(criteria.SowStationCode)) query.Where(p => p.SowStation.Code.Contains(criteria.SowStationCode));
            if (criteria.Source.HasValue) query.Where(p => p.WaveSource == criteria.Source.Value);
            if (criteria.CreateById.HasValue) query.Where(p => p.CreateBy == criteria.CreateById.Value);
            if (criteria.CreateDate != null)
            {
                // Both date bounds are inclusive and each is optional, so an open-ended range is
                // allowed.
                if (criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
                if (criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            }
            if (!string.IsNullOrEmpty(criteria.ShippingOrderNo))
            {
                // 含该发运单的波次
                var planIds = Query<WaveShippingOrder>().Where(p => p.ShippingOrderNo == criteria.ShippingOrderNo)
                    .ToList(p => p.WavePlanId).Distinct().ToList();
                if (!planIds.Any()) return new EntityList<WavePlan>();
                // The shipping-order and item filters combine, so when both are given a wave must
                // contain both.
                query.Where(p => planIds.Contains(p.Id));
            }
            if (criteria.ItemId.HasValue)
            {
                // 含该物料的波次
                var itemId = criteria.ItemId.Value;
                // Items are found through wave detail rows, and Distinct makes a wave appear once
                // however many of its rows carry the item.
                var planIds = Query<WavePlanDetail>().Where(p => p.ItemId == itemId)
                    .ToList(p => p.WavePlanId).Distinct().ToList();
                if (!planIds.Any()) return new EntityList<WavePlan>();
                query.Where(p => planIds.Contains(p.Id));
            }
            return query.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}

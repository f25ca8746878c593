/*
 * Blocks deletion of wave shipping order details by throwing a validation exception when the wave
 * already holds an allocation record for any of their items.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.Shipment
{
    public partial class WavePlanController
    {
        /// <summary>
        /// 校验波次发运单明细是否已有分配：波次中这些明细的物料已有分配记录时不允许删除
        /// </summary>
        /// <param name="waveShipDetailIds">波次发运单明细Id</param>
        /// <param name="wavePlanId">波次计划Id</param>
        public virtual void CheckHasAssign(List<double> waveShipDetailIds, double wavePlanId)
        {
            if (waveShipDetailIds == null || !waveShipDetailIds.Any()) return;
            // Matching is by item, not by detail, so an allocation for the same item from another
            // detail of the wave also blocks deletion.
            var itemIds = GetWaveShippingOrderDetailsByIds(waveShipDetailIds).Select(p => p.ItemId).Distinct().ToList();
            if (!itemIds.Any()) return;
            var assigned = Query<WavePlanAssign>().Where(p => p.WavePlanId == wavePlanId && itemIds.Contains(p.ItemId)).Count() > 0;
            if (assigned) throw new ValidationException("波次计划明细已分配，请先取消分配再删除".L10N());
        }
    }
}

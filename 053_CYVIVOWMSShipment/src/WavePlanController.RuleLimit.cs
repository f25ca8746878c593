/*
 * Checks a hand-picked set of shipping orders against a wave plan's limits on line count, ordered
 * quantity, weight, volume and item overlap, and saves the wave only if every set limit passes. It
 * also works out wave-detail and wave states from picking and sowing progress, and finds Created
 * wave details for replenishment. GetRuleLimitDatas first totals the orders and then tests the
 * limits, returning a message or an empty string. UpdateWavePlanDetailState and
 * UpdateWavePlanState form a two-step roll-up: the first sets a detail's state from its
 * assignments, and the second takes that detail and sets the wave's state from all of its details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Packages;

namespace CYVIVO.WMS.Shipment
{
	public partial class WavePlanController : DomainController
    {
        #region 订单合单规则数量限制  —> 单据订单生波

        /// <summary>
        /// Returns an empty string when the orders passed every set limit and the wave was saved,
        /// or the message of a failed check otherwise. With a null handWavePlan it returns an empty
        /// string and saves nothing.
        /// </summary>
        private string GetRuleLimitDatas(List<ShippingOrder> shippOrders, HandWavePlan handWavePlan)
        {
            string response = string.Empty;
            int lineNoSum = 0;
            decimal qtySum = 0, weightSum = 0, volumeSum = 0;

            #region 物料重叠 -- 冗余度
            // Sum over all orders of each order's count of distinct items, used as the numerator
            // of the overlap rate below.
            var sumDiffValue = 0L;
            // Distinct item ids across all orders, used both for the package-rule lookups and as
            // the denominator of the overlap rate.
            var itemIds = shippOrders.SelectMany(p => p.ShippingOrderDetailList.Select(q => q.ItemId).Distinct()).Distinct().ToList();
            //计量单位为最外层包装的包装规则
            var itemPkgRules = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemIds(itemIds);
            // Ids of the outer-package rules, used to fetch the rule detail rows that weight and
            // volume are computed from.
            var rulesIds = itemPkgRules.Select(p => p.Id).ToList();
            //最外层包装规则的明细
            var itemPackageRuleMasterDtls = AppRuntime.Service.Resolve<PackageController>().GetMasterUnitItemPackageRuleDetails(rulesIds);
            // A single pass over the orders builds all four totals and the overlap sum; the totals
            // are computed even when handWavePlan is null.
            shippOrders.ForEach(p =>
                {
                    sumDiffValue += p.ShippingOrderDetailList.Select(d => d.ItemId).Distinct().Count();
                    lineNoSum += p.ShippingOrderDetailList.Count;
                    qtySum += p.ShippingOrderDetailList.Sum(s => (decimal)s.ExpectQty);
                    // Weight and volume for each order come from the package rules and rule
                    // details fetched above.
                    weightSum += GetSumWeight(itemPkgRules, itemPackageRuleMasterDtls, p.ShippingOrderDetailList);
                    volumeSum += GetSumVolume(itemPkgRules, itemPackageRuleMasterDtls, p.ShippingOrderDetailList);
                });
            #endregion

            #region 明细汇总限制
            if (handWavePlan != null)
            {
                // Each limit is checked only when it has a value. The checks run in sequence and
                // each failure overwrites response, so the returned message belongs to the last
                // failing check, and the overlap check runs last.
                if (handWavePlan.LineLowLimit.HasValue && lineNoSum < handWavePlan.LineLowLimit.Value)
                {
                    response = "所选发运单明细行数:[{0}]小于订单行下限:[{1}]".L10nFormat(lineNoSum, handWavePlan.LineLowLimit.Value);
                }

                if (handWavePlan.LineUpLimit.HasValue && lineNoSum > handWavePlan.LineUpLimit.Value)
                {
                    response = "所选发运单明细行数:[{0}]大于订单行上限:[{1}]".L10nFormat(lineNoSum, handWavePlan.LineUpLimit.Value);
                }

                if (handWavePlan.QtyLowLimit.HasValue && qtySum < handWavePlan.QtyLowLimit.Value)
                {
                    response = "所选发运单明细行汇总订货数:[{0}]小于订货数下限:[{1}]".L10nFormat(qtySum, handWavePlan.QtyLowLimit.Value);
                }

                if (handWavePlan.QtyUpLimit.HasValue && qtySum > handWavePlan.QtyUpLimit.Value)
                {
                    response = "所选发运单明细行汇总订货数:[{0}]大于订货数上限:[{1}]".L10nFormat(qtySum, handWavePlan.QtyUpLimit.Value);
                }

                if (handWavePlan.WeightLowLimit.HasValue && weightSum < handWavePlan.WeightLowLimit.Value)
                {
                    response = "所选发运单明细行汇总订货重量:[{0}]小于重量下限:[{1}]".L10nFormat(weightSum, handWavePlan.WeightLowLimit.Value);
                }

                if (handWavePlan.WeightUpLimit.HasValue && weightSum > handWavePlan.WeightUpLimit.Value)
                {
                    response = "所选发运单明细行汇总订货重量:[{0}]大于重量上限:[{1}]".L10nFormat(weightSum, handWavePlan.WeightUpLimit.Value);
                }

                // Volume limits are multiplied by 100000 before being compared with volumeSum,
                // while the message shows the unscaled limit; for example, a lower limit of 2
                // requires a volumeSum of at least 200000.
                if (handWavePlan.VolumeLowLimit.HasValue && volumeSum < handWavePlan.VolumeLowLimit.Value * 100000)
                {
                    response = "所选发运单明细行汇总订货体积:[{0}]小于体积下限:[{1}]".L10nFormat(volumeSum, handWavePlan.VolumeLowLimit.Value);
                }

                if (handWavePlan.VolumeUpLimit.HasValue && volumeSum > handWavePlan.VolumeUpLimit.Value * 100000)
                {
                    response = "所选发运单明细行汇总订货体积:[{0}]大于体积上限:[{1}]".L10nFormat(volumeSum, handWavePlan.VolumeUpLimit.Value);
                }

                decimal redundancyrate = 0;
                var counts = itemIds.Distinct().Count();
                // Overlap rate = (sum of per-order distinct item counts / distinct items overall)
                // / order count × 100. For two orders with items {1,2} and {2,3}: 4 / 3 / 2 × 100
                // = 66.67. Orders with identical item sets give 100. With no items, the rate stays
                // 0.
                if (counts > 0)
                    redundancyrate = ((decimal)sumDiffValue / (decimal)counts) / shippOrders.Count * 100;
                if (redundancyrate < handWavePlan.Redundancy)
                {
                    response = "所选发运单明细行物料重合度:[{0}]小于物料重合度下限:[{1}]".L10nFormat(redundancyrate.ToString("0.00"), handWavePlan.Redundancy);
                }
                #endregion

                #region 生波
                // The wave is saved from the ids of the selected orders only when no check set a
                // message.
                if (response.IsNullOrEmpty())
                {
                    var shippOrderIds = shippOrders.Select(p => p.Id).ToList();
                    SaveWavePlan(handWavePlan, shippOrderIds);
                }
                #endregion
            }
            return response;
        }
        #endregion

        #region 状态更新
        /// <summary>
        /// 更新波次明细_分配detail状态，并且更新分配明细列表
        /// </summary>
        /// <param name="detail"></param>
        /// <param name="assign"></param>
        public virtual void UpdateWavePlanDetailState(WavePlanDetail detail, WavePlanAssign assign)
        {
            // Loads every assignment of this detail. The state branches below run in order, and
            // the first match wins. If all assignments are picked, the given one is picked and
            // SowQty is at least Qty, the state is Sowed. If SowQty is between 0 and Qty, it is
            // PartSowing whatever the picking. With SowQty 0, all picked gives Picked, some picked
            // gives PartPicking and none picked gives Allot. For example, Qty 10 and SowQty 4 give
            // PartSowing. If no branch matches, as when SowQty is above Qty while some assignment
            // is unpicked, WaveState keeps its old value.
            var assigns = GetWavePlanAssigns(new List<double>() { detail.Id });
            // Copies the given assignment's SowQty and IsPicking onto its fetched copy, matched by
            // Id, so the All/Any tests below see the new picking flag; if that id is not among the
            // fetched ones, nothing is copied.
            assigns.Where(p => p.Id == assign.Id).ForEach(p =>
                {
                    p.SowQty = assign.SowQty;
                    p.IsPicking = assign.IsPicking;
                });

            //明细状态改变
            if ((assigns.All(p => p.IsPicking)) && assign.IsPicking && detail.SowQty >= detail.Qty)
            {
                //拣货完成且播种完成
                detail.WaveState = WaveState.Sowed;
            }
            else if ((detail.SowQty > 0) && detail.SowQty < detail.Qty)
            {
                //部分播种
                detail.WaveState = WaveState.PartSowing;
            }
            else if ((assigns.All(p => p.IsPicking)) && detail.SowQty == 0)
            {
                //拣货完成
                detail.WaveState = WaveState.Picked;
            }
            else if (detail.SowQty == 0 && assigns.Any(p => p.IsPicking))
            {
                //部分拣货
                detail.WaveState = WaveState.PartPicking;
            }
            else if (detail.SowQty == 0 && assigns.All(p => !p.IsPicking))
            {
                //已分配
                detail.WaveState = WaveState.Allot;
            }
        }

        /// <summary>
        /// 更新波次明细
        /// </summary>
        /// <param name="wavePlan"></param>
        /// <param name="detail"></param>
        public virtual void UpdateWavePlanState(WavePlan wavePlan, WavePlanDetail detail)
        {
            // Loads all details of the wave, so the given detail's new state can be set on its
            // fetched copy before the roll-up.
            var details = GetWavePlanDetails(wavePlan.Id);
            // The branches below run in order, and the first match wins. For each state tested, a
            // state shared by all details passes to the wave, while a mix containing Sowed,
            // PartSowing, Picked or PartPicking is checked in that order. For example, with
            // details Sowed and Picked and the given detail Picked, some detail is Sowed and some
            // differs from Picked, so the wave becomes PartSowing. If no branch matches, as with a
            // mix of Allot and Created, the wave's WaveState is left unchanged.
            details.Where(p => p.Id == detail.Id).ForEach(p => { p.WaveState = detail.WaveState; });
            //波次状态改变
            if (details.All(p => p.WaveState == WaveState.Finish))
            {
                //波次_完成
                wavePlan.WaveState = WaveState.Finish;
            }
            else if (details.All(p => p.WaveState == WaveState.Sowed))
            {
                //波次_播种完成
                wavePlan.WaveState = WaveState.Sowed;
            }
            else if (details.Any(p => p.WaveState == WaveState.Sowed) && details.Any(p => p.WaveState != detail.WaveState))
            {
                //波次_部分播种
                wavePlan.WaveState = WaveState.PartSowing;
            }
            else if (details.All(p => p.WaveState == WaveState.PartSowing))
            {
                //波次_部分播种
                wavePlan.WaveState = WaveState.PartSowing;
            }
            else if (details.Any(p => p.WaveState == WaveState.PartSowing) && details.Any(p => p.WaveState != detail.WaveState))
            {
                //波次_部分播种
                wavePlan.WaveState = WaveState.PartSowing;
            }
            else if (details.All(p => p.WaveState == WaveState.Picked))
            {
                //拣货完成
                wavePlan.WaveState = WaveState.Picked;
            }
            else if (details.Any(p => p.WaveState == WaveState.Picked) && details.Any(p => p.WaveState != detail.WaveState))
            {
                //部分拣货
                wavePlan.WaveState = WaveState.PartPicking;
            }
            else if (details.All(p => p.WaveState == WaveState.PartPicking))
            {
                //部分拣货
                wavePlan.WaveState = WaveState.PartPicking;
            }
            else if (details.Any(p => p.WaveState == WaveState.PartPicking) && details.Any(p => p.WaveState != detail.WaveState))
            {
                //部分拣货
                wavePlan.WaveState = WaveState.PartPicking;
            }
            else if (details.All(p => p.WaveState == WaveState.Allot))
            {
                //已分配
                wavePlan.WaveState = WaveState.Allot;
            }
            else if (details.All(p => p.WaveState == WaveState.Created))
            {
                //新建
                wavePlan.WaveState = WaveState.Created;
            }
            else if (details.All(p => p.WaveState == WaveState.Close))
            {
                //关闭
                wavePlan.WaveState = WaveState.Close;
            }
        }
        #endregion


        /// <summary>
        /// Returns details in Created state whose wave is also Created and in the given warehouse,
        /// matching the item id and extended property exactly. A Created detail on a wave that has
        /// moved past Created is therefore excluded, and the list is empty when nothing matches.
        /// </summary>
        public virtual EntityList<WavePlanDetail> GetWavePlanDetailListForReplenish(double itemId, double wareHouseId, string itemExtProp)
        {
            var queryWavePlanDetail = Query<WavePlanDetail>()
                .Join<WavePlan>((x, y) => x.WavePlanId == y.Id && y.WarehouseId == wareHouseId && y.WaveState == WaveState.Created)
                .Where(p => p.WaveState == WaveState.Created
                 && p.ItemId == itemId
                 && p.ItemExtProp == itemExtProp);
            return queryWavePlanDetail.ToList();
        }
    }
}

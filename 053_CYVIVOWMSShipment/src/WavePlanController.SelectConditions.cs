/*
 * Filters a list of shipping orders against the criteria held in a HandWavePlan, then splits the
 * remaining orders into wave plans. SelectShippingOrderDatas runs a fixed chain of filters: base
 * fields, turnover and assign rules, line and quantity counts, weight and volume, then delivery
 * and create dates. Each filter returns a new list. After that chain it narrows the result by
 * order numbers and required item ids, and, when IsNotSN is set, by whether any item uses serial
 * numbers. GetWaveLimitDatas groups the orders, then repeatedly asks WavePlanSolverController for
 * a batch and saves it, or passes a small remainder to GetRuleLimitDatas. It throws
 * ValidationException when no wave is created at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DE = CYVIVO.Domain;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Packages;

using CYVIVO.Common.Resources;
using CYVIVO.WMS.Common;
namespace CYVIVO.WMS.Shipment
{
    public partial class WavePlanController : DomainController
    {

        /// <summary>
        /// A null selOrder yields an empty list rather than the input. The filters only narrow the
        /// list, so their order does not change the result. It does change the cost: the weight and
        /// volume step loads package rules only for items in orders that survived the earlier
        /// steps.
        /// </summary>
        private List<ShippingOrder> SelectShippingOrderDatas(List<ShippingOrder> shippingOrders, HandWavePlan selOrder)
        {
            //筛选的规则从基础条件->规则条件->数量限制->重量和体积限制->日期限制
            if (selOrder == null)
                return new List<ShippingOrder>();
            shippingOrders = SelectBaseCondition(shippingOrders, selOrder);
            shippingOrders = SelectRuleCondition(shippingOrders, selOrder);
            shippingOrders = SelectOrderLimitCondition(shippingOrders, selOrder);
            shippingOrders = SelectWeightAndVolumeLimitCondition(shippingOrders, selOrder);
            shippingOrders = SelectDayLimitCondition(shippingOrders, selOrder);
            // This runs after all the limit filters, so an order named here is still dropped if an
            // earlier step removed it.
            if (!selOrder.OrderNo.IsNullOrEmpty())
            {
                var tmpShippingOrderList = new List<ShippingOrder>();
                shippingOrders.ForEach(o =>
                {
                    if (selOrder.OrderNo.Contains(o.No))
                        tmpShippingOrderList.Add(o);
                });
                shippingOrders = tmpShippingOrderList;
            }
            if (!selOrder.SelOrderItems.IsNullOrEmpty())
            {
                var tmpShippingOrderList = new List<ShippingOrder>();
                // The ids are split on commas and compared with ItemId.ToString(), so they must
                // match exactly. For "101,202", an order is kept only if its details include both
                // item 101 and item 202. Other items in the order do not matter.
                var itemIdList = selOrder.SelOrderItems.Split(',').ToList();
                shippingOrders.ForEach(o =>
                {
                    var oItemIdList = o.ShippingOrderDetailList.Select(c => c.ItemId.ToString())
                        .ToList();
                    if (itemIdList.All(t => oItemIdList.Any(c => c == t)))
                    {
                        tmpShippingOrderList.Add(o);
                    }
                });
                shippingOrders = tmpShippingOrderList;
            }
            // An order passes only if none of its items has IsSerialNumber true. A null flag
            // counts as false. An item with no stock row adds nothing to the dictionary, so it
            // never blocks the order. The stock data is queried once per order.
            if (selOrder.IsNotSN)
            {
                var tmpShippingOrderList = new List<ShippingOrder>();
                var itemExtCtl = R<ItemExtController>();
                shippingOrders.ForEach(o =>
                {
                    var soItemIds =
                        o.ShippingOrderDetailList.Select(s => s.ItemId)
                            .Distinct()
                            .ToList();
                    // ToDictionary throws ArgumentException if GetItemStockData returns two rows
                    // with the same ItemId.
                    var itemStocks = itemExtCtl.GetItemStockData(soItemIds)
                        .ToDictionary(p => p.ItemId, p => p.IsSerialNumber);
                    if (!itemStocks.Any(p => p.Value ?? false)) tmpShippingOrderList.Add(o);
                });
                shippingOrders = tmpShippingOrderList;
            }
            return shippingOrders;
        }
        /// <summary>
        /// Each criterion that is set adds an equality filter, and the filters combine with AND. A
        /// criterion that is null or empty is skipped. The result is always copied into a new list,
        /// even when nothing was filtered.
        /// </summary>
        private List<ShippingOrder> SelectBaseCondition(List<ShippingOrder> shippingOrders, HandWavePlan selOrder)
        {
            var tmpShippingOrderList = new List<ShippingOrder>();
            if (selOrder.CustomerId.HasValue)
            {
                shippingOrders =
                    shippingOrders.Where(o => o.CustomerId == selOrder.CustomerId.Value)
                        .ToList();
            }
            if (selOrder.EnterpriseId.HasValue)
            {
                shippingOrders =
                    shippingOrders.Where(o => o.EnterpriseId == selOrder.EnterpriseId.Value)
                        .ToList();
            }
            if (selOrder.WaveRuleSelOrderOrderType.HasValue)
            {
                shippingOrders =
                    shippingOrders.Where(o => o.OrderType == selOrder.WaveRuleSelOrderOrderType.Value)
                        .ToList();
            }
            if (selOrder.TransactionId.HasValue)
            {
                shippingOrders =
                    shippingOrders.Where(o => o.TransactionId == selOrder.TransactionId.Value)
                        .ToList();
            }
            if (!selOrder.TransportCompany.IsNullOrEmpty())
            {
                shippingOrders =
                    shippingOrders.Where(o => o.TransportCompany == selOrder.TransportCompany)
                        .ToList();
            }
            if (selOrder.PriorityType.HasValue)
            {
                shippingOrders =
                    shippingOrders.Where(o => o.PriorityType == selOrder.PriorityType.Value)
                        .ToList();
            }
            tmpShippingOrderList.AddRange(shippingOrders);
            return tmpShippingOrderList;
        }

        /// <summary>
        /// An order is kept only if every one of its detail lines carries the given rule id. All()
        /// is true on an empty sequence, so an order with no detail lines passes both rule checks.
        /// </summary>
        private List<ShippingOrder> SelectRuleCondition(List<ShippingOrder> shippingOrders, HandWavePlan selOrder)
        {
            var tmpShippingOrderList = new List<ShippingOrder>();
            if (selOrder.SelOrderTurnOverRuleId.HasValue)
            {
                var tmporders = new List<ShippingOrder>();
                foreach (var o in shippingOrders)
                {
                    if (!o.ShippingOrderDetailList.All(
                        d => d.TurnOverRuleId == selOrder.SelOrderTurnOverRuleId.Value)) continue;
                    tmporders.Add(o);
                }
                shippingOrders = tmporders;
            }
            if (selOrder.SelOrderAssignRuleId.HasValue)
            {
                var tmporders = new List<ShippingOrder>();
                foreach (var o in shippingOrders)
                {

                    if (!o.ShippingOrderDetailList.All(
                        d => d.AssignRuleId == selOrder.SelOrderAssignRuleId.Value)) continue;
                    tmporders.Add(o);

                }
                shippingOrders = tmporders;
            }

            tmpShippingOrderList.AddRange(shippingOrders);
            return tmpShippingOrderList;
        }
        /// <summary>
        /// Both bounds are inclusive. With LineLowLimit 2 and LineUpLimit 5, orders with 2 to 5
        /// detail lines are kept. The quantity bounds work the same way on the sum of ExpectQty
        /// over all lines.
        /// </summary>
        private List<ShippingOrder> SelectOrderLimitCondition(List<ShippingOrder> shippingOrders, HandWavePlan selOrder)
        {
            var tmpShippingOrderList = new List<ShippingOrder>();

            if (selOrder.LineLowLimit.HasValue)
            {
                var tmpOrders = new List<ShippingOrder>();
                foreach (var o in shippingOrders)
                {
                    if (o.ShippingOrderDetailList.Count < selOrder.LineLowLimit.Value) continue;
                    tmpOrders.Add(o);
                }
                shippingOrders = tmpOrders;
            }
            if (selOrder.LineUpLimit.HasValue)
            {
                var tmpOrders = new List<ShippingOrder>();
                foreach (var o in shippingOrders)
                {
                    if (o.ShippingOrderDetailList.Count > selOrder.LineUpLimit.Value) continue;
                    tmpOrders.Add(o);
                }
                shippingOrders = tmpOrders;
            }
            if (selOrder.QtyLowLimit.HasValue)
            {
                var tmpOrders = new List<ShippingOrder>();
                foreach (var o in shippingOrders)
                {
                    if (o.ShippingOrderDetailList.Sum(s => s.ExpectQty) < selOrder.QtyLowLimit.Value) continue;
                    tmpOrders.Add(o);
                }
                shippingOrders = tmpOrders;
            }
            if (selOrder.QtyUpLimit.HasValue)
            {
                var tmpOrders = new List<ShippingOrder>();
                foreach (var o in shippingOrders)
                {
                    if (o.ShippingOrderDetailList.Sum(s => s.ExpectQty) > selOrder.QtyUpLimit.Value) continue;
                    tmpOrders.Add(o);
                }
                shippingOrders = tmpOrders;
            }

            tmpShippingOrderList.AddRange(shippingOrders);
            return tmpShippingOrderList;
        }
        private List<ShippingOrder> SelectWeightAndVolumeLimitCondition(List<ShippingOrder> shippingOrders, HandWavePlan selOrder)
        {
            var tmpShippingOrderList = new List<ShippingOrder>();

            var tmpShippingOrders = new List<ShippingOrder>();

            // Item ids are collected once across all remaining orders. The package rules and their
            // details are then loaded in two calls and reused for every order below.
            var itemIds =
                shippingOrders.SelectMany(
                    p => p.ShippingOrderDetailList.Select(q => q.ItemId).Distinct().ToList()).Distinct().ToList();
            var itemPkgRules = R<PackageController>().GetDefaultItemPackageRuleByItemIds(itemIds);
            // The Id of each returned package rule, not an item id, is what
            // GetMasterUnitItemPackageRuleDetails receives.
            var itemIdList = itemPkgRules.Select(p => p.Id).ToList();
            var itemPkgRuleDtls = R<PackageController>().GetMasterUnitItemPackageRuleDetails(itemIdList);

            if (selOrder.WeightLowLimit.HasValue)
            {
                tmpShippingOrders = new List<ShippingOrder>();
                foreach (var o in shippingOrders)
                {
                    var sumWeight = GetSumWeight(itemPkgRules, itemPkgRuleDtls, o.ShippingOrderDetailList);
                    if (sumWeight < selOrder.WeightLowLimit.Value) continue;
                    tmpShippingOrders.Add(o);
                }
                shippingOrders = tmpShippingOrders;
            }

            if (selOrder.WeightUpLimit.HasValue)
            {
                tmpShippingOrders = new List<ShippingOrder>();
                foreach (var o in shippingOrders)
                {
                    var sumWeight = GetSumWeight(itemPkgRules, itemPkgRuleDtls, o.ShippingOrderDetailList);
                    if (sumWeight > selOrder.WeightUpLimit.Value) continue;
                    tmpShippingOrders.Add(o);
                }
                shippingOrders = tmpShippingOrders;
            }

            if (selOrder.VolumeLowLimit.HasValue)
            {
                tmpShippingOrders = new List<ShippingOrder>();
                foreach (var o in shippingOrders)
                {
                    var sumVolume = GetSumVolume(itemPkgRules, itemPkgRuleDtls, o.ShippingOrderDetailList);
                    // The limit is multiplied by 1000000 before it is compared with the summed
                    // volume. A VolumeLowLimit of 2 drops orders whose summed volume is below
                    // 2000000.
                    if (sumVolume < (selOrder.VolumeLowLimit.Value * 1000000)) continue;
                    tmpShippingOrders.Add(o);
                }
                shippingOrders = tmpShippingOrders;
            }

            if (selOrder.VolumeUpLimit.HasValue)
            {
                tmpShippingOrders = new List<ShippingOrder>();
                foreach (var o in shippingOrders)
                {
                    var sumVolume = GetSumVolume(itemPkgRules, itemPkgRuleDtls, o.ShippingOrderDetailList);
                    if (sumVolume > selOrder.VolumeUpLimit.Value * 1000000) continue;
                    tmpShippingOrders.Add(o);
                }
                shippingOrders = tmpShippingOrders;
            }
            tmpShippingOrderList.AddRange(shippingOrders);
            return tmpShippingOrderList;
        }

        /// <summary>
        /// For each package rule, this takes the first detail with that rule id and skips the rule
        /// if there is none. It then adds the ExpectQty summed over this order's lines for that
        /// item, times the detail Weight. For example, an item with lines of 3 and 2 and a Weight
        /// of 1.5 adds 7.5. Items with no rule or no detail add zero, so they can make a lower
        /// weight limit drop the order.
        /// </summary>
        private decimal GetSumWeight(EntityList<ItemPackageRule> itemPkgRules,
            EntityList<ItemPackageRuleDetail> itemPkgRuleDtls, EntityList<ShippingOrderDetail> soDtls)
        {
            var sumWeight = 0m;
            itemPkgRules.ForEach(i =>
            {
                var t = itemPkgRuleDtls.FirstOrDefault(p => p.ItemPackageRuleId == i.Id);
                if (t == null) return;
                sumWeight += soDtls.Where(p => p.ItemId == i.ItemId).Sum(s => s.ExpectQty)*t.Weight;
            });
            return sumWeight;
        }

        /// <summary>
        /// This works the same way as GetSumWeight but multiplies by the detail Volume. The caller
        /// compares the result against the scaled volume limits.
        /// </summary>
        private decimal GetSumVolume(EntityList<ItemPackageRule> itemPkgRules,
            EntityList<ItemPackageRuleDetail> itemPkgRuleDtls,
            EntityList<ShippingOrderDetail> soDtls)
        {
            var sumVolume = 0m;
            itemPkgRules.ForEach(i =>
            {
                var t = itemPkgRuleDtls.FirstOrDefault(p => p.ItemPackageRuleId == i.Id);
                if (t == null) return;
                sumVolume += soDtls.Where(p => p.ItemId == i.ItemId).Sum(s => s.ExpectQty)*t.Volume;
            });
            return sumVolume;
        }



        /// <summary>
        /// Day limits are offsets from today's local midnight. A DeliveryDayLowLimit of -1 with a
        /// DeliveryTimeLowLimit of 08:30 gives yesterday at 08:30. Only the hour and minute of a
        /// time limit are used. A lower bound with no time starts at 00:00 of that day.
        /// </summary>
        private List<ShippingOrder> SelectDayLimitCondition(List<ShippingOrder> shippingOrders, HandWavePlan selOrder)
        {
            var tmpShippingOrderList = new List<ShippingOrder>();
            if (selOrder.DeliveryDayLowLimit.HasValue)
            {
                var tmpdt = DateTime.Now.Date.AddDays(selOrder.DeliveryDayLowLimit.Value);
                if (selOrder.DeliveryTimeLowLimit.HasValue)
                {
                    tmpdt = tmpdt.AddHours(selOrder.DeliveryTimeLowLimit.Value.Hour);
                    tmpdt = tmpdt.AddMinutes(selOrder.DeliveryTimeLowLimit.Value.Minute);
                }
                shippingOrders = shippingOrders.Where(p => p.DeliveryDate >= tmpdt).ToList();
            }
            if (selOrder.DeliveryDayUpLimit.HasValue)
            {
                var tmpdt = DateTime.Now.Date.AddDays(selOrder.DeliveryDayUpLimit.Value);
                if (selOrder.DeliveryTimeUpLimit.HasValue)
                {
                    tmpdt = tmpdt.AddHours(selOrder.DeliveryTimeUpLimit.Value.Hour);
                    tmpdt = tmpdt.AddMinutes(selOrder.DeliveryTimeUpLimit.Value.Minute);
                }
                else
                {
                    // With no upper time given, the bound moves to 23:59:59 of that day, so orders
                    // due any time that day are still included.
                    tmpdt = tmpdt.AddHours(23);
                    tmpdt = tmpdt.AddMinutes(59);
                    tmpdt = tmpdt.AddSeconds(59);
                }
                shippingOrders = shippingOrders.Where(p => p.DeliveryDate <= tmpdt).ToList();
            }
            if (selOrder.CreateDayLowLimit.HasValue)
            {
                var tmpdt = DateTime.Now.Date.AddDays(selOrder.CreateDayLowLimit.Value);
                if (selOrder.CreateTimeLowLimit.HasValue)
                {
                    tmpdt = tmpdt.AddHours(selOrder.CreateTimeLowLimit.Value.Hour);
                    tmpdt = tmpdt.AddMinutes(selOrder.CreateTimeLowLimit.Value.Minute);
                }
                shippingOrders = shippingOrders.Where(p => p.CreateDate >= tmpdt).ToList();
            }
            if (selOrder.CreateDayUpLimit.HasValue)
            {
                var tmpdt = DateTime.Now.Date.AddDays(selOrder.CreateDayUpLimit.Value);
                if (selOrder.CreateTimeUpLimit.HasValue)
                {
                    tmpdt = tmpdt.AddHours(selOrder.CreateTimeUpLimit.Value.Hour);
                    tmpdt = tmpdt.AddMinutes(selOrder.CreateTimeUpLimit.Value.Minute);
                }
                else
                {
                    // This is the same end-of-day default as for the delivery upper bound, applied
                    // to CreateDate.
                    tmpdt = tmpdt.AddHours(23);
                    tmpdt = tmpdt.AddMinutes(59);
                    tmpdt = tmpdt.AddSeconds(59);
                }
                shippingOrders = shippingOrders.Where(p => p.CreateDate <= tmpdt).ToList();
            }
            tmpShippingOrderList.AddRange(shippingOrders);
            return tmpShippingOrderList;
        }

        /// <summary>
        /// 按数量限制分批生成波次计划
        /// </summary>
        /// <param name="shippOrders"></param>
        /// <param name="handWavePlan"></param>
        private void GetWaveLimitDatas(List<ShippingOrder> shippOrders, HandWavePlan handWavePlan)
        {
            // 1.完整匹配相同规则的订单才能生成波次;
            // 2.是否按相同报关订单生成波次;
            if (handWavePlan == null)
                return;
            // Orders are grouped by order-number key, and each group is split into waves on its
            // own.
            var shippingOrderList = new Dictionary<string, List<ShippingOrder>>();
            if (handWavePlan.IsMatch)
            {
                foreach (var o in shippOrders)
                {
                    // With IsMatch set, an order whose details carry zero or more than one
                    // distinct OrderNo is skipped and never reaches a wave.
                    if (o.ShippingOrderDetailList.Select(p => p.OrderNo).Distinct().Count() != 1) continue;
                    var orders = new List<ShippingOrder>();
                    orders.Add(o);
                    // A null OrderNo falls back to the empty key, so such orders share one group.
                    var orderNo = o.ShippingOrderDetailList.Select(p => p.OrderNo).Distinct().FirstOrDefault() ?? string.Empty;
                    if (shippingOrderList.ContainsKey(orderNo))
                    {
                        shippingOrderList[orderNo].Add(o);
                    }
                    else
                    {
                        shippingOrderList.Add(orderNo, orders);
                    }
                }
            }
            else
            {
                // 不匹配时全部发运单归为一组
                shippingOrderList.Add(string.Empty, shippOrders);
            }
            // Both variables are captured by the lambda below and shared across all groups. A
            // later group can overwrite the message set by an earlier one.
            int createQty = 0;
            string errorMsg = string.Empty;

            shippingOrderList.ForEach(p =>
                {
                    List<ShippingOrder> list = p.Value;
                    List<double> soIdList = new List<double>();
                    // Each pass creates at most one wave, so WaveUpLimit caps the number of waves
                    // per group. A limit of zero or less creates nothing and ends in the generic
                    // failure.
                    for (int i = 1; i <= handWavePlan.WaveUpLimit; i++)
                    {
                        // 订单全过滤出来，一个波次一个波次地生成，反向覆盖，最大波次数.
                        if (list.Count < handWavePlan.ShippOrderQtyLowLimt)
                        {
                            // The message is recorded only while no wave exists in any group. The
                            // return below leaves only this group's lambda, and the remaining
                            // groups are still processed.
                            if (createQty == 0)
                            {
                                errorMsg = "筛选的发运单数量[{0}]少于订单数下限[{1}]".L10nFormat(list.Count, handWavePlan.ShippOrderQtyLowLimt);
                            }
                            return;
                        }

                        // While the group holds more than WaveStandardOrderNum orders, the solver
                        // chooses a subset. That subset is saved and removed, and the next pass
                        // works on the rest. For example, 25 orders with a standard of 10 and a
                        // returned batch of 10 leave 15 orders for the next pass.
                        if (list.Count > handWavePlan.WaveStandardOrderNum)
                        {
                            soIdList = R<WavePlanSolverController>().WavePlanSolvers<HandWavePlan>(handWavePlan, list);

                            if (soIdList.Count > 0)
                            {
                                SaveWavePlan(handWavePlan, soIdList);

                                // 清除，界面已经创建的wavePlanId;
                                list = list.Where(c => !soIdList.Contains(c.Id)).ToList();
                                createQty++;
                            }
                            else
                            {
                                // An empty solver result ends this group without an error message.
                                return;
                            }
                        }
                        else
                        {
                            // At or below the standard number, the whole remainder goes to
                            // GetRuleLimitDatas. An empty returned message counts as one created
                            // wave. This group ends either way.
                            errorMsg = GetRuleLimitDatas(list, handWavePlan);
                            if (errorMsg.IsNullOrEmpty())
                                createQty++;
                            return;
                        }
                    }
                });

            // The method fails only when no group produced a wave. It throws the last recorded
            // message if there is one, and the generic message otherwise.
            if (createQty == 0)
            {
                if(!errorMsg.IsNullOrEmpty())
                    throw new ValidationException(errorMsg);
                throw new ValidationException("生成波次计划失败!".L10N());
            }
        }
    }
}

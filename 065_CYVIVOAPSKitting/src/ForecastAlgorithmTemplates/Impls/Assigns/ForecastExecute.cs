/*
 * Matches forecast demands to supply lots for one template run. ExecuteData stores the supply
 * dictionary and template in properties. It then either assigns each demand in list order through
 * AssignItem or, for ATO templates, handles demands grouped by DemandManagementId so a group gets
 * supply only in whole sets. GetSupplyInfos turns a demand's date and the template's offsets into
 * a day window and asks the supply pool for candidates. AssignItemBySupplyInfo moves quantity and
 * records each relation in the supply-demand pool. Groups with no complete set are broken down
 * through the BOM into child demands added to the demand pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Supplys;
using CYVIVO.Items;
using CYVIVO.APS.Kitting.ForecastProjects.Enums;
using CYVIVO.Items.ProductBoms;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Impls.Assigns
{
    public class ForecastExecute : IForecastExecute
    {
        /// <summary>
        /// Set by ExecuteData before any other method runs; every helper reads the pools and offset
        /// settings from it.
        /// </summary>
        protected ForecastTemplate ForecastTemplate { get; set; }
        /// <summary>
        /// Supply lots keyed by a double id, handed unchanged to SupplyPool.GetSupplyInfo for each
        /// demand.
        /// </summary>
        protected Dictionary<double, List<ForeSupplyInfo>> DicSupply { get; set; }
        public virtual void ExecuteData(List<ForeDemandInfo> demandList, Dictionary<double, List<ForeSupplyInfo>> dicSupply, ForecastTemplate forecastTemplate)
        {
            // There is nothing to do when the list is null or no demand has a positive RemainQty.
            if (demandList == null || demandList.Any(p => p.RemainQty > 0) == false)
            {
                return;
            }
            this.DicSupply = dicSupply;
            this.ForecastTemplate = forecastTemplate;
            // Fully assigned demands are dropped so neither path offers them supply again.
            demandList = demandList.Where(p => p.RemainQty > 0).ToList();

            if (ForecastTemplate.IsAto)
            {
                //基于需求池改变匹配流程（循环变直接）
                ExecuteAtoForecast(demandList);
            }
            else
            {
                // Demands are served one at a time in the given order, so an earlier demand can
                // use up supply that a later one would also match.
                demandList.ForEach(demand =>
                {
                    AssignItem(demand);
                });
            }
        }

        /// <summary>
        /// Treats each DemandManagementId group as one set of component demands: either every
        /// component gets the same number of whole sets, or the group is expanded into BOM
        /// children.
        /// </summary>
        protected virtual void ExecuteAtoForecast(List<ForeDemandInfo> demandList)
        {
            var demandGroups = demandList.GroupBy(p => p.DemandManagementId);
            foreach (var group in demandGroups)
            {
                decimal foreQty = GetMinAssignQty(group.ToList());
                // Zero means at least one component has no supply in its window, so the whole
                // group is expanded rather than partly assigned.
                if (foreQty <= 0)
                {
                    group.ToList().ForEach(demand =>
                    {
                        ExpandChildDemand(demand);
                    });
                }
                else
                {
                    group.ToList().ForEach(demand =>
                    {
                        // Each component is capped at the set count times its per-set quantity;
                        // for example, 3 sets with UnitQty 2 cap that demand at 6.
                        AssignItem(demand, foreQty * demand.UnitQty);
                    });
                }
            }
        }

        /// <summary>
        /// Returns how many whole sets the group's supply covers: each demand's windowed supply
        /// divided by its UnitQty, taking the minimum. Example: remaining supply 10 at UnitQty 2
        /// and 3 at UnitQty 1 give 5 and 3, so 3. Returns 0 as soon as one demand's supply sums to
        /// zero.
        /// </summary>
        protected virtual decimal GetMinAssignQty(List<ForeDemandInfo> demands)
        {
            List<decimal> temp = new List<decimal>();
            foreach (var demand in demands)
            {
                decimal minQty = GetSupplyInfos(demand).Sum(p => p.RemainSupplyQty) / demand.UnitQty;
                if (minQty == 0)
                {
                    return 0;
                }

                temp.Add(minQty);
            }

            return temp.Min();
        }

        /// <summary>
        /// Builds the day window from the demand's RequireDate and the template's offset unit and
        /// counts, then asks the supply pool for candidates of the demand's item.
        /// </summary>
        protected virtual List<ForeSupplyInfo> GetSupplyInfos(ForeDemandInfo demand)
        {
            var days = GetForwardBackwardOffsetDays(demand.RequireDate, ForecastTemplate.OffsetUnit, ForecastTemplate.ForwardOffsets, ForecastTemplate.BackwardOffsets);
            return ForecastTemplate.SupplyPool.GetSupplyInfo(demand.ItemId, days.Item1, days.Item2, demand.RequireDate, DicSupply);
        }

        /// <summary>
        /// Walks candidate supplies in the order the pool returns them until the demand is covered
        /// or, when foreQty is given, that cap is used up.
        /// </summary>
        protected virtual void AssignItem(ForeDemandInfo demand, decimal? foreQty = null)
        {
            var supplyList = GetSupplyInfos(demand);
            foreach (var supply in supplyList)
            {
                // RemainQty is read before and after each assignment so the amount actually taken
                // can be subtracted from the cap. Example: with a cap of 10, if the first supply
                // lowers RemainQty by 6, the cap becomes 4 for the next supply.
                decimal tempDRemainQty = demand.RemainQty;
                if (AssignItemBySupplyInfo(demand, supply, foreQty))
                {
                    break;
                }

                if (foreQty != null && demand.RemainQty != tempDRemainQty)
                {
                    foreQty -= tempDRemainQty - demand.RemainQty;
                    if (foreQty == 0)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Assigns the smaller of the demand's remaining need (cut to foreQty when that is smaller)
        /// and the supply's remaining quantity. It adds that amount to both AssignQty values and
        /// records the relation. Returns true once RemainQty is at or below zero, and false for a
        /// null demand or supply.
        /// </summary>
        protected virtual bool AssignItemBySupplyInfo(ForeDemandInfo demand, ForeSupplyInfo supply, decimal? foreQty = null)
        {
            if (demand == null || supply == null) return false;
            decimal tempDRemainQty = (foreQty != null && demand.RemainQty > foreQty) ? foreQty.Value : demand.RemainQty;
            decimal tempMinFirstQty = tempDRemainQty <= supply.RemainSupplyQty ? tempDRemainQty : supply.RemainSupplyQty;
            supply.AssignQty += tempMinFirstQty;
            demand.AssignQty += tempMinFirstQty;
            ForecastTemplate.SupplyDemandPool.AddSupplyDemandRelation(demand, supply, tempMinFirstQty);
            demand.AssignMarking = demand.RemainQty <= 0;
            return demand.AssignMarking;
        }


        /// <summary>
        /// Replaces an unsupplied demand with demands for its BOM children, looked up by item when
        /// there is no ProductBomId and by that BOM id otherwise. Children without an item or type,
        /// and Virtual or ATO children, are skipped.
        /// </summary>
        protected virtual void ExpandChildDemand(ForeDemandInfo demand)
        {
            List<ProductBomRelationViewModel> childBoms = null;
            if (demand.ProductBomId == null)
            {
                childBoms = ForecastTemplate.BomPool.GetChildBomList(demand.ItemId, new System.Collections.Generic.List<CYVIVO.Items.ProductBoms.Models.ItemPropertyInfo>())
                        .Where(p => p.ChildItemId != null && p.ChildType != null && p.ChildType != ItemType.Virtual && p.ChildType != ItemType.Ato).ToList();
            }
            else
            {
                childBoms = ForecastTemplate.BomPool.GetDicBomIdDetailListValue(demand.ProductBomId.Value)
                        .Where(p => p.ChildItemId != null && p.ChildType != null && p.ChildType != ItemType.Virtual && p.ChildType != ItemType.Ato).ToList();
            }

            childBoms.ForEach(child =>
            {
                ForecastTemplate.DemandPool.AddDemandInfo(CreateDemandInfo(demand, child));
            });
        }

        /// <summary>
        /// Copies the parent's order identity onto a child demand and multiplies SaleOrderCoe by
        /// the child's UnitQty, using 1 when UnitQty is missing. DemandQty is the parent's
        /// RemainQty times UnitQty. The child's RequireDate is the parent's RequireDate moved
        /// earlier by the parent's ProductAdvance days. Assignment state starts cleared.
        /// </summary>
        private ForeDemandInfo CreateDemandInfo(ForeDemandInfo demand, ProductBomRelationViewModel child)
        {
            var newDemand = new ForeDemandInfo()
            {
                Id = demand.Id,
                ItemId = child.ChildItemId.Value,
                FactoryId = demand.FactoryId,
                CustomerId = demand.CustomerId,
                DemandManagementId = demand.DemandManagementId,
                SaleCode = demand.SaleCode,
                LineNo = demand.LineNo,
                SaleOrderCoe = demand.SaleOrderCoe * child.UnitQty.GetValueOrDefault(1),
                PlanAmount = demand.PlanAmount,
                DemandQty = (demand.RemainQty * child.UnitQty).GetValueOrDefault(1),

            };

            newDemand.SetItemInfo(ForecastTemplate.DicItemInfo);
            newDemand.ProductAdvance = (decimal)ForecastTemplate.ProductLeadDayPool.GetProductLeadDay(newDemand.FactoryId.GetValueOrDefault(), newDemand.ProductModelId, newDemand.ItemId, newDemand.DemandQty, demand.RouteId, new System.Collections.Generic.List<CYVIVO.Items.ProductBoms.Models.ItemPropertyInfo>());
            newDemand.RequireDate = demand.RequireDate.AddDays(Convert.ToDouble(demand.ProductAdvance * (-1)));
            newDemand.Delivery = demand.Delivery;
            newDemand.DemandType = demand.DemandType;
            newDemand.AssignMarking = false;
            newDemand.AssignQty = 0;
            return newDemand;
        }

        /// <summary>
        /// Converts offset counts in days, weeks or months into day counts back (Item1) and forward
        /// (Item2) from the delivery date. A non-zero backward reach that would start before today
        /// is shortened to start today.
        /// </summary>
        private Tuple<int?, int?> GetForwardBackwardOffsetDays(DateTime delivery, OffsetUnit offsetUnit, int? forwardOffsets, int? backwardOffsets)
        {
            switch (offsetUnit)
            {
                case OffsetUnit.Day:
                    if (forwardOffsets != null && forwardOffsets != 0 && delivery.Date.AddDays(-1 * forwardOffsets.Value) < DateTime.Today)
                    {
                        forwardOffsets = (delivery.Date - DateTime.Today).Days;
                    }
                    break;
                case OffsetUnit.Week:
                    //向前
                    var dayOfWeek = delivery.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)delivery.DayOfWeek;
                    if (forwardOffsets != null && forwardOffsets.Value != 0)
                    {
                        int? temp = forwardOffsets * 7;
                        int? weekdayNumber = dayOfWeek;
                        // Reaches back to the Monday N weeks earlier; for a Wednesday delivery (3)
                        // and N = 1, 7 + 3 - 1 = 9 days.
                        forwardOffsets = (temp + weekdayNumber - 1);
                        if (delivery.Date.AddDays(-1 * forwardOffsets.Value) < DateTime.Today)
                        {
                            forwardOffsets = (delivery.Date - DateTime.Today).Days;
                        }
                    }

                    //向后
                    if (backwardOffsets != null && backwardOffsets.Value != 0)
                    {
                        int? temp = (backwardOffsets + 1) * 7;
                        int? weekdayNumber = dayOfWeek;
                        // Reaches to the Sunday N weeks later; for a Wednesday and N = 1, 14 - 3 =
                        // 11 days.
                        backwardOffsets = (temp - weekdayNumber);
                    }

                    break;
                case OffsetUnit.Month:
                    if (forwardOffsets != null && forwardOffsets.Value != 0)
                    {
                        // Reaches back to the 1st of the month N months earlier; for a delivery on
                        // the 15th, N = 1 and a 28-day previous month, 28 + 15 - 1 = 42 days.
                        forwardOffsets = (delivery.Date - delivery.Date.AddMonths(-1 * forwardOffsets.Value)).Days + delivery.Date.AddMonths(-1 * (forwardOffsets.Value)).Day - 1;
                        if (delivery.Date.AddDays(-1 * forwardOffsets.Value) < DateTime.Today)
                        {
                            forwardOffsets = (delivery.Date - DateTime.Today).Days;
                        }
                    }

                    //向后
                    if (backwardOffsets != null && backwardOffsets.Value != 0)
                    {
                        // Adding N + 1 months and then stepping back by that date's day number
                        // lands on the last day of the month N months later.
                        var dbackWard = delivery.Date.AddMonths(backwardOffsets.Value + 1);
                        dbackWard = dbackWard.AddDays(-1 * dbackWard.Day);
                        backwardOffsets = (dbackWard - delivery.Date).Days;
                    }
                    break;
                default:
                    break;
            }

            if (forwardOffsets == null)
            {
                // Without a backward count, the window reaches back only to today.
                forwardOffsets = (delivery.Date - DateTime.Today).Days;
            }

            return new Tuple<int?, int?>(forwardOffsets, backwardOffsets);
        }

    }
}

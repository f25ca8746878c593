/*
 * Turns replenishment supplies already assigned to each demand detail into new demands one BOM
 * level down. The new demand goes to DemandPool and its child lines to DemandMaterialPool. Only
 * production-type supplies (advice, order, plan, schedule) are expanded. Forbid-expand rules and
 * the join-assign config can stop or trim the expansion. ExecuteData must run first, because it
 * sets KittingManager and resets TransformSupplyKey, which the helpers use. TransformSupplyKey is
 * shared across the whole run, so a product advice supply that covers a sale order is expanded
 * once for its full available quantity and skipped on its other relations.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Relations;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.ForbidExpands.Models;
using CYVIVO.APS.Kitting.ItemKittingConfigs;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl.Assigns
{
    /// <summary>
    /// 建议补充转需求
    /// </summary>
    [Serializable]
    [MonitorPoint("建议补充转需求", "对补充的生产建议进行展开", InterfaceType.Executing,
        KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    public class DemandExpandExecute : IMrpExecute
    {
        /// <summary>
        /// Set by ExecuteData before any expansion. Every pool lookup and new id in the helpers
        /// goes through it.
        /// </summary>
        protected MrpTemplate KittingManager { get; set; }
        /// <summary>
        /// 已经展开为需求的供给信息的Key
        /// </summary>
        protected HashSet<string> TransformSupplyKey { get; set; }

        public void ExecuteData(List<DemandDetailInfo> demandDetailList, Dictionary<double, List<SupplyInfo>> dicSupply, MrpTemplate kittingManager)
        {
            // Recreated on each run so that keys recorded in an earlier call do not block
            // expansion in this one.
            TransformSupplyKey = new HashSet<string>();
            KittingManager = kittingManager;
            foreach (var demandDetail in demandDetailList)
            {
                //    需求展开  
                ExpandNewDemand(demandDetail);
            }
        }

        /// <summary>
        /// Each relation that points at this detail is checked on its own. A relation that passes
        /// every filter yields one new demand plus one child detail per BOM row that has a child
        /// item.
        /// </summary>
        protected virtual void ExpandNewDemand(DemandDetailInfo demandDetail)
        {
            //已经分配的补充建议  
            List<SupplyDemandRelation> supplyDemandList = KittingManager.SupplyDemandPool.GetRelationByDemandDetailId(demandDetail.GetDemandDetailKey());
            foreach (var sdRelation in supplyDemandList)
            {
                SupplyInfo supply = sdRelation.Supply;
                DemandInfo myPatentDemand = sdRelation.Demand;
                // Skips a relation without a supply, one whose supply is not a replenishment, one
                // whose supply was already expanded in this run, and one whose supply type is not
                // one of the four production types.
                if (supply == null || !supply.IsReplenish 
                    || TransformSupplyKey.Contains(supply.GetKey())
                    || (supply.SupplyType != SupplySourceType.ProductAdvice
                        && supply.SupplyType != SupplySourceType.ProductOrder
                        && supply.SupplyType != SupplySourceType.ProductPlan
                        && supply.SupplyType != SupplySourceType.ProductSchedule))
                {
                    continue;
                }

                //  禁止展开
                ForbidExpandInfo forbidInfo = KittingManager.ForbidExpandPool.GetForbidExpandInfo(myPatentDemand.FactoryId, myPatentDemand.CustomerId, myPatentDemand.ProductId, supply.ItemId, supply.PropertyInfoList);
                // A forbid-expand rule that matches the parent demand's factory, customer and
                // product together with the supply item and its properties stops this supply from
                // being expanded.
                if (forbidInfo != null)
                {
                    continue;
                }

                //需求及明细
                List<DemandDetailInfo> demandDetailInfoList = new List<DemandDetailInfo>();
                //获取下阶明细
                List<ProductBomRelationViewModel> childBoms;
                // Without a BOM id on the detail, the children are looked up by the supply's item
                // and properties. With one, they come from the detail list stored for that BOM id.
                if (!demandDetail.ProductBomId.HasValue)
                {
                    childBoms = KittingManager.BomPool.GetChildBomList(supply.ItemId, supply.PropertyInfoList);
                }
                else
                {
                    childBoms = KittingManager.BomPool.GetDicBomIdDetailListValue(demandDetail.ProductBomId.Value);
                }

                // Children not set to join assignment for the parent product are removed from this
                // list in place. If none are left, no demand is created.
                ExcludeJoinAssign(myPatentDemand.ProductId, childBoms);

                //如果存在下阶需求2024/04/15
                if (childBoms.Any())
                {
                    // The header is built and added before its details, so each detail can carry
                    // its Id.
                    DemandInfo newDemand = CreateDemandInfo(myPatentDemand, sdRelation);
                    KittingManager.DemandPool.AddDemandInfo(newDemand);
                    foreach (var child in childBoms)
                    {
                        // BOM rows without a child item get no detail. The header added above
                        // stays in the pool even if every row is skipped.
                        if (!child.ChildItemId.HasValue)
                        {
                            continue;
                        }
                        DemandDetailInfo newDemandDetail = CreateDemandDetailInfo(sdRelation, child);
                        // Details take their demand id, demand type and start date from the
                        // header, so they share the lead-time-shifted start date.
                        newDemandDetail.DemandId = newDemand.Id;
                        newDemandDetail.DemandType = newDemand.DemandType;
                        newDemandDetail.RequireStartDate = newDemand.RequireStartDate;
                        //销订制地
                        newDemandDetail.CustomerName = newDemand.CustomerName;
                        demandDetailInfoList.Add(newDemandDetail);
                    }
                    // All child details of one relation are added to the pool in a single batch.
                    KittingManager.DemandMaterialPool.AddDemandDetailInfos(demandDetailInfoList);
                }
            }
        }
        /// <summary>
        /// 创建新的需求
        /// </summary>
        /// <param name="oldDemand"></param>
        /// <param name="sdRelation"></param>
        /// <returns></returns>
        private DemandInfo CreateDemandInfo(DemandInfo oldDemand, SupplyDemandRelation sdRelation)
        {
            SupplyInfo supply = sdRelation.Supply;
            // By default the new demand's quantity is the quantity this relation assigned from the
            // supply.
            decimal assignQty = sdRelation.SupplyQty;
            string saleCode = oldDemand.SaleCode;
            // A product advice supply serving a sale order is expanded for its whole available
            // quantity, not just this relation's share. If this relation took only part of it, the
            // supply also serves other demands, so SaleCode becomes their distinct sale codes
            // joined by commas, for example "SO1,SO2". The supply key is then recorded so that its
            // other relations are skipped.
            if (supply.SupplyType == SupplySourceType.ProductAdvice && oldDemand.DemandType == DemandSourceType.SaleOrder)
            {
                if (assignQty != supply.AvailableQty)
                {
                    List<SupplyDemandRelation> relations = KittingManager.SupplyDemandPool.GetRelationBySupplyId(supply.GetKey());
                    saleCode = string.Join(",",relations.Select(p=>p.Demand.SaleCode).Distinct());
                }
                assignQty = supply.AvailableQty;
                TransformSupplyKey.Add(supply.GetKey());
            }

            // The property lists start empty and are filled below with a Copy of each product and
            // supply property.
            DemandInfo demand = new DemandInfo
            {
                Id = KittingManager.GenerateIdHelper.GetNewId<MrpAssignDemand>(),
                ProductId = oldDemand.ProductId,
                ProductExtProp = oldDemand.ProductExtProp,
                ProductExtPropName = oldDemand.ProductExtPropName,
                ProductPropertyInfoList = new List<ItemPropertyInfo>(),
                ItemId = supply.ItemId,
                ItemExtProp = supply.ItemExtProp,
                ItemExtPropName = supply.ItemExtPropName,
                ItemPropertyInfoList = new List<ItemPropertyInfo>(),
                FactoryId = oldDemand.FactoryId,
                CustomerId = oldDemand.CustomerId,
                CustomerName = oldDemand.CustomerName,
                SaleCode = saleCode,
                PlanAmount = assignQty,
                RequireEndDate = oldDemand.RequireEndDate
            };
            foreach (var property in oldDemand.ProductPropertyInfoList)
            {
                ItemPropertyInfo newProperty = property.Copy();
                demand.ProductPropertyInfoList.Add(newProperty);
            }
            foreach (var property in supply.PropertyInfoList)
            {
                ItemPropertyInfo newProperty = property.Copy();
                demand.ItemPropertyInfoList.Add(newProperty);
            }

            // The demand type follows the supply type. Only order, plan and schedule supplies pass
            // their SourceOrder on as OrderCode; an advice supply leaves OrderCode unset.
            if (supply.SupplyType == SupplySourceType.ProductOrder)
            {
                demand.DemandType = DemandSourceType.ProductOrder;
                demand.OrderCode = supply.SourceOrder;
            }
            else if (supply.SupplyType == SupplySourceType.ProductPlan)
            {
                demand.DemandType = DemandSourceType.ProductPlan;
                demand.OrderCode = supply.SourceOrder;
            }
            else if (supply.SupplyType == SupplySourceType.ProductSchedule)
            {
                demand.DemandType = DemandSourceType.ProductSchedule;
                demand.OrderCode = supply.SourceOrder;
            }
            else
            {
                demand.DemandType = DemandSourceType.ProductAdvice;
            }
            demand.AssignMarking = false;
            demand.SourceSupplyInfo = supply;
            // If ProductAdvance is still zero or negative after item info is applied, the lead
            // days come from ProductLeadDayPool. A null factory is passed as 0.
            demand.SetItemInfo(KittingManager.DicItemInfo);
            if (demand.ProductAdvance <= decimal.Zero)
            {
                demand.ProductAdvance = (decimal)KittingManager.ProductLeadDayPool.GetProductLeadDay(demand.FactoryId ?? 0, demand.ProductModelId, demand.ItemId, demand.PlanAmount, demand.RouteId, demand.ItemPropertyInfoList);
            }
            // Delivery keeps the parent's start date. The new start is that day at midnight minus
            // the lead days: a parent start of day 10 at 14:00 with ProductAdvance 3 gives day 7
            // at 00:00, and 1.5 gives day 8 at 12:00.
            demand.Delivery = oldDemand.RequireStartDate;
            demand.RequireStartDate = oldDemand.RequireStartDate.Date.AddDays(Convert.ToDouble(-1 * demand.ProductAdvance));
            return demand;
        }
        private DemandDetailInfo CreateDemandDetailInfo(SupplyDemandRelation sdRelation, ProductBomRelationViewModel child)
        {
            // The quantity follows the same rule as CreateDemandInfo, so header and details agree.
            // RequireQty is that quantity times UnitQty, which defaults to 1: 100 × 2.5 gives 250.
            // LossRate is 0, so no loss is added here.
            decimal newAssignQty = sdRelation.SupplyQty;
            if (sdRelation.Supply.SupplyType == SupplySourceType.ProductAdvice && sdRelation.Demand.DemandType == DemandSourceType.SaleOrder)
            {
                newAssignQty = sdRelation.Supply.AvailableQty;
            }
            DemandDetailInfo demandDetail = new DemandDetailInfo
            {
                Id = KittingManager.GenerateIdHelper.GetNewId<MrpAssignDemandDetail>(),   //明细ID
                ItemId = child.ChildItemId.Value,                //物料ID
                ItemExtProp = child.ChildItemExtProp,		   //物料扩展属性      
                ItemExtPropName = child.ChildItemExtPropName,	 //物料扩展属性名称  
                UnitQty = child.UnitQty ?? decimal.One,                    //单位数量
                LossRate = new decimal(0),                      //损失率
                RequireQty = newAssignQty * (child.UnitQty ?? decimal.One),                   //需求数量
                ItemSourceType = child.ChildItemSourceType,
                PropertyInfoList = new List<ItemPropertyInfo>(),
                Type = child.ChildType ?? 0
            };
            //获物料属性
            foreach (var property in child.ChildItemPropertyInfoList)
            {
                ItemPropertyInfo newProperty = property.Copy();
                demandDetail.PropertyInfoList.Add(newProperty);
            }
            demandDetail.SetItemInfo(KittingManager.DicItemInfo);
            return demandDetail;
        }
        /// <summary>
        /// Removes, in place, the children that the kitting config does not join to assignment for
        /// this product. A null or empty list returns at once, and a missing child item id is
        /// checked as 0.
        /// </summary>
        private void ExcludeJoinAssign(double productId, List<ProductBomRelationViewModel> childBoms)
        {
            if (childBoms.IsNullOrEmpty())
                return;

            ItemKittingConfigPool itemKittingConfigPool = KittingManager.KittingConfigPool;
            // The index moves on only when a child is kept, because Remove shifts the following
            // items down into the current slot.
            for (int i = 0; i < childBoms.Count;)
            {
                var item = childBoms[i];
                if (!itemKittingConfigPool.IsJoinAssign(productId, item.ChildItemId ?? 0))
                {
                    childBoms.Remove(item);
                }
                else
                {
                    ++i;
                }
            }
        }
    }
}

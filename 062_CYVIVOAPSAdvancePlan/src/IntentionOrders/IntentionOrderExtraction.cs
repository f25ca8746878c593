/*
 * Supplies MRP demands taken from intention order view models instead of stored demand records.
 * ExtractionDemandInfos turns each view model into a customer demand, looks up its lead days in
 * the template's pool and fills in customer names with one batched lookup. ExtractionDemandDetails
 * then expands each of those demands through the template's BOM pool into material lines. The
 * second method reads the DemandInfos set by the first, so they must be called in that order on
 * the same instance.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.CSM.Customers;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Items.ProductBoms.Models;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    /// <summary>
    ///     意向单转化类
    /// </summary>
    [Serializable]
    [Service(FallbackType = typeof(IntentionOrderExtraction), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class IntentionOrderExtraction : IDemandExtraction
    {
        protected List<DemandInfo> DemandInfos { get; set; }
        protected List<DemandDetailInfo> DemandDetailList { get; set; }
        protected List<IntentionOrderViewModel> IntentionOrders { get; set; }

        /// <summary>
        /// A null list is replaced by an empty one, so both extraction methods then return empty
        /// lists.
        /// </summary>
        public IntentionOrderExtraction(List<IntentionOrderViewModel> intentionOrders)
        {
            if (intentionOrders == null)
            {
                IntentionOrders = new List<IntentionOrderViewModel>();
            }
            else
            {
                IntentionOrders = intentionOrders;
            }

        }


        /// <summary>
        /// Rebuilds DemandInfos on every call, so earlier results held by this instance are
        /// discarded.
        /// </summary>
        public List<DemandInfo> ExtractionDemandInfos(MrpTemplate mrpTemplate)
        {
            DemandInfos = new List<DemandInfo>();
            foreach (var intentionOrderViewModel in IntentionOrders)
            {
                var info = new DemandInfo();

                // The demand id is the CTP id, and every detail line later links back to its
                // demand through DemandId.
                info.Id = intentionOrderViewModel.CTPId;
                info.PlanAmount = intentionOrderViewModel.Qty;
                info.RequireStartDate = intentionOrderViewModel.RequireDelivery;
                info.SaleCode = intentionOrderViewModel.SaleNo;
                info.CustomerId = intentionOrderViewModel.CustomerId;
                info.ItemId = intentionOrderViewModel.ItemId;
                info.ProductId = intentionOrderViewModel.ItemId;
                // -1 stands in for a missing route in the lead-day lookup and on the demand.
                info.RouteId = intentionOrderViewModel.ProcessTechRouteId ?? -1;
                info.FactoryId = intentionOrderViewModel.FactoryId;

                info.DemandType = DemandSourceType.CustomerDemand;

                info.ProductPropertyInfoList = new List<ItemPropertyInfo>();
                info.ItemPropertyInfoList = new List<ItemPropertyInfo>();
                // Lead days are looked up with factory 0 when FactoryId is null, and with the
                // empty property list created just above.
                info.ProductAdvance = mrpTemplate.ProductLeadDayPool.GetProductLeadDay(info.FactoryId ?? 0, info.ProductModelId, info.ItemId, info.PlanAmount, info.RouteId,
                    info.ItemPropertyInfoList);
                info.ReleaseStatus = ReleaseStatus.No;
                info.SetItemInfo(mrpTemplate.DicItemInfo);
                DemandInfos.Add(info);
            }
            //从需求更新客户名称信息
            List<double> customerIds = DemandInfos.Where(p => p.CustomerId.HasValue).Select(p => p.CustomerId.Value).Distinct().ToList();
            // Distinct customer ids are resolved in a single call; a demand whose customer is not
            // in the returned dictionary keeps its CustomerName unchanged.
            if (customerIds.Any())
            {
                var cuAndNameDic = AppRuntime.Service.Resolve<CustomerController>().GetCustomerIdAndNameDic(customerIds);
                foreach (var demandInfo in DemandInfos.Where(p => p.CustomerId.HasValue))
                {
                    string customerName;
                    if (cuAndNameDic.TryGetValue(demandInfo.CustomerId.Value, out customerName))
                    {
                        demandInfo.CustomerName = customerName;
                    }
                }
            }
            return DemandInfos;
        }

        /// <summary>
        /// Must run after ExtractionDemandInfos, because it iterates DemandInfos set there. A
        /// demand with a ProductBomId takes that BOM's detail list; any other demand takes the
        /// child BOM list of its item, filtered by its item properties.
        /// </summary>
        public List<DemandDetailInfo> ExtractionDemandDetails(MrpTemplate mrpTemplate)
        {
            DemandDetailList = new List<DemandDetailInfo>();
            foreach (var info in DemandInfos)
            {
                List<ProductBomRelationViewModel> bomList;
                if (info.ProductBomId == null)
                {
                    var itemId = (info.ItemId);
                    bomList = mrpTemplate.BomPool.GetChildBomList(itemId, info.ItemPropertyInfoList);
                }
                else
                {
                    bomList = mrpTemplate.BomPool.GetDicBomIdDetailListValue(info.ProductBomId.Value);
                }
                if (bomList.Any())
                {
                    foreach (var detail in bomList)
                    {
                        // BOM rows without a child item produce no detail line.
                        if (detail.ChildItemId == null)
                        {
                            continue;
                        }
                        // A missing UnitQty counts as 1, and the required quantity is the plan
                        // amount times the unit quantity: a plan of 50 with a unit quantity of 2.5
                        // needs 125. The loss rate is fixed at 0, and each line gets a new id from
                        // the template's generator.
                        var detailInfo = new DemandDetailInfo
                        {
                            Id = mrpTemplate.GenerateIdHelper.GetNewId<MrpAssignDemandDetail>(),
                            DemandId = info.Id,
                            DemandType = info.DemandType,
                            ItemId = detail.ChildItemId.Value,
                            ItemExtProp = detail.ChildItemExtProp,
                            ItemExtPropName = detail.ChildItemExtPropName,
                            UnitQty = detail.UnitQty ?? 1,
                            RequireQty = (info.PlanAmount * (detail.UnitQty ?? 1)),
                            RequireStartDate = info.RequireStartDate,
                            LossRate = 0,
                            PropertyInfoList = detail.ChildItemPropertyInfoList,
                            CustomerName=info.CustomerName
                        };

                        DemandDetailList.Add(detailInfo);
                    }
                }
            }
            return DemandDetailList;
        }
    }
}

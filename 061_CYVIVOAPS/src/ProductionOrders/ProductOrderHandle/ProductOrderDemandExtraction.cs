/*
 * Builds the MRP demand list for production from three sources and then expands each demand into
 * child-material requirement lines. ExtractionDemandInfos fetches product advices, planned orders
 * not yet generated, and generated but unscheduled orders, all up to the template's deadline. Each
 * demand is tagged with its source type and given property lists, item info, a lead time and a
 * required start date. Generated orders whose process tech order BOM already carries a positive
 * required quantity are dropped. The kept demands are stored in DemandInfos, which
 * ExtractionDemandDetails reads, so ExtractionDemandInfos must run first on the same instance.
 */
using System.Linq;
using System.Collections.Generic;

using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.ProductAdvices.Daos;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.Items.ProductBoms;
using CYVIVO.APS.ProcessTechOrders;

namespace CYVIVO.APS.ProductionOrders.ProductOrderHandle
{
    /// <summary>
    /// 生产订单需求收集
    /// </summary>
    [ExtractionPoint(
        DataSourceName: "生产订单",
        DataDescription: "收集生产建议+生产订单（未计划）的订单数据",
        MustTrigger: true,
        ExecuteLevel: 3
    )]
    public class ProductOrderDemandExtraction : IDemandExtraction
    {
        #region 属性

        /// <summary>
        /// 生产订单控制器
        /// </summary>
        protected ProductOrderController _productOrderController { get; set; }

        /// <summary>
        /// 生产建议DAO处理类
        /// </summary>
        protected ProductAdviceDao _productAdviceDao { get; set; }

        /// <summary>
        /// 需求列表
        /// </summary>
        protected List<DemandInfo> DemandInfos { get; set; }

        /// <summary>
        /// 上游需求BOM列表
        /// </summary>
        protected List<DemandDetailInfo> demandDetailList { get; set; }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public ProductOrderDemandExtraction()
        {
            // Both dependencies are resolved from the application service container once per
            // instance, at construction.
            _productOrderController = AppRuntime.Service.Resolve<ProductOrderController>();
            _productAdviceDao = AppRuntime.Service.Resolve<ProductAdviceDao>();
        }

        #endregion

        #region 接口方法实现


        /// <summary>
        /// 提取需求数据
        /// </summary>
        public List<DemandInfo> ExtractionDemandInfos(MrpTemplate mrpTemplate)
        {
            #region 初始化

            // The field is reset before the null check, so a null template still clears demands
            // left from an earlier run that ExtractionDemandDetails would otherwise reuse.
            DemandInfos = new List<DemandInfo>();

            if (mrpTemplate is null)
            {
                // Returns a fresh empty list rather than the field, though both are empty at this
                // point.
                return new List<DemandInfo>();
            }

            #endregion

            var deadLine = mrpTemplate.DeadLine;
            var projectType = mrpTemplate.MrpAssignProject.ProjectType;
            // 获取生产建议订单
            var adviceDemandInfos = _productAdviceDao.GetAssignDemandProductAdviceList(deadLine, projectType);
            // Each advice's required start date is its delivery day at midnight minus its lead
            // days. For example, ProductAdvance 2.5 gives noon three calendar days before
            // delivery, because Date drops the time of day first.
            foreach (var item in adviceDemandInfos)
            {
                item.DemandType = DemandSourceType.ProductAdvice; // 生产建议

                item.ProductPropertyInfoList = item.ProductExtProp.ItemExtPropToList(item.ProductId);

                item.ItemPropertyInfoList = item.ItemExtProp.ItemExtPropToList(item.ItemId);

                // 设置料品物料提前期
                item.SetItemInfo(mrpTemplate.DicItemInfo);

                // 设置成品提前期
                item.ProductAdvance = mrpTemplate.ProductLeadDayPool.GetProductLeadDay(item.FactoryId ?? 0, item.ProductModelId, item.ItemId, item.PlanAmount, item.RouteId, item.ItemPropertyInfoList); // 成品提前期

                // 成品开工日期
                item.RequireStartDate = item.Delivery.Date.AddDays((double)(-1m * item.ProductAdvance));
            }


            // 计划订单，未生成订单
            var forecastProductOrderNotGen = _productOrderController.GetAssignDemandProductOrderListNotGen(deadLine);
            // 计划订单，已生成订单 + 未排产（生产订单表）
            var forecastProductOrderGened = _productOrderController.GetAssignDemandProductOrderListGened(deadLine);

            // The two order lists are joined only to share one preparation loop. The loop edits
            // the same objects the two lists hold, so the later AddRange calls see the updated
            // values.
            var demandList = new List<DemandInfo>();
            demandList.AddRange(forecastProductOrderNotGen);
            demandList.AddRange(forecastProductOrderGened);

            foreach (var item in demandList)
            {
                item.DemandType = DemandSourceType.ProductOrder; // 未计划订单

                item.ProductPropertyInfoList = item.ProductExtProp.ItemExtPropToList(item.ProductId);

                item.ItemPropertyInfoList = item.ItemExtProp.ItemExtPropToList(item.ItemId);

                // 设置料品物料提前期
                item.SetItemInfo(mrpTemplate.DicItemInfo);

                // Product orders with RouteId 0 are looked up with route -1 instead, while advices
                // keep their route as given.
                if (item.RouteId == 0)
                {
                    item.RouteId = -1;
                }
                // 设置成品提前期
                item.ProductAdvance = mrpTemplate.ProductLeadDayPool.GetProductLeadDay(item.FactoryId ?? 0, item.ProductModelId, item.ItemId, item.PlanAmount, item.RouteId, item.ItemPropertyInfoList); // 成品提前期

                // 成品开工日期
                item.RequireStartDate = item.Delivery.Date.AddDays((double)(-1m * item.ProductAdvance));
            }

            // Demands are appended in source order: advices first, then orders not yet generated,
            // then the generated orders that pass the BOM check.
            if (adviceDemandInfos.Count > 0)
            {
                DemandInfos.AddRange(adviceDemandInfos);
            }

            if (forecastProductOrderNotGen.Count > 0)
            {
                DemandInfos.AddRange(forecastProductOrderNotGen);
            }

            // 已生成订单：工单BOM存在需求数量的不再作为需求
            if (forecastProductOrderGened.Count > 0)
            {
                // Only generated orders with a tech order id take part. Their ids fetch the tech
                // order BOM rows, which are then grouped by tech order id for lookup.
                var relatedTechOrderIds = forecastProductOrderGened.Where(p => p.TechOrderId.HasValue).Select(p => p.TechOrderId.Value).ToList();
                var bomList = AppRuntime.Service.Resolve<ProcessTechOrderBomController>().GetProcessTechOrderBomsByProcessTechOrderCalRequireQty(relatedTechOrderIds);
                var bomDic = bomList.GroupBy(p => p.ProcessTechOrderId.Value).ToDictionary(p => p.Key, p => p.ToList());

                // Iterates backwards so that removing an item does not shift the entries still to
                // be visited.
                for (int i = forecastProductOrderGened.Count - 1; i >= 0; i--)
                {
                    var item = forecastProductOrderGened[i];
                    if (item.TechOrderId != null && bomDic.ContainsKey(item.TechOrderId.Value))
                    {
                        var boms = bomDic[item.TechOrderId.Value];
                        // For example, a tech order whose BOM rows have RequireQty 0 and 3 removes
                        // the order. If all rows are zero, or the order has no rows, it stays a
                        // demand.
                        if (boms.Any(p => p.RequireQty > 0))
                            forecastProductOrderGened.Remove(item);
                    }
                }
            }

            if (forecastProductOrderGened.Count > 0)
            {
                DemandInfos.AddRange(forecastProductOrderGened);
            }

            return DemandInfos;
        }


        /// <summary>
        /// 提取需求BOM数据
        /// </summary>
        public List<DemandDetailInfo> ExtractionDemandDetails(MrpTemplate mrpTemplate)
        {
            #region 初始化

            // A new list is built on each call, and the result is also kept in demandDetailList.
            demandDetailList = new List<DemandDetailInfo>();
            #endregion

            // Relies on the DemandInfos that ExtractionDemandInfos filled on this instance.
            foreach (var item in DemandInfos)
            {
                List<ProductBomRelationViewModel> productBomRelationVMList = null;
                // Without a product BOM id, the item BOM is looked up by item id and property
                // list. Otherwise the detail lines of the product BOM are used.
                if (!item.ProductBomId.HasValue)
                {
                    var itemId = item.ItemId;
                    productBomRelationVMList = mrpTemplate.BomPool.GetChildBomList(itemId, item.ItemPropertyInfoList); // 料品BOM
                }
                else
                {
                    productBomRelationVMList = mrpTemplate.BomPool.GetDicBomIdDetailListValue(item.ProductBomId.Value); // 产品BOM
                }


                // Any without a predicate is true for any non-empty list, so BOM lines whose
                // requirement is zero are kept as well.
                if (productBomRelationVMList.Any(/*也要取需求为0的*/))
                {
                    foreach (var detailItem in productBomRelationVMList)
                    {
                        // A line with no child item cannot form a requirement and is skipped.
                        if (detailItem.ChildItemId is null)
                        {
                            continue;
                        }

                        var demandDetailInfo = new DemandDetailInfo();

                        demandDetailInfo.Id = mrpTemplate.GenerateIdHelper.GetNewId<MrpAssignDemandDetail>();
                        // Each detail links back to its parent demand by id and copies its source
                        // type, required start date and customer.
                        demandDetailInfo.DemandId = item.Id;  // 生产订单
                        demandDetailInfo.DemandType = item.DemandType;

                        demandDetailInfo.ItemId = detailItem.ChildItemId.Value;
                        demandDetailInfo.ItemExtProp = detailItem.ChildItemExtProp;
                        demandDetailInfo.ItemExtPropName = detailItem.ChildItemExtPropName;
                        demandDetailInfo.UnitQty = detailItem.UnitQty ?? 1;
                        // RequireQty uses the defaulted unit quantity. Example: PlanAmount 10,
                        // UnitQty 2.5 gives 25; UnitQty null gives 10.
                        demandDetailInfo.RequireQty = item.PlanAmount * demandDetailInfo.UnitQty;

                        // 需求开始日期（= 上游需求需求日期 - 上游需求提前期）
                        demandDetailInfo.RequireStartDate = item.RequireStartDate;

                        // Loss rate is always set to zero here, whatever the BOM line holds.
                        demandDetailInfo.LossRate = 0;
                        demandDetailInfo.PropertyInfoList = detailItem.ChildItemPropertyInfoList;

                        // 客户
                        demandDetailInfo.CustomerName = item.CustomerName;

                        demandDetailList.Add(demandDetailInfo);
                    }
                }
            }

            return demandDetailList;
        }
        #endregion
    }
}

/*
 * Acts as a demand-extraction point that collects planned production demands and the BOM-based
 * detail lines that go with them. ExtractionDemandInfos loads the demands up to the template's
 * deadline and fills in ids, demand type, property lists, item info and lead days. It then keeps
 * only demands whose process tech order has at least one BOM row with a zero required quantity,
 * building detail rows as it filters. The details are stored in the instance, so
 * ExtractionDemandDetails returns them only after ExtractionDemandInfos has run on the same
 * instance.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Services;
namespace CYVIVO.APS.Scheduling.PlanTasks.Services
{
    /// <summary>
    ///  需求抽取类
    /// </summary>
    [ExtractionPoint("生产计划", "收集已生成已排的订单数据", true, 4)]
    public class ProductPlanDemandExtraction : IDemandExtraction
    {
        /// <summary>
        /// 计划任务数据访问
        /// </summary>
        protected PlanTaskDao _planTaskDao { get; set; }
        /// <summary>
        /// 需求信息
        /// </summary>
        protected List<DemandInfo> DemandInfos { get; set; }

        /// <summary>
        /// 需求信息明细列表
        /// </summary>
        protected List<DemandDetailInfo> DemandDetailList { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        public ProductPlanDemandExtraction()
        {
            // The DAO is resolved from the service container once, when the extraction object is
            // created.
            _planTaskDao = AppRuntime.Service.Resolve<PlanTaskDao>();
        }

        /// <summary>
        ///    抽取需求信息
        /// </summary>
        /// <param name="mrpTemplate"></param>
        /// <returns></returns>
        public List<DemandInfo> ExtractionDemandInfos(MrpTemplate mrpTemplate)
        {
            // This list is filled in place, filtered and then returned, so the caller gets the
            // same list object that is stored in DemandInfos.
            DemandInfos = _planTaskDao.GetDemandProductPlanInfos(mrpTemplate.DeadLine);
            
            foreach (var p in DemandInfos)
            {
                //生成需求主键
                p.Id = mrpTemplate.GenerateIdHelper.GetNewId<ProcessTechOrder>();
                //赋值需求类型（现有、虚拟）
                if (!p.PlanID.IsNullOrEmpty())
                {
                    // A demand counts as existing when PlanID is non-empty; otherwise it is marked
                    // as a virtual demand.
                    p.DemandType = DemandSourceType.PlanExists;
                }
                else
                {
                    p.DemandType = DemandSourceType.virtualDemand;
                }
                p.ProductPropertyInfoList = p.ProductExtProp.ItemExtPropToList(p.ProductId);
                p.ItemPropertyInfoList = p.ItemExtProp.ItemExtPropToList(p.ItemId);
                p.SetItemInfo(mrpTemplate.DicItemInfo);
                // A null FactoryId is passed as 0, and the lead-day result is cast to decimal. The
                // lookup uses ItemPropertyInfoList, so that list has to be filled before this
                // call.
                p.ProductAdvance = (decimal) mrpTemplate.ProductLeadDayPool.GetProductLeadDay(p.FactoryId.GetValueOrDefault(),
                   p.ProductModelId, p.ItemId, p.PlanAmount, p.RouteId, p.ItemPropertyInfoList); //产线线头提前期
                // When ItemId is zero or negative, the item fields are copied from the product.
                // For example, ItemId 0 with ProductId 501 becomes ItemId 501.
                if (p.ItemId <= 0)
                {
                    p.ItemId = p.ProductId;
                    p.ItemExtProp = p.ProductExtProp;
                    p.ItemExtPropName = p.ProductExtPropName;
                }
            }
            DemandDetailList = new List<DemandDetailInfo>();
            // Demands without a process tech order are skipped here and removed in the loop below.
            var toId = DemandInfos.Where(p => p.TechOrderId != null).Select(p => p.TechOrderId.Value).ToList();
            var ptoBoms =
                AppRuntime.Service.Resolve<ProcessTechOrderBomController>().GetProcessTechOrderBomsByProcessTechOrderCalRequireQty(toId);
            var ptoBomDic = ptoBoms.GroupBy(p => p.ProcessTechOrderId)
                .ToDictionary(p => p.Key.Value, p => p.ToList());
            // The loop walks backwards, so removing the current demand does not shift the indexes
            // of entries not yet visited.
            for (var i = DemandInfos.Count - 1; i >= 0; i--)
            {
                var demandInfo = DemandInfos[i];
                if (!demandInfo.TechOrderId.HasValue || !ptoBomDic.ContainsKey(demandInfo.TechOrderId.Value))
                {
                    DemandInfos.Remove(demandInfo);
                }
                else
                {
                    var boms = ptoBomDic[demandInfo.TechOrderId.Value];
                    // A demand survives only if some BOM row has RequireQty exactly 0. With rows
                    // of 0, -2 and 5 it is kept, and details are made for the 0 and -2 rows.
                    if (!boms.Any(p => p.RequireQty == 0))
                    {
                        DemandInfos.Remove(demandInfo);
                        continue;
                    }
                    foreach (var bom in boms.Where(bom => bom.RequireQty <= 0))
                    {
                        // The detail quantity is the plan amount times the unit quantity, so 10 ×
                        // 2 gives 20; LossRate is copied but not applied.
                        var demandDetailInfo = new DemandDetailInfo
                        {
                            Id = mrpTemplate.GenerateIdHelper.GetNewId<MrpAssignDemandDetail>(),
                            DemandId = demandInfo.Id,
                            DemandType = demandInfo.DemandType,
                            ItemId = bom.ItemId,
                            ItemExtProp = bom.ItemExtProp,
                            ItemExtPropName = bom.ItemExtPropName,
                            RequireStartDate = demandInfo.RequireStartDate,
                            UnitQty = bom.UnitQty,
                            LossRate = bom.LossRate,
                            RequireQty = demandInfo.PlanAmount * bom.UnitQty,
                            PropertyInfoList = bom.ItemExtProp.ItemExtPropToList(bom.ItemId),
                            ProcessTechOrderBomId = bom.Id,
                            CustomerName = demandInfo.CustomerName
                        };

                        DemandDetailList.Add(demandDetailInfo);
                    }
                }
            }
            return DemandInfos;
        }

        /// <summary>
        ///  生成需求明细
        /// </summary>
        /// <param name="mrpTemplate"></param>
        /// <returns></returns>
        public List<DemandDetailInfo> ExtractionDemandDetails(MrpTemplate mrpTemplate)
        {
            // Returns the list built by the last ExtractionDemandInfos call; before that call the
            // property is still null.
            return DemandDetailList;
        }

    }
}

/*
 * Builds work-order demand for an MRP run in two stages that share state through the DemandInfos
 * and DemandDetailList properties. ExtractionDemandInfos loads work orders up to the template
 * deadline and fills in type, item fallback, lead time, release status and item info. It then
 * loads the orders' material requirements, drops any order with no unissued material, and creates
 * one detail per requirement line with NotIssuedQty > 0. ExtractionDemandDetails only returns the
 * list built by that call, so it must run after ExtractionDemandInfos on the same instance;
 * otherwise it returns null.
 */
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.WipMaterialRequirements.Daos;
using CYVIVO.Items.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.WipMaterialRequirements.Services
{
    /// <summary>
    /// 在制工单需求数据
    /// </summary>
    [ExtractionPoint("在制工单", "收集在制工单未发数量>0", true, 5)]
    public class WipWoDemandExtraction : IDemandExtraction
    {
        /// <summary>
        /// Resolved once, in the constructor, from AppRuntime's container.
        /// </summary>
        protected WipWoDao _wipWoDao { get; set; }
        protected List<DemandInfo> DemandInfos { get; set; }
        /// <summary>
        /// Filled by ExtractionDemandInfos and read by ExtractionDemandDetails; each new extraction
        /// replaces it.
        /// </summary>
        protected List<DemandDetailInfo> DemandDetailList { get; set; }

        public WipWoDemandExtraction()
		{
            _wipWoDao = AppRuntime.Service.Resolve<WipWoDao>();
		}

        public List<DemandInfo> ExtractionDemandInfos(MrpTemplate mrpTemplate)
        {
            //获取在制工单数据
            DemandInfos = _wipWoDao.GetDemandWipWoInfos(mrpTemplate.DeadLine);
            foreach (var item in DemandInfos)
            {
                item.DemandType = DemandSourceType.WipWo;
                // The DAO projection fills ProductId but not ItemId, so this branch copies the
                // product and its extension properties into the item fields.
                if (item.ItemId <= 0)
                {
                    item.ItemId = item.ProductId;
                    item.ItemExtProp = item.ProductExtProp;
                    item.ItemExtPropName = item.ProductExtPropName;
                }
                // Both property lists start empty, so the lead-day lookup below receives an empty
                // property list.
                item.ProductPropertyInfoList = new List<ItemPropertyInfo>();
                item.ItemPropertyInfoList = new List<ItemPropertyInfo>();
                //计算前置期
                item.ProductAdvance = (decimal)mrpTemplate.ProductLeadDayPool.GetProductLeadDay(item.FactoryId.GetValueOrDefault(), item.ProductModelId, item.ItemId, item.PlanAmount, item.RouteId, item.ItemPropertyInfoList);

                item.ReleaseStatus = ReleaseStatus.Release;
                item.SetItemInfo(mrpTemplate.DicItemInfo);
            }

            //获取在制工单物料
            DemandDetailList = new List<DemandDetailInfo>();
            var demandId = DemandInfos.Select(p => p.Id).ToList();
            var wipMaterialReqs = _wipWoDao.GetWipMaterialReqsByWipWoIds(demandId);
            // Groups requirement lines by work order id so each demand finds its lines with one
            // dictionary lookup.
            var dicWipMaterials = wipMaterialReqs.GroupBy(p => p.WipWoId).ToDictionary(p => p.Key, p => p.ToList());
            
            // Walks backwards so removing the current demand does not shift entries that are still
            // to be visited.
            for (int i = DemandInfos.Count - 1; i >= 0; i--)
            {
                var demand = DemandInfos[i];
                #region 移除已经领料完成
                // For example, an order whose lines have NotIssuedQty 0 and 0 is removed, while
                // one with 0 and 5 stays and gets a single detail for the 5.
                if (!dicWipMaterials.ContainsKey(demand.Id) || !dicWipMaterials[demand.Id].Any(p => p.NotIssuedQty > 0))
                {
                    // Removed orders produce no details, so every detail refers to a demand still
                    // in the returned list.
                    DemandInfos.Remove(demand);
                    continue;
                }

                var demandDetailed = dicWipMaterials[demand.Id].Where(p => p.NotIssuedQty>0).ToList();
                foreach (var item in demandDetailed)
                {
                    var wipMaterialRequirement = new DemandDetailInfo();
                    wipMaterialRequirement.Id = item.Id;
                    wipMaterialRequirement.DemandId = demand.Id;
                    wipMaterialRequirement.DemandType = demand.DemandType;
                    wipMaterialRequirement.ItemId = item.ItemId;
                    wipMaterialRequirement.ItemExtProp = item.ItemExtProp;
                    wipMaterialRequirement.ItemExtPropName = item.ItemExtPropName;
                    wipMaterialRequirement.RequireStartDate = demand.RequireStartDate;
                    // A missing per-item usage defaults to 1.
                    wipMaterialRequirement.UnitQty = item.QtyPerItem.GetValueOrDefault(1);
                    // The required quantity is the unissued remainder, not the full planned
                    // requirement.
                    wipMaterialRequirement.RequireQty = item.NotIssuedQty;
                    wipMaterialRequirement.PropertyInfoList = ItemPropertyExtension.ItemExtPropToList(wipMaterialRequirement.ItemExtProp, wipMaterialRequirement.ItemId);
                    wipMaterialRequirement.CustomerName = demand.CustomerName;
                    // Details are appended while demands are walked from last to first, so they
                    // come out grouped by demand in reverse order.
                    DemandDetailList.Add(wipMaterialRequirement);
                }
                #endregion
            }

            return DemandInfos;
        }

        public List<DemandDetailInfo> ExtractionDemandDetails(MrpTemplate mrpTemplate)
        {
            return DemandDetailList;
        }

	}
}

/*
 * Runs before regular allocation to honour stored supply-to-demand assignments, but only when the
 * project's KeepRelated flag is set. The stored assignment records are loaded from the DAO and
 * indexed by demand source type and order code. The supply pool's supplies are indexed by supply
 * type and source order. Each demand's detail lines are then matched to records by item and
 * property, and matching supplies are allocated in amounts limited by both remaining demand and
 * remaining supply. Each allocation is recorded as a PriorAssignProcess relation. The two index
 * dictionaries are instance state that is written per key during each call.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.MrpPriorAssigns;
using CYVIVO.APS.Kitting.MrpPriorAssigns.Models;
using CYVIVO.Items.ProductBoms;
using CYVIVO.APS.Kitting.MrpAssignReports;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl
{
    /// <summary>
    /// 物料指定分配预处理类
    /// </summary>
    public class PriorAssignPreProcess : IMrpPreProcess
    {
        /// <summary>
        /// 指定分配服务类
        /// </summary>
        protected MrpPriorAssignDao _mrpPriorAssignDao;

        /// <summary>
        /// Outer key is the demand source type; the inner key is an order code whose field depends
        /// on that type, as built in InitPriorAssignData and read back in GetDicAssignData.
        /// </summary>
        private Dictionary<DemandSourceType, Dictionary<string, List<MrpPriorAssignInfo>>> DicAssignData { get; set; } = new Dictionary<DemandSourceType, Dictionary<string, List<MrpPriorAssignInfo>>>();

        /// <summary>
        /// Outer key is the supply type; the inner key is the source order, with null stored as an
        /// empty string.
        /// </summary>
        private Dictionary<SupplySourceType, Dictionary<string, List<SupplyInfo>>> DicSupplyData { get; set; } = new Dictionary<SupplySourceType, Dictionary<string, List<SupplyInfo>>>();

        /// <summary>
        /// 构造
        /// </summary>
        public PriorAssignPreProcess()
        {
            _mrpPriorAssignDao = new MrpPriorAssignDao();
        }

        private void InitPriorAssignData(List<MrpPriorAssignInfo> priorAssigns)
        {
            if (priorAssigns == null || priorAssigns.Count == 0)
                return;

            
          // Sorting by supply date before grouping leaves each order's record list earliest first,
          // so preprocessing honours earlier records first.
          var    _priorAssigns = priorAssigns.OrderBy(x => x.DemandSourceType).ThenBy(x => x.SupplyDate).ToList();
            var lstAssignGroup = _priorAssigns.GroupBy(x => x.DemandSourceType);
            foreach (var item in lstAssignGroup)
            {
                // Source types outside the branches below keep an empty inner dictionary, so
                // lookups for them yield no records.
                DicAssignData[item.Key] = new Dictionary<string, List<MrpPriorAssignInfo>>();
                if (item.Key == DemandSourceType.SaleOrder)
                {
                    // The grouping key is an anonymous type, so its SaleOrderCode is unwrapped
                    // when used as the dictionary key.
                    var lstAssignGroupSaleOrder = item.GroupBy(x => new { x.SaleOrderCode });
                    foreach (var group in lstAssignGroupSaleOrder)
                    {
                        DicAssignData[item.Key][group.Key.SaleOrderCode] = group.ToList();
                    }
                }
                else if (item.Key == DemandSourceType.ProductOrder || item.Key == DemandSourceType.ProductAdvice)
                {
                    var lstAssignGroupProductOrder = item.GroupBy(x => x.ProductOrderCode);
                    foreach (var group in lstAssignGroupProductOrder)
                    {
                        DicAssignData[item.Key][group.Key] = group.ToList();
                    }
                }
                else if (item.Key == DemandSourceType.ProductPlan)
                {
                    var lstAssignGroupProductPlan = item.GroupBy(x => x.ProcessOrderCode);
                    foreach (var group in lstAssignGroupProductPlan)
                    {
                        DicAssignData[item.Key][group.Key] = group.ToList();
                    }
                }
                else if (item.Key == DemandSourceType.ProductSchedule)
                {
                    var lstAssignGroupProductSchedule = item.GroupBy(x => x.PlanCode);
                    foreach (var group in lstAssignGroupProductSchedule)
                    {
                        DicAssignData[item.Key][group.Key] = group.ToList();
                    }
                }
            }
        }

        private void InitSupplyData(List<SupplyInfo> lstSupplyInfo)
        {
            if (lstSupplyInfo == null || lstSupplyInfo.Count == 0)
                return;

            // Within each source order, supplies are listed earliest supply date first.
            var lstSort = lstSupplyInfo.OrderBy(x => x.SupplyType).ThenBy(x => x.SupplyDate).ToList();
            var lstSGroup = lstSort.GroupBy(x => x.SupplyType);
            foreach (var item in lstSGroup)
            {
                DicSupplyData[item.Key] = new Dictionary<string, List<SupplyInfo>>();
                var lstSgGroup = item.GroupBy(x => x.SourceOrder);
                foreach (var group in lstSgGroup)
                {
                    // Null source orders map to an empty string, which matches the same fallback
                    // applied to SupplyOrderCode during matching.
                    string key = group.Key ?? string.Empty;
                    DicSupplyData[item.Key][key] = group.ToList();
                }
            }
        }

        /// <summary>
        /// 获取字典数据值
        /// </summary>
        private List<MrpPriorAssignInfo> GetDicAssignData(DemandInfo demand)
        {
            // Always returns a list, never null: an unknown type or key yields a new empty list.
            // The demand field used as the key mirrors the record field used when indexing, such
            // as SaleCode against SaleOrderCode and TechOrderCode against ProcessOrderCode.
            if (!DicAssignData.TryGetValue(demand.DemandType, out var lstData))
                return new List<MrpPriorAssignInfo>();

            DemandSourceType demandSourceType = demand.DemandType;
            var key = string.Empty;
            if (demandSourceType == DemandSourceType.SaleOrder)
                key = demand.SaleCode;
            else if (demandSourceType == DemandSourceType.ProductOrder || demandSourceType == DemandSourceType.ProductAdvice)
                key = demand.OrderCode;
            else if (demandSourceType == DemandSourceType.ProductPlan)
                key = demand.TechOrderCode;
            else if (demandSourceType == DemandSourceType.ProductSchedule)
                key = demand.PlanCode;
            if (!lstData.TryGetValue(key, out var lstdData))
                return new List<MrpPriorAssignInfo>();
            return lstdData;
        }


        /// <summary>
        /// 预处理
        /// </summary>
        public void PreProcess(MrpTemplate kittingManager)
        {
            if (!kittingManager.MrpAssignProject.KeepRelated)
            {
                return;
            }

            List<MrpPriorAssignInfo> priorAssigns = _mrpPriorAssignDao.GetMrpPriorAssignInfo();
            if (priorAssigns.Count == 0)
            {
                return;
            }
            foreach (var item in priorAssigns)
            {
                // Turns the stored extension-property strings into property lists so records can
                // be matched against detail and supply properties.
                item.DemandPropertyInfoList = ItemPropertyExtension.ItemExtPropToList(item.ItemExtProp, item.DemandItemId);
                item.SupplyPropertyInfoList = ItemPropertyExtension.ItemExtPropToList(item.SupplyItemExtProp, item.SupplyItemId);
            }
            InitPriorAssignData(priorAssigns);
            // Both indexes are built before the demand loop, which reads them.
            List<SupplyInfo> lstSupplyInfo = kittingManager.SupplyPool.GetSupplyInfos();
            InitSupplyData(lstSupplyInfo);
            List<DemandInfo> demands = kittingManager.DemandPool.GetDemandInfos();
            foreach (var demand in demands)
            {
                List<DemandDetailInfo> demandDetails = kittingManager.DemandMaterialPool.GetDemandDetailInfos(demand.GetKey());
                var lstAssign = GetDicAssignData(demand);
                // GetDicAssignData never returns null, so this check effectively skips demands
                // that have no stored records.
                if (lstAssign?.Count == 0)
                {
                    continue;
                }
                foreach (var demandDetail in demandDetails)
                {
                    // Lines already fully assigned or without a positive requirement are left for
                    // later steps.
                    if (demandDetail.AssignMarking || demandDetail.RequireQty <= 0)
                    {
                        continue;
                    }
                    PreProcess(demand, demandDetail, lstAssign, kittingManager);
                }
            }

        }

        /// <summary>
        /// 预处理方法
        /// </summary>
        private void PreProcess(DemandInfo demand, DemandDetailInfo detail, List<MrpPriorAssignInfo> lstAssign, MrpTemplate kittingManager)
        {
            // Keeps the records for this line's item whose demand properties intersect the line's
            // properties.
            var lstAssignRealtion = lstAssign.Where(x => detail.ItemId == x.DemandItemId && ItemPropertyExtension.IntersectPropertyGroup(detail.PropertyInfoList, x.DemandPropertyInfoList)).ToList();
            foreach (var assign in lstAssignRealtion)
            {
                string supplyOrder = assign.SupplyOrderCode ?? string.Empty;
                // A record whose supply type or order has no indexed supplies is skipped.
                if (!DicSupplyData.ContainsKey(assign.SupplySourceType) || !DicSupplyData[assign.SupplySourceType].ContainsKey(supplyOrder))
                {
                    continue;
                }
                List<SupplyInfo> lstSupplyInfo = DicSupplyData[assign.SupplySourceType][supplyOrder];
                List<SupplyInfo> supplies = lstSupplyInfo.Where(x => x.ItemId == assign.SupplyItemId && ItemPropertyExtension.IntersectPropertyGroup(x.PropertyInfoList, assign.SupplyPropertyInfoList)).ToList();
                foreach(var supply in supplies)
                {
                    // Each supply starts from the record's full quantities, which CaculationActual
                    // then clips to what the line and supply still have.
                    decimal actualDemandQty = assign.DemandQty;
                    decimal actualSupplyQty = assign.SupplyQty;
                    CaculationActual(ref actualDemandQty, ref actualSupplyQty, detail.RemainQty, supply.RemainSupplyQty);
                    if (actualSupplyQty <= 0)
                    {
                        continue;
                    }
                    supply.AssignQty += actualSupplyQty;
                    detail.AssignQty += actualDemandQty;
                    kittingManager.SupplyDemandPool.AddSupplyDemandRelation(demand, detail, supply, actualSupplyQty, actualDemandQty, AssignMode.PriorAssignProcess, true);
                    // The break ends only the supply loop; the loop over the remaining records
                    // keeps running.
                    detail.AssignMarking = detail.RequireQty <= detail.AssignQty;
                    if (detail.AssignMarking)
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Shrinks a record's demand and supply pair so that neither side is over-consumed, keeping
        /// the record's ratio. actualSupplyQty must be non-zero on entry because the ratio divides
        /// by it. Example: demand 10 against supply 20 gives a rate of 0.5. With 6 demand left,
        /// this becomes 6 against 12. With only 8 supply left, supply becomes 8 and demand becomes
        /// 8 * 0.5 = 4.
        /// </summary>
        public void CaculationActual(ref decimal actualDemandQty, ref decimal actualSupplyQty, decimal remainQty, decimal remainSupplyQty)
        {
            decimal supplyActualRate = actualDemandQty / actualSupplyQty;
            if (actualDemandQty > remainQty)//demand大于剩余需求，取demand的剩余需求余量
            {
                actualDemandQty = remainQty;
                actualSupplyQty = remainQty / supplyActualRate;
            }
            decimal demandQtyActual = actualDemandQty;
            if (actualSupplyQty > remainSupplyQty)//供应大于剩余供应，取剩余供应的余量
            {
                actualSupplyQty = remainSupplyQty;
                demandQtyActual = remainSupplyQty * supplyActualRate;
            }
            // Demand is only ever lowered here, to the amount the capped supply can cover.
            if (actualDemandQty > demandQtyActual)
                actualDemandQty = demandQtyActual;
        }
    }
}

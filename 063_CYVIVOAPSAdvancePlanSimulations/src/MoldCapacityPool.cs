/*
 * Builds the in-memory lookup tables that plan simulation uses for secondary resources (molds).
 * These tables hold the regulation rules binding a sub-resource strategy to a process, item and
 * work-center combination, the strategies and sub-resources themselves, each mold's available
 * capacity from the capacity report, and the mold quantity each item needs. Load must run first,
 * because LoadDicItemSubResource reads DicSubRes, which Load fills just before it. After loading,
 * GetDicMoldCapacity and GetSubResStrategy answer queries from these dictionaries alone, with no
 * further service calls.
 */
using CYVIVO.APS.AdvancePlan.Simulations.Assign;
using CYVIVO.APS.AdvancePlan.Simulations.Assign.ViewModel;
using CYVIVO.APS.AdvancePlan.Simulations.MoldCapacitys;
using CYVIVO.APS.AdvancePlan.Simulations.SecResourceCapReports;
using CYVIVO.APS.SubResources;
using CYVIVO.APS.SubResStrategys;
using CYVIVO.Domain;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;
using MouldMainItemViewModel = CYVIVO.APS.AdvancePlan.Simulations.Assign.ViewModel.MouldMainItemViewModel;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    public class MoldCapacityPool
    {
        /// <summary>
        /// Keyed by secondary resource id and rebuilt on every LoadMoldCapacityInfo call; it holds
        /// the first capacity report seen for each resource.
        /// </summary>
        private Dictionary<double, MoldCapacityInfo> DicMoldCapacity { get; set; } = new Dictionary<double, MoldCapacityInfo>();
        /// <summary>
        /// 製程ID對調度策略(副資源綁定)
        /// </summary>
        private Dictionary<double, SubResRegulationInfo> Dic_P { get; set; } = new Dictionary<double, SubResRegulationInfo>();
        /// <summary>
        /// 製程ID對料號ID對調度策略(副資源綁定)
        /// </summary>
        private Dictionary<double, Dictionary<double, SubResRegulationInfo>> Dic_PM { get; set; } = new Dictionary<double, Dictionary<double, SubResRegulationInfo>>();
        /// <summary>
        /// 製程ID對工作中心ID對調度策略(副資源綁定)
        /// </summary>
        private Dictionary<double, Dictionary<double, SubResRegulationInfo>> Dic_PW { get; set; } = new Dictionary<double, Dictionary<double, SubResRegulationInfo>>();
        /// <summary>
        /// 製程ID對料號ID對工作中心ID對調度策略(副資源綁定)
        /// </summary>
        private Dictionary<double, Dictionary<double, Dictionary<double, SubResRegulationInfo>>> Dic_PMW { get; set; } = new Dictionary<double, Dictionary<double, Dictionary<double, SubResRegulationInfo>>>();

        /// <summary>
        /// Keyed by strategy Id; GetSubResStrategy looks up the id chosen by GetSubResStrategyId
        /// here.
        /// </summary>
        public Dictionary<double, SubResStrategys.SubResStrategy> DicStrategy { get; set; } = new Dictionary<double, SubResStrategys.SubResStrategy>();

        public Dictionary<double, SubResources.SubResource> DicSubRes { get; set; } = new Dictionary<double, SubResources.SubResource>();

        //key1:料號Id key2:模具單位Id容量(對應MouldMainItem)
        public Dictionary<double, Dictionary<double, decimal>> DicItemSubResource { get; set; } = new Dictionary<double, Dictionary<double, decimal>>();

        /// <summary>
        /// The steps run in this order because LoadDicItemSubResource iterates DicSubRes, so
        /// DicSubRes has to be assigned first.
        /// </summary>
        public void Load()
        {
            // 製程ID對調度策略(副資源綁定)
            // 製程ID對料號ID對調度策略(副資源綁定)
            // 製程ID對工作中心ID對調度策略(副資源綁定)
            // 製程ID對料號ID對工作中心ID對調度策略(副資源綁定)
            LoadSubResRegulationInfo();

            // 副資源調度策略
            EntityList<SubResStrategys.SubResStrategy> subResStrategys = AppRuntime.Service.Resolve<SubResourceController>().GetSubResStrategys(ids: null);
            // ToDictionary throws if two strategies share an Id, which aborts the rest of Load.
            DicStrategy = subResStrategys.ToDictionary(x => x.Id);

            //關聯模具
            DicSubRes = AppRuntime.Service.Resolve<SubResourceController>().GetSubResources(ids: null).ToDictionary(p => p.Id);

            LoadMoldCapacityInfo();
            // DicItemSubResource is not cleared here, so entries from an earlier Load stay; only
            // missing item and mold keys are added.
            LoadDicItemSubResource();
        }

        /// <summary>
        /// Splits all regulation rules into four tables by whether ItemId and ResourceGroupId are
        /// set. Rules with ProcessTechId of zero or below are dropped. When several rules share the
        /// same keys, First() keeps the first one returned by the service.
        /// </summary>
        public void LoadSubResRegulationInfo()
        {
            List<SubResStrategys.SubResRegulationInfo> subResRegulationInfos = AppRuntime.Service.Resolve<SubResRegulationController>().GetAllSubResRegulationRelations();
            Dic_P = subResRegulationInfos
                .Where(x => x.ItemId.HasValue == false && x.ResourceGroupId.HasValue == false && x.ProcessTechId > 0)
                .GroupBy(x => x.ProcessTechId)
                .ToDictionary(x => x.Key, x => x.First());
            Dic_PM = subResRegulationInfos
                .Where(x => x.ItemId.HasValue == true && x.ResourceGroupId.HasValue == false && x.ProcessTechId > 0)
                .GroupBy(x => x.ProcessTechId)
                .ToDictionary(x => x.Key, x => x
                .GroupBy(y => y.ItemId.Value)
                .ToDictionary(y => y.Key, y => y.First()));
            Dic_PW = subResRegulationInfos
                .Where(x => x.ItemId.HasValue == false && x.ResourceGroupId.HasValue == true && x.ProcessTechId > 0)
                .GroupBy(x => x.ProcessTechId)
                .ToDictionary(x => x.Key, x => x
                .GroupBy(y => y.ResourceGroupId.Value)
                .ToDictionary(y => y.Key, y => y.First()));
            // Three levels deep: process id, then item id, then resource group id; only rules that
            // have both optional ids set land here.
            Dic_PMW = subResRegulationInfos
                .Where(x => x.ItemId.HasValue == true && x.ResourceGroupId.HasValue == true && x.ProcessTechId > 0)
                .GroupBy(x => x.ProcessTechId)
                .ToDictionary(x => x.Key, x => x
                .GroupBy(y => y.ItemId.Value)
                .ToDictionary(y => y.Key, y => y
                .GroupBy(z => z.ResourceGroupId.Value)
                .ToDictionary(z => z.Key, z => z.First())));
        }

        /// <summary>
        /// History的模具容量
        /// 初始
        /// </summary>
        public void LoadMoldCapacityInfo()
        {
            EntityList<SecResourceCapReport> reports = AppRuntime.Service.Resolve<SecResourceCapReportController>().GetSecResourceCapReportList();

            // A fresh dictionary, so a reload replaces every earlier capacity instead of merging
            // with it.
            DicMoldCapacity = new Dictionary<double, MoldCapacityInfo>();
            foreach (var report in reports)
            {
                // Only the first report for a SecondaryResourceId is used; later reports for the
                // same resource are ignored.
                if (!DicMoldCapacity.ContainsKey(report.SecondaryResourceId))
                {
                    MoldCapacityInfo moldCapacity = new MoldCapacityInfo();
                    moldCapacity.StandardCapacity = report.StandardCapacity;
                    moldCapacity.CapacityAttritionRate = report.CapacityWastageRate;
                    moldCapacity.SubResourceId = report.SecondaryResourceId;
                    decimal cr = 0;
                    // The wastage rate is a percentage, and zero or negative rates count as no
                    // loss. Example: StandardCapacity 100, UsableQty 3 and rate 10 give cr 0.1, so
                    // available capacity is 100 * 3 * 0.9 = 270.
                    if (report.CapacityWastageRate > 0) cr = report.CapacityWastageRate / 100;

                    moldCapacity.AvailableCapacity = moldCapacity.StandardCapacity * (decimal)report.UsableQty * (1 - cr);

                    DicMoldCapacity.Add(report.SecondaryResourceId, moldCapacity);
                }
            }
        }

        /// <summary>
        /// 載入料號對應的模具及所需數量
        /// </summary>
        public void LoadDicItemSubResource()
        {
            // Only molds present in DicSubRes can contribute entries, so Load must have filled it.
            var subResourceViewModel = DicSubRes.Values.Select(x => SubResourceMaps.ToSubResourceViewModel(x)).ToList();
            List<MouldMainItem> mouldMainItems = AppRuntime.Service.Resolve<SubResourceController>().GetMouldMainItem().ToList();
            var mouldMainItemViewModels = mouldMainItems.Select(x => MouldMainItemMaps.ToMouldMainItemViewModel(x)).ToList();

            // Groups mold-item links by mold id so each sub-resource below can find its items with
            // one lookup.
            var dicMouldMainItems = mouldMainItemViewModels.GroupBy(x => x.MouldId).ToDictionary(x => x.Key, y => y.ToList());
            foreach (var mouldItem in subResourceViewModel)
            {
                if (dicMouldMainItems.TryGetValue(mouldItem.Id, out List<MouldMainItemViewModel> mouldMainItemViewModelList))
                {
                    if (mouldMainItemViewModelList.Count > 0)
                    {
                        foreach (var mouldMainItemViewModel in mouldMainItemViewModelList)
                        {
                            if (!DicItemSubResource.ContainsKey(mouldMainItemViewModel.ItemId))
                            {
                                DicItemSubResource.Add(mouldMainItemViewModel.ItemId, new Dictionary<double, decimal>());
                            }
                            // For a repeated item and mold pair, the first link's Qty is kept and
                            // later ones are skipped.
                            if (!DicItemSubResource[mouldMainItemViewModel.ItemId].ContainsKey(mouldItem.Id))
                            {
                                DicItemSubResource[mouldMainItemViewModel.ItemId].Add(mouldItem.Id, mouldMainItemViewModel.Qty);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a resource that had no capacity report, so callers must check for it.
        /// </summary>
        public MoldCapacityInfo GetDicMoldCapacity(double subResourceId)
        {
            if (!DicMoldCapacity.ContainsKey(subResourceId))
            {
                return null;
            }
            else
            {
                return DicMoldCapacity[subResourceId];
            }
        }

        /// <summary>
        /// If no rule matches, the id is 0; if that id is not in DicStrategy, TryGetValue leaves
        /// strategy as null, and null is returned.
        /// </summary>
        public SubResStrategys.SubResStrategy GetSubResStrategy(double itemId, double processTechId, double resourceGroupId)
        {
            var strategyId = GetSubResStrategyId(itemId, processTechId, resourceGroupId);

            DicStrategy.TryGetValue(strategyId, out SubResStrategys.SubResStrategy strategy);
            return strategy;
        }

        /// <summary>
        /// Tries the most specific rule first: process + item + group, then process + item, then
        /// process + group, then process alone, and returns 0 when none match. Example: with only a
        /// rule for process 5 and item 7, the query (item 7, process 5, group 9) misses Dic_PMW and
        /// is answered by Dic_PM[5][7].
        /// </summary>
        protected double GetSubResStrategyId(double itemId, double processTechId, double resourceGroupId)
        {
            Dictionary<double, Dictionary<double, SubResRegulationInfo>> dicItemId = null;
            Dictionary<double, SubResRegulationInfo> dicResId = null;
            SubResRegulationInfo info = null;
            // The out variables are shared between branches, but each branch fills them afresh
            // through its own TryGetValue calls before reading them.
            if (Dic_PMW.TryGetValue(processTechId, out dicItemId) && dicItemId.TryGetValue(itemId, out dicResId) && dicResId.TryGetValue(resourceGroupId, out info))
            {
                return info.SubResStrategyId;
            }
            else if (Dic_PM.TryGetValue(processTechId, out dicResId) && dicResId.TryGetValue(itemId, out info))
            {
                return info.SubResStrategyId;
            }
            else if (Dic_PW.TryGetValue(processTechId, out dicResId) && dicResId.TryGetValue(resourceGroupId, out info))
            {
                return info.SubResStrategyId;
            }
            else if (Dic_P.TryGetValue(processTechId, out info))
            {
                return info.SubResStrategyId;
            }
            else return 0;
        }
    }

}

/*
 * Loads capacity utilization rate records for a date range and picks, per process tech type, the
 * availability factor for a given day. Load drops records without a positive tech type id and
 * splits the rest into three indexes: tech-wide rows, rows tied to a factory, and rows tied to a
 * resource group. GetAvailabilityValue searches these indexes from the most specific to the most
 * general. Load must run before any lookup, since the factory and resource group indexes are only
 * created there.
 */
using CYVIVO.APS.AdvancePlan.CapacityUtilizationRates;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// 获取可用率数据类
    /// </summary>
    public class CapacityAvailabilityPool
    {
        /// <summary>
        /// Tech-wide rows keyed by tech type id, holding only rows with no positive factory id and
        /// no positive resource group id.
        /// </summary>
        private Dictionary<double, List<CapacityUtilizationRate>> DicTechData { get; set; } = new Dictionary<double, List<CapacityUtilizationRate>>();
        /// <summary>
        /// Tech type id, then factory id, holding rows with a positive factory id and no positive
        /// resource group id.
        /// </summary>
        private Dictionary<double, Dictionary<double, List<CapacityUtilizationRate>>> DicFactoryData { get; set; }
        /// <summary>
        /// Tech type id, then resource group id; any row with a positive resource group id lands
        /// here, whatever its factory id.
        /// </summary>
        private Dictionary<double, Dictionary<double, List<CapacityUtilizationRate>>> DicResGroupData { get; set; }
        public void Load(DateTime from,DateTime to)
        {
            var data = AppRuntime.Service.Resolve<CapacityUtilizationRateController>().GetCapacityUtilizationRateList(from, to);
            var res = data.Where(x => x.ProcessTechTypeId > 0 && (!x.FactoryId.HasValue || x.FactoryId <= 0) && (!x.ResourceGroupId.HasValue || x.ResourceGroupId <= 0)).ToList();
            DicTechData = res.GroupBy(x => x.ProcessTechTypeId).ToDictionary(p => p.Key, p => p.ToList());
            var techs= data.Where(x => x.ProcessTechTypeId > 0 && x.FactoryId.HasValue&& x.FactoryId.Value>0 && (!x.ResourceGroupId.HasValue || x.ResourceGroupId <= 0)).ToList();
            var factoryRes = techs.GroupBy(x => x.ProcessTechTypeId);
            DicFactoryData = new Dictionary<double, Dictionary<double, List<CapacityUtilizationRate>>>();
            foreach(var item in factoryRes)
            {
                 DicFactoryData[item.Key] = item.GroupBy(x => x.FactoryId).ToDictionary(p => p.Key.Value, p => p.ToList());
            }
            var groups = data.Where(x => x.ProcessTechTypeId > 0 && x.ResourceGroupId.HasValue && x.ResourceGroupId.Value > 0).ToList();
            var resGroups = groups.GroupBy(x => x.ProcessTechTypeId);
            DicResGroupData = new Dictionary<double, Dictionary<double, List<CapacityUtilizationRate>>>();
            foreach (var item in resGroups)
            {
                DicResGroupData[item.Key] = item.GroupBy(x => x.ResourceGroupId).ToDictionary(p => p.Key.Value, p => p.ToList());
            }
        }

        /// <summary>
        /// Tries the resource group index, then the factory index, then the tech-wide index, and a
        /// null or non-positive id skips its tier. In each tier it takes the first record in list
        /// order whose StartTime-to-EndTime span includes date, with both ends inclusive. With no
        /// match it returns 1, which leaves availability unscaled. Otherwise it multiplies the
        /// three percentages, so 90, 95 and 80 give 0.9 × 0.95 × 0.8 = 0.684.
        /// </summary>
        public double GetAvailabilityValue(DateTime date,double processTechTypeId, double? factoryID, double? resGroupId)
        {
            Dictionary<double, List<CapacityUtilizationRate>> dicTemp = null;
            List<CapacityUtilizationRate> templist = null;
            CapacityUtilizationRate item = null;
            if(resGroupId!=null&&resGroupId>0&& DicResGroupData.TryGetValue(processTechTypeId,out dicTemp)&& dicTemp.TryGetValue(resGroupId.Value, out templist))
            {
                item = templist.FirstOrDefault(x => x.StartTime <= date && x.EndTime >= date);
            }
            if(item==null&&factoryID!=null&&factoryID>0&& DicFactoryData.TryGetValue(processTechTypeId, out dicTemp) && dicTemp.TryGetValue(factoryID.Value, out templist))
            {
                item = templist.FirstOrDefault(x => x.StartTime <= date && x.EndTime >= date);
            }
            if(item==null && DicTechData.TryGetValue(processTechTypeId, out templist))
            {
                item = templist.FirstOrDefault(x => x.StartTime <= date && x.EndTime >= date);
            }
            if (item == null)
                return 1;
            else
                return (double)(item.UtilizationRate / 100 * item.YieldRate / 100 * item.OperationRate / 100);
         }
    }
}

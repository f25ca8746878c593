/*
 * Checks resource capacity against load for abnormal levels. SummaryQuota reads the load pool and
 * the capacity pool from the UIDataCreator passed to the constructor. It walks the load entries
 * through three nested keys and pairs each one with the capacity entry under the same keys. For
 * each pair it totals the dated hours on both sides and passes the difference to IfAbnormaldata,
 * which compares it with limits read from a newly built ApSetting.
 */
using CYVIVO.APS.AdvancePlan;
using CYVIVO.APS.Common.AdvancePlans;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.ResourceAbnormals
{
    public class ResourceAbnormal
    {
        private UIDataCreator UIDatacreator { get; set; }

        public List<string> SummaryTypeRowList { get; set; } = new List<string>() { "产能", "负载", "剩余", "负荷率" };

        public ResourceAbnormal(UIDataCreator uiDatacreator)
        {
            this.UIDatacreator = uiDatacreator;
        }

        protected virtual void SummaryQuota()
        {
            // Without a creator there are no pools to read, so nothing is checked.
            if (this.UIDatacreator == null)
            {
                return;
            }

            // 获取资源负荷对象池
            var occupies = this.UIDatacreator.LoadingPool.GetOccupyConsumes();

            // 获取资源产能对象池
            var capacityHours = this.UIDatacreator.CapacityPool.GetCapacityHours();
            foreach (var onePlant in occupies)
            {
                Dictionary<double, Dictionary<double, Dictionary<DateTime, double>>> capacity = null;
                // Entries found only on the load side are skipped at every level, and capacity
                // entries with no matching load are never visited.
                if (!capacityHours.TryGetValue(onePlant.Key, out capacity))
                {
                    continue;
                }

                foreach (var oneDepartment in onePlant.Value)
                {

                    // 产能
                    Dictionary<double, Dictionary<DateTime, double>> oneDepCapacity = null;
                    if (!capacity.TryGetValue(oneDepartment.Key, out oneDepCapacity))
                    {
                        continue;
                    }

                    foreach (var oneFact in oneDepartment.Value)
                    {
                        Dictionary<DateTime, double> capacityMonths = null;

                        // 产能
                        if (!oneDepCapacity.TryGetValue(oneFact.Key, out capacityMonths))
                        {
                            continue;
                        }

                        var loadings = capacityMonths.Sum(p => p.Value);
                        var capaCity = oneFact.Value.Sum(p => p.Value);
                        // This is the capacity total minus the load total; for example, 160
                        // capacity hours and 120 load hours give 40.
                        var restHour = loadings - capaCity;
                        if (IfAbnormaldata(restHour))
                        {

                        }
                    }
                }
            }

        }

        public bool IfAbnormaldata(double hours)
        {
            // 获取资源配置信息
            ApSetting apsetting = new ApSetting();
            // Both limits are divided by 100 before the comparison.
            double loadingRate = Convert.ToDouble(apsetting.UpperLimitLoading / 100);
            double loadingRate1 = Convert.ToDouble(apsetting.LowerLimitLoading / 100);
            // Returns true only when the value lies outside the range; a value equal to either
            // limit counts as normal.
            if (hours > loadingRate || hours < loadingRate1)
                return true;
            return false;
        }

    }
}

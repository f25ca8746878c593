/*
 * Computes the value of each configured KPI for a simulation. It takes the simulation's KPI
 * settings, builds a map from resource ID to that resource's upcoming plans, and builds a position
 * index over all non-deleted tasks. It then creates each setting's calculator by reflection from
 * its execute code and stores the returned number as text on the setting. Every calculator
 * receives the same map and index, so all of them read one identical data window.
 */
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.KpiParamSettings.Models;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    /// <summary>
    /// KPI计算管理器
    /// </summary>
    public class KpiManager
    {
        /// <summary>
        /// 计算KPI参数所设置的指标
        /// </summary>
        /// <param name="sim">仿真</param>
        /// <returns>KPI常量所设置的指标集合</returns>
        public List<KpiParamSettingInfo> CalculateKpiParam(Simulation sim)
        {
            var interActives = new List<KpiParamSettingInfo>();
            if (sim == null) return interActives;
            interActives = KpiParamSettingInfo.CopyKpiParams(sim.KpiParamSettingInfos);
            // With no settings there is nothing to compute, so the empty list is returned before
            // any plan data is gathered.
            if (interActives.IsNullOrEmpty()) return interActives;
            //获取本次排产天数的计划值
            DateTime now = sim.DateNow;
            //资源ID集合
            var dicResIDs = sim.DicAllFacility.Values.Where(p => p.IsActivity && !p.IsAllowParallelism).Select(p => p.ID).Distinct().ToList();
            //key=资源ID value=资源计划集合(PTD)
            var dicResTasks = new Dictionary<double, List<ProductionTask>>();
            // Only active resources that don't allow parallelism are visited, and the keys are
            // their IDs held as doubles.
            foreach (var resID in dicResIDs)
            {
                // Only plans ending after the simulation day starts are kept, and blocking plans
                // count even when hidden. Every calculator therefore sees the same upcoming
                // window.
                var planList = sim.ProdTaskPool.GetResourceProductionTask(resID).Where(p => p.OperateType != DBOperateType.Delete && (p.IsVisible || p.Status == TaskPlanStatus.ProductionBlocking) && p.EndTime > now).ToList();
                if (planList.Any())
                {
                    // Resources with no qualifying plans get no entry, so calculators never meet
                    // an empty list under a key.
                    dicResTasks.Add(resID, planList);
                }
            }
            // The position index covers every non-deleted task, not only the filtered window, so
            // next-step lookups can reach plans outside it.
            var planList2 = sim.DicAllProdTask.Values.Where(p => p.OperateType != DBOperateType.Delete).ToList();
            var positionTask = new TaskPlanPosition(planList2);
            //遍历计算各个模块的KPI数据
            foreach (var kpiParamSettingInfo in interActives)
            {
                // A code that yields no calculator leaves that setting's Value unchanged.
                IKpiCalculator calculator = ReflectionHelper.CreateInstance<IKpiCalculator>(kpiParamSettingInfo.KpiExecuteCode);
                if (calculator != null)
                {
                    double value = calculator.SummaryQuota(sim, positionTask, dicResTasks);
                    kpiParamSettingInfo.Value = value.ToString();
                    if (kpiParamSettingInfo.IsShowPercent)//显示成百分比
                    {
                        // The suffix only appends text, so the calculator must already return a
                        // percentage figure; for example 87.5 becomes "87.5%".
                        kpiParamSettingInfo.Value = kpiParamSettingInfo.Value + "%";
                    }
                }
            }

            return interActives;
        }
    }
}

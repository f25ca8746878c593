/*
 * Fills the configured KPI settings with computed values. Plan loading rows and production order
 * loading rows are first filtered to those whose suggested process end is today or later, and both
 * filtered lists are built once and shared by every calculator. For each setting, the calculator
 * named by KpiExecuteCode is created by reflection, its string result is stored in Value, and "%"
 * is appended when the setting asks for percent display. If a setting's calculator cannot be
 * created, its Value stays as CopyKpiParams left it.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.KpiParamSettings.Models;
using CYVIVO.APS.Common.Tools;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    /// <summary>
    /// 高级计划引擎KPI管理类
    /// </summary>
    public class ApKpiManager
    {
        /// <summary>
        /// 计算高级计划绩效参数
        /// </summary>
        /// <param name="uiDataCreator">订单计划模拟数据</param>
        /// <returns></returns>
        public List<KpiParamSettingInfo> CalculateKpiParam(UIDataCreator uiDataCreator)
        {
            // A null creator yields an empty list, never null.
            var result = new List<KpiParamSettingInfo>();
            if (uiDataCreator == null)
            {
                return result;
            }
            result = KpiParamSettingInfo.CopyKpiParams(uiDataCreator.KpiParamSettingInfos);
            // A null or empty settings list is returned unchanged, so callers may receive null
            // here.
            if (result.IsNullOrEmpty())
            {
                return result;
            }

            // Taking Date drops the time of day. Rows that end at any hour of the current day
            // still pass the ">= today" filter below.
            var today = uiDataCreator.DateNow.Date;
            var planDataList = uiDataCreator.LoadingPool.DicPlanData.Values.Where(p => p.ProcessSuggestEnd >= today).ToList();
            var poDataList = uiDataCreator.LoadingPool.DicPoData.Values.Where(p => p.ProcessSuggestEnd >= today).ToList();
            foreach (var kpiParam in result)
            {
                // When no calculator comes back for the code, the setting is skipped and no
                // exception is raised.
                var calculator = ReflectionHelper.CreateInstance<IAPKpiCalculator>(kpiParam.KpiExecuteCode);
                if (calculator != null)
                {
                    var quota = calculator.SummaryQuota(uiDataCreator, poDataList, planDataList);
                    kpiParam.Value = quota;
                    if (kpiParam.IsShowPercent)
                    {
                        // The sign is appended to whatever the calculator returned. An empty
                        // result therefore becomes "%".
                        kpiParam.Value += "%";
                    }
                }
            }
            return result;
        }
    }
}

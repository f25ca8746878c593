/*
 * Bundles a plan KPI and a version contrast that share one UIDataCreator. BackUpCurrentVersionInof
 * runs the KPI summary first and builds the contrast second.
 */
using CYVIVO.APS.AdvancePlan.Simulations.AdvancePlanKPIs;
using CYVIVO.Core;
using CYVIVO.Services;

namespace CYVIVO.APS.AdvancePlan.Simulations.VersionCompares
{
    public class VersionManager
    {
        /// <summary>
        /// 时间轴汇总数据
        /// </summary>
        public VersionContrast VersionContrast { get; set; }

        /// <summary>
        /// 历史尚品计划KPI
        /// </summary>
        public AdvancePlanKPI PlanKPI { get; set; }

        /// <summary>
        /// 唯一对象标识缓存
        /// </summary>
        protected UIDataCreator UIDatacreator { get; set; }

        /// <summary>
        /// The same creator instance goes to both collaborators, so they work from one identifier
        /// cache.
        /// </summary>
        public VersionManager(UIDataCreator uiDatacreator)
        {
            UIDatacreator = uiDatacreator;
            PlanKPI = new AdvancePlanKPI(UIDatacreator);
            VersionContrast = new VersionContrast(UIDatacreator);
        }

        /// <summary>
        /// 保存总览信息
        /// </summary>
        public void BackUpCurrentVersionInof()
        {
            // PlanKPI has a public setter and can be null, hence the check.
            if (this.PlanKPI != null)
            {
                PlanKPI.SummaryQuota();
            }

            // The contrast step runs only when a creator is present.
            if (UIDatacreator != null) 
            {
                VersionContrast.VersionContrastModel();
            }

        }
    }
}

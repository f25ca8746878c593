/*
 * Serializable holder of three double ids: SubResourceId, SubResStrategyId and WipResourceId, with
 * no behaviour.
 */
using System;

namespace CYVIVO.APS.AdvancePlan.Simulations.SecResourceCapReports.ViewModels
{
    /// <summary>
    /// 副资源信息
    /// </summary>
    [Serializable]
    public class NormalSubResourceInfo
    {
        public Double SubResourceId { get; set; }

        public Double SubResStrategyId { get; set; }

        public Double WipResourceId { get; set; }
    }
}

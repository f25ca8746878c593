using System;
using System.Collections.Generic;
using CYVIVO.APS.ProcessTechOrders;

namespace CYVIVO.APS.AdvancePlan.Simulations.ReportViewModels
{
    /// <summary>
    /// 需求数量计算
    /// </summary>
    public interface IRequireCalculate
    {
        /// <summary>
        /// 计算需求数量
        /// </summary>
        /// <param name="ptOrder"></param>
        /// <returns></returns>
        Dictionary<DateTime,decimal> CalculateRequire(ProcessTechOrder ptOrder);
    }
}

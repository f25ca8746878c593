using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Supplys;
using CYVIVO.ObjectModel;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Interfaces
{
    /// <summary>
    /// 预测执行接口
    /// </summary>
    public interface IForecastExecute
    {
        /// <summary>
        /// 预测执行
        /// </summary>
        /// <param name="demandList">需求集合</param>
        /// <param name="dicSupply">供应集合</param>
        /// <param name="forecastTemplate">预测算法上下文</param>
        void ExecuteData(List<ForeDemandInfo> demandList, Dictionary<double, List<ForeSupplyInfo>> dicSupply, ForecastTemplate forecastTemplate);
    }
}

using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Supplys
{
    /// <summary>
    /// 预测供应提取接口
    /// </summary>
    public interface IForeSupplyExtraction
    {
        /// <summary>
        /// 供应展开-获取供应详情
        /// </summary>
        /// <param name="forecastTemplate">预测算法上下文</param>
        /// <returns>供应详情</returns>
        List<ForeSupplyInfo> ExtractionForeSupplyInfos(ForecastTemplate forecastTemplate);
    }
}

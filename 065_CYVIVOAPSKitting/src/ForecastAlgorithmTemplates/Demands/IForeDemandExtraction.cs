using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands
{
    /// <summary>
    /// 预测需求获取
    /// </summary>
    public interface IForeDemandExtraction
    {
        /// <summary>
        /// 需求展开-获取需求详情
        /// </summary>
        /// <param name="forecastTemplate">预测算法上下文</param>
        /// <returns>需求详情</returns>
        List<ForeDemandInfo> ExtractionForeDemandInfos(ForecastTemplate forecastTemplate);
    }
}

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Interfaces
{
    /// <summary>
    /// 预测前处理
    /// </summary>
    public interface IForecastPreProcess
    {
        /// <summary>
        /// 预处理
        /// </summary>
        /// <param name="forecastTemplate">预测算法上下文</param>
        void PreProcess(ForecastTemplate forecastTemplate);
    }
}

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Interfaces
{
    /// <summary>
    /// 输出预测接口
    /// </summary>
    public interface IForecastOutput
    {
        /// <summary>
        /// 结果输出
        /// </summary>
        /// <param name="forecastTemplate">预测算法上下文</param>
        void TrimOutput(ForecastTemplate forecastTemplate);
    }
}

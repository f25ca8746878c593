using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Supplys;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Interfaces
{
    /// <summary>
    /// 预测需求排序
    /// </summary>
    public interface IForecastDemandSorting : IForecastSorting<ForeDemandInfo>
    {
    }

    /// <summary>
    /// 预测供应排序
    /// </summary>
    public interface IForecastSupplySorting : IForecastSorting<ForeSupplyInfo>
    {
    }
}

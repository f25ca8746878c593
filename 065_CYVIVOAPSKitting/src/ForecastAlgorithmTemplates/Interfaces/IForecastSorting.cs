/*
 * Generic contract that returns a list of T in some order. No sort keys are passed in.
 */
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Interfaces
{
    /// <summary>
    /// 预测排序接口-T：需求详情
    /// </summary>
    public interface IForecastSorting<T>
    {
        List<T> GetSortedData(List<T> sourceData);
    }
}

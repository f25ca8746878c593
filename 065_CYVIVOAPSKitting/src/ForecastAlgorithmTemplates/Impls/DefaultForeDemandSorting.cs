/*
 * Orders demands by ascending RequireDate, so the earliest-needed demands come first when
 * assignment walks the list in order.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Interfaces;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Impls
{
    public class DefaultForeDemandSorting : IForecastDemandSorting
    {
        public List<ForeDemandInfo> GetSortedData(List<ForeDemandInfo> sourceData)
        {
            //按requiredate排序
            sourceData = sourceData.OrderBy(p => p.RequireDate).ToList();
            return sourceData;
        }
    }
}

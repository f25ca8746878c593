/*
 * Orders supply lots by ascending SupplyDate, so earlier-dated supply is listed first for callers
 * that walk the sorted list in order.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Supplys;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Impls
{
    public class DefaultForeSupplySorting : IForecastSupplySorting
    {
        public List<ForeSupplyInfo> GetSortedData(List<ForeSupplyInfo> sourceData)
        {
            //按date排序
            sourceData = sourceData.OrderBy(p => p.SupplyDate).ToList();
            return sourceData;
        }
    }
}

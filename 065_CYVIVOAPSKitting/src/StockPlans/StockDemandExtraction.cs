/*
 * Extraction point that turns stock plans into MRP demands. It loads a StockPlanPool against the
 * template's item property pool and converts each plan's minimum stock into a demand header and a
 * detail. Headers are returned at once, while details are cached in a field.
 * ExtractionDemandDetails therefore returns null unless ExtractionDemandInfos has already run on
 * the same instance.
 */
using System.Collections.Generic;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.StockPlans.Models;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;

namespace CYVIVO.APS.Kitting.StockPlans
{
    [ExtractionPoint("库存计划", "最小库存限制转需求数据", true, 1)]
    public class StockDemandExtraction : IDemandExtraction
    {
        /// <summary>
        /// Both lists are filled together through the pool's out parameters; the details list is
        /// only read back later by ExtractionDemandDetails.
        /// </summary>
        List<DemandInfo> _demands;
        List<DemandDetailInfo> _demandDetails;

        /// <summary>
        /// 抽取需求数据
        /// </summary>
        /// <param name="mrpTemplate"></param>
        /// <returns></returns>
        public List<DemandInfo> ExtractionDemandInfos(MrpTemplate mrpTemplate)
        {
            StockPlanPool stockPlanPool = new StockPlanPool();
            stockPlanPool.Load(mrpTemplate.ItemPropertyValuePool);
            stockPlanPool.MinStockTransformDemands(out _demands, out _demandDetails, mrpTemplate.GenerateIdHelper);
            return _demands;
        }

        /// <summary>
        /// 如果需要立即处理需求详情可以实现此函数
        /// </summary>
        /// <param name="mrpTemplate"></param>
        /// <returns></returns>
        public List<DemandDetailInfo> ExtractionDemandDetails(MrpTemplate mrpTemplate)
        {
            return _demandDetails;
        }
    }
}

/*
 * Supplies demand management records to two planning runs, the regular material requirement run
 * and the forecast run, each registered through its own extraction attribute. For the regular run,
 * ExtractionDemandInfos loads and tags the demands and keeps them in the DemandInfos property.
 * ExtractionDemandDetails then turns that same stored list into one detail per demand, so the two
 * calls must happen in that order on one instance. The forecast path is separate. It loads demands
 * within the template's date range and works out each one's product lead days without touching the
 * stored list.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates;
using CYVIVO.Services;
using System.Collections.Generic;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Items.ProductBoms;

namespace CYVIVO.APS.MRP.DemandManagements
{
    [ExtractionPoint("需求管理", "收集未完成并且订单数量>分配数量的需求数据", true, 2)]
    [ForeExtractionPoint("需求管理", "收集未完成并且订单数量>分配数量的交期范围内的需求数据", true, 1)]
    public class DemandManagementExtraction : IDemandExtraction, IForeDemandExtraction
    {

        /// <summary>
        /// Resolved once from the service container when the instance is built, and shared by both
        /// extraction paths.
        /// </summary>
        protected readonly DemandManagementDao _demandManagementDao;
        /// <summary>
        /// State shared between the two regular-run calls: set by ExtractionDemandInfos and read by
        /// ExtractionDemandDetails.
        /// </summary>
        protected List<DemandInfo> DemandInfos { get; set; }
        public DemandManagementExtraction()
        {
            this._demandManagementDao = AppRuntime.Service.Resolve<DemandManagementDao>();
            
        }
        /// <summary>
        /// 抽取需收集的需求数据
        /// </summary>
        /// <returns></returns>
        public List<DemandInfo> ExtractionDemandInfos(MrpTemplate mrpTemplate)
        {
            // Loads demands using the template's deadline as the cut-off parameter; the result
            // replaces any list left from an earlier call on this instance.
            DemandInfos = _demandManagementDao.GetAssignDemandManagements(mrpTemplate.DeadLine);
            foreach (var demandInfo in DemandInfos)
            {
                demandInfo.DemandType = CYVIVO.APS.Kitting.MrpAssignReports.DemandSourceType.DemandManagement;
                // Extended property strings are expanded into property lists for both the product
                // and the item, each tied to its own id.
                demandInfo.ProductPropertyInfoList = demandInfo.ProductExtProp.ItemExtPropToList(demandInfo.ProductId);
                demandInfo.ItemPropertyInfoList = demandInfo.ItemExtProp.ItemExtPropToList(demandInfo.ItemId);
            }
            return DemandInfos;
        }
        /// <summary>
        /// 抽取需求明细
        /// </summary>
        /// <param name="mrpTemplate"></param>
        /// <returns></returns>
        public List<DemandDetailInfo> ExtractionDemandDetails(MrpTemplate mrpTemplate)
        {
            var detailInfos = new List<DemandDetailInfo>();

            foreach (var demandInfo in this.DemandInfos)
            {
                // One detail per demand, reusing the demand's Id for both Id and DemandId. Unit
                // quantity 1 and loss rate 0 are fixed, and the required quantity is the plan
                // amount as is, so a plan amount of 50 gives a detail that needs 50.
                detailInfos.Add(new DemandDetailInfo()
                {
                    Id=demandInfo.Id,
                    DemandId = demandInfo.Id,
                    DemandType = demandInfo.DemandType,
                    ItemId = demandInfo.ItemId,
                    ItemExtProp = demandInfo.ItemExtProp,
                    ItemExtPropName = demandInfo.ItemExtPropName,
                    RequireStartDate = demandInfo.RequireStartDate,
                    UnitQty = 1,
                    LossRate = 0,
                    RequireQty = demandInfo.PlanAmount,
                    PropertyInfoList = demandInfo.ItemPropertyInfoList,
                    CustomerName = demandInfo.CustomerName,
                    ProductBomId=demandInfo.ProductBomId
                });
            }
            return detailInfos;
            
        }

        /// <summary>
        /// 抽取交期范围内的预测需求
        /// </summary>
        /// <param name="forecastTemplate"></param>
        /// <returns></returns>
        public List<ForeDemandInfo> ExtractionForeDemandInfos(ForecastTemplate forecastTemplate)
        {
            var tmpDemandInfos = _demandManagementDao.GetForecastDemandManagements(forecastTemplate.DateRangeBeginValue, forecastTemplate.DateRangeEndValue);
            foreach (var demandInfo in tmpDemandInfos)
            {
                // The sale order coefficient is fixed at 1 for every demand from this source.
                demandInfo.SaleOrderCoe = 1;
                demandInfo.DemandType = CYVIVO.APS.Kitting.MrpAssignReports.DemandSourceType.DemandManagement;
                // Lead days come from the template's pool, keyed by factory, product model, item,
                // demand quantity and route. A missing factory id is passed as 0, and an empty
                // property list is supplied.
                demandInfo.ProductAdvance = (decimal)forecastTemplate.ProductLeadDayPool.GetProductLeadDay(demandInfo.FactoryId.GetValueOrDefault(), demandInfo.ProductModelId,
                    demandInfo.ItemId, demandInfo.DemandQty, demandInfo.RouteId, new List<CYVIVO.Items.ProductBoms.Models.ItemPropertyInfo>());
            }
            return tmpDemandInfos;
        }
    }
}

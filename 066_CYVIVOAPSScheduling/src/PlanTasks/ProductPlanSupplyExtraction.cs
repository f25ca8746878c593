/*
 * Turns scheduled production plans into supply records for the kitting MRP run.
 * ExtractionSupplyInfos reads plan supplies up to the template's deadline from PlanTaskDao and
 * maps each one into a SupplyInfo. The supply date and type come from the first date present,
 * checked in the order plan, suggest, promise.
 */
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using Kitting.MrpAssignReports;

    using System.Collections.Generic;

    using APS.ProductionOrders.ViewModels;

    using APS.Kitting.AlgorithmTemplates;
    using APS.Kitting.AlgorithmTemplates.Attributes;
    using APS.Kitting.AlgorithmTemplates.Supplys;

    using CYVIVO.Items.ProductBoms;


    /// <summary>
    /// 生产计划的抽取
    /// </summary>
    [ExtractionPoint("生产计划", "收集已生成已排的订单数据", false, 4)]
    public class ProductPlanSupplyExtraction : ISupplyExtraction
    {
        /// <summary>
        /// Set once in the constructor from the service container; ExtractionSupplyInfos needs it
        /// to be non-null.
        /// </summary>
        protected PlanTaskDao _planTaskDao { get; set; }

        public ProductPlanSupplyExtraction()
        {
            _planTaskDao = AppRuntime.Service.Resolve<PlanTaskDao>();
        }

        /// <summary>
        /// 根据算法抽取供给
        /// </summary>
        /// <param name="mrpTemplate">要抽取的算法模板</param>
        /// <returns>抽取的供给列表</returns>
        public List<SupplyInfo> ExtractionSupplyInfos(MrpTemplate mrpTemplate)
        {
            //获取截至日期之前的生产计划
            List<SupplyProductOrderInfo> supplyInfos = _planTaskDao.GetSupplyProductPlanInfos(mrpTemplate.DeadLine);

            List<SupplyInfo> result = new List<SupplyInfo>();

            foreach (SupplyProductOrderInfo supply in supplyInfos)
            {
                SupplyInfo supplyInfo = new SupplyInfo(false);
                supplyInfo.SupplyId = supply.SupplyId;
                supplyInfo.ItemId = supply.ItemId;
                // Precedence works like this: with PlanDate and SuggestDate both set, PlanDate
                // wins and the type is PlanOrder; with only SuggestDate set, the type is
                // SuggestOrder and SuggestDate is used.
                if (supply.PlanDate.HasValue)
                {
                    supplyInfo.SupplyType = SupplySourceType.PlanOrder;
                    supplyInfo.SupplyDate = supply.PlanDate.Value;
                }
                else if (supply.SuggestDate.HasValue)
                {
                    supplyInfo.SupplyType = SupplySourceType.SuggestOrder;
                    supplyInfo.SupplyDate = supply.SuggestDate.Value;
                }
                else
                {
                    // With neither date set, the supply falls back to PromiseDelivery, and
                    // SupplyType keeps whatever value the SupplyInfo constructor left.
                    supplyInfo.SupplyDate = supply.PromiseDelivery;
                }
                supplyInfo.AvailableQty = supply.AvailableQty;
                supplyInfo.SpecialNo = supply.SpecialNo;
                supplyInfo.SourceOrder = supply.SourceOrder;
                supplyInfo.Priority = supply.Priority;
                supplyInfo.ItemExtProp = supply.ItemExtProp;
                supplyInfo.ItemExtPropName = supply.ItemExtPropName;
                // PropertyInfoList is built from the extension property string and item id already
                // copied, so both of those assignments must come before this line.
                supplyInfo.PropertyInfoList = ItemPropertyExtension.ItemExtPropToList(supplyInfo.ItemExtProp, supplyInfo.ItemId);
                result.Add(supplyInfo);
            }
            return result;
        }
    }
}

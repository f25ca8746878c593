/*
 * Generates production advice codes from the configured number rule and passes queries through to
 * ProductAdviceDao. It also syncs RawMaterialDate on advices from kitting callback results.
 * GetOrderOtherwiseAdviceNo first asks the production order module for numbers and falls back to
 * advice codes only when that returns none.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.ProductAdvices.Daos;
using CYVIVO.Domain;
using CYVIVO.Core.Common.Service;
using CYVIVO.Core.Enums;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Configs;
using CYVIVO.APS.Kitting.ProductAdvices.Configs;
using CYVIVO.APS.Kitting.AlgorithmTemplates.CallBackEvents;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.EventMessages.APS.ProductOrders;
using CYVIVO.APS.Kitting.KittingProjects;

namespace CYVIVO.APS.Kitting.ProductAdvices
{
	/// <summary>
	/// 生产建议服务
	/// </summary>
	public class ProductAdviceService : DomainService
    {
        private readonly ProductAdviceDao _productAdviceDao;
        public ProductAdviceService(ProductAdviceDao productAdviceDao)
        {
            _productAdviceDao = productAdviceDao;
        }

        /// <summary>
        /// 获取生产建议编码
        /// </summary>
        /// <param name="qty">数量</param>
        public virtual List<string> GetProductAdviceNo(int qty = 1)
        {
            return GetProductAdviceNos(qty);
        }

        /// <summary>
        /// 获取生产建议编码
        /// </summary>
        /// <param name="qty">数量</param>
        public virtual List<string> GetProductAdviceNos(int qty = 1)
        {
            // The config is looked up for the ProductAdvice type. A missing config and a config
            // without a rule both lead to the validation error.
            var config = ConfigService.GetConfig(new ProductAdviceNoConfig(), typeof(ProductAdvice));
            if (config?.NumberRule == null)
            {
                throw new ValidationException("未找到生产建议编码配置规则，请检查规则配置".L10N());
            }
            // GenerateSegment is asked for qty codes from the configured rule in one call.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.NumberRule.Id, qty).ToList();
        }

        /// <summary>
        /// 获取生产订单编码
        /// </summary>
        /// <param name="qty">数量</param>
        public virtual IReadOnlyList<string> GetOrderOtherwiseAdviceNo(int qty = 1)
        {
            // Advice codes are used only when the production order source returns an empty list.
            // For example, qty 3 with zero order numbers yields 3 advice codes.
            var productOrderNos = AppRuntime.Service.Resolve<IProductOrder>().GetProductOrderNos(qty);
            if (productOrderNos.Count == 0)
            {
                return this.GetProductAdviceNo(qty);
            }
            return productOrderNos;
        }

        /// <summary>
        /// 分页获取生产建议列表
        /// </summary>
        public virtual EntityList<ProductAdvice> GetProductAdviceList(ProductAdviceCriteria criteria)
        {
            return _productAdviceDao.GetProductAdviceList(criteria);
        }
        /// <summary>
        /// 根据生产建议集合查询所有符合条件的生产建议
        /// </summary>
        /// <param name="advicesIds">生产建议集合</param>
        public virtual EntityList<ProductAdvice> GetAdvicesByIds(List<double> advicesIds)
        {
            return _productAdviceDao.GetAdvicesByIds(advicesIds);
        }
        
        /// <summary>
        /// 更新原材料到货日期（往来跟进用）
        /// </summary>
        /// <param name="demandInfoList">需求信息</param>
        public virtual void UpdateRawMaterialDate(List<DemandCallBackInfo> demandInfoList)
        {
            // Only callbacks whose demand source is a production advice are processed. Other
            // demand sources are ignored.
            var productAdiceList = demandInfoList.Where(p => p.DemandSourceType == DemandSourceType.ProductAdvice).ToList();
            // An advice counts as not kitted if its state is UnKitting or it has no expected date,
            // and its RawMaterialDate is then cleared to null.
            var unKittingInfoCodes = productAdiceList.Where(p => p.KittingState == KittingState.UnKitting || !p.ExpectKittingDate.HasValue)
                .Select(p => p.ProductOrderCode).Distinct().ToList();
            if (unKittingInfoCodes.Count > 0)
            {
                _productAdviceDao.UpdateRawMaterialDate(unKittingInfoCodes, null);
            }
            
            var kittingInfoList = productAdiceList.Where(p => p.KittingState != KittingState.UnKitting && p.ExpectKittingDate.HasValue).ToList();
            // Grouping by date means one update runs per distinct date. For example, codes A and B
            // expecting D1 and code C expecting D2 give two updates. Because these updates run
            // after the clearing above, a code that appears in both sets ends with a date.
            var kittingInfoDatas = kittingInfoList.GroupBy(p => p.ExpectKittingDate.Value).ToDictionary(p => p.Key, p => p.ToList());
            foreach (var kittingInfo in kittingInfoDatas)
            {
                var productOrderCodes = kittingInfo.Value.Select(p => p.ProductOrderCode).ToList();

                _productAdviceDao.UpdateRawMaterialDate(productOrderCodes, kittingInfo.Key);
            }
        }
    }
} 

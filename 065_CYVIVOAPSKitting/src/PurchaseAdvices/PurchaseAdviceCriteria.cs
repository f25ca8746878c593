/*
 * Defines the query object for purchase advices and the domain service behind it. When the
 * criteria are fetched, Fetch resolves PurchaseAdviceService and passes itself in. The service
 * hands the criteria unchanged to PurchaseAdviceDao, which turns the filled-in fields into
 * filters, ordering and paging. The service also requests new advice numbers from the rule stored
 * in PurchaseAdviceNoConfigValue, and fails with a validation error when no rule is configured.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources;
using CYVIVO.Common.NumberRules;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.Core.Common.Service;
using PurchaseAdvice = CYVIVO.APS.Kitting.PurchaseAdvices.PurchaseAdvice;

namespace CYVIVO.APS.Kitting.PurchaseAdvices
{
    /// <summary>
    /// 采购建议查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [CYVIVO.ObjectModel.Label("采购建议查询")]
    public class PurchaseAdviceCriteria:Criteria{
        /// <summary>
        /// 报告ID
        /// </summary>
        [Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty = P<PurchaseAdviceCriteria>.Register(e => e.ReportId);
        /// <summary>
        /// Only values above 0 filter by report, so 0 leaves every report in.
        /// </summary>
        public double ReportId
        {
            get { return GetProperty(ReportIdProperty); }
            set { SetProperty(ReportIdProperty, value); }
        }
        /// <summary>
        /// 销售订单编号
        /// </summary>
        [Label("销售订单编号")]
        public static readonly Property<string> SaleOrderProperty = P<PurchaseAdviceCriteria>.Register(e => e.SaleOrder);
        /// <summary>
        /// SaleOrder, ItemCode and ItemName are text searches, and the DAO ignores any of them that
        /// is left blank or holds only whitespace.
        /// </summary>
        public string SaleOrder
        {
            get { return GetProperty(SaleOrderProperty); }
            set { SetProperty(SaleOrderProperty, value); }
        }
        
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PurchaseAdviceCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PurchaseAdviceCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 需求来源类型
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<PurchaseSource?> PurchaseSourceProperty = P<PurchaseAdviceCriteria>.Register(e => e.PurchaseSource);
        /// <summary>
        /// The property is nullable, so no value means every source, while a set value must match
        /// exactly.
        /// </summary>
        public PurchaseSource? PurchaseSource
        {
            get { return GetProperty(PurchaseSourceProperty); }
            set { SetProperty(PurchaseSourceProperty, value); }
        }

        /// <summary>
        /// 建议到货日期
        /// </summary>
        [Label("建议到货日期")]
        public static readonly Property<DateRange> ProposedArrivalDateProperty = P<PurchaseAdviceCriteria>.Register(e => e.ProposedArrivalDate);
        /// <summary>
        /// BeginValue and EndValue are each optional and inclusive. A null range, or one with
        /// neither bound, adds no date filter.
        /// </summary>
        public DateRange ProposedArrivalDate
        {
            get { return GetProperty(ProposedArrivalDateProperty); }
            set { SetProperty(ProposedArrivalDateProperty, value); }
        }

        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<PurchaseAdviceService>()
                .GetPurchaseAdviceList(this);
        }
    }

    /// <summary>
    /// 采购建议
    /// </summary>
    public class PurchaseAdviceService : DomainService
    {
        private readonly Daos.PurchaseAdviceDao _purchaseAdviceDao;
        /// <summary>
        /// The DAO comes in through the constructor, and Fetch obtains the service from
        /// AppRuntime.Service.Resolve.
        /// </summary>
        public PurchaseAdviceService(Daos.PurchaseAdviceDao purchaseAdviceDao)
        {
            _purchaseAdviceDao = purchaseAdviceDao;
        }
        /// <summary>
        /// 获取采购建议列表
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList<PurchaseAdvice> GetPurchaseAdviceList(PurchaseAdviceCriteria criteria)
        {
           // This method adds nothing to the DAO call, so filter changes belong in
           // PurchaseAdviceDao.
           return _purchaseAdviceDao.GetPurchaseAdviceList(criteria);
        }
        /// <summary>
        /// 获取采购建议编码
        /// </summary>
        public virtual List<string> GetAdviceNos(int qty = 1)
        {
	        // Reads the PurchaseAdviceNoConfigValue for the PurhcaseAdviceNoConfig configuration
	        // and the PurchaseAdvice entity type.
	        var config = CYVIVO.Common.Configs.ConfigService.GetConfig<Configs.PurchaseAdviceNoConfigValue>(new APS.Kitting.PurhcaseAdvices.Configs.PurhcaseAdviceNoConfig(), typeof(PurchaseAdvice));
            // If the config is missing or has no NumberRule, the method stops here with a
            // localized ValidationException, so no numbers are generated without a rule.
            if (config == null || config.NumberRule == null) throw new Domain.Validation.ValidationException("未找到采购建议编码配置规则，请检查规则配置".L10N());
            // Asks NumberRuleController for a segment of qty numbers from the configured rule. The
            // default qty of 1 requests a single code, and GetAdviceNos(5) requests five in one
            // call.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.NumberRule.Id, qty).ToList();
        }

    }
}

/*
 * Holds the filter values for querying overall analysis view models over assignment history
 * reports, and runs that query. Each filter is a managed property: a static Property descriptor is
 * registered through P<T>.Register, and the instance property reads and writes its value through
 * GetProperty and SetProperty rather than a field. Callers set any subset of filters, then the
 * Fetch override hands the whole criteria object to HistoryReportService, which builds the result
 * list. The Label attributes supply display captions for the class and each filter.
 */
namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.Security;
    using CYVIVO.ObjectModel;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Services;
    using CYVIVO.Common;
    using CYVIVO.APS.Kitting.MrpAssignReports;
    using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
    using CYVIVO.Items;

    [Serializable]
    [QueryEntity]
    [Label("总体分析视图模型查询")]
    public class MrpHisallAnalysisViewModelCriteria : Criteria
    {
        /// <summary>
        /// 销售订单编码
        /// </summary>
        [Label("销售订单编码")]
        public static readonly Property<string> SaleOrderCodeProperty = P<MrpHisallAnalysisViewModelCriteria>.Register(e => e.SaleOrderCode);

        /// <summary>
        /// The getter and setter go through the registered SaleOrderCodeProperty descriptor, so the
        /// value lives in the managed property store. Every other filter in this class follows the
        /// same descriptor-plus-accessor pattern, and a new filter needs both parts.
        /// </summary>
        public string SaleOrderCode
        {
            get { return GetProperty(SaleOrderCodeProperty); }
            set { SetProperty(SaleOrderCodeProperty, value); }
        }

        /// <summary>
        /// 生产订单编号
        /// </summary>
        [Label("生产订单编码")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpHisallAnalysisViewModelCriteria>.Register(e => e.ProductOrderCode);

        public string ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// 制程工艺单编号
        /// </summary>
        [Label("制程工艺单编号")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<MrpHisallAnalysisViewModelCriteria>.Register(e => e.ProcessTechOrderCode);

        public string ProcessTechOrderCode
        {
            get { return GetProperty(ProcessTechOrderCodeProperty); }
            set { SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpHisallAnalysisViewModelCriteria>.Register(e => e.ItemCode);

        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpHisallAnalysisViewModelCriteria>.Register(e => e.ItemName);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 物料类型
        /// </summary>
        [Label("物料基本分类")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<MrpHisallAnalysisViewModelCriteria>.Register(e => e.ItemType);

        /// <summary>
        /// Being nullable, this filter can hold null as well as any ItemType member, so an unset
        /// filter differs from the enum's default member.
        /// </summary>
        public ItemType? ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }

        /// <summary>
        /// 需求来源类型
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType?> DemandSourceTypeProperty = P<MrpHisallAnalysisViewModelCriteria>.Register(e => e.DemandSourceType);
        /// <summary>
        /// Nullable for the same reason as ItemType: null is kept apart from every DemandSourceType
        /// member.
        /// </summary>
        public DemandSourceType? DemandSourceType
        {
            get { return GetProperty(DemandSourceTypeProperty); }
            set { SetProperty(DemandSourceTypeProperty, value); }
        }

        /// <summary>
        /// 分配依据
        /// </summary>
        [Label("分配依据")]
        public static readonly Property<AssignMode?> AssignBasisProperty = P<MrpHisallAnalysisViewModelCriteria>.Register(e => e.AssignBasis);
        /// <summary>
        /// The property is named AssignBasis but is typed AssignMode?, so code reading it must use
        /// the AssignMode members.
        /// </summary>
        public AssignMode? AssignBasis
        {
            get { return GetProperty(AssignBasisProperty); }
            set { SetProperty(AssignBasisProperty, value); }
        }

        /// <summary>
        ///  客户交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateRange> RequireDeliveryProperty = P<MrpHisallAnalysisViewModelCriteria>.Register(e => e.RequireDelivery);
        /// <summary>
        /// The customer delivery date filter is a single DateRange value rather than separate start
        /// and end properties.
        /// </summary>
        public DateRange RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 报告ID
        /// </summary>
        [Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty = P<MrpHisallAnalysisViewModelCriteria>.Register(e => e.ReportId);
        /// <summary>
        /// Unlike the enum filters, this is a non-nullable double. Its label marks it as not shown,
        /// so it is set in code to tie the query to one report.
        /// </summary>
        public double ReportId
        {
            get { return GetProperty(ReportIdProperty); }
            set { SetProperty(ReportIdProperty, value); }
        }

        /// <summary>
        /// The query runs only when Fetch is called, and it reads whatever filter values are set at
        /// that point.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The service is resolved from AppRuntime.Service on each call, and this criteria
            // object is passed to it whole. Its EntityList is returned unchanged.
            return AppRuntime.Service.Resolve<HistoryReportService>().QueryOverallViewModels(this);
        }
    }
}

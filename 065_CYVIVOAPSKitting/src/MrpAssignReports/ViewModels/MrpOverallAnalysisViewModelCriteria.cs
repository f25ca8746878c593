/*
 * Holds the filter values for the overall-analysis query and hands them to the report service to
 * fetch the matching rows. Each filter is a managed property: a static Property object is
 * registered against the class, and the instance accessor reads and writes through it rather than
 * through a backing field. The Fetch override resolves MrpAssignReportService from the runtime
 * container and passes this whole criteria object to QueryOverallViewModels, so any property added
 * here reaches the query only if that service reads it.
 */
using System;

using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

using CYVIVO.Items;

using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.MrpAssignReports.Services;

namespace CYVIVO.APS.Kitting.MrpAssignReports.ViewModels
{
    /// <summary>
    /// 总体分析视图模型查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("总体分析视图模型查询")]
    public class MrpOverallAnalysisViewModelCriteria : Criteria
    {

        /// <summary>
        /// 销售订单编码
        /// </summary>
        [Label("销售订单编码")]
        public static readonly Property<string> SaleOrderCodeProperty = P<MrpOverallAnalysisViewModelCriteria>.Register(e => e.SaleOrderCode);
        /// <summary>
        /// 销售订单编码
        /// </summary>
        public string SaleOrderCode
        {
            // The value is read from the framework's property store under the key registered
            // above, so the getter and the registration must name the same Property object.
            get { return GetProperty(SaleOrderCodeProperty); }
            // Writes go through SetProperty rather than a field, which keeps the value in the same
            // store that GetProperty reads.
            set { SetProperty(SaleOrderCodeProperty, value); }
        }

        /// <summary>
        /// 生产订单编码
        /// </summary>
        [Label("生产订单编码")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpOverallAnalysisViewModelCriteria>.Register(e => e.ProductOrderCode);
        /// <summary>
        /// 生产订单编码
        /// </summary>
        public string ProductOrderCode
        {
            // The same pattern as the other filters: the static registration supplies the key for
            // this read.
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// 制程工艺单编号
        /// </summary>
        [Label("制程工艺单编号")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<MrpOverallAnalysisViewModelCriteria>.Register(e => e.ProcessTechOrderCode);
        /// <summary>
        /// 制程工艺单编号
        /// </summary>
        public string ProcessTechOrderCode
        {
            get { return GetProperty(ProcessTechOrderCodeProperty); }
            set { SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpOverallAnalysisViewModelCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // Item code and item name are separate filters, each stored under its own registered
            // key.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpOverallAnalysisViewModelCriteria>.Register(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 物料基本分类
        /// </summary>
        [Label("物料基本分类")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<MrpOverallAnalysisViewModelCriteria>.Register(e => e.ItemType);
        /// <summary>
        /// 物料基本分类
        /// </summary>
        public ItemType? ItemType
        {
            // Declared nullable, so the filter can be left unset as null instead of being forced
            // to one of the ItemType values.
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }

        /// <summary>
        /// 需求来源类型
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType?> DemandSourceTypeProperty = P<MrpOverallAnalysisViewModelCriteria>.Register(e => e.DemandSourceType);
        /// <summary>
        /// 需求来源类型
        /// </summary>
        public DemandSourceType? DemandSourceType
        {
            // The nullable DemandSourceType lets the criteria carry an unset state alongside the
            // defined source types.
            get { return GetProperty(DemandSourceTypeProperty); }
            set { SetProperty(DemandSourceTypeProperty, value); }
        }

        /// <summary>
        /// 分配依据
        /// </summary>
        [Label("分配依据")]
        public static readonly Property<AssignMode?> AssignBasisProperty = P<MrpOverallAnalysisViewModelCriteria>.Register(e => e.AssignBasis);
        /// <summary>
        /// 分配依据
        /// </summary>
        public AssignMode? AssignBasis
        {
            // The property is named AssignBasis but is typed AssignMode, so any code that reads it
            // must use the AssignMode values.
            get { return GetProperty(AssignBasisProperty); }
            set { SetProperty(AssignBasisProperty, value); }
        }

        /// <summary>
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateRange> RequireDeliveryProperty = P<MrpOverallAnalysisViewModelCriteria>.Register(e => e.RequireDelivery);
        /// <summary>
        /// 客户交期
        /// </summary>
        public DateRange RequireDelivery
        {
            // The delivery filter is a DateRange object rather than a single date, so one property
            // holds both ends of the range.
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 报告ID（不显示）
        /// </summary>
        [Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty = P<MrpOverallAnalysisViewModelCriteria>.Register(e => e.ReportId);
        /// <summary>
        /// 报告ID（不显示）
        /// </summary>
        public double ReportId
        {
            // The report id is kept as a double and travels to the service with the other criteria
            // values.
            get { return GetProperty(ReportIdProperty); }
            set { SetProperty(ReportIdProperty, value); }
        }

        /// <summary>
        /// Builds the result list for this query by delegating to the service. No filtering or
        /// sorting happens in this class itself.
        /// </summary>
        protected override EntityList Fetch()
        {

            // The service is resolved from AppRuntime on each call, and the criteria instance
            // itself is the only argument, so the service sees every property value set on it.
            return AppRuntime.Service.Resolve<MrpAssignReportService>().QueryOverallViewModels(this);
        }
    }

}

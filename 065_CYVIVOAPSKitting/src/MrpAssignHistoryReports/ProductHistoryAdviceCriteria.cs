/*
 * Holds the filter values for querying historical production advice: report ID, sales order,
 * advice and item codes, item name, item type, demand source type and a customer delivery date
 * range. Each value is a managed property registered through P<>.Register and stored through
 * GetProperty and SetProperty rather than in a backing field. Running the query calls Fetch, which
 * resolves HistoryReportService and passes this whole object to GetProductAdviceList, so how each
 * filter is applied is decided further down that call chain.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;


namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{

    /// <summary>
    ///  生产建议(历史版本)查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("生产建议(历史版本)查询")]
    public class ProductHistoryAdviceCriteria : Criteria
    {

        /// <summary>
        /// 报告ID（不显示）
        /// </summary>
        [Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty = P<ProductHistoryAdviceCriteria>.Register(e => e.ReportId);
        /// <summary>
        /// Its label marks it as hidden from display. It is a double, matching the
        /// List&lt;double&gt; of report IDs taken by HistoryReportService.DeleteHistoryReport.
        /// </summary>
        public double ReportId
        {
            get { return GetProperty(ReportIdProperty); }
            set { this.SetProperty(ReportIdProperty, value); }
        }

        /// <summary>
        /// 销售订单编号
        /// </summary>
        [Label("销售订单编号")]
        public static readonly Property<string> SaleOrderCodeProperty = P<ProductHistoryAdviceCriteria>.Register(e => e.SaleOrderCode);
        public string SaleOrderCode
        {
            get { return GetProperty(SaleOrderCodeProperty); }
            set { this.SetProperty(SaleOrderCodeProperty, value); }
        }

        /// <summary>
        /// 生产建议编号
        /// </summary>
        [Label("生产建议编号")]
        public static readonly Property<string> CodeProperty = P<ProductHistoryAdviceCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProductHistoryAdviceCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProductHistoryAdviceCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 物料基本类型
        /// </summary>
        [Label("物料基本类型")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<ProductHistoryAdviceCriteria>.Register(e => e.ItemType);
        /// <summary>
        /// Nullable, so the criteria can carry no item type at all instead of falling back to the
        /// enum's default value.
        /// </summary>
        public ItemType? ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { this.SetProperty(ItemTypeProperty, value); }
        }

        /// <summary>
        /// 需求来源类型
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType?> DemandTypeProperty = P<ProductHistoryAdviceCriteria>.Register(e => e.DemandType);
        /// <summary>
        /// Nullable for the same reason as ItemType.
        /// </summary>
        public DemandSourceType? DemandType
        {
            get { return GetProperty(DemandTypeProperty); }
            set { this.SetProperty(DemandTypeProperty, value); }
        }
        /// <summary>
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateRange> RequireDeliveryProperty = P<ProductHistoryAdviceCriteria>.Register(e => e.RequireDelivery);
        /// <summary>
        /// A range rather than a single date, so the delivery filter can span from one date to
        /// another.
        /// </summary>
        public DateRange RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value); }
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        protected override Domain.EntityList Fetch()
        {
            // Resolves the service again on every fetch instead of keeping a reference. The typed
            // EntityList<ProductHistoryAdvice> result is returned as the base EntityList.
            return AppRuntime.Service.Resolve<HistoryReportService>().GetProductAdviceList(this);
        }
    }

}

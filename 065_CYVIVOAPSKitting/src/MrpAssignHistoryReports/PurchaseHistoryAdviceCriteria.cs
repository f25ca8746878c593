/*
 * Holds the filters for querying historical purchase advice: report ID, sales order, item code and
 * name, purchase source and a range of proposed arrival dates. Values are managed properties
 * stored through GetProperty and SetProperty. Fetch resolves HistoryReportService and hands this
 * whole object to GetPurchaseAdviceList.
 */
using System;
using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{

    /// <summary>
    /// 采购建议(历史版本)查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("采购建议(历史版本)查询")]
    public class PurchaseHistoryAdviceCriteria : Criteria
    {

        /// <summary>
        /// 报告ID（不显示）
        /// </summary>
        [Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty = P<PurchaseHistoryAdviceCriteria>.Register(e => e.ReportId);
        /// <summary>
        /// Hidden from display per its label. It has the same double type as
        /// PurchaseHistoryAdvice.ReportId, the indexed column.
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
        public static readonly Property<string> SaleOrderProperty = P<PurchaseHistoryAdviceCriteria>.Register(e => e.SaleOrder);
        /// <summary>
        /// Named like the entity's SaleOrder property, which is also a plain string.
        /// </summary>
        public string SaleOrder
        {
            get { return GetProperty(SaleOrderProperty); }
            set { this.SetProperty(SaleOrderProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PurchaseHistoryAdviceCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PurchaseHistoryAdviceCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 需求来源类型
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<PurchaseSource?> PurchaseSourceProperty = P<PurchaseHistoryAdviceCriteria>.Register(e => e.PurchaseSource);
        /// <summary>
        /// Nullable, whereas the entity's PurchaseSource is not, so the criteria can leave the
        /// source unset.
        /// </summary>
        public PurchaseSource? PurchaseSource
        {
            get { return GetProperty(PurchaseSourceProperty); }
            set { this.SetProperty(PurchaseSourceProperty, value); }
        }
        /// <summary>
        /// 建议到货日期
        /// </summary>
        [Label("建议到货日期")]
        public static readonly Property<DateRange> ProposedArrivalDateProperty = P<PurchaseHistoryAdviceCriteria>.Register(e => e.ProposedArrivalDate);
        /// <summary>
        /// Covers a span of dates, while each advice row stores a single ProposedArrivalDate.
        /// </summary>
        public DateRange ProposedArrivalDate
        {
            get { return GetProperty(ProposedArrivalDateProperty); }
            set { this.SetProperty(ProposedArrivalDateProperty, value); }
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        protected override Domain.EntityList Fetch()
        {
            // Resolved on each call, as in the production criteria. The typed purchase advice list
            // is returned as the base EntityList.
            return AppRuntime.Service.Resolve<HistoryReportService>().GetPurchaseAdviceList(this);
        }
    }

}

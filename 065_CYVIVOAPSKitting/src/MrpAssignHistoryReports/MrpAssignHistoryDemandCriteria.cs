/*
 * Carries filter values for querying historical demand lines as managed properties: sale and
 * production order codes, item code and name, item type, demand source type, a customer delivery
 * date range and a report id. It is the condition query type named by MrpAssignHistoryDemand.
 * Fetch passes the whole criteria object to HistoryReportService.QueryDemandDatas, so the service
 * decides how each value filters the result.
 */
namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    using CYVIVO.APS.Kitting.MrpAssignReports;
    using CYVIVO.Domain;
    using CYVIVO.Items;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Services;
    using System;
    using System.Linq.Expressions;

    /// <summary>
    /// 需求物料查询
    /// </summary>
    [Serializable, QueryEntity, Label("需求物料查询")]
    public class MrpAssignHistoryDemandCriteria : Criteria
    {
        #region 属性定义

        /// <summary>
        /// 销售订单编号属性
        /// </summary>
        [Label("销售订单编号")]
        public static readonly Property<string> SaleOrderCodeProperty = P<MrpAssignHistoryDemandCriteria>.Register(e => e.SaleOrderCode);

        /// <summary>
        /// 生产订单编号属性
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpAssignHistoryDemandCriteria>.Register(e => e.ProductOrderCode);

        /// <summary>
        /// 物料编码属性
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpAssignHistoryDemandCriteria>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料名称属性
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpAssignHistoryDemandCriteria>.Register(e => e.ItemName);

        /// <summary>
        /// 物料基本类型属性
        /// </summary>
        [Label("物料基本类型")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<MrpAssignHistoryDemandCriteria>.Register(e => e.ItemType);

        /// <summary>
        /// 需求来源类型属性
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType?> DemandSourceTypeProperty = P<MrpAssignHistoryDemandCriteria>.Register(e => e.DemandSourceType);

        /// <summary>
        /// 客户交期属性
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateRange> RequireDeliveryProperty = P<MrpAssignHistoryDemandCriteria>.Register(e => e.RequireDelivery);

        /// <summary>
        /// 报告ID 属性
        /// </summary>
        [Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty = P<MrpAssignHistoryDemandCriteria>.Register(e => e.ReportId);

        #endregion

        #region 属性get、set

        /// <summary>
        /// 销售订单编号
        /// </summary>
        public string SaleOrderCode
        {
            // Values are kept in the criteria's managed property store under the static fields,
            // not in backing fields, like the entity's properties.
            get { return this.GetProperty(SaleOrderCodeProperty); }
            set { this.SetProperty(SaleOrderCodeProperty, value); }
        }

        /// <summary>
        /// 生产订单编号
        /// </summary>
        public string ProductOrderCode
        {
            get { return this.GetProperty(ProductOrderCodeProperty); }
            set { this.SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            // The item code and item name are filtered here as separate strings. The entity itself
            // stores only ItemId and a view of Item.Name.
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 物料基本类型
        /// </summary>
        public ItemType? ItemType
        {
            // Nullable so that the criteria can carry no item type at all.
            get { return this.GetProperty(ItemTypeProperty); }
            set { this.SetProperty(ItemTypeProperty, value); }
        }

        /// <summary>
        /// 需求来源类型
        /// </summary>
        public DemandSourceType? DemandSourceType
        {
            // Nullable here, while the entity's DemandSourceType is not, so the criteria can leave
            // this value unset.
            get { return this.GetProperty(DemandSourceTypeProperty); }
            set { this.SetProperty(DemandSourceTypeProperty, value); }
        }

        /// <summary>
        /// 客户交期
        /// </summary>
        public DateRange RequireDelivery
        {
            // A DateRange rather than a single date, so one criteria value covers a span of
            // customer delivery dates.
            get { return this.GetProperty(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 报告ID
        /// </summary>
        public double ReportId
        {
            // A non-nullable double, the same type as the entity's HistoryReportId. Its label
            // marks it as not shown, so it is set in code rather than entered by a user.
            get { return this.GetProperty(ReportIdProperty); }
            set { this.SetProperty(ReportIdProperty, value); }
        }

        #endregion

        #region 查询方法

        /// <summary>
        /// 数据查询
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves HistoryReportService from AppRuntime.Service on each call and passes this
            // criteria instance. The returned EntityList is whatever QueryDemandDatas builds from
            // these values.
            return AppRuntime.Service.Resolve<HistoryReportService>().QueryDemandDatas(this);
        }
        #endregion

    }
}

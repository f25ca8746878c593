/*
 * Query entity that holds the filter values for demand material and runs the query. Callers set
 * order codes, item code and name, optional item and source types, a customer delivery date range
 * and the hidden report id. Fetch then hands the whole criteria object to
 * MrpAssignReportService.QueryDemandDatas, so how each filter is matched, and whether an empty one
 * is ignored, is decided in that service rather than here.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Common;
using CYVIVO.Serialization;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.MrpAssignReports.Services;
using CYVIVO.Items;
namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    /// <summary>
    /// 需求物料查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("需求物料查询")]
    public class MrpAssignDemandCriteria : Criteria
    {
        #region Public Properties
        
        /// <summary>
        /// 销售订单。
        /// </summary>
        [Label("销售订单编号")]
        public static readonly Property<string> SaleOrderCodeProperty = P<MrpAssignDemandCriteria>.Register(e => e.SaleOrderCode);
        /// <summary>
        /// Filter value for the sales order code; the matching rule (exact or partial) is applied
        /// by the service, not by this class.
        /// </summary>
        public string SaleOrderCode
        {
            get { return GetProperty(SaleOrderCodeProperty); }
            set { SetProperty(SaleOrderCodeProperty, value); }
        }
        
        /// <summary>
        /// 生产订单。
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpAssignDemandCriteria>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }
        
        /// <summary>
        /// 物料编码。
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpAssignDemandCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }
        
        /// <summary>
        /// 物料名称。
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpAssignDemandCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        
        /// <summary>
        /// 物料基本类型。
        /// </summary>
        [Label("物料基本类型")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<MrpAssignDemandCriteria>.Register(e => e.ItemType);
        /// <summary>
        /// Nullable so that the item-type filter can be left unset; the demand entity itself has no
        /// item-type column, so this filter has to reach the item data some other way.
        /// </summary>
        public ItemType? ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }
        
        /// <summary>
        /// 需求来源类型。
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType?> DemandSourceTypeProperty = P<MrpAssignDemandCriteria>.Register(e => e.DemandSourceType);
        /// <summary>
        /// Nullable counterpart of the entity's non-nullable DemandSourceType, so the filter can be
        /// left unset.
        /// </summary>
        public DemandSourceType? DemandSourceType
        {
            get { return GetProperty(DemandSourceTypeProperty); }
            set { SetProperty(DemandSourceTypeProperty, value); }
        }
        
        /// <summary>
        /// 客户交期。
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateRange> RequireDeliveryProperty = P<MrpAssignDemandCriteria>.Register(e => e.RequireDelivery);
        /// <summary>
        /// A date range for filtering MrpAssignDemand.RequireDelivery, rather than a single date.
        /// </summary>
        public DateRange RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// 报告ID。
        /// </summary>
        [Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty = P<MrpAssignDemandCriteria>.Register(e => e.ReportId);
        /// <summary>
        /// Id of the report whose demands are queried; its label marks it as hidden, so it is set
        /// by code rather than entered by the user.
        /// </summary>
        public double ReportId
        {
            get { return GetProperty(ReportIdProperty); }
            set { SetProperty(ReportIdProperty, value); }
        }
        #endregion
        #region 重载方法

        /// <summary>
        /// Overrides the framework query hook so that results come from the report service instead
        /// of a direct table query.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the service from the runtime container on each call and returns its
            // EntityList unchanged.
            return AppRuntime.Service.Resolve<MrpAssignReportService>().QueryDemandDatas(this);
        }
        #endregion
    }
}

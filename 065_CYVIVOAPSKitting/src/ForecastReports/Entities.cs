/*
 * Defines two report entities mapped to their own tables and a controller that reads them together
 * with the summary entities SaleOrderFore and ForecastOrderFore. A caller first loads summary
 * rows, filtered by optional substring criteria. It then drills into one item by its ItemId,
 * loading order detail rows ordered by delivery date and forecast detail rows ordered by forecast
 * date. GenerateReport hands the rebuild to a fresh GenerateReportHandler. GetReportBeginDate
 * reads the creation time back from a summary row.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Util;

namespace CYVIVO.APS.Kitting.ForecastReports
{
    #region ForecastOrderForeDetail.cs


    /// <summary>
    /// One row of order detail for an item, read back through GetForeReportDetailsByItemId. The
    /// item key, order quantity and delivery date are all non-nullable here.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("订单冲销记录")]
    public class ForecastOrderForeDetail : DataEntity
    {
        //基础信息
        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<ForecastOrderForeDetail>.Register(e => e.ItemId);
        /// <summary>
        /// Stored as a double and matched with == in the controller queries, so a caller must pass
        /// exactly the stored value; a value that differs after rounding finds no rows.
        /// </summary>
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }
        [Label("销售订单")]
        public static readonly Property<string> SaleOrderProperty = P<ForecastOrderForeDetail>.Register(e => e.SaleOrder);
        public string SaleOrder
        {
            get { return GetProperty(SaleOrderProperty); }
            set { this.SetProperty(SaleOrderProperty, value); }
        }
        [Label("销售订单物料编码")]
        public static readonly Property<string> ProductCodeProperty = P<ForecastOrderForeDetail>.Register(e => e.ProductCode);
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { this.SetProperty(ProductCodeProperty, value); }
        }
        [Label("销售订单物料名称")]
        public static readonly Property<string> ProductNameProperty = P<ForecastOrderForeDetail>.Register(e => e.ProductName);
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { this.SetProperty(ProductNameProperty, value); }
        }
        //计划信息
        [Label("订单数量")]
        public static readonly Property<decimal> QtyProperty = P<ForecastOrderForeDetail>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        [Label("交货日期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<ForecastOrderForeDetail>.Register(e => e.RequireDelivery);
        /// <summary>
        /// Sort key for GetForeReportDetailsByItemId, so earlier deliveries come first.
        /// </summary>
        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value); }
        }
        [Label("未冲销销售订单数")]
        public static readonly Property<decimal> NotForecastedQtyProperty = P<ForecastOrderForeDetail>.Register(e => e.NotForecastedQty);
        /// <summary>
        /// Per the label, the part of the order quantity not yet offset against a forecast. It is a
        /// separate column from Qty, and nothing in this class keeps the two consistent.
        /// </summary>
        public decimal NotForecastedQty
        {
            get { return GetProperty(NotForecastedQtyProperty); }
            set { this.SetProperty(NotForecastedQtyProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ForecastOrderForeDetail>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
    }
    internal class ForecastOrderForeDetailConfig : EntityConfig<ForecastOrderForeDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property of the entity to a column of the named table.
            this.Meta
                .MapTable("APS_FORECAST_FORE_DTL")
                .MapAllProperties()
                .DisablePhantoms();
        }
    }
    #endregion
    #region ForecastReportController.cs

    public class ForecastReportController : DomainController
    {
        /// <summary>
        /// Each text filter is added only when its criterion is non-empty, and the filters that are
        /// added combine with AND. For example, ProductCode "A1" with an empty ProductName keeps
        /// rows whose code contains "A1", whatever their name. Sort order and the page returned
        /// both come from the criteria object.
        /// </summary>
        public virtual EntityList FetchSaleOrderForeReports(SaleOrderForeCriteria criteria)
        {
            var queryer = Query<SaleOrderFore>();
            if (!criteria.ProductCode.IsNullOrEmpty())
                queryer.Where(p => p.ProductCode.Contains(criteria.ProductCode));
            if (!criteria.ProductName.IsNullOrEmpty())
                queryer.Where(p => p.ProductName.Contains(criteria.ProductName));
            return queryer.OrderBy(criteria.OrderInfoList)
                               .ToList(criteria.PagingInfo);
        }

        /// <summary>
        /// Same optional substring filtering as the sales-order report, but on item code and name.
        /// This query applies no paging, so every matching row is loaded.
        /// </summary>
        public virtual EntityList FetchForecastOrderForeReports(ForecastOrderForeCriteria criteria)
        {
            var queryer = Query<ForecastOrderFore>();
            if (!criteria.ItemCode.IsNullOrEmpty())
                queryer.Where(p => p.ItemCode.Contains(criteria.ItemCode));
            if (!criteria.ItemName.IsNullOrEmpty())
                queryer.Where(p => p.ItemName.Contains(criteria.ItemName));
            return queryer.OrderBy(p=>p.ItemId).OrderBy(p=>p.QtyType)
                               .ToList();
        }

        /// <summary>
        /// Returns the order detail rows for one item, earliest required delivery first; an unknown
        /// item yields an empty list.
        /// </summary>
        public virtual EntityList GetForeReportDetailsByItemId(double itemId)
        {
            return Query<ForecastOrderForeDetail>().Where(p => p.ItemId == itemId)
                               .OrderBy(p=>p.RequireDelivery).ToList();
        }

        /// <summary>
        /// Returns the forecast detail rows for one item, ordered by forecast date; an unknown item
        /// yields an empty list.
        /// </summary>
        public virtual EntityList GetForeReportDetailDetailsByItemId(double itemId)
        {
            return Query<ForeDetailOfDetail>().Where(p => p.ItemId == itemId)
                              .OrderBy(p=>p.ForecastDate).ToList();
        }


        /// <summary>
        /// 获取报告时间戳
        /// </summary>
        /// <returns></returns>
        public virtual DateTime? GetReportBeginDate()
        {
            var getRecords = Query<ForecastOrderFore>()
                               .FirstOrDefault();
            // An empty summary table yields null rather than a default date, so callers can tell
            // that no report rows exist.
            if (getRecords == null)
                return null;
            return getRecords.CreateDate;
        }

        public virtual void GenerateReport()
        {
            // A new handler is created on every call, so the controller keeps no state between
            // report runs.
            var handler = new GenerateReportHandler();
            handler.GenerateReport();
        }
    }
    #endregion
    #region ForeDetailOfDetail.cs

    /// <summary>
    /// One row of forecast detail for an item, read back through GetForeReportDetailsByItemId's
    /// companion query GetForeReportDetailDetailsByItemId.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("明细")]
    public class ForeDetailOfDetail:DataEntity
    {
        [Label(@"物料ID")]
        public static readonly Property<double> ItemIdProperty = P<ForeDetailOfDetail>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }

        [Label("销售订单")]
        public static readonly Property<string> SaleOrderProperty = P<ForeDetailOfDetail>.Register(e => e.SaleOrder);
        public string SaleOrder
        {
            get { return GetProperty(SaleOrderProperty); }
            set { this.SetProperty(SaleOrderProperty, value); }
        }
        [Label("交货日期")]
        public static readonly Property<DateTime?> RequireDeliveryProperty = P<ForeDetailOfDetail>.Register(e => e.RequireDelivery);
        /// <summary>
        /// Nullable here, unlike the matching property of ForecastOrderForeDetail. Code reading
        /// these rows must handle a missing delivery date.
        /// </summary>
        public DateTime? RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value); }
        }
        [Label("订单数量")]
        public static readonly Property<Decimal?> QtyProperty = P<ForeDetailOfDetail>.Register(e => e.Qty);
        /// <summary>
        /// Also nullable, while NotForecastedQty and ForecastQty below are not. A row can therefore
        /// hold forecast values with no order quantity.
        /// </summary>
        public Decimal? Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }
        [Label("订单未冲销数量")]
        public static readonly Property<Decimal> NotForecastedQtyProperty = P<ForeDetailOfDetail>.Register(e => e.NotForecastedQty);
        public Decimal NotForecastedQty
        {
            get { return GetProperty(NotForecastedQtyProperty); }
            set { this.SetProperty(NotForecastedQtyProperty, value); }
        }

        [Label("预测日期")]
        public static readonly Property<DateTime> ForecastDateProperty = P<ForeDetailOfDetail>.Register(e => e.ForecastDate);
        /// <summary>
        /// Sort key for GetForeReportDetailDetailsByItemId.
        /// </summary>
        public DateTime ForecastDate
        {
            get { return GetProperty(ForecastDateProperty); }
            set { this.SetProperty(ForecastDateProperty, value); }
        }
        [Label("预测数量")]
        public static readonly Property<Decimal> ForecastQtyProperty = P<ForeDetailOfDetail>.Register(e => e.ForecastQty);
        public Decimal ForecastQty
        {
            get { return GetProperty(ForecastQtyProperty); }
            set { this.SetProperty(ForecastQtyProperty, value); }
        }

    }
    internal class ForeDetailOfDetailConfig : EntityConfig<ForeDetailOfDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property to a column of this entity's own table, the same way
            // ForecastOrderForeDetailConfig does.
            this.Meta
                .MapTable("APS_FORE_DTLOFDTL")
                .MapAllProperties()
                .DisablePhantoms();
        }
    }


    #endregion
}

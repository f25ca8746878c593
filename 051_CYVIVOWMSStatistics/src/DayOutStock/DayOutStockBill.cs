/*
 * Defines a read-only view entity with one row per shipping order, day and shipping warehouse. The
 * view joins shipping order details to their shipping order and cuts each detail's shipping date
 * down to the day, using SQL chosen for the database server in use. It selects that day, the order
 * id as the row Id, the warehouse and the order id again, then applies Distinct.
 * DayOutStockBillSum groups these rows to count orders per day and warehouse.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment;
using System;

namespace CYVIVO.WMS.Statistics.DayOutStock
{

    /// <summary>
    /// 发货日报单据明细
    /// </summary>
    [Serializable]
    [RootEntity]
    public class DayOutStockBill : Entity<double>
    {
        /// <summary>
        /// 发货日期
        /// </summary>
        [Label("发货日期")]
        public static readonly Property<DateTime> CollectDateProperty = P<DayOutStockBill>.Register(e => e.CollectDate);
        /// <summary>
        /// Shipping day with the time of day removed by the view's date expression, not the raw
        /// shipping time.
        /// </summary>
        public DateTime CollectDate
        {
            get { return GetProperty(CollectDateProperty); }
            set { SetProperty(CollectDateProperty, value); }
        }

        /// <summary>
        /// 仓库ID
        /// </summary>
        [Label("仓库ID")]
        public static readonly Property<double> WarehouseIdProperty = P<DayOutStockBill>.Register(e => e.WarehouseId);
        public double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 发运单Id
        /// </summary>
        [Label("发运单Id")]
        public static readonly Property<double> SoIdProperty = P<DayOutStockBill>.Register(e => e.SoId);
        /// <summary>
        /// Holds the same value as Id, since the view selects the order id for both columns.
        /// </summary>
        public double SoId
        {
            get { return GetProperty(SoIdProperty); }
            set { SetProperty(SoIdProperty, value); }
        }

        /// <summary>
        /// Nested config that maps this entity onto a query view instead of a table.
        /// </summary>
        internal class DayOutStockBillConfig : MetaModel.EntityConfig<DayOutStockBill>
        {
            protected override void ConfigMeta()
            {
                // The day expression depends on the database server. Oracle uses trunc, SQL Server
                // DATEADD/DATEDIFF and MySQL DATE to drop the time of day.
                string date_sql = string.Empty;
                // The server type comes from the repository of ShippingOrderDetail, so the date
                // SQL matches the database that holds the detail table.
                var db = RdbDataProvider.Get(RepositoryFactory.Find<ShippingOrderDetail>()).DbSetting;
                if (db.IsOracleDbServer())
                {
                    date_sql = "trunc(d.shipping_date)";
                }
                else if (db.IsSqlserverDbServer())
                {
                    // DATEDIFF counts whole days from day 0 and DATEADD adds them back to day 0,
                    // so a time such as 14:20 becomes midnight of the same day.
                    date_sql = "DATEADD(day, DATEDIFF(day, 0, d.shipping_date), 0)";
                }
                else if (db.IsMysqlDbServer())
                {
                    date_sql = "DATE(d.shipping_date)";
                }

                // The raw SQL pieces use d and so, the same names as the lambda parameters for
                // detail and order. Distinct folds several lines of one order on one day and
                // warehouse into one row, so three such lines give one row.
                this.Meta.MapView(() => Db.From<ShippingOrderDetail>().Join<ShippingOrder>((d, so) => d.ShippingOrderId == so.Id)
                                         .Select<ShippingOrderDetail>(d => new
                                         {
                                             CollectDate = Sql.SqlSection(date_sql).As<DayOutStockBill>(t=>t.CollectDate),
                                             Id = Sql.SqlSection("so.id").As<DayOutStockBill>(t => t.Id),
                                             WarehouseId = d.ShippingWarehouseId,
                                             SoId = d.ShippingOrderId
                                         }).Distinct())
                                         .MapAllProperties();
            }
        }
    }
}

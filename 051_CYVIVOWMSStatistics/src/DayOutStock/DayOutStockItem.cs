/*
 * Defines a read-only view entity with one row per shipping order detail line. The view joins each
 * detail to its shipping order. It cuts the shipping date to the day, using SQL chosen for the
 * database server, and selects the detail id as Id together with the warehouse and the item. No
 * Distinct is applied, because the detail id already makes each row unique. DayOutStockItemSum
 * groups these rows per day, warehouse and item.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment;
using System;

namespace CYVIVO.WMS.Statistics.DayOutStock
{

    /// <summary>
    /// 发货日报行明细
    /// </summary>
    [Serializable]
    [RootEntity]
    public class DayOutStockItem : Entity<double>
    {
        /// <summary>
        /// 发货日期
        /// </summary>
        [Label("发货日期")]
        public static readonly Property<DateTime> CollectDateProperty = P<DayOutStockItem>.Register(e => e.CollectDate);
        public DateTime CollectDate
        {
            get { return GetProperty(CollectDateProperty); }
            set { SetProperty(CollectDateProperty, value); }
        }

        /// <summary>
        /// 仓库ID
        /// </summary>
        [Label("仓库ID")]
        public static readonly Property<double> WarehouseIdProperty = P<DayOutStockItem>.Register(e => e.WarehouseId);
        public double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<DayOutStockItem>.Register(e => e.ItemId);
        /// <summary>
        /// The item on the detail line, later used as a grouping key by DayOutStockItemSum.
        /// </summary>
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        internal class DayOutStockItemConfig : MetaModel.EntityConfig<DayOutStockItem>
        {
            protected override void ConfigMeta()
            {
                string date_sql = string.Empty;
                // Reads the server type from the ShippingOrderDetail repository, the same way
                // DayOutStockBill does, so both views cut dates by the same rule.
                var db = RdbDataProvider.Get(RepositoryFactory.Find<ShippingOrderDetail>()).DbSetting;
                if (db.IsOracleDbServer())
                {
                    date_sql = "trunc(d.shipping_date)";
                }
                else if (db.IsSqlserverDbServer())
                {
                    // Rounds down to midnight by counting whole days from day 0 and adding them
                    // back, so 09:45 and 23:10 on one day both map to that day.
                    date_sql = "DATEADD(day, DATEDIFF(day, 0, d.shipping_date), 0)";
                }
                else if (db.IsMysqlDbServer())
                {
                    date_sql = "DATE(d.shipping_date)";
                }

                // Id comes from d.id, the detail line, unlike DayOutStockBill, which uses so.id.
                // One order with four lines therefore gives four rows here.
                this.Meta.MapView(() => Db.From<ShippingOrderDetail>()
                                    .Join<ShippingOrder>((d, so)=>d.ShippingOrderId == so.Id)
                                          .Select(d => new
                                          {
                                              CollectDate = Sql.SqlSection(date_sql).As<DayOutStockItem>(t => t.CollectDate),
                                              Id = Sql.SqlSection("d.id").As<DayOutStockItem>(t => t.Id),
                                              WarehouseId = d.ShippingWarehouseId,
                                              ItemId = d.ItemId
                                          }))

                                                 .MapAllProperties();
            }
        }
    }
}

/*
 * Defines a read-only view entity that counts shipping orders per day and warehouse. It reads the
 * DayOutStockBill view rather than the shipping tables, so it inherits that view's day cutting and
 * its one row per order, day and warehouse. It groups those rows by CollectDate and WarehouseId
 * and counts them into BillQty.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment;
using System;

namespace CYVIVO.WMS.Statistics.DayOutStock
{

    /// <summary>
    /// 发货日报汇总
    /// </summary>
    [Serializable]
    [RootEntity]
    public class DayOutStockBillSum : Entity<double>
    {
        /// <summary>
        /// 发货日期
        /// </summary>
        [Label("发货日期")]
        public static readonly Property<DateTime> CollectDateProperty = P<DayOutStockBillSum>.Register(e => e.CollectDate);
        public DateTime CollectDate
        {
            get { return GetProperty(CollectDateProperty); }
            set { SetProperty(CollectDateProperty, value); }
        }

        /// <summary>
        /// 仓库ID
        /// </summary>
        [Label("仓库ID")]
        public static readonly Property<double> WarehouseIdProperty = P<DayOutStockBillSum>.Register(e => e.WarehouseId);
        public double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 发货单数
        /// </summary>
        [Label("发货单数")]
        public static readonly Property<decimal> BillQtyProperty = P<DayOutStockBillSum>.Register(e => e.BillQty);
        /// <summary>
        /// The order count for one day and warehouse, filled by Sql.Count in the view.
        /// </summary>
        public decimal BillQty
        {
            get { return GetProperty(BillQtyProperty); }
            set { SetProperty(BillQtyProperty, value); }
        }

        internal class DayOutStockBillSumConfig : MetaModel.EntityConfig<DayOutStockBillSum>
        {
            protected override void ConfigMeta()
            {
                // Counting Id over DayOutStockBill rows gives distinct orders, since that view
                // already holds one row per order, day and warehouse. For example, order 7 with
                // three lines and order 8 with one line, both on one day in warehouse 1, give two
                // bill rows and BillQty 2.
                this.Meta.MapView(() => Db.From<DayOutStockBill>()
                                          .GroupBy(d => new { d.CollectDate, d.WarehouseId })
                                          .Select(d => new
                                          {
                                              d.CollectDate,
                                              d.WarehouseId,
                                              BillQty = Sql.Count(d.Id),
                                          }))

                                                 .MapAllProperties();
            }
        }
    }
}

/*
 * Defines a read-only view entity that counts shipping order detail lines per day, warehouse and
 * item. It reads the DayOutStockItem view, which already has one row per detail line with its date
 * cut to the day. It groups those rows by CollectDate, WarehouseId and ItemId and counts their Ids
 * into ItemQty.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment;
using System;

namespace CYVIVO.WMS.Statistics.DayOutStock
{

    /// <summary>
    /// 发货日报货品汇总
    /// </summary>
    [Serializable]
    [RootEntity]
    public class DayOutStockItemSum : Entity<double>
    {
        /// <summary>
        /// 发货日期
        /// </summary>
        [Label("发货日期")]
        public static readonly Property<DateTime> CollectDateProperty = P<DayOutStockItemSum>.Register(e => e.CollectDate);
        public DateTime CollectDate
        {
            get { return GetProperty(CollectDateProperty); }
            set { SetProperty(CollectDateProperty, value); }
        }

        /// <summary>
        /// 仓库ID
        /// </summary>
        [Label("仓库ID")]
        public static readonly Property<double> WarehouseIdProperty = P<DayOutStockItemSum>.Register(e => e.WarehouseId);
        public double WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<double> ItemIdProperty = P<DayOutStockItemSum>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }


        /// <summary>
        /// 货品数
        /// </summary>
        [Label("货品数")]
        public static readonly Property<decimal> ItemQtyProperty = P<DayOutStockItemSum>.Register(e => e.ItemQty);
        /// <summary>
        /// Number of detail lines for the item on that day in that warehouse. It is not a sum of
        /// shipped quantities.
        /// </summary>
        public decimal ItemQty
        {
            get { return GetProperty(ItemQtyProperty); }
            set { SetProperty(ItemQtyProperty, value); }
        }

        internal class DayOutStockItemSumConfig : MetaModel.EntityConfig<DayOutStockItemSum>
        {
            protected override void ConfigMeta()
            {
                // Count(d.Id) counts lines, not units. Two detail lines of item 5 on one day in
                // warehouse 1 give ItemQty 2, whatever quantity each line carries.
                this.Meta.MapView(() => Db.From<DayOutStockItem>()
                                          .GroupBy(d => new { d.CollectDate, d.WarehouseId, d.ItemId })
                                          .Select(d => new
                                          {
                                              d.CollectDate,
                                              d.WarehouseId,
                                              d.ItemId,
                                              ItemQty = Sql.Count(d.Id),
                                          }))

                                                 .MapAllProperties();
            }
        }
    }
}

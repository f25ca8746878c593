/*
 * Defines a read-only view entity that counts receipt detail lines per day, warehouse and item by
 * grouping the DayInStockItem view. Each DayInStockItem row is one ASN detail line, so the count
 * is a number of lines, not a sum of received quantities.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Query;
using CYVIVO.WMS.Receipt;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.WMS.Statistics.DayInStock
{
	/// <summary>
	/// DayInStockItemSum      
	///</summary>
	[Serializable]
	[RootEntity]
	public partial class DayInStockItemSum: Entity<double>
	{

        #region 属性 CollectDate
        [Label("收货日期")]
        public static readonly CYVIVO.Domain.Property<DateTime> CollectDateProperty = P<DayInStockItemSum>.Register(e => e.CollectDate);

        public DateTime CollectDate
        {
            get
            {
                return GetProperty(CollectDateProperty);
            }
            set
            {
                SetProperty(CollectDateProperty, value);
            }
        }
        #endregion
		
        #region 属性 WarehouseId
        [Label("仓库ID")]
        public static readonly CYVIVO.Domain.Property<double> WarehouseIdProperty = P<DayInStockItemSum>.Register(e => e.WarehouseId);

        public double WarehouseId
        {
            get
            {
                return GetProperty(WarehouseIdProperty);
            }
            set
            {
                SetProperty(WarehouseIdProperty, value);
            }
        }
        #endregion
		
        #region 属性 ItemId
        [Label("物料ID")]
        public static readonly CYVIVO.Domain.Property<double> ItemIdProperty = P<DayInStockItemSum>.Register(e => e.ItemId);

        public double ItemId
        {
            get
            {
                return GetProperty(ItemIdProperty);
            }
            set
            {
                SetProperty(ItemIdProperty, value);
            }
        }
        #endregion
		
        #region 属性 ItemQty
        /// <summary>
        /// Set by Sql.Count over the grouped detail-line ids, so it counts lines and holds a whole
        /// number even though the type is decimal.
        /// </summary>
        [Label("货品数")]
        public static readonly CYVIVO.Domain.Property<decimal> ItemQtyProperty = P<DayInStockItemSum>.Register(e => e.ItemQty);

        public decimal ItemQty
        {
            get
            {
                return GetProperty(ItemQtyProperty);
            }
            set
            {
                SetProperty(ItemQtyProperty, value);
            }
        }
        #endregion

    
        #region 扩展
                
		public DayInStockItemSum()
		{
		}
			

		#endregion

        internal class DayInStockItemSumConfig : EntityConfig<DayInStockItemSum>
        {
            protected override void ConfigMeta()
            {
                // Maps onto a query over the DayInStockItem view entity, so its rows follow that
                // view's join, its null filter and its date truncation.
                Meta.MapView(() => GetViewQuery()).MapAllProperties();
            }

            /// <summary>
            /// 按收货日、仓库、物料统计明细行数
            /// </summary>
            private static object GetViewQuery()
            {
                // The group key has three parts, so one item received at two warehouses on one day
                // yields two rows. For example, item 12 sits on two lines of ASN 7 and one line of
                // ASN 9 at warehouse 3 that day. That gives one row with ItemQty 3.
                return Db.From<DayInStockItem>()
                    .GroupBy(d => new { d.CollectDate, d.WarehouseId, d.ItemId })
                    .Select(d => new
                    {
                        d.CollectDate,
                        d.WarehouseId,
                        d.ItemId,
                        ItemQty = Sql.Count(d.Id),
                    });
            }
        }
	}
}

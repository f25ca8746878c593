/*
 * Defines a read-only view entity that counts receipt bills per day and warehouse by grouping the
 * DayInStockBill view. DayInStockBill already holds one distinct row per ASN, day and warehouse,
 * so the count here is the number of different ASNs received at a warehouse on a day.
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
	/// DayInStockBillSum      
	///</summary>
	[Serializable]
	[RootEntity]
	public partial class DayInStockBillSum: Entity<double>
	{

        #region 属性 CollectDate
        [Label("收货日期")]
        public static readonly CYVIVO.Domain.Property<DateTime> CollectDateProperty = P<DayInStockBillSum>.Register(e => e.CollectDate);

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
        public static readonly CYVIVO.Domain.Property<double> WarehouseIdProperty = P<DayInStockBillSum>.Register(e => e.WarehouseId);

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
		
        #region 属性 BillQty
        /// <summary>
        /// Filled by Sql.Count over the grouped DayInStockBill ids, so it holds a whole number of
        /// ASNs even though the type is decimal.
        /// </summary>
        [Label("收货单数")]
        public static readonly CYVIVO.Domain.Property<decimal> BillQtyProperty = P<DayInStockBillSum>.Register(e => e.BillQty);

        public decimal BillQty
        {
            get
            {
                return GetProperty(BillQtyProperty);
            }
            set
            {
                SetProperty(BillQtyProperty, value);
            }
        }
        #endregion

    
        #region 扩展
                
		public DayInStockBillSum()
		{
		}
			

		#endregion

        internal class DayInStockBillSumConfig : EntityConfig<DayInStockBillSum>
        {
            protected override void ConfigMeta()
            {
                // Maps the entity onto a view built over another view entity, so its rows depend
                // on DayInStockBill's configured query and its date fragment.
                Meta.MapView(() => GetViewQuery()).MapAllProperties();
            }

            /// <summary>
            /// 按收货日、仓库统计单数
            /// </summary>
            private static object GetViewQuery()
            {
                // Suppose that on one day warehouse 3 has DayInStockBill rows for ASN 7 and ASN 9.
                // That gives one row with BillQty 2. An ASN with lines at two warehouses counts
                // once at each.
                return Db.From<DayInStockBill>()
                    .GroupBy(d => new { d.CollectDate, d.WarehouseId })
                    .Select(d => new
                    {
                        d.CollectDate,
                        d.WarehouseId,
                        BillQty = Sql.Count(d.Id),
                    });
            }
        }
	}
}

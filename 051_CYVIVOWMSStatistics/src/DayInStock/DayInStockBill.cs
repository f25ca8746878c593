/*
 * Defines a read-only view entity with one row per received ASN, receipt day and warehouse, built
 * from ASN detail lines joined to their ASN header. The config picks a database-specific SQL
 * fragment that cuts each detail's collect time down to midnight. It then maps the entity onto a
 * distinct query over that fragment, the ASN id and the detail's warehouse. DayInStockBillSum
 * groups these rows to count bills per day and warehouse.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Query;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.WMS.Receipt;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Data;

namespace CYVIVO.WMS.Statistics.DayInStock
{
	/// <summary>
	/// DayInStockBill      
	///</summary>
	[Serializable]
	[RootEntity]
	public partial class DayInStockBill: Entity<double>
	{

        #region 属性 CollectDate
        /// <summary>
        /// Holds the receipt day with its time part removed by the SQL fragment chosen in
        /// ConfigMeta, so rows collected at different times on the same day compare equal.
        /// </summary>
        [Label("收货日期")]
        public static readonly CYVIVO.Domain.Property<DateTime> CollectDateProperty = P<DayInStockBill>.Register(e => e.CollectDate);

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
        public static readonly CYVIVO.Domain.Property<double> WarehouseIdProperty = P<DayInStockBill>.Register(e => e.WarehouseId);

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
		
        #region 属性 AsnId
        /// <summary>
        /// Equals Id on every row, because Id is taken from a.id and the join requires d.AsnId ==
        /// a.Id.
        /// </summary>
        [Label("AsnId")]
        public static readonly CYVIVO.Domain.Property<double> AsnIdProperty = P<DayInStockBill>.Register(e => e.AsnId);

        public double AsnId
        {
            get
            {
                return GetProperty(AsnIdProperty);
            }
            set
            {
                SetProperty(AsnIdProperty, value);
            }
        }
        #endregion

    
        #region 扩展
                
		public DayInStockBill()
		{
		}
			
		#endregion

        internal class DayInStockBillConfig : EntityConfig<DayInStockBill>
        {
            protected override void ConfigMeta()
            {
                // Reads the database settings of the repository that stores AsnDetail, so the date
                // fragment matches the dialect the view query will run on.
                DbSetting dbSetting = RdbDataProvider.Get(RepositoryFactory.Find<AsnDetail>()).DbSetting;
                string dateSql = string.Empty;
                if (dbSetting.IsOracleDbServer())
                {
                    dateSql = "trunc(d.collect_date)";
                }
                else if (dbSetting.IsSqlserverDbServer())
                {
                    // DATEDIFF counts whole days from the base date 0 and DATEADD adds them back
                    // to it, so a collect time of 14:35 becomes 00:00 of the same day.
                    dateSql = "DATEADD(day, DATEDIFF(day, 0, d.collect_date), 0)";
                }
                else if (dbSetting.IsMysqlDbServer())
                {
                    dateSql = "DATE(d.collect_date)";
                }
                else if (dbSetting.IsPostgreSqlServer())
                {
                    dateSql = "(d.collect_date::Date)";
                }
                // The lambda captures dateSql, so the dialect is decided once here and reused each
                // time the view query is built.
                Meta.MapView(() => GetViewQuery(dateSql)).MapAllProperties();
            }

            /// <summary>
            /// 收货明细按收货日、仓库、ASN 去重（同发货日报的写法）
            /// </summary>
            private static object GetViewQuery(string dateSql)
            {
                // The raw fragments name d.collect_date and a.id, so they rely on the detail and
                // ASN tables carrying the aliases d and a in the generated SQL. Distinct collapses
                // detail lines of one ASN. For example, three lines of ASN 7 collected the same
                // day at warehouse 3 give one row, while lines collected on two days give two
                // rows, both with Id 7.
                return Db.From<AsnDetail>().Join<Asn>((d, a) => d.AsnId == a.Id)
                    .Where(d => d.CollectDate != null)
                    .Select(d => new
                    {
                        CollectDate = Sql.SqlSection(dateSql).As<DayInStockBill>(t => t.CollectDate),
                        Id = Sql.SqlSection("a.id").As<DayInStockBill>(t => t.Id),
                        WarehouseId = d.AsnWarehouseId,
                        AsnId = d.AsnId
                    }).Distinct();
            }
        }
	}
}

/*
 * Defines a read-only view entity with one row per ASN detail line that has a collect time,
 * carrying the receipt day, the detail's warehouse and its item. The config selects a
 * dialect-specific SQL fragment that truncates the collect time to midnight. It then maps the
 * entity onto a query joining each detail to its ASN. DayInStockItemSum groups these rows to count
 * lines per day, warehouse and item.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Data;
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

namespace CYVIVO.WMS.Statistics.DayInStock
{
	/// <summary>
	/// DayInStockItem      
	///</summary>
	[Serializable]
	[RootEntity]
	public partial class DayInStockItem: Entity<double>
	{
        #region 属性 CollectDate
        [Label("收货日期")]
        public static readonly CYVIVO.Domain.Property<DateTime> CollectDateProperty = P<DayInStockItem>.Register(e => e.CollectDate);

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
        public static readonly CYVIVO.Domain.Property<double> WarehouseIdProperty = P<DayInStockItem>.Register(e => e.WarehouseId);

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
        /// <summary>
        /// Taken straight from the detail line, so one item received on several lines yields
        /// several rows.
        /// </summary>
        [Label("物料ID")]
        public static readonly CYVIVO.Domain.Property<double> ItemIdProperty = P<DayInStockItem>.Register(e => e.ItemId);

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

    
        #region 扩展
                
		public DayInStockItem()
		{
		}
			
		#endregion

        internal class DayInStockItemConfig : EntityConfig<DayInStockItem>
        {
            protected override void ConfigMeta()
            {
                // The dialect check uses the settings of the repository storing AsnDetail, which
                // is the table the date fragment reads from.
                DbSetting dbSetting = RdbDataProvider.Get(RepositoryFactory.Find<AsnDetail>()).DbSetting;
                string dateSql = string.Empty;
                if (dbSetting.IsOracleDbServer())
                {
                    dateSql = "trunc(d.collect_date)";
                }
                else if (dbSetting.IsSqlserverDbServer())
                {
                    // Drops the time part on SQL Server: the whole days since base date 0 are
                    // added back to 0, so 09:10 becomes 00:00 of that day.
                    dateSql = "DATEADD(day, DATEDIFF(day, 0, d.collect_date), 0)";
                }
                else if (dbSetting.IsMysqlDbServer())
                {
                    dateSql = "DATE(d.collect_date)";
                }
                // dateSql is captured by the lambda and reused whenever the view query is built.
                Meta.MapView(() => GetViewQuery(dateSql)).MapAllProperties();
            }

            /// <summary>
            /// 每条收货明细一行（收货日、仓库、物料）
            /// </summary>
            private static object GetViewQuery(string dateSql)
            {
                // Id comes from d.id, the detail line itself, and no Distinct is applied, so every
                // detail line stays a separate row. The join keeps only details whose AsnId
                // matches an ASN. The raw fragments depend on the detail table being aliased d in
                // the generated SQL.
                return Db.From<AsnDetail>().Join<Asn>((d, a) => d.AsnId == a.Id)
                    .Where(d => d.CollectDate != null)
                    .Select(d => new
                    {
                        CollectDate = Sql.SqlSection(dateSql).As<DayInStockItem>(t => t.CollectDate),
                        Id = Sql.SqlSection("d.id").As<DayInStockItem>(t => t.Id),
                        WarehouseId = d.AsnWarehouseId,
                        ItemId = d.ItemId
                    });
            }
        }
	}
}

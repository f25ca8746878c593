/*
 * Defines a dashboard entity for the last seven days' outbound customer totals, holding a
 * warehouse reference and a day. Its config maps the entity to a named table with phantoms
 * enabled.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.DashboardDemo
{
    /// <summary>
    /// 近7天出库客户总计
    /// WMS仓储看板
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("近7天出库客户总计")]
    public class DemoWeekOutStorageTotal : DataEntity
    {
        #region WarehouseId

        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<DemoWeekOutStorageTotal>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);

        /// <summary>
        /// Gets or sets 仓库Id。
        /// </summary>
        public Double WarehouseId
        {
            // Non-nullable key: it is read via GetRefId and cast to Double, so a missing warehouse
            // never shows as null.
            get { return (Double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<DemoWeekOutStorageTotal>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// Gets or sets 仓库。
        /// </summary>
        public Warehouse Warehouse
        {
            // Resolved through WarehouseIdProperty, so it reflects the same key as WarehouseId.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        #endregion WarehouseId

        #region DailyDate

        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateTime?> DailyDateProperty = P<DemoWeekOutStorageTotal>.Register(e => e.DailyDate);

        /// <summary>
        /// Gets or sets 日期。
        /// </summary>
        public DateTime? DailyDate
        {
            // Nullable, so a row can exist without a day; any code grouping rows by day has to
            // handle null.
            get { return GetProperty(DailyDateProperty); }
            set { SetProperty(DailyDateProperty, value); }
        }

        #endregion DailyDate
    }

    internal class DemoWeekOutStorageTotalConfig : EntityConfig<DemoWeekOutStorageTotal>
    {
        protected override void ConfigMeta()
        {
            // Uses an explicit table name; MapAllProperties maps the warehouse key and the
            // DailyDate column registered above.
            Meta.MapTable("Demo_Week_Out_Total").MapAllProperties();

            // Deleted rows are marked as deleted rather than removed from the table.
            Meta.EnablePhantoms();
        }
    }
}

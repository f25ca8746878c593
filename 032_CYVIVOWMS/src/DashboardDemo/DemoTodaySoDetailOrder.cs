/*
 * Defines a dashboard entity for today's sales-order detail rows, referencing a warehouse. Its
 * config maps the entity to a named table with phantoms enabled.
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
    /// 当天销售单详情
    /// WMS仓储看板
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("当天销售单详情")]
    public class DemoTodaySoDetailOrder : DataEntity
    {
        #region WarehouseId

        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<DemoTodaySoDetailOrder>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);

        /// <summary>
        /// Gets or sets 仓库Id。
        /// </summary>
        public Double WarehouseId
        {
            // The warehouse key is non-nullable: it is read via GetRefId and cast to Double.
            get { return (Double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<DemoTodaySoDetailOrder>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// Gets or sets 仓库。
        /// </summary>
        public Warehouse Warehouse
        {
            // Resolved through WarehouseIdProperty, so it follows the same stored key as
            // WarehouseId.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        #endregion WarehouseId
    }

    internal class DemoTodaySoDetailOrderConfig : EntityConfig<DemoTodaySoDetailOrder>
    {
        protected override void ConfigMeta()
        {
            // Uses an explicit table name; MapAllProperties maps the registered warehouse key.
            Meta.MapTable("Demo_Today_So_Detail").MapAllProperties();

            // Phantoms are enabled, so deleted rows are marked as deleted rather than removed from
            // the table.
            Meta.EnablePhantoms();
        }
    }
}

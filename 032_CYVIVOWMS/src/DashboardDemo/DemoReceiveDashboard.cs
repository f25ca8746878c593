/*
 * Defines a stored data entity for one row of the dashboard's receiving figures for a warehouse,
 * plus a config class that maps it to the Demo_Receive_Dashboard table. Each row holds a date and
 * two Decimal counts, SnQty and BillQty. Values live in registered properties read and written
 * through GetProperty and SetProperty. The warehouse is a reference split into an id and an
 * entity, and a read-only warehouse code is taken from the referenced warehouse.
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
    /// 仓库30天内收料
    /// WMS仓储看板
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("仓库30天内收料")]
    public class DemoReceiveDashboard : DataEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DemoReceiveDashboard"/> class.
        /// </summary>
        public DemoReceiveDashboard()
        {
        }

        #region Properties

        #region WarehouseId

        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<DemoReceiveDashboard>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);

        /// <summary>
        /// Gets or sets 仓库Id。
        /// </summary>
        public Double WarehouseId
        {
            // Uses the same id accessor pattern as the other dashboard entities: GetRefId and
            // SetRefId, with the id cast to Double on read.
            get { return (Double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<DemoReceiveDashboard>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// Gets or sets 仓库。
        /// </summary>
        public Warehouse Warehouse
        {
            // Registered against WarehouseIdProperty, so this entity and WarehouseId describe one
            // warehouse reference.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        #endregion WarehouseId

        #region ReceiveDate

        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateTime> ReceiveDateProperty = P<DemoReceiveDashboard>.Register(e => e.ReceiveDate);

        /// <summary>
        /// Gets or sets 日期。
        /// </summary>
        public DateTime ReceiveDate
        {
            // ReceiveDate is a non-nullable DateTime, so each row carries a date. Nothing here
            // limits it to the last 30 days named in the label.
            get { return GetProperty(ReceiveDateProperty); }
            set { SetProperty(ReceiveDateProperty, value); }
        }

        #endregion ReceiveDate

        #region SnQty

        /// <summary>
        /// 料盘数量
        /// </summary>
        [Label("料盘数量")]
        public static readonly Property<Decimal> SnQtyProperty = P<DemoReceiveDashboard>.Register(e => e.SnQty);

        /// <summary>
        /// Gets or sets 料盘数量。
        /// </summary>
        public Decimal SnQty
        {
            // SnQty and BillQty are separate Decimal values set by whoever builds the row; neither
            // is computed from the other.
            get { return GetProperty(SnQtyProperty); }
            set { SetProperty(SnQtyProperty, value); }
        }

        #endregion SnQty

        #region BillQty

        /// <summary>
        /// 单据数量
        /// </summary>
        [Label("单据数量")]
        public static readonly Property<Decimal> BillQtyProperty = P<DemoReceiveDashboard>.Register(e => e.BillQty);

        /// <summary>
        /// Gets or sets 单据数量。
        /// </summary>
        public Decimal BillQty
        {
            get { return GetProperty(BillQtyProperty); }
            set { SetProperty(BillQtyProperty, value); }
        }

        #endregion BillQty

        #region WarehouseCode

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<String> WarehouseCodeProperty = P<DemoReceiveDashboard>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);

        /// <summary>
        /// Gets 仓库编码。
        /// </summary>
        public String WarehouseCode
        {
            // A read-only view over Warehouse.Code that follows whichever warehouse the reference
            // points at.
            get { return GetProperty(WarehouseCodeProperty); }
        }

        #endregion WarehouseCode

        #endregion Properties
    }

    internal class DemoReceiveDashboardConfig : EntityConfig<DemoReceiveDashboard>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to the Demo_Receive_Dashboard table with every registered property
            // mapped; no column length is adjusted here.
            Meta.MapTable("Demo_Receive_Dashboard").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}

/*
 * Defines a stored data entity for one material line still waiting to be received on the WMS
 * warehouse dashboard, plus a config class that maps it to the Demo_Not_Receive_Dtl table. Each
 * value lives in a property registered once through P<DemoNotReceiveDetail> and read or written
 * through GetProperty and SetProperty, so the class keeps no instance fields. The warehouse is
 * held as a reference made of an id property and an entity property registered against it. A
 * read-only warehouse code is taken from that referenced warehouse. The config sets the columns of
 * the two text properties marked MaxLength(240) to a length of 720.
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
    /// 待收货信息明细
    /// WMS仓储看板
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("待收货信息明细")]
    public class DemoNotReceiveDetail : DataEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DemoNotReceiveDetail"/> class.
        /// </summary>
        public DemoNotReceiveDetail()
        {
        }

        #region Properties

        #region WarehouseId

        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<DemoNotReceiveDetail>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);

        /// <summary>
        /// Gets or sets 仓库Id。
        /// </summary>
        public Double WarehouseId
        {
            // WarehouseId is registered with RegisterRefId, so it is read and written through
            // GetRefId and SetRefId rather than the plain property accessors; the getter casts the
            // stored id to Double.
            get { return (Double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<DemoNotReceiveDetail>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// Gets or sets 仓库。
        /// </summary>
        public Warehouse Warehouse
        {
            // WarehouseProperty is registered with WarehouseIdProperty as its id, so this entity
            // accessor and WarehouseId work on the same warehouse reference.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        #endregion WarehouseId

        #region ItemCode

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DemoNotReceiveDetail>.Register(e => e.ItemCode);

        /// <summary>
        /// Gets or sets 物料编码。
        /// </summary>
        public String ItemCode
        {
            // ItemCode has no MaxLength attribute, and the config gives it no column length,
            // unlike ItemName and SupplierName. Its column length is therefore whatever
            // MapAllProperties maps by default.
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        #endregion ItemCode

        #region ItemName

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        [MaxLength(240)]
        public static readonly Property<string> ItemNameProperty = P<DemoNotReceiveDetail>.Register(e => e.ItemName);

        /// <summary>
        /// Gets or sets 物料名称。
        /// </summary>
        public String ItemName
        {
            // MaxLength(240) on ItemNameProperty caps the value at 240; the column itself is sized
            // separately in DemoNotReceiveDetailConfig.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        #endregion ItemName

        #region Qty

        /// <summary>
        /// 收货数量
        /// </summary>
        [Label("收货数量")]
        public static readonly Property<Decimal> QtyProperty = P<DemoNotReceiveDetail>.Register(e => e.Qty);

        /// <summary>
        /// Gets or sets 收货数量。
        /// </summary>
        public Decimal Qty
        {
            // Qty is a Decimal, so the entity can hold a fractional quantity such as 2.5 rather
            // than only whole units.
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        #endregion Qty

        #region AsnNo

        /// <summary>
        /// 送货单据号
        /// </summary>
        [Label("送货单据号")]
        public static readonly Property<String> AsnNoProperty = P<DemoNotReceiveDetail>.Register(e => e.AsnNo);

        /// <summary>
        /// Gets or sets 送货单据号。
        /// </summary>
        public String AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        #endregion AsnNo

        #region PoNo

        /// <summary>
        /// 采购单号
        /// </summary>
        [Label("采购单号")]
        public static readonly Property<String> PoNoProperty = P<DemoNotReceiveDetail>.Register(e => e.PoNo);

        /// <summary>
        /// Gets or sets 采购单号。
        /// </summary>
        public String PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }

        #endregion PoNo

        #region PoQty

        /// <summary>
        /// 采购数量
        /// </summary>
        [Label("采购数量")]
        public static readonly Property<Decimal> PoQtyProperty = P<DemoNotReceiveDetail>.Register(e => e.PoQty);

        /// <summary>
        /// Gets or sets 采购数量。
        /// </summary>
        public Decimal PoQty
        {
            // Qty, PoQty and ToReceiveQty are three separate stored values, and nothing in this
            // class computes one from the others. Whoever fills the record must set each one; for
            // example, setting PoQty to 100 and Qty to 40 does not set ToReceiveQty to 60.
            get { return GetProperty(PoQtyProperty); }
            set { SetProperty(PoQtyProperty, value); }
        }

        #endregion PoQty

        #region ToReceiveQty

        /// <summary>
        /// 应收数量
        /// </summary>
        [Label("应收数量")]
        public static readonly Property<Decimal> ToReceiveQtyProperty = P<DemoNotReceiveDetail>.Register(e => e.ToReceiveQty);

        /// <summary>
        /// Gets or sets 应收数量。
        /// </summary>
        public Decimal ToReceiveQty
        {
            get { return GetProperty(ToReceiveQtyProperty); }
            set { SetProperty(ToReceiveQtyProperty, value); }
        }

        #endregion ToReceiveQty

        #region SupplierName

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        [MaxLength(240)]
        public static readonly Property<String> SupplierNameProperty = P<DemoNotReceiveDetail>.Register(e => e.SupplierName);

        /// <summary>
        /// Gets or sets 供应商。
        /// </summary>
        public String SupplierName
        {
            // SupplierName has the same 240 limit as ItemName, and the config gives it the same
            // 720 column length.
            get { return GetProperty(SupplierNameProperty); }
            set { SetProperty(SupplierNameProperty, value); }
        }

        #endregion SupplierName

        #region WarehouseKeeper

        /// <summary>
        /// 仓管员
        /// </summary>
        [Label("仓管员")]
        public static readonly Property<String> WarehouseKeeperProperty = P<DemoNotReceiveDetail>.Register(e => e.WarehouseKeeper);

        /// <summary>
        /// Gets or sets 仓管员。
        /// </summary>
        public String WarehouseKeeper
        {
            get { return GetProperty(WarehouseKeeperProperty); }
            set { SetProperty(WarehouseKeeperProperty, value); }
        }

        #endregion WarehouseKeeper

        #region PreCollectDate

        /// <summary>
        /// 预计收货时间
        /// </summary>
        [Label("预计收货时间")]
        public static readonly Property<DateTime?> PreCollectDateProperty = P<DemoNotReceiveDetail>.Register(e => e.PreCollectDate);

        /// <summary>
        /// Gets or sets 预计收货时间。
        /// </summary>
        public DateTime? PreCollectDate
        {
            // PreCollectDate is a nullable DateTime, so a record may leave the expected receipt
            // time unset as null.
            get { return GetProperty(PreCollectDateProperty); }
            set { SetProperty(PreCollectDateProperty, value); }
        }

        #endregion PreCollectDate

        #region IsUrgentItem

        /// <summary>
        /// 是否加急物料
        /// </summary>
        [Label("是否加急物料")]
        public static readonly Property<Boolean> IsUrgentItemProperty = P<DemoNotReceiveDetail>.Register(e => e.IsUrgentItem);

        /// <summary>
        /// Gets or sets 是否加急物料。
        /// </summary>
        public Boolean IsUrgentItem
        {
            // IsUrgentItem is a plain Boolean and, unlike PreCollectDate, cannot be null.
            get { return GetProperty(IsUrgentItemProperty); }
            set { SetProperty(IsUrgentItemProperty, value); }
        }

        #endregion IsUrgentItem

        #region WarehouseCode

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<String> WarehouseCodeProperty = P<DemoNotReceiveDetail>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);

        /// <summary>
        /// Gets 仓库编码。
        /// </summary>
        public String WarehouseCode
        {
            // WarehouseCode is registered with RegisterView over the path Warehouse.Code and has
            // only a getter. It changes when Warehouse or WarehouseId is pointed at another
            // warehouse, not by assignment.
            get { return GetProperty(WarehouseCodeProperty); }
        }

        #endregion WarehouseCode

        #endregion Properties
    }

    /// <summary>
    /// Holds the mapping settings for DemoNotReceiveDetail through its ConfigMeta override.
    /// </summary>
    internal class DemoNotReceiveDetailConfig : EntityConfig<DemoNotReceiveDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to the Demo_Not_Receive_Dtl table and maps all its registered
            // properties to columns, before the per-property settings below adjust two of them.
            Meta.MapTable("Demo_Not_Receive_Dtl").MapAllProperties();
            // Sets the ItemName column length to 240 * 3 = 720, three times the MaxLength
            // attribute. If this length counts bytes, 240 Chinese characters at three UTF-8 bytes
            // each fill it exactly.
            Meta.Property(DemoNotReceiveDetail.ItemNameProperty).ColumnMeta.HasLength(240 * 3);
            // SupplierName gets the same 720 column length for the same 240 attribute limit.
            Meta.Property(DemoNotReceiveDetail.SupplierNameProperty).ColumnMeta.HasLength(240 * 3);

            // Phantoms are enabled after the table and column settings, as the last step of this
            // entity's metadata.
            Meta.EnablePhantoms();
        }
    }
}

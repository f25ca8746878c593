/*
 * Defines the persisted product serial number record. A Barcode ties an Sn to a non-nullable
 * product id, an optional work order and an optional BarcodeRange, and carries scrap, pending,
 * print and packing values. Each value sits behind a static descriptor registered through
 * P<Barcode>, and the instance accessors only forward to GetProperty/SetProperty or the reference
 * helpers. BarcodeController filters on these descriptors. BarcodeConfig maps the type to
 * BC_BARCODE and indexes the Sn and WorkOrderId columns that those lookups use.
 */
using System;
using CYVIVO.Core.Items;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Barcodes
{
    /// <summary>
    /// 产品条码（SN）：所属工单与产品，报废、挂起状态及 UDI 码
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("产品条码")]
    [DisplayMember(nameof(Sn))]
    public class Barcode : DataEntity
    {
        #region 引用属性

        /// <summary>
        /// Registered without the ReferenceType argument that ProductId and RangeId pass. Exists
        /// and GetBarcodes in BarcodeController compare this id with a given work order id, and
        /// BarcodeConfig indexes its column for those lookups.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<Barcode>.RegisterRefId(e => e.WorkOrderId);
        /// <summary>
        /// 工单Id（可空：条码可先于工单生成）
        /// </summary>
        public double? WorkOrderId
        {
            get { return (double?)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// Navigation counterpart of WorkOrderIdProperty. The WONo view further down reads
        /// p.WorkOrder.No through this reference.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<Barcode>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// Registered with the double type argument and read back as a plain double, so the product
        /// id has no null state here, unlike the work order and range ids.
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<Barcode>.RegisterRefId<double>(e => e.ProductId, ReferenceType.Normal);
        /// <summary>
        /// 产品Id
        /// </summary>
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        /// <summary>
        /// The ProductCode view reads Product.Code through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<Barcode>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// 产品
        /// </summary>
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        #endregion

        #region 属性

        /// <summary>
        /// Sn is the DisplayMember of the class and the value BarcodeController looks barcodes up
        /// by, singly, in batches and per work order. BarcodeConfig indexes its column. If several
        /// rows share an Sn, GetBarcode returns only the first row its query yields.
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> SnProperty = P<Barcode>.Register(e => e.Sn);
        /// <summary>
        /// 条码（SN）
        /// </summary>
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// GetBarcodeByLinkSn matches a scanned value against either Sn or LinkSn, so a barcode can
        /// be found by either of its two serials.
        /// </summary>
        [Label("关联序列号")]
        public static readonly Property<string> LinkSnProperty = P<Barcode>.Register(e => e.LinkSn);
        /// <summary>
        /// 关联序列号（检验、刻标采集时与条码绑定的另一序列号）
        /// </summary>
        public string LinkSn
        {
            get { return GetProperty(LinkSnProperty); }
            set { SetProperty(LinkSnProperty, value); }
        }

        /// <summary>
        /// Qty is a decimal, so a barcode can stand for a fractional quantity. The class does not
        /// tie it to BoxesQty.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<Barcode>.Register(e => e.Qty);
        /// <summary>
        /// 条码代表的产品数量
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// IsScraped and IsPending are separate booleans, so a barcode can carry both at once. No
        /// state enum here makes them exclusive.
        /// </summary>
        [Label("是否报废")]
        public static readonly Property<bool> IsScrapedProperty = P<Barcode>.Register(e => e.IsScraped);
        /// <summary>
        /// 是否报废
        /// </summary>
        public bool IsScraped
        {
            get { return GetProperty(IsScrapedProperty); }
            set { SetProperty(IsScrapedProperty, value); }
        }

        [Label("是否挂起")]
        public static readonly Property<bool> IsPendingProperty = P<Barcode>.Register(e => e.IsPending);
        /// <summary>
        /// 是否挂起
        /// </summary>
        public bool IsPending
        {
            get { return GetProperty(IsPendingProperty); }
            set { SetProperty(IsPendingProperty, value); }
        }

        /// <summary>
        /// UdiCode is a free string beside Sn. None of the BarcodeController lookups search it.
        /// </summary>
        [Label("UDI码")]
        public static readonly Property<string> UdiCodeProperty = P<Barcode>.Register(e => e.UdiCode);
        /// <summary>
        /// UDI码
        /// </summary>
        public string UdiCode
        {
            get { return GetProperty(UdiCodeProperty); }
            set { SetProperty(UdiCodeProperty, value); }
        }

        /// <summary>
        /// BoxesQty is a decimal, so it can hold a part-box count. It is set on its own and is not
        /// derived from Qty.
        /// </summary>
        [Label("箱数")]
        public static readonly Property<decimal> BoxesQtyProperty = P<Barcode>.Register(e => e.BoxesQty);
        public decimal BoxesQty
        {
            get { return GetProperty(BoxesQtyProperty); }
            set { SetProperty(BoxesQtyProperty, value); }
        }

        [Label("是否尾数")]
        public static readonly Property<bool> IsMantissaProperty = P<Barcode>.Register(e => e.IsMantissa);
        public bool IsMantissa
        {
            get { return GetProperty(IsMantissaProperty); }
            set { SetProperty(IsMantissaProperty, value); }
        }

        /// <summary>
        /// PrintedState uses BarcodeState from BarcodeRange.cs, where Unprinted is 0 and Printed is
        /// 10. A stored number other than these two matches neither member.
        /// </summary>
        [Label("打印状态")]
        public static readonly Property<BarcodeState> PrintedStateProperty = P<Barcode>.Register(e => e.PrintedState);
        public BarcodeState PrintedState
        {
            get { return GetProperty(PrintedStateProperty); }
            set { SetProperty(PrintedStateProperty, value); }
        }

        /// <summary>
        /// Links the barcode to the range it was issued from. The accessor pair uses the nullable
        /// reference helpers and a double? type.
        /// </summary>
        [Label("条码段")]
        public static readonly IRefIdProperty RangeIdProperty = P<Barcode>.RegisterRefId(e => e.RangeId, ReferenceType.Normal);
        public double? RangeId
        {
            get { return (double?)GetRefNullableId(RangeIdProperty); }
            set { SetRefNullableId(RangeIdProperty, value); }
        }
        /// <summary>
        /// BarcodeRange is abstract, so any entity loaded through this reference is an instance of
        /// one of its concrete subclasses.
        /// </summary>
        public static readonly RefEntityProperty<BarcodeRange> RangeProperty = P<Barcode>.RegisterRef(e => e.Range, RangeIdProperty);
        public BarcodeRange Range
        {
            get { return GetRefEntity(RangeProperty); }
            set { SetRefEntity(RangeProperty, value); }
        }

        /// <summary>
        /// ProductBatch is free text, like the field of the same name on ItemLabel. Neither class
        /// links the two.
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<Barcode>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        #endregion

        #region 视图属性

        /// <summary>
        /// View property registered with RegisterView and a path through Product. It has only a
        /// getter, so change the Product reference to change it.
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<Barcode>.RegisterView(e => e.ProductCode, p => p.Product.Code);
        /// <summary>
        /// 产品编码
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
        }

        /// <summary>
        /// Read-only in the same way as ProductCode, following WorkOrder.No instead.
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WONoProperty = P<Barcode>.RegisterView(e => e.WONo, p => p.WorkOrder.No);
        /// <summary>
        /// 工单号
        /// </summary>
        public string WONo
        {
            get { return GetProperty(WONoProperty); }
        }

        #endregion
    }

    internal class BarcodeConfig : EntityConfig<Barcode>
    {
        protected override void ConfigMeta()
        {
            // Maps Barcode to BC_BARCODE. The next two lines index Sn and WorkOrderId, the columns
            // that BarcodeController filters by.
            Meta.MapTable("BC_BARCODE").MapAllProperties();
            Meta.Property(Barcode.SnProperty).ColumnMeta.HasIndex();
            Meta.Property(Barcode.WorkOrderIdProperty).ColumnMeta.HasIndex();
        }
    }
}

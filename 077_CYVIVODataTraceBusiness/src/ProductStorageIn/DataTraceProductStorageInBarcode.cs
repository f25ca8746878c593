/*
 * Describes one finished-goods storage-in barcode record kept for tracing: bill number and date,
 * work order, item name, code and spec, barcode text, quantity, the linked trace main data and the
 * barcode's source id. Each field is a managed property, a static registration paired with an
 * instance accessor that reads and writes through GetProperty and SetProperty, so no accessor has
 * a backing field of its own. DataTraceProductStorageInBarcodeConfig maps the entity to its table,
 * and the storage-in controller lists records by trace main data id.
 */
using CYVIVO.Common.Prints;
using CYVIVO.DataTrace.Business.ProductStorageIn;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using System;

namespace CYVIVO.DataTrace.Business.ProductStorageIn
{
    [Serializable]
    [ObjectModel.Label("成品入库条码")]
    [RootEntity]
    [BillPrintable(typeof(ProductStorageInBarcodePrintable))]
    public class DataTraceProductStorageInBarcode : Base.Common.DataTraceEntityBase
    {
        /// <summary>
        /// 单据号
        /// </summary>
        [ObjectModel.Label("入库单")]
        public static readonly Property<string> InStorageBillNoProperty = P<DataTraceProductStorageInBarcode>.Register(e => e.InStorageBillNo);
        public string InStorageBillNo
        {
            get { return GetProperty(InStorageBillNoProperty); }
            set { SetProperty(InStorageBillNoProperty, value); }
        }

        [ObjectModel.Label("单据日期")]
        public static readonly Property<DateTime> BillCreateDateProperty = P<DataTraceProductStorageInBarcode>.Register(e => e.BillCreateDate);
        public DateTime BillCreateDate
        {
            get { return GetProperty(BillCreateDateProperty); }
            set { SetProperty(BillCreateDateProperty, value); }
        }

        [ObjectModel.Label("生产订单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<DataTraceProductStorageInBarcode>.Register(e => e.WorkOrderNo);
        /// <summary>
        /// Kept as text only; the entity holds no reference to a work order record.
        /// </summary>
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
            set { SetProperty(WorkOrderNoProperty, value); }
        }

        [ObjectModel.Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DataTraceProductStorageInBarcode>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [ObjectModel.Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DataTraceProductStorageInBarcode>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [ObjectModel.Label("物料型号")]
        public static readonly Property<string> ItemSpecProperty = P<DataTraceProductStorageInBarcode>.Register(e => e.ItemSpec);
        public string ItemSpec
        {
            get { return GetProperty(ItemSpecProperty); }
            set { SetProperty(ItemSpecProperty, value); }
        }

        [ObjectModel.Label("入库条码")]
        public static readonly Property<string> BarcodeProperty = P<DataTraceProductStorageInBarcode>.Register(e => e.Barcode);
        /// <summary>
        /// Barcode text; the numeric id of the same barcode is kept separately in BarcodeId.
        /// </summary>
        public string Barcode
        {
            get { return GetProperty(BarcodeProperty); }
            set { SetProperty(BarcodeProperty, value); }
        }

        [ObjectModel.Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<DataTraceProductStorageInBarcode>.Register(e => e.Qty);
        /// <summary>
        /// Decimal keeps fractional quantities exact, unlike the double type used for the id
        /// fields.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Strong reference with notNull false, so a barcode row may exist without trace main data.
        /// The config indexes this column because records are listed by main data id.
        /// </summary>
        [ObjectModel.Label("追溯主数据")]
        public static readonly IRefIdProperty TraceMainDataIdProperty = P<DataTraceProductStorageInBarcode>.RegisterRefId(e => e.TraceMainDataId, ReferenceType.Strong, notNull: false);
        public double TraceMainDataId
        {
            get { return (double)GetRefId(TraceMainDataIdProperty); }
            set { SetRefId(TraceMainDataIdProperty, value); }
        }
        /// <summary>
        /// Registered on TraceMainDataIdProperty, so the entity reference and the stored id
        /// describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<TraceMainData> TraceMainDataProperty = P<DataTraceProductStorageInBarcode>.RegisterRef(e => e.TraceMainData, TraceMainDataIdProperty);
        public TraceMainData TraceMainData
        {
            get { return GetRefEntity(TraceMainDataProperty); }
            set { SetRefEntity(TraceMainDataProperty, value); }
        }

        /// <summary>
        /// 条码原始ID
        /// </summary>
        [ObjectModel.Label("入库条码ID")]
        public static readonly Property<double> BarcodeIdProperty = P<DataTraceProductStorageInBarcode>.Register(e => e.BarcodeId);
        /// <summary>
        /// A plain double value rather than a registered reference, so nothing ties it to another
        /// entity.
        /// </summary>
        public double BarcodeId
        {
            get { return GetProperty(BarcodeIdProperty); }
            set { SetProperty(BarcodeIdProperty, value); }
        }
    }
}

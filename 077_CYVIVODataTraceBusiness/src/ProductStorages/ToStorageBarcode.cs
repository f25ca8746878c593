/*
 * Defines the stored record for a finished-goods barcode waiting to go into storage: its quantity,
 * its work order id, and an optional in-storage bill id. It is mapped onto table
 * PI_TO_STORAGE_BARCODE. Each property pairs a registered static Property field with an accessor.
 * Reads and writes go through GetProperty and SetProperty, so the values live in the
 * managed-property store rather than in backing fields.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ProductIntfc.ProductStorages
{
    /// <summary>
    /// 待入库条码：工单完工后待入库的成品条码；入库后记下所属入库单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("待入库条码")]
    public class ToStorageBarcode : DataEntity
    {
        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> BarcodeProperty = P<ToStorageBarcode>.Register(e => e.Barcode);
        public string Barcode
        {
            get { return this.GetProperty(BarcodeProperty); }
            set { this.SetProperty(BarcodeProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ToStorageBarcode>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 入库工单Id
        /// </summary>
        [Label("入库工单")]
        public static readonly Property<double> StorageWorkOrderIdProperty = P<ToStorageBarcode>.Register(e => e.StorageWorkOrderId);
        public double StorageWorkOrderId
        {
            get { return this.GetProperty(StorageWorkOrderIdProperty); }
            set { this.SetProperty(StorageWorkOrderIdProperty, value); }
        }

        /// <summary>
        /// 入库单Id，为空表示尚未入库
        /// </summary>
        [Label("入库单")]
        public static readonly Property<double?> InStorageBillIdProperty = P<ToStorageBarcode>.Register(e => e.InStorageBillId);
        /// <summary>
        /// Per its summary, a null InStorageBillId means the barcode is not yet stored. A zero id
        /// is a separate, non-null value and does not carry that meaning.
        /// </summary>
        public double? InStorageBillId
        {
            get { return this.GetProperty(InStorageBillIdProperty); }
            set { this.SetProperty(InStorageBillIdProperty, value); }
        }
    }

    /// <summary>
    /// 待入库条码配置
    /// </summary>
    internal class ToStorageBarcodeConfig : EntityConfig<ToStorageBarcode>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties gives every registered property a column. The two indexes support
            // queries that filter by barcode or by storage work order id.
            Meta.MapTable("PI_TO_STORAGE_BARCODE").MapAllProperties();
            Meta.Property(ToStorageBarcode.BarcodeProperty).ColumnMeta.HasIndex();
            Meta.Property(ToStorageBarcode.StorageWorkOrderIdProperty).ColumnMeta.HasIndex();
        }
    }
}

/*
 * Stores a barcode's finished quantity as its own root entity in PI_TO_STORAGE_BARCODE_DTL,
 * indexed on Barcode. It holds no id pointing to a ToStorageBarcode, so a detail and a waiting
 * barcode can only be related through their shared barcode string.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ProductIntfc.ProductStorages
{
    /// <summary>
    /// 待入库条码明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("待入库条码明细")]
    public class ToStorageBarcodeDetail : DataEntity
    {
        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> BarcodeProperty = P<ToStorageBarcodeDetail>.Register(e => e.Barcode);
        public string Barcode
        {
            get { return this.GetProperty(BarcodeProperty); }
            set { this.SetProperty(BarcodeProperty, value); }
        }

        /// <summary>
        /// 完工数量
        /// </summary>
        [Label("完工数量")]
        public static readonly Property<decimal> FinishQtyProperty = P<ToStorageBarcodeDetail>.Register(e => e.FinishQty);
        public decimal FinishQty
        {
            get { return this.GetProperty(FinishQtyProperty); }
            set { this.SetProperty(FinishQtyProperty, value); }
        }
    }

    /// <summary>
    /// 待入库条码明细配置
    /// </summary>
    internal class ToStorageBarcodeDetailConfig : EntityConfig<ToStorageBarcodeDetail>
    {
        protected override void ConfigMeta()
        {
            // Only the barcode column gets an index. A filter on FinishQty alone has no index
            // support.
            Meta.MapTable("PI_TO_STORAGE_BARCODE_DTL").MapAllProperties();
            Meta.Property(ToStorageBarcodeDetail.BarcodeProperty).ColumnMeta.HasIndex();
        }
    }
}

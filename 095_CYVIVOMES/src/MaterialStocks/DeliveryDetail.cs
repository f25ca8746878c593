/*
 * Holds one delivered batch: its batch barcode, the raw-material batch barcode it came from, lot,
 * quantity sent out, production scheme code, color masterbatch and delivery time. All fields are
 * plain values with no entity references, so other records can link to it only by matching these
 * strings. DeliveryDetailConfig maps the class to table MES_DELIVERY_DETAIL with all properties.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.MaterialStocks
{
    /// <summary>
    /// 配送明细：按批次条码配送（出库）的物料批次
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("配送明细")]
    public class DeliveryDetail : DataEntity
    {
        /// <summary>
        /// The pair BatchBarCode and MaterialBatchBarCode has the same shape as in WipMaterial; any
        /// link between the two goes through equal string values.
        /// </summary>
        [Label("批次条码")]
        public static readonly Property<string> BatchBarCodeProperty = P<DeliveryDetail>.Register(e => e.BatchBarCode);
        public string BatchBarCode { get => GetProperty(BatchBarCodeProperty); set => SetProperty(BatchBarCodeProperty, value); }

        [Label("原料批次条码")]
        public static readonly Property<string> MaterialBatchBarCodeProperty = P<DeliveryDetail>.Register(e => e.MaterialBatchBarCode);
        public string MaterialBatchBarCode { get => GetProperty(MaterialBatchBarCodeProperty); set => SetProperty(MaterialBatchBarCodeProperty, value); }

        [Label("批次")]
        public static readonly Property<string> LotProperty = P<DeliveryDetail>.Register(e => e.Lot);
        public string Lot { get => GetProperty(LotProperty); set => SetProperty(LotProperty, value); }

        /// <summary>
        /// A decimal quantity, so fractional outbound amounts are kept exactly.
        /// </summary>
        [Label("出库数量")]
        public static readonly Property<decimal> OutBatchQtyProperty = P<DeliveryDetail>.Register(e => e.OutBatchQty);
        public decimal OutBatchQty { get => GetProperty(OutBatchQtyProperty); set => SetProperty(OutBatchQtyProperty, value); }

        [Label("生产方案编码")]
        public static readonly Property<string> ProductionSchemeCodeProperty = P<DeliveryDetail>.Register(e => e.ProductionSchemeCode);
        public string ProductionSchemeCode { get => GetProperty(ProductionSchemeCodeProperty); set => SetProperty(ProductionSchemeCodeProperty, value); }

        [Label("色母")]
        public static readonly Property<string> ColorMasterBatchProperty = P<DeliveryDetail>.Register(e => e.ColorMasterBatch);
        public string ColorMasterBatch { get => GetProperty(ColorMasterBatchProperty); set => SetProperty(ColorMasterBatchProperty, value); }

        /// <summary>
        /// Holds the delivery time and is a non-nullable DateTime.
        /// </summary>
        [Label("配送时间")]
        public static readonly Property<DateTime> CreateMarkProperty = P<DeliveryDetail>.Register(e => e.CreateMark);
        public DateTime CreateMark { get => GetProperty(CreateMarkProperty); set => SetProperty(CreateMarkProperty, value); }
    }

    internal class DeliveryDetailConfig : EntityConfig<DeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_DELIVERY_DETAIL").MapAllProperties();
        }
    }
}

/*
 * Declares the properties of a view model for a material batch: item, warehouse, lot, barcode
 * strings, available quantity, colour master and material lot. Each value is registered once as a
 * static managed Property. Its accessor reads and writes through GetProperty and SetProperty
 * rather than a backing field. The Label attributes give each property its display caption.
 */
namespace CYVIVO.MES.ProductionNotes.ProductNoteBatchs
{
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 可领用的物料批次（草坪通知单选批次）：库存批次、批次条码与可用数
    /// </summary>
    public partial class ProdBatchViewModel
    {
        /// <summary>
        /// Each static Property object acts as the key for one value in every instance, so
        /// registering a new property needs both the static field and the accessor pointing at it.
        /// </summary>
        [Label("物料")]
        public static readonly Property<double> ItemIdProperty = P<ProdBatchViewModel>.Register(e => e.ItemId);
        public double ItemId { get => GetProperty(ItemIdProperty); set => SetProperty(ItemIdProperty, value); }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProdBatchViewModel>.Register(e => e.ItemName);
        public string ItemName { get => GetProperty(ItemNameProperty); set => SetProperty(ItemNameProperty, value); }

        /// <summary>
        /// Ids and names are separate properties that nothing here keeps in step, so a caller
        /// changing WarehouseId or ItemId also has to set the matching name.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double> WarehouseIdProperty = P<ProdBatchViewModel>.Register(e => e.WarehouseId);
        public double WarehouseId { get => GetProperty(WarehouseIdProperty); set => SetProperty(WarehouseIdProperty, value); }

        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<ProdBatchViewModel>.Register(e => e.WarehouseName);
        public string WarehouseName { get => GetProperty(WarehouseNameProperty); set => SetProperty(WarehouseNameProperty, value); }

        [Label("批次")]
        public static readonly Property<string> OutLotProperty = P<ProdBatchViewModel>.Register(e => e.OutLot);
        public string OutLot { get => GetProperty(OutLotProperty); set => SetProperty(OutLotProperty, value); }

        /// <summary>
        /// LubName, BatchBarCode and OutLot are independent strings; setting one does not fill in
        /// the others.
        /// </summary>
        [Label("领用批次条码")]
        public static readonly Property<string> LubNameProperty = P<ProdBatchViewModel>.Register(e => e.LubName);
        public string LubName { get => GetProperty(LubNameProperty); set => SetProperty(LubNameProperty, value); }

        [Label("批次条码")]
        public static readonly Property<string> BatchBarCodeProperty = P<ProdBatchViewModel>.Register(e => e.BatchBarCode);
        public string BatchBarCode { get => GetProperty(BatchBarCodeProperty); set => SetProperty(BatchBarCodeProperty, value); }

        /// <summary>
        /// The quantity is decimal while the ids are double, so quantity sums stay exact in base
        /// ten.
        /// </summary>
        [Label("可用数量")]
        public static readonly Property<decimal> OutBatchQtyProperty = P<ProdBatchViewModel>.Register(e => e.OutBatchQty);
        public decimal OutBatchQty { get => GetProperty(OutBatchQtyProperty); set => SetProperty(OutBatchQtyProperty, value); }

        [Label("物料色母")]
        public static readonly Property<string> MaterialMasterBatchProperty = P<ProdBatchViewModel>.Register(e => e.MaterialMasterBatch);
        public string MaterialMasterBatch { get => GetProperty(MaterialMasterBatchProperty); set => SetProperty(MaterialMasterBatchProperty, value); }

        [Label("物料批次")]
        public static readonly Property<string> MaterialLotProperty = P<ProdBatchViewModel>.Register(e => e.MaterialLot);
        public string MaterialLot { get => GetProperty(MaterialLotProperty); set => SetProperty(MaterialLotProperty, value); }
    }
}

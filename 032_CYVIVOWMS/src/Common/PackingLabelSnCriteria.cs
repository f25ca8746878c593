/*
 * Holds the filter values for a packing-label serial-number query and passes itself to
 * PackingLabelSnService, whose GetPackingLabelSns produces the EntityList that Fetch returns. Each
 * filter is a registered managed property, read and written through GetProperty and SetProperty.
 * Warehouse, ERP sub-warehouse and storage location are instead pairs of a reference-id property
 * and a reference-entity property bound to that id. The constructor seeds the creation-date range,
 * so a new criteria object starts limited to recent days, while the other filters keep their
 * property defaults.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Common
{
    [Serializable]
    [QueryEntity]
    [Label("序列号状态表查询")]
    public class PackingLabelSnCriteria : Criteria
    {
        /// <summary>
        /// Builds a fresh DateRange with the Date part and the Last7Days range type, so a default
        /// query covers the last seven days; a caller wanting a wider window must change or replace
        /// CreateDate before Fetch runs.
        /// </summary>
        public PackingLabelSnCriteria()
        {
            this.CreateDate = new DateRange();
            this.CreateDate.DateTimePart = DateTimePart.Date;
            this.CreateDate.DateRangeType = DateRangeType.Last7Days;
        }

        /// <summary>
        /// Barcode filter; the Label text on each property is the caption shown for it.
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> NoProperty = P<PackingLabelSnCriteria>.Register(e => e.No);

        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// Nullable, so the criteria can carry no serial-number state at all; OnhandState below
        /// follows the same pattern.
        /// </summary>
        [Label("状态")]
        public static readonly Property<SNState?> SNStateProperty = P<PackingLabelSnCriteria>.Register(e => e.SNState);

        public SNState? SNState
        {
            get { return this.GetProperty(SNStateProperty); }
            set { this.SetProperty(SNStateProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PackingLabelSnCriteria>.Register(p => p.ItemCode);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PackingLabelSnCriteria>.Register(p => p.ItemName);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        [Label("物料批次号")]
        public static readonly Property<string> LotCodeProperty = P<PackingLabelSnCriteria>.Register(p => p.LotCode);
        public string LotCode
        {
            get { return this.GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// Warehouse filter; WarehouseProperty is registered on top of WarehouseIdProperty, so the
        /// entity and the id share one reference.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<PackingLabelSnCriteria>.RegisterRefId(i => i.WarehouseId, ReferenceType.Default);
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<PackingLabelSnCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// The id is read through GetRefNullableId and cast to Double?, so an absent warehouse can
        /// surface as null.
        /// </summary>
        public Double? WarehouseId
        {
            get { return (Double?)this.GetRefNullableId(WarehouseIdProperty); }
            set { this.SetRefNullableId(WarehouseIdProperty, value); }
        }
        public Warehouse Warehouse
        {
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// ERP sub-warehouse filter, built with the same id-plus-entity pairing as Warehouse.
        /// </summary>
        [Label("ERP子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<PackingLabelSnCriteria>.RegisterRefId(i => i.ErpWarehouseId, ReferenceType.Default);
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<PackingLabelSnCriteria>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        /// <summary>
        /// Unlike WarehouseId and StorageLocationId, this id goes through GetRefId and SetRefId,
        /// though it is still exposed as Double?.
        /// </summary>
        public Double? ErpWarehouseId
        {
            get { return (Double?)this.GetRefId(ErpWarehouseIdProperty); }
            set { this.SetRefId(ErpWarehouseIdProperty, value); }
        }
        public ErpWarehouse ErpWarehouse
        {
            get { return this.GetRefEntity(ErpWarehouseProperty); }
            set { this.SetRefEntity(ErpWarehouseProperty, value); }
        }

        /// <summary>
        /// Storage-location filter, using the same nullable id and entity pairing as Warehouse.
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<PackingLabelSnCriteria>.RegisterRefId(i => i.StorageLocationId, ReferenceType.Default);
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<PackingLabelSnCriteria>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public Double? StorageLocationId
        {
            get { return (Double?)this.GetRefNullableId(StorageLocationIdProperty); }
            set { this.SetRefNullableId(StorageLocationIdProperty, value); }
        }
        public StorageLocation StorageLocation
        {
            get { return this.GetRefEntity(StorageLocationProperty); }
            set { this.SetRefEntity(StorageLocationProperty, value); }
        }

        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<PackingLabelSnCriteria>.Register(p => p.Lpn);
        public string Lpn
        {
            get { return this.GetProperty(LpnProperty); }
            set { this.SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// Holds a whole DateRange object; assigning a new one discards the Last7Days default set
        /// in the constructor.
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<PackingLabelSnCriteria>.Register(p => p.CreateDate);
        public DateRange CreateDate
        {
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Parent barcode filter, for the label this serial number is packed under.
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<String> PackageNoProperty = P<PackingLabelSnCriteria>.Register(e => e.PackageNo);

        public String PackageNo
        {
            get { return this.GetProperty(PackageNoProperty); }
            set { this.SetProperty(PackageNoProperty, value); }
        }

        [Label("库存状态")]
        public static readonly Property<OnhandState?> OnhandStateProperty = P<PackingLabelSnCriteria>.Register(p => p.OnhandState);
        public OnhandState? OnhandState
        {
            get { return this.GetProperty(OnhandStateProperty); }
            set { this.SetProperty(OnhandStateProperty, value); }
        }

        [Label("生产批次")]
        public static readonly Property<String> ProductBatchProperty = P<PackingLabelSnCriteria>.Register(e => e.ProductBatch);

        public String ProductBatch
        {
            get { return this.GetProperty(ProductBatchProperty); }
            set { this.SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// BOM version filter, held as a plain number string.
        /// </summary>
        [Label("BOM版本")]
        public static readonly Property<String> FBomIdFNumberProperty = P<PackingLabelSnCriteria>.Register(p => p.FBomIdFNumber);
        public String FBomIdFNumber
        {
            get { return this.GetProperty(FBomIdFNumberProperty); }
            set { this.SetProperty(FBomIdFNumberProperty, value); }
        }

        /// <summary>
        /// Resolves PackingLabelSnService from AppRuntime.Service on each call and hands over this
        /// whole object, so every filter above reaches GetPackingLabelSns. The explicit cast throws
        /// InvalidCastException if AppRuntime.Service does not implement IServiceResolver.
        /// </summary>
        protected override EntityList Fetch()
        {
            return ((IServiceResolver)AppRuntime.Service).Resolve<PackingLabelSnService>().GetPackingLabelSns(this);
        }
    }
}

/*
 * Ties a supplier to an ERP subinventory, a warehouse code and a storage location, and maps that
 * record onto table WH_SUPPLIER_ERP_WH. The supplier link is non-nullable, while the ERP
 * subinventory and location links are nullable. ErpWarehouseCode and WarehouseCode are plain
 * strings stored beside the links, and the ERP subinventory code is what lists display.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.CSM.Suppliers;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 供应商与Erp子库的对应：供应商的货收到哪个Erp子库（及其仓库、库位）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("供应商Erp子库")]
    [DisplayMember(nameof(ErpWarehouseCode))]
    public class SupplierErpWarehouse : DataEntity
    {
        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<SupplierErpWarehouse>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable: the id is read through GetRefId and cast to double, so every record
        /// carries a numeric supplier id.
        /// </summary>
        public double SupplierId
        {
            get { return (double)GetRefId(SupplierIdProperty); }
            set { SetRefId(SupplierIdProperty, value); }
        }
        /// <summary>
        /// Supplier comes from CYVIVO.CSM.Suppliers, outside this namespace, and follows
        /// SupplierIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<SupplierErpWarehouse>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        /// <summary>
        /// Erp子库
        /// </summary>
        [Label("Erp子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<SupplierErpWarehouse>.RegisterRefId(e => e.ErpWarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, unlike SupplierId, so a record may exist without a linked ERP subinventory.
        /// </summary>
        public double? ErpWarehouseId
        {
            get { return (double?)GetRefNullableId(ErpWarehouseIdProperty); }
            set { SetRefNullableId(ErpWarehouseIdProperty, value); }
        }
        /// <summary>
        /// Follows ErpWarehouseIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<SupplierErpWarehouse>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        public ErpWarehouse ErpWarehouse
        {
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }

        /// <summary>
        /// Erp子库编码
        /// </summary>
        [Label("Erp子库编码")]
        public static readonly Property<string> ErpWarehouseCodeProperty = P<SupplierErpWarehouse>.Register(e => e.ErpWarehouseCode);
        /// <summary>
        /// Stored apart from ErpWarehouseId, so it can be read without loading the ErpWarehouse;
        /// this class does not keep the two in step.
        /// </summary>
        public string ErpWarehouseCode
        {
            get { return GetProperty(ErpWarehouseCodeProperty); }
            set { SetProperty(ErpWarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<SupplierErpWarehouse>.Register(e => e.WarehouseCode);
        /// <summary>
        /// Warehouse code as text only; this entity has no warehouse reference.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<SupplierErpWarehouse>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// Nullable location link; null means no location is set.
        /// </summary>
        public double? StorageLocationId
        {
            get { return (double?)GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<SupplierErpWarehouse>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

    }

    /// <summary>
    /// 供应商Erp子库映射到表 WH_SUPPLIER_ERP_WH
    /// </summary>
    internal class SupplierErpWarehouseConfig : EntityConfig<SupplierErpWarehouse>
    {
        protected override void ConfigMeta()
        {
            // All properties are mapped onto WH_SUPPLIER_ERP_WH, and phantoms are enabled as for
            // the other entities here.
            Meta.MapTable("WH_SUPPLIER_ERP_WH").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

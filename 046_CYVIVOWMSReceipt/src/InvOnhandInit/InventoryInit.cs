/*
 * Defines the root entity for initial inventory records: an item, warehouse and storage location
 * with quantity, lot, serial, package, LPN, owner, project and status values, plus flags, a
 * timestamp and a print count. Each value lives in a static descriptor registered through
 * P<InventoryInit>, and each instance property only forwards to GetProperty/SetProperty or
 * GetRefId/SetRefId, so the descriptor is the storage, not a backing field. Foreign keys come in
 * pairs: a double id property and an entity property registered against that id. Read-only view
 * properties pull code, name, unit and the extension flag from Item, and the location code from
 * StorageLocation. InventoryInitConfig maps the entity and all its properties to a table, and
 * InventoryInitCriteria is the declared query condition type.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.Receipt.InvOnhandInit
{
    /// <summary>
    /// 库存初始化
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(InventoryInitCriteria))]
    [Label("库存初始化")]
    public class InventoryInit : DataEntity
    {
        /// <summary>
        /// Item reference id, registered as a double with ReferenceType.Normal; the getter casts
        /// the stored id back to double to match that registration.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<InventoryInit>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// The Item entity property is registered against ItemIdProperty, so ItemId and Item
        /// describe one reference; the view properties at the end of the class read Code, Name,
        /// UnitName and EnableExtendProperty through it.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<InventoryInit>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Warehouse reference, built the same way as the item pair: a double id plus a Warehouse
        /// entity property tied to that id.
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<InventoryInit>.RegisterRefId<double>(e => e.WarehouseId, ReferenceType.Normal);
        public double WarehouseId
        {
            get { return (double)this.GetRefId(WarehouseIdProperty); }
            set { this.SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<InventoryInit>.RegisterRef<CYVIVO.Warehouses.Warehouse>(e => e.Warehouse, WarehouseIdProperty);
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Storage location reference; LocationCode further down is read through
        /// StorageLocationProperty.
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<InventoryInit>.RegisterRefId<double>(e => e.StorageLocationId, ReferenceType.Normal);
        public double StorageLocationId
        {
            get { return (double)this.GetRefId(StorageLocationIdProperty); }
            set { this.SetRefId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Warehouses.StorageLocation> StorageLocationProperty = P<InventoryInit>.RegisterRef<CYVIVO.Warehouses.StorageLocation>(e => e.StorageLocation, StorageLocationIdProperty);
        public CYVIVO.Warehouses.StorageLocation StorageLocation
        {
            get { return this.GetRefEntity(StorageLocationProperty); }
            set { this.SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// Quantity is a decimal, so fractional amounts are kept without binary floating-point
        /// rounding.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<InventoryInit>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return this.GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<InventoryInit>.Register(e => e.LotCode);
        public string LotCode
        {
            get { return this.GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// The serial number is a plain string; nothing in this class checks it against
        /// IsSerialNumber or Qty.
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<InventoryInit>.Register(e => e.Sn);
        public string Sn
        {
            get { return this.GetProperty(SnProperty); }
            set { this.SetProperty(SnProperty, value); }
        }

        [Label("包装号")]
        public static readonly Property<string> PackageNoProperty = P<InventoryInit>.Register(e => e.PackageNo);
        public string PackageNo
        {
            get { return this.GetProperty(PackageNoProperty); }
            set { this.SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// LPN is kept as a plain string, not as a reference, so no link to another entity is
        /// registered for it.
        /// </summary>
        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<InventoryInit>.Register(e => e.Lpn);
        public string Lpn
        {
            get { return this.GetProperty(LpnProperty); }
            set { this.SetProperty(LpnProperty, value); }
        }

        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<InventoryInit>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get { return this.GetProperty(ProductBatchProperty); }
            set { this.SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// The extension property code and its name are stored side by side as strings;
        /// IsHasItemExtProp, read from the Item, tells whether the item has extension properties
        /// enabled.
        /// </summary>
        [Label("项目料号")]
        public static readonly Property<string> ItemExtPropProperty = P<InventoryInit>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return this.GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }

        [Label("项目料号名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<InventoryInit>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Owner, project number and task number are free-text codes with no reference registered
        /// for any of them.
        /// </summary>
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<InventoryInit>.Register(e => e.StorerCode);
        public string StorerCode
        {
            get { return this.GetProperty(StorerCodeProperty); }
            set { this.SetProperty(StorerCodeProperty, value); }
        }

        [Label("项目号")]
        public static readonly Property<string> ProjectNoProperty = P<InventoryInit>.Register(e => e.ProjectNo);
        public string ProjectNo
        {
            get { return this.GetProperty(ProjectNoProperty); }
            set { this.SetProperty(ProjectNoProperty, value); }
        }

        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<InventoryInit>.Register(e => e.TaskNo);
        public string TaskNo
        {
            get { return this.GetProperty(TaskNoProperty); }
            set { this.SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// Stock status is typed as OnhandState from the inventory on-hand namespace and stored
        /// through a typed Property&lt;OnhandState&gt;.
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState> OnhandStateProperty = P<InventoryInit>.Register(e => e.OnhandState);
        public OnhandState OnhandState
        {
            get { return this.GetProperty(OnhandStateProperty); }
            set { this.SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// The serial-number flag is stored as its own value on this entity, unlike the view
        /// properties at the end, which are read from Item.
        /// </summary>
        [Label("是否序列号物料")]
        public static readonly Property<bool> IsSerialNumberProperty = P<InventoryInit>.Register(e => e.IsSerialNumber);
        public bool IsSerialNumber
        {
            get { return this.GetProperty(IsSerialNumberProperty); }
            set { this.SetProperty(IsSerialNumberProperty, value); }
        }

        /// <summary>
        /// IsInit, GenerateFlag, CollectDate, PrintCount and IsGeneratePrint hold processing state;
        /// this class only stores them and never sets any of them itself.
        /// </summary>
        [Label("是否初始化")]
        public static readonly Property<bool> IsInitProperty = P<InventoryInit>.Register(e => e.IsInit);
        public bool IsInit
        {
            get { return this.GetProperty(IsInitProperty); }
            set { this.SetProperty(IsInitProperty, value); }
        }

        [Label("入库单号")]
        public static readonly Property<string> AsnNoProperty = P<InventoryInit>.Register(e => e.AsnNo);
        public string AsnNo
        {
            get { return this.GetProperty(AsnNoProperty); }
            set { this.SetProperty(AsnNoProperty, value); }
        }

        [Label("生成批次标识")]
        public static readonly Property<string> GenerateFlagProperty = P<InventoryInit>.Register(e => e.GenerateFlag);
        public string GenerateFlag
        {
            get { return this.GetProperty(GenerateFlagProperty); }
            set { this.SetProperty(GenerateFlagProperty, value); }
        }

        /// <summary>
        /// CollectDate is nullable, so null is a legal value until a time is assigned.
        /// </summary>
        [Label("初始化时间")]
        public static readonly Property<DateTime?> CollectDateProperty = P<InventoryInit>.Register(e => e.CollectDate);
        public DateTime? CollectDate
        {
            get { return this.GetProperty(CollectDateProperty); }
            set { this.SetProperty(CollectDateProperty, value); }
        }

        /// <summary>
        /// PrintCount is a plain int; the entity has no increment logic of its own, so callers must
        /// update it.
        /// </summary>
        [Label("打印次数")]
        public static readonly Property<int> PrintCountProperty = P<InventoryInit>.Register(e => e.PrintCount);
        public int PrintCount
        {
            get { return this.GetProperty(PrintCountProperty); }
            set { this.SetProperty(PrintCountProperty, value); }
        }

        [Label("是否已生成标签")]
        public static readonly Property<bool> IsGeneratePrintProperty = P<InventoryInit>.Register(e => e.IsGeneratePrint);
        public bool IsGeneratePrint
        {
            get { return this.GetProperty(IsGeneratePrintProperty); }
            set { this.SetProperty(IsGeneratePrintProperty, value); }
        }

        /// <summary>
        /// A view property: RegisterView binds ItemCode to Item.Code and exposes only a getter, so
        /// the value can't be assigned here and follows whatever Item is referenced.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InventoryInit>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InventoryInit>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<InventoryInit>.RegisterView(e => e.ItemUnitName, p => p.Item.UnitName);
        public string ItemUnitName
        {
            get { return this.GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// The extension-property flag is read from Item.EnableExtendProperty and has no setter on
        /// this entity.
        /// </summary>
        [Label("是否启用扩展属性")]
        public static readonly Property<bool> IsHasItemExtPropProperty = P<InventoryInit>.RegisterView(e => e.IsHasItemExtProp, p => p.Item.EnableExtendProperty);
        public bool IsHasItemExtProp
        {
            get { return this.GetProperty(IsHasItemExtPropProperty); }
        }

        /// <summary>
        /// The location code is read through the StorageLocation reference and, like the other
        /// views, has no setter.
        /// </summary>
        [Label("库位编码")]
        public static readonly Property<string> LocationCodeProperty = P<InventoryInit>.RegisterView(e => e.LocationCode, p => p.StorageLocation.Code);
        public string LocationCode
        {
            get { return this.GetProperty(LocationCodeProperty); }
        }
    }

    /// <summary>
    /// Entity configuration for InventoryInit; ConfigMeta maps the entity to its table and maps
    /// every registered property.
    /// </summary>
    internal class InventoryInitConfig : EntityConfig<InventoryInit>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}

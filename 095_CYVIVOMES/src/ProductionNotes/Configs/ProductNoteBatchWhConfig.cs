/*
 * Defines a module setting that stores one warehouse and one storage location for batches.
 * ProductNoteBatchWhConfig supplies the default value, in which both references are null.
 * ProductNoteBatchWhConfigValue holds the choice as two managed references, each an id property
 * paired with an entity property. Display turns the current choice into one line of text.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Common.Prints;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;

namespace CYVIVO.MES.ProductionNotes.Configs
{
    /// <summary>
    /// 指定批次仓库
    /// </summary>
    [System.ComponentModel.DisplayName("指定批次仓库")]
    [System.ComponentModel.Description("用于选择指定批次仓库和库位")]
    public class ProductNoteBatchWhConfig : ModuleConfig<ProductNoteBatchWhConfigValue>
    {
        /// <summary>
        ///  默认值
        /// </summary>
        public override ProductNoteBatchWhConfigValue DefaultValue { get { return defaultValue; } }
        /// <summary>
        /// Created once per config instance and returned by every DefaultValue call, so both the
        /// warehouse and the storage location start unset.
        /// </summary>
        private readonly ProductNoteBatchWhConfigValue defaultValue = new ProductNoteBatchWhConfigValue() { Warehouse = null, StorageLocation = null };
    }

    /// <summary>
    /// 指定批次仓库配置值
    /// </summary>
    [Label("指定批次仓库置值")]
    [RootEntity]
    [Serializable]
    public class ProductNoteBatchWhConfigValue : ConfigValue
    {
        /// <summary>
        /// WarehouseId
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<ProductNoteBatchWhConfigValue>.RegisterRefId(e => e.WarehouseId);
        /// <summary>
        ///  批次号所属仓库
        /// </summary>
        public double? WarehouseId
        {
            // Reads the nullable reference id through the managed property; null means no
            // warehouse is chosen.
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// 批次号所属仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<ProductNoteBatchWhConfigValue>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 批次号所属仓库
        /// </summary>
        public Warehouse Warehouse
        {
            // Resolved through WarehouseProperty, which is registered against WarehouseIdProperty,
            // so the entity and its id describe the same reference.
            get { return GetRefEntity<Warehouse>(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// StorageLocationId
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<ProductNoteBatchWhConfigValue>.RegisterRefId(e => e.StorageLocationId);
        /// <summary>
        ///  批次号所属库位
        /// </summary>
        public double? StorageLocationId
        {
            // Follows the same pattern as WarehouseId: a null id leaves the storage location
            // unset, whatever the warehouse is.
            get { return (double?)GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// 批次号所属库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<ProductNoteBatchWhConfigValue>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        /// <summary>
        /// 批次号所属库位
        /// </summary>
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity<StorageLocation>(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }
        public override string Display()
        {
            // NIL stands in for any reference that is not set, so the text always has both parts.
            var Str = "NIL";
            var strLocation = "NIL";
            if (Warehouse != null)
            {
                Str = $"{Warehouse.Name}";
            }
            if (StorageLocation != null)
            {
                strLocation = $"{StorageLocation.Name}";
            }

            // Fills both placeholders through L10nFormat; with a warehouse named W1 and no storage
            // location, the values passed are W1 and NIL.
            return "仓库:{0},库位:{1}".L10nFormat(Str, strLocation);
        }
    }
}

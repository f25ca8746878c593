/*
 * Holds one item's storage conditions as a persisted root entity: a separate-location flag,
 * temperature and humidity ranges with optional unit references, a free-text requirement and a
 * required item reference. Each scalar lives in a registered managed property that is read and
 * written through GetProperty and SetProperty. Each reference pairs an id property with an entity
 * property registered against that id. The config maps all properties to the Item_Storage table,
 * sets the requirement column length, indexes the item id and enables phantoms, and the
 * constructor seeds the two type enums.
 */
using System;
using CYVIVO.WMS.Common.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 仓储资料
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(TemplateUnitNoConfig))]
    [EntityWithConfig(typeof(HumidityUnitNoConfig))]
    [Label("仓储资料")]
    public class ItemStorage : DataEntity
    {
        /// <summary>
        /// 单独库位存放
        /// </summary>
        [Label("单独库位存放")]
        public static readonly Property<bool?> IsAloneDepositProperty = P<ItemStorage>.Register(e => e.IsAloneDeposit);
        /// <summary>
        /// 单独库位存放
        /// </summary>
        public bool? IsAloneDeposit
        {
            get { return GetProperty(IsAloneDepositProperty); }
            set { SetProperty(IsAloneDepositProperty, value); }
        }
        /// <summary>
        /// 温度起
        /// </summary>
        [Label("存储温度起")]
        public static readonly Property<decimal?> StorageTempStartProperty = P<ItemStorage>.Register(e => e.StorageTempStart);
        /// <summary>
        /// 温度起
        /// </summary>
        public decimal? StorageTempStart
        {
            // Either bound may be null, which leaves that end of the temperature range unset;
            // StorageTempEnd below is stored independently of this value.
            get { return GetProperty(StorageTempStartProperty); }
            set { SetProperty(StorageTempStartProperty, value); }
        }
        /// <summary>
        /// 温度止
        /// </summary>
        [Label("存储温度止")]
        public static readonly Property<decimal?> StorageTempEndProperty = P<ItemStorage>.Register(e => e.StorageTempEnd);
        /// <summary>
        /// 温度止
        /// </summary>
        public decimal? StorageTempEnd
        {
            get { return GetProperty(StorageTempEndProperty); }
            set { SetProperty(StorageTempEndProperty, value); }
        }
        /// <summary>
        /// 湿度起
        /// </summary>
        [Label("存储湿度起")]
        public static readonly Property<decimal?> StorageHumStartProperty = P<ItemStorage>.Register(e => e.StorageHumStart);
        /// <summary>
        /// 湿度起
        /// </summary>
        public decimal? StorageHumStart
        {
            // As with temperature, each humidity bound is a separate nullable value, so a range
            // can be open at either end.
            get { return GetProperty(StorageHumStartProperty); }
            set { SetProperty(StorageHumStartProperty, value); }
        }
        /// <summary>
        /// 湿度止
        /// </summary>
        [Label("存储湿度止")]
        public static readonly Property<decimal?> StorageHumEndProperty = P<ItemStorage>.Register(e => e.StorageHumEnd);
        /// <summary>
        /// 湿度止
        /// </summary>
        public decimal? StorageHumEnd
        {
            get { return GetProperty(StorageHumEndProperty); }
            set { SetProperty(StorageHumEndProperty, value); }
        }
        /// <summary>
        /// 存储要求
        /// </summary>
        [MaxLength(4000)]
        [Label("存储要求")]
        public static readonly Property<string> StroageRequireProperty = P<ItemStorage>.Register(e => e.StroageRequire);
        /// <summary>
        /// 存储要求
        /// </summary>
        public string StroageRequire
        {
            // Free text of up to 4000 characters, a limit declared on the property and repeated on
            // the column in the config below.
            get { return GetProperty(StroageRequireProperty); }
            set { SetProperty(StroageRequireProperty, value); }
        }
        /// <summary>
        /// 存储温度单位
        /// </summary>
        [Label("存储温度单位")]
        public static readonly IRefIdProperty StorageTempUnitIdProperty = P<ItemStorage>.RegisterRefId<double>(e => e.StorageTempUnitId);
        /// <summary>
        /// Nullable id: the framework's result is cast to double?, so an item without a temperature
        /// unit reads as null rather than 0.
        /// </summary>
        public double? StorageTempUnitId
        {
            get { return (double?)GetRefNullableId(StorageTempUnitIdProperty); }
            // Written with the FromLocal change source, like the other id setters in this class.
            set { SetRefNullableId(StorageTempUnitIdProperty, value, ManagedPropertyChangedSource.FromLocal); }
        }
        /// <summary>
        /// Registered with StorageTempUnitIdProperty as its id property, which ties this Unit
        /// reference to the nullable id above.
        /// </summary>
        public static readonly RefEntityProperty<Unit> StorageTempUnitProperty = P<ItemStorage>.RegisterRef<Unit>(e => e.StorageTempUnit, StorageTempUnitIdProperty);
        public Unit StorageTempUnit
        {
            get { return GetRefEntity(StorageTempUnitProperty); }
            set { SetRefEntity(StorageTempUnitProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        [NotDuplicate]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemStorage>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId
        {
            // Unlike the unit ids, this is cast to a non-nullable double, so every storage record
            // is expected to point at an item.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value, ManagedPropertyChangedSource.FromLocal); }
        }
        /// <summary>
        /// Registered against ItemIdProperty, which is the id property that carries NotDuplicate
        /// and gets the column index in the config.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemStorage>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 存储湿度单位
        /// </summary>
        [Label("存储湿度单位")]
        public static readonly IRefIdProperty StorageHumUnitIdProperty = P<ItemStorage>.RegisterRefId<double>(e => e.StorageHumUnitId);
        /// <summary>
        /// Same nullable pattern as the temperature unit: null means no humidity unit is chosen.
        /// </summary>
        public double? StorageHumUnitId
        {
            get { return (double?)GetRefNullableId(StorageHumUnitIdProperty); }
            set { SetRefNullableId(StorageHumUnitIdProperty, value, ManagedPropertyChangedSource.FromLocal); }
        }
        public static readonly RefEntityProperty<Unit> StorageHumUnitProperty = P<ItemStorage>.RegisterRef<Unit>(e => e.StorageHumUnit, StorageHumUnitIdProperty);
        public Unit StorageHumUnit
        {
            get { return GetRefEntity(StorageHumUnitProperty); }
            set { SetRefEntity(StorageHumUnitProperty, value); }
        }
        /// <summary>
        /// 储存湿度
        /// </summary>
        [Label("储存湿度(RH%)")]
        public static readonly Property<HumidityType> HumidityTypeProperty = P<ItemStorage>.Register(e => e.HumidityType);

        /// <summary>
        /// 储存温度
        /// </summary>
        [Label("储存温度(℃)")]
        public static readonly Property<TemperatureType> TemperatureTypeProperty = P<ItemStorage>.Register(e => e.TemperatureType);
        /// <summary>
        /// Backed by HumidityTypeProperty, which is declared above next to TemperatureTypeProperty
        /// rather than beside this accessor.
        /// </summary>
        public HumidityType HumidityType
        {
            get { return GetProperty(HumidityTypeProperty); }
            set { SetProperty(HumidityTypeProperty, value); }
        }
        public TemperatureType TemperatureType
        {
            get { return GetProperty(TemperatureTypeProperty); }
            set { SetProperty(TemperatureTypeProperty, value); }
        }
        /// <summary>
        /// Runs on each construction, including the one in ItemStorageSubmitted that creates a
        /// record for a saved item, so such records start with these two enum values.
        /// </summary>
        public ItemStorage() {
            this.TemperatureType = TemperatureType.温度;
            this.HumidityType = HumidityType.湿度;
        }
    }

    /// <summary>
    /// 仓储资料的默认配置
    /// </summary>
    internal class ItemStorageConfig : EntityConfig<ItemStorage>
    {
        protected override void ConfigMeta()
        {
            // Every registered property becomes a column of Item_Storage, and the calls that
            // follow only refine individual columns.
            Meta.MapTable("Item_Storage").MapAllProperties();

            // Matches the MaxLength(4000) declared on StroageRequireProperty.
            Meta.Property(ItemStorage.StroageRequireProperty).ColumnMeta.HasLength(4000);
            // Indexes ItemId, the column that links each storage record to its item.
            Meta.Property(ItemStorage.ItemIdProperty).ColumnMeta.HasIndex();

            // Turns on the framework's phantom handling for this entity.
            Meta.EnablePhantoms();
        }
    }
}

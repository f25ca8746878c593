/*
 * Defines a persisted stock-count scheme as a root data entity, plus a config class that maps it
 * to the table INV_STOCK_COUNT_SCHEME. Each value is a managed property registered through
 * P<StockCountScheme>.Register and read or written only via GetProperty and SetProperty, with no
 * backing fields. Multi-valued selections (warehouses, areas, locations, item categories, items,
 * shippers, project numbers) are each stored in one string, and warehouses, areas and locations
 * have both a display string and an ID string. The operator is a reference to an Employee, held as
 * a double? id paired with a lazily resolved entity. In ConfigMeta, all properties are mapped
 * first and then selected column lengths are overridden.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using System;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// The scheme is a root entity, and condition queries over it are built from SchemeCriteria
    /// rather than from the entity itself.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SchemeCriteria))]
    [Label("盘点方案")]
    public class StockCountScheme : DataEntity
    {
        #region 属性定义

        /// <summary>
        /// Name must be present and unique among schemes. Validation caps it at 240 characters,
        /// while ConfigMeta declares its column as 480 long, so the column is not the limiting
        /// length.
        /// </summary>
        [Required, NotDuplicate]
        [Label("名称")]
        [MaxLength(240)]
        public static readonly Property<string> NameProperty = P<StockCountScheme>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// ErpWarehouses has no MaxLength and no column-length override in ConfigMeta, so its
        /// column gets whatever length MapAllProperties assigns by default.
        /// </summary>
        [Label(" Erp子库")]
        public static readonly Property<string> ErpWarehousesProperty = P<StockCountScheme>.Register(e => e.ErpWarehouses);
        public string ErpWarehouses
        {
            get { return GetProperty(ErpWarehousesProperty); }
            set { SetProperty(ErpWarehousesProperty, value); }
        }

        /// <summary>
        /// WarehousesIds is validated at up to 4000 characters, and ConfigMeta does not override
        /// its column length, unlike the matching Warehouses display string.
        /// </summary>
        [Label("仓库ID")]
        [MaxLength(4000)]
        public static readonly Property<string> WarehousesIdsProperty = P<StockCountScheme>.Register(e => e.WarehousesIds);
        public string WarehousesIds
        {
            get { return GetProperty(WarehousesIdsProperty); }
            set { SetProperty(WarehousesIdsProperty, value); }
        }

        /// <summary>
        /// Warehouses is validated at 2000 characters, but its column is widened to 4000 in
        /// ConfigMeta. The same 2000/4000 split applies to Areas, Loacations, ItemCategorys, Items,
        /// Shippers and ProjectNos.
        /// </summary>
        [Label("仓库")]
        [MaxLength(2000)]
        public static readonly Property<string> WarehousesProperty = P<StockCountScheme>.Register(e => e.Warehouses);
        public string Warehouses
        {
            get { return GetProperty(WarehousesProperty); }
            set { SetProperty(WarehousesProperty, value); }
        }

        /// <summary>
        /// Areas is the display text for the area selection, and AreaIds below holds the
        /// corresponding IDs. The entity does not check that the two stay in step, so callers must
        /// set them together.
        /// </summary>
        [Label("库区")]
        [MaxLength(2000)]
        public static readonly Property<string> AreasProperty = P<StockCountScheme>.Register(e => e.Areas);
        public string Areas
        {
            get { return GetProperty(AreasProperty); }
            set { SetProperty(AreasProperty, value); }
        }

        [Label("库区ID")]
        [MaxLength(4000)]
        public static readonly Property<string> AreaIdsProperty = P<StockCountScheme>.Register(e => e.AreaIds);
        public string AreaIds
        {
            get { return GetProperty(AreaIdsProperty); }
            set { SetProperty(AreaIdsProperty, value); }
        }

        /// <summary>
        /// The property is registered under the name Loacations, so the column mapping and any code
        /// addressing it by name must use that exact spelling.
        /// </summary>
        [Label("库位")]
        [MaxLength(2000)]
        public static readonly Property<string> LoacationsProperty = P<StockCountScheme>.Register(e => e.Loacations);
        public string Loacations
        {
            get { return GetProperty(LoacationsProperty); }
            set { SetProperty(LoacationsProperty, value); }
        }

        /// <summary>
        /// LocationIds pairs with Loacations as IDs to display text, both allowing 4000-character
        /// columns.
        /// </summary>
        [Label("库位ID")]
        [MaxLength(4000)]
        public static readonly Property<string> LocationIdsProperty = P<StockCountScheme>.Register(e => e.LocationIds);
        public string LocationIds
        {
            get { return GetProperty(LocationIdsProperty); }
            set { SetProperty(LocationIdsProperty, value); }
        }

        /// <summary>
        /// The flag is non-nullable, so a scheme that never sets it reads as false.
        /// </summary>
        [Label("包含空库位")]
        public static readonly Property<bool> IsContainEmptyLocProperty = P<StockCountScheme>.Register(e => e.IsContainEmptyLoc);
        public bool IsContainEmptyLoc
        {
            get { return GetProperty(IsContainEmptyLocProperty); }
            set { SetProperty(IsContainEmptyLocProperty, value); }
        }

        [Label("物料分类")]
        [MaxLength(2000)]
        public static readonly Property<string> ItemCategorysProperty = P<StockCountScheme>.Register(e => e.ItemCategorys);
        public string ItemCategorys
        {
            get { return GetProperty(ItemCategorysProperty); }
            set { SetProperty(ItemCategorysProperty, value); }
        }

        [Label("物料编码")]
        [MaxLength(2000)]
        public static readonly Property<string> ItemsProperty = P<StockCountScheme>.Register(e => e.Items);
        public string Items
        {
            get { return GetProperty(ItemsProperty); }
            set { SetProperty(ItemsProperty, value); }
        }

        [Label("货主")]
        [MaxLength(2000)]
        public static readonly Property<string> ShippersProperty = P<StockCountScheme>.Register(e => e.Shippers);
        public string Shippers
        {
            get { return GetProperty(ShippersProperty); }
            set { SetProperty(ShippersProperty, value); }
        }

        [Label("项目号")]
        [MaxLength(2000)]
        public static readonly Property<string> ProjectNosProperty = P<StockCountScheme>.Register(e => e.ProjectNos);
        public string ProjectNos
        {
            get { return GetProperty(ProjectNosProperty); }
            set { SetProperty(ProjectNosProperty, value); }
        }

        /// <summary>
        /// BeginDate and EndDate are both nullable, and this class does not relate them to each
        /// other. An unset bound or a begin after the end is left for the code that uses the
        /// scheme.
        /// </summary>
        [Label("开始日期")]
        public static readonly Property<DateTime?> BeginDateProperty = P<StockCountScheme>.Register(e => e.BeginDate);
        public DateTime? BeginDate
        {
            get { return GetProperty(BeginDateProperty); }
            set { SetProperty(BeginDateProperty, value); }
        }

        [Label("结束日期")]
        public static readonly Property<DateTime?> EndDateProperty = P<StockCountScheme>.Register(e => e.EndDate);
        public DateTime? EndDate
        {
            get { return GetProperty(EndDateProperty); }
            set { SetProperty(EndDateProperty, value); }
        }

        [Label("包含零库存")]
        public static readonly Property<bool> IsContainZeroOnhandProperty = P<StockCountScheme>.Register(e => e.IsContainZeroOnhand);
        public bool IsContainZeroOnhand
        {
            get { return GetProperty(IsContainZeroOnhandProperty); }
            set { SetProperty(IsContainZeroOnhandProperty, value); }
        }

        /// <summary>
        /// RandomRecordes is nullable, which keeps "not set" distinct from 0. No range is enforced
        /// here, so negative values would pass this class.
        /// </summary>
        [Label("随机笔数")]
        public static readonly Property<int?> RandomRecordesProperty = P<StockCountScheme>.Register(e => e.RandomRecordes);
        public int? RandomRecordes
        {
            get { return GetProperty(RandomRecordesProperty); }
            set { SetProperty(RandomRecordesProperty, value); }
        }

        /// <summary>
        /// IsDynamicOnhand, IsBlindCount, IsForceScan and IsConfirmQty are plain bools, so each
        /// reads as false until set.
        /// </summary>
        [Label("动态库存")]
        public static readonly Property<bool> IsDynamicOnhandProperty = P<StockCountScheme>.Register(e => e.IsDynamicOnhand);
        public bool IsDynamicOnhand
        {
            get { return GetProperty(IsDynamicOnhandProperty); }
            set { SetProperty(IsDynamicOnhandProperty, value); }
        }

        [Label("盲盘")]
        public static readonly Property<bool> IsBlindCountProperty = P<StockCountScheme>.Register(e => e.IsBlindCount);
        public bool IsBlindCount
        {
            get { return GetProperty(IsBlindCountProperty); }
            set { SetProperty(IsBlindCountProperty, value); }
        }

        /// <summary>
        /// TaskLevel and AccountDateType are nullable enums, so null means no choice was made,
        /// distinct from any enum member.
        /// </summary>
        [Label("任务优先级")]
        public static readonly Property<TaskLevel?> TaskLevelProperty = P<StockCountScheme>.Register(e => e.TaskLevel);
        public TaskLevel? TaskLevel
        {
            get { return GetProperty(TaskLevelProperty); }
            set { SetProperty(TaskLevelProperty, value); }
        }

        [Label("动账日期类型")]
        public static readonly Property<AccountDateType?> AccountDateTypeProperty = P<StockCountScheme>.Register(e => e.AccountDateType);
        public AccountDateType? AccountDateType
        {
            get { return GetProperty(AccountDateTypeProperty); }
            set { SetProperty(AccountDateTypeProperty, value); }
        }

        /// <summary>
        /// CountDimension is a non-nullable enum with no Required attribute, so an unset scheme
        /// carries the enum's zero value.
        /// </summary>
        [Label("盘点细度")]
        public static readonly Property<CountDimension> CountDimensionProperty = P<StockCountScheme>.Register(e => e.CountDimension);
        public CountDimension CountDimension
        {
            get { return GetProperty(CountDimensionProperty); }
            set { SetProperty(CountDimensionProperty, value); }
        }

        /// <summary>
        /// The operator reference is keyed by a double? id. GetRefId returns an untyped value,
        /// which is cast to double? here, so a stored id of another numeric type would fail the
        /// cast.
        /// </summary>
        public static readonly IRefIdProperty OperatorIdProperty = P<StockCountScheme>.RegisterRefId(e => e.OperatorId);
        public double? OperatorId
        {
            get { return (double?)GetRefId(OperatorIdProperty); }
            set { this.SetRefId(OperatorIdProperty, value); }
        }
        /// <summary>
        /// Operator is registered against OperatorIdProperty, so the Employee entity and OperatorId
        /// describe the same link. The entity is resolved through GetRefEntity from that id.
        /// </summary>
        public static readonly RefEntityProperty<Employee> OperatorProperty = P<StockCountScheme>.RegisterRef(e => e.Operator, OperatorIdProperty);
        public Employee Operator
        {
            get { return GetRefEntity(OperatorProperty); }
            set { this.SetRefEntity(OperatorProperty, value); }
        }

        /// <summary>
        /// ShareType is both Required and a non-nullable enum, so an entity always holds some
        /// ShareType value even before it is explicitly set.
        /// </summary>
        [Required, Label("共享类型")]
        public static readonly Property<ShareType> ShareTypeProperty = P<StockCountScheme>.Register(e => e.ShareType);
        public ShareType ShareType
        {
            get { return GetProperty(ShareTypeProperty); }
            set { SetProperty(ShareTypeProperty, value); }
        }

        /// <summary>
        /// OrderType is non-nullable and not Required, so it defaults to the enum's zero value.
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<StockCountScheme>.Register(e => e.OrderType);
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// AbcType, ConsumeMode and TaskGroupType are nullable filters or choices, where null means
        /// the option is unset.
        /// </summary>
        [Label("ABC分类")]
        public static readonly Property<AbcType?> AbcTypeProperty = P<StockCountScheme>.Register(e => e.AbcType);
        public AbcType? AbcType
        {
            get { return GetProperty(AbcTypeProperty); }
            set { SetProperty(AbcTypeProperty, value); }
        }

        [Label("物料消耗类型")]
        public static readonly Property<ConsumeMode?> ConsumeModeProperty = P<StockCountScheme>.Register(e => e.ConsumeMode);
        public ConsumeMode? ConsumeMode
        {
            get { return GetProperty(ConsumeModeProperty); }
            set { SetProperty(ConsumeModeProperty, value); }
        }

        [Label("位置管理序列号强制扫描")]
        public static readonly Property<bool> IsForceScanProperty = P<StockCountScheme>.Register(e => e.IsForceScan);
        public bool IsForceScan
        {
            get { return GetProperty(IsForceScanProperty); }
            set { SetProperty(IsForceScanProperty, value); }
        }

        [Label("位置管理序列号数量确认")]
        public static readonly Property<bool> IsConfirmQtyProperty = P<StockCountScheme>.Register(e => e.IsConfirmQty);
        public bool IsConfirmQty
        {
            get { return GetProperty(IsConfirmQtyProperty); }
            set { SetProperty(IsConfirmQtyProperty, value); }
        }

        [Label("盘点任务组")]
        public static readonly Property<CountTaskGroupType?> TaskGroupTypeProperty = P<StockCountScheme>.Register(e => e.TaskGroupType);
        public CountTaskGroupType? TaskGroupType
        {
            get { return GetProperty(TaskGroupTypeProperty); }
            set { SetProperty(TaskGroupTypeProperty, value); }
        }

        #endregion
    }
    /// <summary>
    /// Supplies the mapping metadata for StockCountScheme. It is declared without an access
    /// modifier, so it is internal to its assembly.
    /// </summary>
    class StockCountSchemeConfig : EntityConfig<StockCountScheme>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties must run before the per-property overrides below, so that each
            // override adjusts a column that is already mapped.
            Meta.MapTable("INV_STOCK_COUNT_SCHEME").MapAllProperties();
            // The Name column is 480 long, twice the 240-character validation limit.
            Meta.Property(d => d.Name).ColumnMeta.HasLength(480);
            // These overrides widen the display and selection columns to 4000, above their
            // 2000-character validation limits. AreaIds and LocationIds are set to 4000 explicitly
            // as well, while WarehousesIds is left to the default mapping.
            Meta.Property(d => d.Warehouses).ColumnMeta.HasLength(4000);
            Meta.Property(d => d.Areas).ColumnMeta.HasLength(4000);
            Meta.Property(d => d.AreaIds).ColumnMeta.HasLength(4000);
            Meta.Property(d => d.Loacations).ColumnMeta.HasLength(4000);
            Meta.Property(d => d.LocationIds).ColumnMeta.HasLength(4000);
            Meta.Property(d => d.ItemCategorys).ColumnMeta.HasLength(4000);
            Meta.Property(d => d.Items).ColumnMeta.HasLength(4000);
            Meta.Property(d => d.Shippers).ColumnMeta.HasLength(4000);
            Meta.Property(d => d.ProjectNos).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Defines the storage area entity, stored in WH_AREA. Each value lives in a static registered
 * property, with a thin wrapper that reads or writes it through GetProperty and SetProperty. The
 * warehouse link is a pair: an id property, and an entity property registered on that id. Three
 * read-only view properties reach through that link to the warehouse's code, name and frozen flag.
 * The operation settings, WCS settings, routeways and locations in this code all point back here
 * by area id, and StorageLocation reads IsAllowManualGrounding through its Area reference.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库区
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库区")]
    [DisplayMember(nameof(Code))]
    [ConditionQueryType(typeof(StorageAreaCriteria))]
    public class StorageArea : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<StorageArea>.Register(e => e.Code);
        /// <summary>
        /// Code is the display member, and the controller looks areas up by it and sorts them on
        /// it. Nothing in this class makes it unique.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<StorageArea>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<StorageArea>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// The id is cast to a non-nullable double, so the warehouse reference is expected to be
        /// set. WarehouseProperty below resolves the same id to the Warehouse entity.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<StorageArea>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<StorageArea>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        /// <summary>
        /// This property has a getter only. Its value comes from the path Warehouse.Code given at
        /// registration, so it cannot be assigned here.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<StorageArea>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }

        /// <summary>
        /// 仓库是否冻结
        /// </summary>
        [Label("仓库是否冻结")]
        public static readonly Property<bool> IsWarehouseFrozenProperty = P<StorageArea>.RegisterView(e => e.IsWarehouseFrozen, p => p.Warehouse.IsFrozen);
        /// <summary>
        /// This flag is separate from IsFrozen below. GetEffectiveAreaForReplensh tests only the
        /// area's own IsFrozen and State, not this warehouse flag.
        /// </summary>
        public bool IsWarehouseFrozen
        {
            get { return GetProperty(IsWarehouseFrozenProperty); }
        }

        /// <summary>
        /// 是否冻结
        /// </summary>
        [Label("是否冻结")]
        public static readonly Property<bool> IsFrozenProperty = P<StorageArea>.Register(e => e.IsFrozen);
        public bool IsFrozen
        {
            get { return GetProperty(IsFrozenProperty); }
            set { SetProperty(IsFrozenProperty, value); }
        }

        /// <summary>
        /// 库类型
        /// </summary>
        [Label("库类型")]
        public static readonly Property<LibraryType> LibraryTypeProperty = P<StorageArea>.Register(e => e.LibraryType);
        public LibraryType LibraryType
        {
            get { return GetProperty(LibraryTypeProperty); }
            set { SetProperty(LibraryTypeProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<StorageArea>.Register(e => e.State);
        /// <summary>
        /// The GetStorageAreas overloads and GetEffectiveAreaForReplensh return only areas whose
        /// State is State.Enable. GetAreaList and GetStorageAreaList do not check State.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 是否自动化库区
        /// </summary>
        [Label("是否自动化库区")]
        public static readonly Property<bool> IsAutomatedAreaProperty = P<StorageArea>.Register(e => e.IsAutomatedArea);
        public bool IsAutomatedArea
        {
            get { return GetProperty(IsAutomatedAreaProperty); }
            set { SetProperty(IsAutomatedAreaProperty, value); }
        }

        /// <summary>
        /// 上架方式
        /// </summary>
        [Label("上架方式")]
        public static readonly Property<GroundingType> GroundingTypeProperty = P<StorageArea>.Register(e => e.GroundingType);
        /// <summary>
        /// Per the enum, Triangle fills the deepest location first and InvertedTriangle the
        /// shallowest, in the depth order that StorageLocation.Depth records.
        /// </summary>
        public GroundingType GroundingType
        {
            get { return GetProperty(GroundingTypeProperty); }
            set { SetProperty(GroundingTypeProperty, value); }
        }

        /// <summary>
        /// 允许手工上架
        /// </summary>
        [Label("允许手工上架")]
        public static readonly Property<bool> IsAllowManualGroundingProperty = P<StorageArea>.Register(e => e.IsAllowManualGrounding);
        /// <summary>
        /// StorageLocation exposes this flag through its Area view property. StorageAreaOperation
        /// keeps its own flag of the same name, which is not linked to this one.
        /// </summary>
        public bool IsAllowManualGrounding
        {
            get { return GetProperty(IsAllowManualGroundingProperty); }
            set { SetProperty(IsAllowManualGroundingProperty, value); }
        }

    }

    /// <summary>
    /// 库区映射到表 WH_AREA
    /// </summary>
    internal class StorageAreaConfig : EntityConfig<StorageArea>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to WH_AREA. Every entity config in this code uses the same MapTable,
            // MapAllProperties and EnablePhantoms sequence.
            Meta.MapTable("WH_AREA").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

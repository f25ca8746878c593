/*
 * Defines the storage location entity, stored in WH_LOCATION. A location belongs to a warehouse
 * and a storage area through required ids. It may also belong to an ERP sub-warehouse and a
 * routeway through nullable ids. Each id is paired with an entity property. Read-only view
 * properties reach through these links for codes, names and the area's manual put-away flag. The
 * other members are stored values: grid coordinates and depth, independent boolean switches and
 * locks, a combinable LocationStatusEnum, and text codes for ERP and routing. IsFloorLocation is
 * the only member computed in the class itself.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库位")]
    [DisplayMember(nameof(Code))]
    [ConditionQueryType(typeof(StorageLocationCriteria))]
    public class StorageLocation : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<StorageLocation>.Register(e => e.Code);
        /// <summary>
        /// Code is the display member. Nothing here makes it unique across warehouses or areas.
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
        public static readonly Property<string> NameProperty = P<StorageLocation>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<StorageLocation>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Required warehouse id. It is stored apart from the area's own WarehouseId, and nothing
        /// here keeps the two equal.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Registered on WarehouseIdProperty, so the Warehouse entity and WarehouseId are two sides
        /// of one stored reference.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<StorageLocation>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<StorageLocation>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        /// <summary>
        /// Getter-only view through Warehouse, with no setter.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<StorageLocation>.RegisterView(e => e.WarehouseName, p => p.Warehouse.Name);
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }

        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty AreaIdProperty = P<StorageLocation>.RegisterRefId(e => e.AreaId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable, so every location is expected to have an area, whereas a Routeway may have
        /// none.
        /// </summary>
        public double AreaId
        {
            get { return (double)GetRefId(AreaIdProperty); }
            set { SetRefId(AreaIdProperty, value); }
        }
        /// <summary>
        /// Registered on AreaIdProperty. The area views below all read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<StorageArea> AreaProperty = P<StorageLocation>.RegisterRef(e => e.Area, AreaIdProperty);
        public StorageArea Area
        {
            get { return GetRefEntity(AreaProperty); }
            set { SetRefEntity(AreaProperty, value); }
        }

        /// <summary>
        /// 库区编码
        /// </summary>
        [Label("库区编码")]
        public static readonly Property<string> AreaCodeProperty = P<StorageLocation>.RegisterView(e => e.AreaCode, p => p.Area.Code);
        /// <summary>
        /// AreaCode and AreaName are getter-only views through Area, so they follow the area's
        /// current Code and Name.
        /// </summary>
        public string AreaCode
        {
            get { return GetProperty(AreaCodeProperty); }
        }

        /// <summary>
        /// 库区名称
        /// </summary>
        [Label("库区名称")]
        public static readonly Property<string> AreaNameProperty = P<StorageLocation>.RegisterView(e => e.AreaName, p => p.Area.Name);
        public string AreaName
        {
            get { return GetProperty(AreaNameProperty); }
        }

        /// <summary>
        /// 允许手工上架
        /// </summary>
        [Label("允许手工上架")]
        public static readonly Property<bool> IsAllowManualGroundingProperty = P<StorageLocation>.RegisterView(e => e.IsAllowManualGrounding, p => p.Area.IsAllowManualGrounding);
        /// <summary>
        /// This property has a getter only. Its value is read from Area.IsAllowManualGrounding, so
        /// it changes when the area's flag changes and cannot be set per location.
        /// StorageAreaOperation's flag of the same name plays no part.
        /// </summary>
        public bool IsAllowManualGrounding
        {
            get { return GetProperty(IsAllowManualGroundingProperty); }
        }

        /// <summary>
        /// Erp子库
        /// </summary>
        [Label("Erp子库")]
        public static readonly IRefIdProperty ErpWarehouseIdProperty = P<StorageLocation>.RegisterRefId(e => e.ErpWarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so a location may have no ERP sub-warehouse. The two views below reach through
        /// this reference.
        /// </summary>
        public double? ErpWarehouseId
        {
            get { return (double?)GetRefNullableId(ErpWarehouseIdProperty); }
            set { SetRefNullableId(ErpWarehouseIdProperty, value); }
        }
        /// <summary>
        /// Registered on ErpWarehouseIdProperty, pairing the entity with the nullable id.
        /// </summary>
        public static readonly RefEntityProperty<ErpWarehouse> ErpWarehouseProperty = P<StorageLocation>.RegisterRef(e => e.ErpWarehouse, ErpWarehouseIdProperty);
        public ErpWarehouse ErpWarehouse
        {
            get { return GetRefEntity(ErpWarehouseProperty); }
            set { SetRefEntity(ErpWarehouseProperty, value); }
        }

        /// <summary>
        /// Erp子库编码
        /// </summary>
        [Label("Erp子库编码")]
        public static readonly Property<string> ErpWarehouseCodeProperty = P<StorageLocation>.RegisterView(e => e.ErpWarehouseCode, p => p.ErpWarehouse.Code);
        /// <summary>
        /// ErpWarehouseCode and ErpWarehouseName read through the nullable ErpWarehouse reference
        /// and have no setter.
        /// </summary>
        public string ErpWarehouseCode
        {
            get { return GetProperty(ErpWarehouseCodeProperty); }
        }

        /// <summary>
        /// Erp子库名称
        /// </summary>
        [Label("Erp子库名称")]
        public static readonly Property<string> ErpWarehouseNameProperty = P<StorageLocation>.RegisterView(e => e.ErpWarehouseName, p => p.ErpWarehouse.Name);
        public string ErpWarehouseName
        {
            get { return GetProperty(ErpWarehouseNameProperty); }
        }

        /// <summary>
        /// ERP库存组织
        /// </summary>
        [Label("ERP库存组织")]
        public static readonly Property<string> ErpInvOrgProperty = P<StorageLocation>.Register(e => e.ErpInvOrg);
        /// <summary>
        /// ErpInvOrg and ErpLocation are plain strings, not references. They are stored as given
        /// and not checked against ErpWarehouse.
        /// </summary>
        public string ErpInvOrg
        {
            get { return GetProperty(ErpInvOrgProperty); }
            set { SetProperty(ErpInvOrgProperty, value); }
        }

        /// <summary>
        /// ERP货位
        /// </summary>
        [Label("ERP货位")]
        public static readonly Property<string> ErpLocationProperty = P<StorageLocation>.Register(e => e.ErpLocation);
        public string ErpLocation
        {
            get { return GetProperty(ErpLocationProperty); }
            set { SetProperty(ErpLocationProperty, value); }
        }

        /// <summary>
        /// 是否冻结
        /// </summary>
        [Label("是否冻结")]
        public static readonly Property<bool> IsFrozenProperty = P<StorageLocation>.Register(e => e.IsFrozen);
        /// <summary>
        /// This is the location's own frozen flag, separate from StorageArea.IsFrozen and the
        /// warehouse's flag. No property here records a FrozenReason.
        /// </summary>
        public bool IsFrozen
        {
            get { return GetProperty(IsFrozenProperty); }
            set { SetProperty(IsFrozenProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<StorageLocation>.Register(e => e.State);
        /// <summary>
        /// Separate from the area's State, so a location can itself be Enable while its area is
        /// not.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 库类型
        /// </summary>
        [Label("库类型")]
        public static readonly Property<LibraryType> LibraryTypeProperty = P<StorageLocation>.Register(e => e.LibraryType);
        /// <summary>
        /// Stored on the location itself, not read from the area's LibraryType, so the two can
        /// differ.
        /// </summary>
        public LibraryType LibraryType
        {
            get { return GetProperty(LibraryTypeProperty); }
            set { SetProperty(LibraryTypeProperty, value); }
        }

        /// <summary>
        /// 是否可上架
        /// </summary>
        [Label("是否可上架")]
        public static readonly Property<bool> IsLayInProperty = P<StorageLocation>.Register(e => e.IsLayIn);
        /// <summary>
        /// IsLayIn is stored per location and is not combined here with IsInLock, IsFrozen or
        /// State. A caller deciding on put-away must check those itself.
        /// </summary>
        public bool IsLayIn
        {
            get { return GetProperty(IsLayInProperty); }
            set { SetProperty(IsLayInProperty, value); }
        }

        /// <summary>
        /// 是否拣货库位
        /// </summary>
        [Label("是否拣货库位")]
        public static readonly Property<bool> IsPickProperty = P<StorageLocation>.Register(e => e.IsPick);
        /// <summary>
        /// IsPick and IsUnAllowedPick below are separate flags. Both can be true at once, and this
        /// class does not resolve such a pair.
        /// </summary>
        public bool IsPick
        {
            get { return GetProperty(IsPickProperty); }
            set { SetProperty(IsPickProperty, value); }
        }

        /// <summary>
        /// 不允许拣货
        /// </summary>
        [Label("不允许拣货")]
        public static readonly Property<bool> IsUnAllowedPickProperty = P<StorageLocation>.Register(e => e.IsUnAllowedPick);
        /// <summary>
        /// Setting this flag does not clear IsPick.
        /// </summary>
        public bool IsUnAllowedPick
        {
            get { return GetProperty(IsUnAllowedPickProperty); }
            set { SetProperty(IsUnAllowedPickProperty, value); }
        }

        /// <summary>
        /// 是否集中库位
        /// </summary>
        [Label("是否集中库位")]
        public static readonly Property<bool> IsFocusProperty = P<StorageLocation>.Register(e => e.IsFocus);
        /// <summary>
        /// IsFocus, IsTemporary and IsDefault are stored booleans, with no link to each other or to
        /// the pick flags. Nothing here limits how many locations are default.
        /// </summary>
        public bool IsFocus
        {
            get { return GetProperty(IsFocusProperty); }
            set { SetProperty(IsFocusProperty, value); }
        }

        /// <summary>
        /// 是否暂存
        /// </summary>
        [Label("是否暂存")]
        public static readonly Property<bool> IsTemporaryProperty = P<StorageLocation>.Register(e => e.IsTemporary);
        public bool IsTemporary
        {
            get { return GetProperty(IsTemporaryProperty); }
            set { SetProperty(IsTemporaryProperty, value); }
        }

        /// <summary>
        /// 是否默认
        /// </summary>
        [Label("是否默认")]
        public static readonly Property<bool> IsDefaultProperty = P<StorageLocation>.Register(e => e.IsDefault);
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

        /// <summary>
        /// 来源标识
        /// </summary>
        [Label("来源标识")]
        public static readonly Property<string> SourceKeyProperty = P<StorageLocation>.Register(e => e.SourceKey);
        /// <summary>
        /// Free text stored as given. The class neither parses nor checks it.
        /// </summary>
        public string SourceKey
        {
            get { return GetProperty(SourceKeyProperty); }
            set { SetProperty(SourceKeyProperty, value); }
        }

        /// <summary>
        /// 排序码
        /// </summary>
        [Label("排序码")]
        public static readonly Property<string> SortCodeProperty = P<StorageLocation>.Register(e => e.SortCode);
        /// <summary>
        /// Stored as text, so any ordering on it compares characters: "10" comes before "9" unless
        /// codes are padded to equal length.
        /// </summary>
        public string SortCode
        {
            get { return GetProperty(SortCodeProperty); }
            set { SetProperty(SortCodeProperty, value); }
        }

        /// <summary>
        /// 排
        /// </summary>
        [Label("排")]
        public static readonly Property<int> RowNoProperty = P<StorageLocation>.Register(e => e.RowNo);
        /// <summary>
        /// RowNo, LayerNo and ColumnNo, together with Depth, give a location's grid position as
        /// plain integers. No range or uniqueness check is made here.
        /// </summary>
        public int RowNo
        {
            get { return GetProperty(RowNoProperty); }
            set { SetProperty(RowNoProperty, value); }
        }

        /// <summary>
        /// 层
        /// </summary>
        [Label("层")]
        public static readonly Property<int> LayerNoProperty = P<StorageLocation>.Register(e => e.LayerNo);
        public int LayerNo
        {
            get { return GetProperty(LayerNoProperty); }
            set { SetProperty(LayerNoProperty, value); }
        }

        /// <summary>
        /// 列
        /// </summary>
        [Label("列")]
        public static readonly Property<int> ColumnNoProperty = P<StorageLocation>.Register(e => e.ColumnNo);
        public int ColumnNo
        {
            get { return GetProperty(ColumnNoProperty); }
            set { SetProperty(ColumnNoProperty, value); }
        }

        /// <summary>
        /// 深度
        /// </summary>
        [Label("深度")]
        public static readonly Property<int> DepthProperty = P<StorageLocation>.Register(e => e.Depth);
        /// <summary>
        /// Depth is the order a storage area's GroundingType refers to: Triangle fills the deepest
        /// location first, and InvertedTriangle the shallowest.
        /// </summary>
        public int Depth
        {
            get { return GetProperty(DepthProperty); }
            set { SetProperty(DepthProperty, value); }
        }

        /// <summary>
        /// 是否最大深度
        /// </summary>
        [Label("是否最大深度")]
        public static readonly Property<bool> IsMaxDepthProperty = P<StorageLocation>.Register(e => e.IsMaxDepth);
        /// <summary>
        /// Stored, not derived from Depth. Code that writes locations must keep it in step with
        /// Depth.
        /// </summary>
        public bool IsMaxDepth
        {
            get { return GetProperty(IsMaxDepthProperty); }
            set { SetProperty(IsMaxDepthProperty, value); }
        }

        /// <summary>
        /// 是否自动化库位
        /// </summary>
        [Label("是否自动化库位")]
        public static readonly Property<bool> IsAutomatedStorageProperty = P<StorageLocation>.Register(e => e.IsAutomatedStorage);
        /// <summary>
        /// IsFloorLocation is computed as the negation of this flag, so a location is always
        /// exactly one of automated or floor. This flag is separate from
        /// StorageArea.IsAutomatedArea.
        /// </summary>
        public bool IsAutomatedStorage
        {
            get { return GetProperty(IsAutomatedStorageProperty); }
            set { SetProperty(IsAutomatedStorageProperty, value); }
        }

        /// <summary>
        /// 是否地面库位（非自动化库位）
        /// </summary>
        public bool IsFloorLocation => !IsAutomatedStorage;

        /// <summary>
        /// 入库锁定
        /// </summary>
        [Label("入库锁定")]
        public static readonly Property<bool> IsInLockProperty = P<StorageLocation>.Register(e => e.IsInLock);
        /// <summary>
        /// IsInLock, IsOutLock and IsCountLock are stored booleans kept apart from the Status flags
        /// below. Status also carries PickInLock and CheckLock bits, and nothing here keeps the two
        /// in step.
        /// </summary>
        public bool IsInLock
        {
            get { return GetProperty(IsInLockProperty); }
            set { SetProperty(IsInLockProperty, value); }
        }

        /// <summary>
        /// 出库锁定
        /// </summary>
        [Label("出库锁定")]
        public static readonly Property<bool> IsOutLockProperty = P<StorageLocation>.Register(e => e.IsOutLock);
        public bool IsOutLock
        {
            get { return GetProperty(IsOutLockProperty); }
            set { SetProperty(IsOutLockProperty, value); }
        }

        /// <summary>
        /// 盘点锁定
        /// </summary>
        [Label("盘点锁定")]
        public static readonly Property<bool> IsCountLockProperty = P<StorageLocation>.Register(e => e.IsCountLock);
        public bool IsCountLock
        {
            get { return GetProperty(IsCountLockProperty); }
            set { SetProperty(IsCountLockProperty, value); }
        }

        /// <summary>
        /// 库位状态
        /// </summary>
        [Label("库位状态")]
        public static readonly Property<LocationStatusEnum> StatusProperty = P<StorageLocation>.Register(e => e.Status);
        /// <summary>
        /// A combinable flag value, where 0 is NonDeviceArea. For example, CheckLock |
        /// ReserveLocation is 2 | 4 = 6. For that status, IsSet(PickInLock | Unavailable) computes
        /// 6 &amp; 9 = 0 and returns false, while IsSet(CheckLock) computes 6 &amp; 2 = 2 and
        /// returns true.
        /// </summary>
        public LocationStatusEnum Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        /// <summary>
        /// 可存储
        /// </summary>
        [Label("可存储")]
        public static readonly Property<bool> CanInventoryProperty = P<StorageLocation>.Register(e => e.CanInventory);
        /// <summary>
        /// A stored switch. The class does not relate it to HaveItem or to the Status flags.
        /// </summary>
        public bool CanInventory
        {
            get { return GetProperty(CanInventoryProperty); }
            set { SetProperty(CanInventoryProperty, value); }
        }

        /// <summary>
        /// 货区编码
        /// </summary>
        [Label("货区编码")]
        public static readonly Property<string> GoodsAreaCodeProperty = P<StorageLocation>.Register(e => e.GoodsAreaCode);
        /// <summary>
        /// Plain text code, not a reference to any entity in this code.
        /// </summary>
        public string GoodsAreaCode
        {
            get { return GetProperty(GoodsAreaCodeProperty); }
            set { SetProperty(GoodsAreaCodeProperty, value); }
        }

        /// <summary>
        /// 有货
        /// </summary>
        [Label("有货")]
        public static readonly Property<bool> HaveItemProperty = P<StorageLocation>.Register(e => e.HaveItem);
        /// <summary>
        /// Stored, not computed from any stock record here, and independent of CanInventory.
        /// </summary>
        public bool HaveItem
        {
            get { return GetProperty(HaveItemProperty); }
            set { SetProperty(HaveItemProperty, value); }
        }

        /// <summary>
        /// 是否备用
        /// </summary>
        [Label("是否备用")]
        public static readonly Property<bool> IsBackupProperty = P<StorageLocation>.Register(e => e.IsBackup);
        /// <summary>
        /// A stored flag with no link to IsDefault or the pick flags.
        /// </summary>
        public bool IsBackup
        {
            get { return GetProperty(IsBackupProperty); }
            set { SetProperty(IsBackupProperty, value); }
        }

        /// <summary>
        /// 巷道
        /// </summary>
        [Label("巷道")]
        public static readonly IRefIdProperty RoutewayIdProperty = P<StorageLocation>.RegisterRefId(e => e.RoutewayId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so a location need not lie in an aisle. Nothing checks that the routeway
        /// belongs to the same warehouse or area as the location.
        /// </summary>
        public double? RoutewayId
        {
            get { return (double?)GetRefNullableId(RoutewayIdProperty); }
            set { SetRefNullableId(RoutewayIdProperty, value); }
        }
        /// <summary>
        /// Registered on RoutewayIdProperty, pairing the Routeway entity with the nullable id.
        /// </summary>
        public static readonly RefEntityProperty<Routeway> RoutewayProperty = P<StorageLocation>.RegisterRef(e => e.Routeway, RoutewayIdProperty);
        public Routeway Routeway
        {
            get { return GetRefEntity(RoutewayProperty); }
            set { SetRefEntity(RoutewayProperty, value); }
        }

        /// <summary>
        /// 路径地址
        /// </summary>
        [Label("路径地址")]
        public static readonly Property<string> RouteCodeProperty = P<StorageLocation>.Register(e => e.RouteCode);
        /// <summary>
        /// RouteCode and RouteNo are plain strings stored as given, with no format check in this
        /// class.
        /// </summary>
        public string RouteCode
        {
            get { return GetProperty(RouteCodeProperty); }
            set { SetProperty(RouteCodeProperty, value); }
        }

        /// <summary>
        /// 路径号
        /// </summary>
        [Label("路径号")]
        public static readonly Property<string> RouteNoProperty = P<StorageLocation>.Register(e => e.RouteNo);
        public string RouteNo
        {
            get { return GetProperty(RouteNoProperty); }
            set { SetProperty(RouteNoProperty, value); }
        }

    }

    /// <summary>
    /// 库位映射到表 WH_LOCATION
    /// </summary>
    internal class StorageLocationConfig : EntityConfig<StorageLocation>
    {
        protected override void ConfigMeta()
        {
            // Maps to WH_LOCATION with the same MapTable, MapAllProperties and EnablePhantoms
            // setup as the other entity configs here.
            Meta.MapTable("WH_LOCATION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Defines the receiving and dispatch control record as a root entity that extends BaseItemIoLimit
 * with allocation, turnover and putaway rule links, replenishment settings and read-only view
 * fields. Each link is stored as a nullable double ID. A matching entity property is registered
 * against that same ID property, so both describe one link. View fields are registered with a path
 * through a referenced entity and expose only getters. When user code changes certain settings,
 * OnPropertyChanged clears the fields that depend on them. ItemIOLimitConfig maps the entity to
 * the Item_IO_Limit table, sets column lengths and adds an index on ItemId.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Warehouses;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 收发控制
    /// </summary>
    [CYVIVO.RootEntity]
    [Label("收发控制")]
    [Serializable]
    public class ItemIOLimit : BaseItemIoLimit
    {	

        #region Constructor
        /// <summary>
        /// New records start with InUpLimitMultiple at zero and OrderType set to
        /// PutawayRequirement.
        /// </summary>
        public ItemIOLimit()
        {
            // InUpLimitMultiple comes from the base class. On the next statement, casting the enum
            // to int and back yields the same value. So OrderType defaults to PutawayRequirement,
            // even though its label describes the transfer replenishment method.
            this.InUpLimitMultiple = 0;
            // 上架需求
            OrderType = (CYVIVO.Core.Enums.OrderType)((int)CYVIVO.Core.Enums.OrderType.PutawayRequirement);
        }
        #endregion // Constructor

        #region Property

        /// <summary>
        /// get OR set 分配规则名称ID
        /// </summary>
        [Label("分配规则名称")]
        public static readonly IRefIdProperty AssignRuleIdProperty = P<ItemIOLimit>.RegisterRefId<double>(e => e.AssignRuleId);
        /// <summary>
        /// 分配规则名称ID
        /// </summary>
        public double? AssignRuleId
        {
            // This accessor reads and writes the stored foreign key. AssignRuleProperty below is
            // registered with this same ID property, so the ID and the AssignRule entity describe
            // one link.
            get { return this.GetRefNullableId(AssignRuleIdProperty); }
            set { this.SetRefNullableId(AssignRuleIdProperty, value); }
        }

        /// <summary>
        /// 分配规则名称Ref
        /// </summary>
        public static readonly RefEntityProperty<AssignRule> AssignRuleProperty = P<ItemIOLimit>.RegisterRef<AssignRule>(e => e.AssignRule, AssignRuleIdProperty);
        /// <summary>
        /// get or set 分配规则名称
        /// </summary>
        public AssignRule AssignRule
        {
            get { return this.GetRefEntity(AssignRuleProperty); }
            set { this.SetRefEntity(AssignRuleProperty, value); }
        }

        /// <summary>
        /// get OR set 周转规则名称ID
        /// </summary>
        [Label("周转规则名称")]
        public static readonly IRefIdProperty TurnOverRuleIdProperty = P<ItemIOLimit>.RegisterRefId<double>(e => e.TurnOverRuleId);
        /// <summary>
        /// 周转规则名称ID
        /// </summary>
        public double? TurnOverRuleId
        {
            // This holds the turnover rule link as a nullable ID. TurnOverRuleProperty is
            // registered against it, so the ID and the TurnOverRule entity stay paired.
            get { return this.GetRefNullableId(TurnOverRuleIdProperty); }
            set { this.SetRefNullableId(TurnOverRuleIdProperty, value); }
        }

        /// <summary>
        /// 周转规则名称Ref
        /// </summary>
        public static readonly RefEntityProperty<TurnOverRule> TurnOverRuleProperty = P<ItemIOLimit>.RegisterRef<TurnOverRule>(e => e.TurnOverRule, TurnOverRuleIdProperty);
        /// <summary>
        /// get or set 周转规则名称
        /// </summary>
        public TurnOverRule TurnOverRule
        {
            get { return this.GetRefEntity(TurnOverRuleProperty); }
            set { this.SetRefEntity(TurnOverRuleProperty, value); }
        }

        /// <summary>
        /// get OR set 上架规则名称ID
        /// </summary>
        [Label("上架规则名称")]
        public static readonly IRefIdProperty OnShelvesRuleIdProperty = P<ItemIOLimit>.RegisterRefId<double>(e => e.OnShelvesRuleId);
        /// <summary>
        /// 上架规则名称ID
        /// </summary>
        public double? OnShelvesRuleId
        {
            // OnPropertyChanged clears this ID, together with OnShelvesRule, whenever user code
            // changes the warehouse.
            get { return this.GetRefNullableId(OnShelvesRuleIdProperty); }
            set { this.SetRefNullableId(OnShelvesRuleIdProperty, value); }
        }

        /// <summary>
        /// 上架规则名称Ref
        /// </summary>
        public static readonly RefEntityProperty<OnShelvesRule> OnShelvesRuleProperty = P<ItemIOLimit>.RegisterRef<OnShelvesRule>(e => e.OnShelvesRule, OnShelvesRuleIdProperty);
        /// <summary>
        /// get or set 上架规则名称
        /// </summary>
        public OnShelvesRule OnShelvesRule
        {
            get { return this.GetRefEntity(OnShelvesRuleProperty); }
            set { this.SetRefEntity(OnShelvesRuleProperty, value); }
        }

        /// <summary>
        /// get OR set 补货拣货库位选择
        /// </summary>
        [Label("补货库位选择")]
        public static readonly Property<PickLocType> PickLocTypeProperty = P<ItemIOLimit>.Register(e => e.PickLocType);
        /// <summary>
        /// 补货拣货库位选择
        /// </summary>
        public PickLocType PickLocType
        {
            // This setting decides which of the two pick-location settings is kept. Fixed keeps
            // FiexdPickingLocation and clears PickProcessType; any other value clears the fixed
            // location instead (see OnPropertyChanged).
            get { return GetProperty(PickLocTypeProperty); }
            set { this.SetProperty(PickLocTypeProperty, value); }
        }

        /// <summary>
        /// get OR set 补货数量依据
        /// </summary>
        [Label("补货数量依据")]
        public static readonly Property<ReplenishBasis> ReplenishBasisProperty = P<ItemIOLimit>.Register(e => e.ReplenishBasis);
        /// <summary>
        /// 补货数量依据
        /// </summary>
        public ReplenishBasis ReplenishBasis
        {
            // A user change of ReplenishBasis resets PickLocPkgQtyLowLimit to null.
            // PickLocPkgQtyUpLimit keeps its value.
            get { return GetProperty(ReplenishBasisProperty); }
            set { this.SetProperty(ReplenishBasisProperty, value); }
        }

        #region [包装比例ID]

        /// <summary>
        /// 包装比例ID
        /// </summary>
        public static readonly IRefIdProperty ItemPackageRuleDetailIdProperty = P<ItemIOLimit>.RegisterRefId<double>(d => d.ItemPackageRuleDetailId);

        /// <summary>
        /// 包装比例ID
        /// </summary>
        public double? ItemPackageRuleDetailId
        {
            // This links to the package ratio detail. PackageUnitName, PackDetailQty and
            // ItemPackageRuleId below are all read through this reference.
            get { return this.GetRefNullableId(ItemPackageRuleDetailIdProperty); }
            set { this.SetRefNullableId(ItemPackageRuleDetailIdProperty, value); }
        }

        #endregion [包装比例ID]

        #region [ItemPackageRuleDetail]
        /// <summary>
        /// This is the entity side of the package ratio link. It is registered with
        /// ItemPackageRuleDetailIdProperty, so the ID and the entity refer to the same detail row.
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRuleDetail> ItemPackageRuleDetailProperty = P<ItemIOLimit>.RegisterRef(r => r.ItemPackageRuleDetail, ItemPackageRuleDetailIdProperty);
        public ItemPackageRuleDetail ItemPackageRuleDetail
        {
            get { return this.GetRefEntity(ItemPackageRuleDetailProperty); }
            set { this.SetRefEntity(ItemPackageRuleDetailProperty, value); }
        }
        #endregion

        /// <summary>
        /// 动态补货库位类型属性声明器
        /// </summary>
        [Label("动态补货库位类型")]
        public static readonly Property<PickProcessType?> PickProcessTypeProperty = P<ItemIOLimit>.Register(e => e.PickProcessType);
        /// <summary>
        /// 动态补货库位类型
        /// </summary>
        public PickProcessType? PickProcessType
        {
            // The type is nullable so it can be emptied: OnPropertyChanged sets it to null when
            // PickLocType becomes Fixed.
            get { return GetProperty(PickProcessTypeProperty); }
            set { this.SetProperty(PickProcessTypeProperty, value); }
        }

        #region [固定拣货库位]

        #region [固定拣货库位ID]
        /// <summary>
        /// 固定拣货库位ID
        /// </summary>
        public static readonly IRefIdProperty FiexdPickingLocationIdProperty = P<ItemIOLimit>.RegisterRefId<double>(d => d.FiexdPickingLocationId);
        /// <summary>
        /// 固定拣货库位ID
        /// </summary>
        public double? FiexdPickingLocationId
        {
            // The fixed location is kept only while PickLocType is Fixed. A user change of
            // PickLocType to any other value nulls both this ID and FiexdPickingLocation.
            get { return this.GetRefNullableId(FiexdPickingLocationIdProperty); }
            set { this.SetRefNullableId(FiexdPickingLocationIdProperty, value); }
        }
        #endregion

        #region [FiexdPickingLocation]
        /// <summary>
        /// 固定拣货库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> FiexdPickingLocationProperty = P<ItemIOLimit>.RegisterRef(r => r.FiexdPickingLocation, FiexdPickingLocationIdProperty);
        /// <summary>
        /// 固定拣货库位
        /// </summary>
        public StorageLocation FiexdPickingLocation
        {
            // This entity is registered against FiexdPickingLocationIdProperty. FixPickLocName
            // reads its Name through the view path.
            get { return this.GetRefEntity(FiexdPickingLocationProperty); }
            set { this.SetRefEntity(FiexdPickingLocationProperty, value); }
        }
        #endregion

        #endregion

        #region [补货库位包装数下限]
        /// <summary>
        /// 补货库位包装数下限
        /// </summary>
        [Label("补货库位包装数下限")]
        public static readonly Property<decimal?> PickLocPkgQtyLowLimitProperty = P<ItemIOLimit>.Register(r => r.PickLocPkgQtyLowLimit);
        /// <summary>
        /// 补货库位包装数下限
        /// </summary>
        public decimal? PickLocPkgQtyLowLimit
        {
            // The lower limit is nullable so that a change of ReplenishBasis can reset it. That
            // reset does not touch the upper limit below.
            get { return GetProperty(PickLocPkgQtyLowLimitProperty); }
            set { SetProperty(PickLocPkgQtyLowLimitProperty, value); }
        }
        #endregion [补货库位包装数下限]

        #region [补货库位包装数上限]
        /// <summary>
        /// 补货库位包装数上限
        /// </summary>
        [Label("补货库位包装数上限")]
        public static readonly Property<decimal?> PickLocPkgQtyUpLimitProperty = P<ItemIOLimit>.Register(r => r.PickLocPkgQtyUpLimit);
        /// <summary>
        /// 补货库位包装数上限
        /// </summary>
        public decimal? PickLocPkgQtyUpLimit
        {
            get { return GetProperty(PickLocPkgQtyUpLimitProperty); }
            set { SetProperty(PickLocPkgQtyUpLimitProperty, value); }
        }
        #endregion [补货库位包装数上限]

        #region [是否启用仓库间补货]
        /// <summary>
        /// 是否启用仓库间补货
        /// </summary>
        [Label("是否启用仓库间补货")]
        public static readonly Property<bool> IsEnableReplenByWarehouseProperty = P<ItemIOLimit>.Register(r => r.IsEnableReplenByWarehouse);
        /// <summary>
        /// 是否启用仓库间补货
        /// </summary>
        public bool IsEnableReplenByWarehouse
        {
            // Any user change of this flag, to true or to false, clears ReplenishWarehouseId and
            // ReplenishWarehouse. The transfer warehouse must then be chosen again.
            get { return GetProperty(IsEnableReplenByWarehouseProperty); }
            set { SetProperty(IsEnableReplenByWarehouseProperty, value); }
        }
        #endregion [是否启用仓库间补货]

        /// <summary>
        /// 调拨补货仓库
        /// </summary>
        public static readonly IRefIdProperty ReplenishWarehouseIdProperty = P<ItemIOLimit>.RegisterRefId<double>(d => d.ReplenishWarehouseId);
        /// <summary>
        /// 调拨补货仓库
        /// </summary>
        public double? ReplenishWarehouseId
        {
            // This is the warehouse used for transfer replenishment. ReplenishWarehouseName reads
            // its Name through the ReplenishWarehouse reference.
            get { return this.GetRefNullableId(ReplenishWarehouseIdProperty); }
            set { this.SetRefNullableId(ReplenishWarehouseIdProperty, value); }
        }

        /// <summary>
        /// 调拨补货仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> ReplenishWarehouseProperty = P<ItemIOLimit>.RegisterRef(r => r.ReplenishWarehouse, ReplenishWarehouseIdProperty);
        /// <summary>
        /// 调拨补货仓库
        /// </summary>
        public Warehouse ReplenishWarehouse
        {
            get { return this.GetRefEntity(ReplenishWarehouseProperty); }
            set { this.SetRefEntity(ReplenishWarehouseProperty, value); }
        }

        #region [补货调拨方式]
        /// <summary>
        /// 调拨补货方式
        /// </summary>
        [Label("调拨补货方式")]
        public static readonly Property<OrderType> OrderTypeProperty = P<ItemIOLimit>.Register(r => r.OrderType);
        /// <summary>
        /// 调拨补货方式
        /// </summary>
        public OrderType OrderType
        {
            // The property is labelled as the transfer replenishment method. The constructor sets
            // it to PutawayRequirement on new records.
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
        #endregion [补货调拨方式]

        #region [最小补货包装数]
        /// <summary>
        /// 最小补货包装数
        /// </summary>
        [Label("最小补货包装数")]
        public static readonly Property<decimal?> MinReplenishQtyProperty = P<ItemIOLimit>.Register(r => r.MinReplenishQty);
        /// <summary>
        /// 最小补货包装数
        /// </summary>
        public decimal? MinReplenishQty
        {
            // Per its label, this is the minimum replenishment quantity counted in packages,
            // stored as a nullable decimal.
            get { return GetProperty(MinReplenishQtyProperty); }
            set { SetProperty(MinReplenishQtyProperty, value); }
        }
        #endregion [最小补货包装数]

        #region 视图字段

        #region [固定拣货库位-名称]
        /// <summary>
        /// 固定拣货库位-名称
        /// </summary>
        [Label("固定拣货库位名称")]
        public static readonly Property<string> FixPickLocNameProperty = P<ItemIOLimit>.RegisterView(e => e.FixPickLocName, e => e.FiexdPickingLocation.Name);
        /// <summary>
        /// 固定拣货库位-名称
        /// </summary>
        public string FixPickLocName
        {
            // This is a view field: its value comes from FiexdPickingLocation.Name through the
            // path given at registration, and it has no setter.
            get { return GetProperty(FixPickLocNameProperty); }
        }
        #endregion

        #region [调拨补货仓库-名称]

        /// <summary>
        /// 调拨补货仓库-名称
        /// </summary>
        [Label("调拨补货仓库名称")]
        public static readonly Property<string> ReplenishWarehouseNameProperty = P<ItemIOLimit>.RegisterView(e => e.ReplenishWarehouseName, e => e.ReplenishWarehouse.Name);
        /// <summary>
        /// 调拨补货仓库-名称
        /// </summary>
        public string ReplenishWarehouseName
        {
            // This is a view field read from ReplenishWarehouse.Name, and it is read-only.
            get { return GetProperty(ReplenishWarehouseNameProperty); }
        }

        #endregion [补货调拨仓库]

        #region [补货包装单位名称]

        /// <summary>
        /// 补货包装单位名称
        /// </summary>
        [Label("补货包装单位名称")]
        public static readonly Property<string> PackageUnitNameProperty = P<ItemIOLimit>.RegisterView(e => e.PackageUnitName, e => e.ItemPackageRuleDetail.PackageUnit.Name);
        /// <summary>
        /// 补货包装单位名称
        /// </summary>
        public string PackageUnitName
        {
            // The value follows two references, ItemPackageRuleDetail and then its PackageUnit, to
            // reach the unit name.
            get { return GetProperty(PackageUnitNameProperty); }
        }

        #endregion [补货包装单位名称]

        #region [补货包装单位产品数]
        /// <summary>
        /// 补货包装单位产品数
        /// </summary>
        [Label("包装单位产品数")]
        public static readonly Property<decimal> PackDetailQtyProperty = P<ItemIOLimit>.RegisterView(e => e.PackDetailQty, p => p.ItemPackageRuleDetail.Qty);
        /// <summary>
        /// 补货包装单位产品数
        /// </summary>
        public decimal PackDetailQty
        {
            // This is the product count in one package of the linked ratio detail, read from
            // ItemPackageRuleDetail.Qty.
            get { return GetProperty(PackDetailQtyProperty); }
        }
        #endregion

        #region [ItemPackageRuleId-- 包装规则ID]

        /// <summary>
        /// This view field exposes the ItemPackageRuleId of the linked ItemPackageRuleDetail, which
        /// is the package rule the selected ratio belongs to.
        /// </summary>
        public static readonly Property<double?> ItemPackageRuleIdProperty = P<ItemIOLimit>.RegisterView(e => e.ItemPackageRuleId, p => p.ItemPackageRuleDetail.ItemPackageRuleId);
        /// <summary>
        /// 包装规则ID
        /// </summary>
        public double? ItemPackageRuleId
        {
            get
            {
                return GetProperty(ItemPackageRuleIdProperty);
            }
        }

        #endregion [ItemPackageRuleId-- 包装规则ID]

        #endregion [视图字段]

        #endregion // Property

        #region protected
        /// <summary>
        /// The base handling runs first. The resets below run only for changes whose source is user
        /// code; changes from any other source leave dependent fields untouched.
        /// </summary>
        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Source == ManagedPropertyChangedSource.UserCode)
            {
                // WarehouseIdProperty is inherited. A warehouse change clears the putaway rule,
                // the default area and the default location.
                if (e.Property == WarehouseIdProperty)
                {
                    if (e.NewValue != e.OldValue)
                    {
                        // Each link is cleared on both its ID property and its entity property, so
                        // neither side keeps the earlier selection.
                        this.OnShelvesRuleId = null;
                        this.OnShelvesRule = null;
                        this.DefaultAreaId = null;
                        this.DefaultArea = null;
                        this.DefaultLocationId = null;
                        this.DefaultLocation = null;
                    }
                }
                else if (e.Property == PickLocTypeProperty)
                {
                    // For example, switching from a dynamic type to Fixed nulls PickProcessType.
                    // Switching from Fixed to any other value nulls the fixed location ID and
                    // entity.
                    if (this.PickLocType == PickLocType.Fixed) // 固定库位时
                    {
                        this.PickProcessType = null;
                    }
                    else
                    {
                        this.FiexdPickingLocationId = null;
                        this.FiexdPickingLocation = null;
                    }
                }
                else if (e.Property == ReplenishBasisProperty)   //补货数量依据
                {
                    this.PickLocPkgQtyLowLimit = null;
                }
                else if (e.Property == IsEnableReplenByWarehouseProperty)  //是否启用仓库间补货
                {
                    this.ReplenishWarehouseId = null;
                    this.ReplenishWarehouse = null;
                }
            }
        }
        #endregion // protected
    }

    /// <summary>
    /// This is the metadata configuration for ItemIOLimit. It maps the entity to the Item_IO_Limit
    /// table, then refines individual columns.
    /// </summary>
    internal class ItemIOLimitConfig : EntityConfig<ItemIOLimit>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties first; the calls that follow
            // override lengths and indexing for selected columns.
            this.Meta.MapTable("Item_IO_Limit").MapAllProperties();
            this.Meta.Property(e => e.Remarks).HasLength(2000);

            // ItemExtProp is limited to 480 characters, while ItemExtPropName allows 2000.
            this.Meta.Property(e => e.ItemExtProp).HasLength(480);
            this.Meta.Property(e => e.ItemExtPropName).HasLength(2000);

            // The index on ItemId supports lookups of control records by item.
            this.Meta.Property(e => e.ItemId).HasIndex();

            this.Meta.EnablePhantoms();
        }
    }
}

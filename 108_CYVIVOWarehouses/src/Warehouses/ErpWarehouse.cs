/*
 * Defines the ERP subinventory entity and its table mapping. Each value is a static property field
 * paired with an instance wrapper that reads and writes it through GetProperty and SetProperty.
 * The links to a storage area, a default storage location and two print templates are each an id
 * property with an entity property bound to it. The blacklist items form a child list that is read
 * lazily. ErpWarehouseConfig maps every property onto table ERP_WH, and ErpWarehouseCriteria is
 * named as the condition query type.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Warehouses.Enums;
using CYVIVO.Warehouses.Warehouses;
using CYVIVO.Warehouses.BtCmdPrints;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// Erp子库
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("Erp子库")]
    [DisplayMember(nameof(Code))]
    [ConditionQueryType(typeof(ErpWarehouseCriteria))]
    public class ErpWarehouse : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ErpWarehouse>.Register(e => e.Code);
        /// <summary>
        /// Code is also the display member, so lists show it.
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
        public static readonly Property<string> NameProperty = P<ErpWarehouse>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 是否扫描
        /// </summary>
        [Label("是否扫描")]
        public static readonly Property<bool> IsScanProperty = P<ErpWarehouse>.Register(e => e.IsScan);
        public bool IsScan
        {
            get { return GetProperty(IsScanProperty); }
            set { SetProperty(IsScanProperty, value); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<ErpWarehouse>.Register(e => e.WarehouseCode);
        /// <summary>
        /// The warehouse code and name are plain strings, not a reference, so this class does not
        /// keep them in step with any Warehouse record.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
            set { SetProperty(WarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<ErpWarehouse>.Register(e => e.WarehouseName);
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
            set { SetProperty(WarehouseNameProperty, value); }
        }

        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<ErpWarehouse>.RegisterRefId(e => e.StorageAreaId, ReferenceType.Normal);
        /// <summary>
        /// Nullable id: null means no area is linked.
        /// </summary>
        public double? StorageAreaId
        {
            get { return (double?)GetRefNullableId(StorageAreaIdProperty); }
            set { SetRefNullableId(StorageAreaIdProperty, value); }
        }
        /// <summary>
        /// Registered against StorageAreaIdProperty, which is the id this entity link follows.
        /// </summary>
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<ErpWarehouse>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);
        public StorageArea StorageArea
        {
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }

        /// <summary>
        /// 默认库位
        /// </summary>
        [Label("默认库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<ErpWarehouse>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// Nullable like the area link; null means no default location is set.
        /// </summary>
        public double? StorageLocationId
        {
            get { return (double?)GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        /// <summary>
        /// Registered against StorageLocationIdProperty, which is the id this entity link follows.
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<ErpWarehouse>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// WMS库存组织
        /// </summary>
        [Label("WMS库存组织")]
        public static readonly Property<string> WmsInvOrgProperty = P<ErpWarehouse>.Register(e => e.WmsInvOrg);
        /// <summary>
        /// Free text; no WMS organization entity is referenced here.
        /// </summary>
        public string WmsInvOrg
        {
            get { return GetProperty(WmsInvOrgProperty); }
            set { SetProperty(WmsInvOrgProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<ErpWarehouse>.Register(e => e.State);
        /// <summary>
        /// Uses the same State enum type as Warehouse and WarehouseAddress.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// ERP组织ID
        /// </summary>
        [Label("ERP组织ID")]
        public static readonly Property<string> ErpOrgIdProperty = P<ErpWarehouse>.Register(e => e.ErpOrgId);
        /// <summary>
        /// The ERP organization id is kept as a string, next to its code and name, with no
        /// reference entity behind them.
        /// </summary>
        public string ErpOrgId
        {
            get { return GetProperty(ErpOrgIdProperty); }
            set { SetProperty(ErpOrgIdProperty, value); }
        }

        /// <summary>
        /// ERP组织编码
        /// </summary>
        [Label("ERP组织编码")]
        public static readonly Property<string> ErpOrgCodeProperty = P<ErpWarehouse>.Register(e => e.ErpOrgCode);
        public string ErpOrgCode
        {
            get { return GetProperty(ErpOrgCodeProperty); }
            set { SetProperty(ErpOrgCodeProperty, value); }
        }

        /// <summary>
        /// ERP组织名称
        /// </summary>
        [Label("ERP组织名称")]
        public static readonly Property<string> ErpOrgNameProperty = P<ErpWarehouse>.Register(e => e.ErpOrgName);
        public string ErpOrgName
        {
            get { return GetProperty(ErpOrgNameProperty); }
            set { SetProperty(ErpOrgNameProperty, value); }
        }

        /// <summary>
        /// 强制收货控制
        /// </summary>
        [Label("强制收货控制")]
        public static readonly Property<ForcedReceive> ForcedReceiveProperty = P<ErpWarehouse>.Register(e => e.ForcedReceive);
        public ForcedReceive ForcedReceive
        {
            get { return GetProperty(ForcedReceiveProperty); }
            set { SetProperty(ForcedReceiveProperty, value); }
        }

        /// <summary>
        /// 是否参与拣货
        /// </summary>
        [Label("是否参与拣货")]
        public static readonly Property<bool> IsJoinPickingProperty = P<ErpWarehouse>.Register(e => e.IsJoinPicking);
        /// <summary>
        /// A non-nullable flag, read and written like the other plain values.
        /// </summary>
        public bool IsJoinPicking
        {
            get { return GetProperty(IsJoinPickingProperty); }
            set { SetProperty(IsJoinPickingProperty, value); }
        }

        /// <summary>
        /// 蓝牙打印模板
        /// </summary>
        [Label("蓝牙打印模板")]
        public static readonly IRefIdProperty BtCmdPrintIdProperty = P<ErpWarehouse>.RegisterRefId(e => e.BtCmdPrintId, ReferenceType.Normal);
        /// <summary>
        /// The first of two separate template links; BtCmdPrintId and SplitBtCmdPrintId both point
        /// at BtCmdPrint records, and each may be null or differ from the other.
        /// </summary>
        public double? BtCmdPrintId
        {
            get { return (double?)GetRefNullableId(BtCmdPrintIdProperty); }
            set { SetRefNullableId(BtCmdPrintIdProperty, value); }
        }
        /// <summary>
        /// Registered against BtCmdPrintIdProperty, which is the id this entity link follows.
        /// </summary>
        public static readonly RefEntityProperty<BtCmdPrint> BtCmdPrintProperty = P<ErpWarehouse>.RegisterRef(e => e.BtCmdPrint, BtCmdPrintIdProperty);
        public BtCmdPrint BtCmdPrint
        {
            get { return GetRefEntity(BtCmdPrintProperty); }
            set { SetRefEntity(BtCmdPrintProperty, value); }
        }

        /// <summary>
        /// 拆分蓝牙打印模板
        /// </summary>
        [Label("拆分蓝牙打印模板")]
        public static readonly IRefIdProperty SplitBtCmdPrintIdProperty = P<ErpWarehouse>.RegisterRefId(e => e.SplitBtCmdPrintId, ReferenceType.Normal);
        /// <summary>
        /// The split template link, independent of BtCmdPrintId.
        /// </summary>
        public double? SplitBtCmdPrintId
        {
            get { return (double?)GetRefNullableId(SplitBtCmdPrintIdProperty); }
            set { SetRefNullableId(SplitBtCmdPrintIdProperty, value); }
        }
        /// <summary>
        /// Registered against SplitBtCmdPrintIdProperty, which is the id this entity link follows.
        /// </summary>
        public static readonly RefEntityProperty<BtCmdPrint> SplitBtCmdPrintProperty = P<ErpWarehouse>.RegisterRef(e => e.SplitBtCmdPrint, SplitBtCmdPrintIdProperty);
        public BtCmdPrint SplitBtCmdPrint
        {
            get { return GetRefEntity(SplitBtCmdPrintProperty); }
            set { SetRefEntity(SplitBtCmdPrintProperty, value); }
        }

        /// <summary>
        /// 黑名单物料
        /// </summary>
        public static readonly ListProperty<EntityList<ErpBlacklistItem>> ErpBlacklistItemListProperty = P<ErpWarehouse>.RegisterList(e => e.ErpBlacklistItemList);
        /// <summary>
        /// There is no setter; the collection is obtained only through GetLazyList.
        /// </summary>
        public EntityList<ErpBlacklistItem> ErpBlacklistItemList
        {
            get { return GetLazyList(ErpBlacklistItemListProperty); }
        }

    }

    /// <summary>
    /// Erp子库映射到表 ERP_WH
    /// </summary>
    internal class ErpWarehouseConfig : EntityConfig<ErpWarehouse>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered on ErpWarehouse, so a property added
            // to the class joins the ERP_WH mapping too.
            Meta.MapTable("ERP_WH").MapAllProperties();
            // Phantoms are enabled here, as in every other entity config in these files.
            Meta.EnablePhantoms();
        }
    }
}

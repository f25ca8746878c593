/*
 * Defines the station group entity, a persisted set of stations in one warehouse;
 * StationGroupConfig maps it to WH_STATION_GROUP. It has a type, a priority, an enable state, and
 * an optional storage area, turnover box model and warehouse station. Its stations are child
 * StationGroupLine rows reached through a lazy list. Several read-only members are aliases over
 * stored data: UseType returns StationGroupType, Model returns the view property
 * TurnoverBoxModelCode, and StationGroupMembers returns the line list. StationController filters
 * on WarehouseId, State, StationGroupType, TurnoverBoxModelCode, Code and Name.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Packages.Boxs;

namespace CYVIVO.Warehouses.Stations
{
    /// <summary>
    /// 站点组
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("站点组")]
    [DisplayMember(nameof(Code))]
    [ConditionQueryType(typeof(StationGroupCriteria))]
    public class StationGroup : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<StationGroup>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<StationGroup>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<StationGroup>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable: each group belongs to one warehouse, and each GetStationGroups overload
        /// filters on this id.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Registered with WarehouseIdProperty, so the entity and the id refer to the same
        /// warehouse.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<StationGroup>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 库区
        /// </summary>
        [Label("库区")]
        public static readonly IRefIdProperty StorageAreaIdProperty = P<StationGroup>.RegisterRefId(e => e.StorageAreaId, ReferenceType.Normal);
        /// <summary>
        /// Nullable: a group need not be tied to a storage area.
        /// </summary>
        public double? StorageAreaId
        {
            get { return (double?)GetRefNullableId(StorageAreaIdProperty); }
            set { SetRefNullableId(StorageAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageArea> StorageAreaProperty = P<StationGroup>.RegisterRef(e => e.StorageArea, StorageAreaIdProperty);
        public StorageArea StorageArea
        {
            get { return GetRefEntity(StorageAreaProperty); }
            set { SetRefEntity(StorageAreaProperty, value); }
        }

        /// <summary>
        /// 站点组类型
        /// </summary>
        [Label("站点组类型")]
        public static readonly Property<StationGroupType> StationGroupTypeProperty = P<StationGroup>.Register(e => e.StationGroupType);
        /// <summary>
        /// StationController uses this to pick outbound and picking groups (Out, PickingStation) or
        /// one requested type.
        /// </summary>
        public StationGroupType StationGroupType
        {
            get { return GetProperty(StationGroupTypeProperty); }
            set { SetProperty(StationGroupTypeProperty, value); }
        }

        /// <summary>
        /// 用途（即站点组类型）
        /// </summary>
        public StationGroupType UseType => StationGroupType;

        /// <summary>
        /// 周转箱型号
        /// </summary>
        [Label("周转箱型号")]
        public static readonly IRefIdProperty TurnoverBoxModelIdProperty = P<StationGroup>.RegisterRefId(e => e.TurnoverBoxModelId, ReferenceType.Normal);
        /// <summary>
        /// Nullable: a group may have no box model.
        /// </summary>
        public double? TurnoverBoxModelId
        {
            get { return GetRefNullableId(TurnoverBoxModelIdProperty); }
            set { SetRefNullableId(TurnoverBoxModelIdProperty, value); }
        }
        public static readonly RefEntityProperty<TurnoverBoxModel> TurnoverBoxModelProperty = P<StationGroup>.RegisterRef(e => e.TurnoverBoxModel, TurnoverBoxModelIdProperty);
        public TurnoverBoxModel TurnoverBoxModel
        {
            get { return GetRefEntity(TurnoverBoxModelProperty); }
            set { SetRefEntity(TurnoverBoxModelProperty, value); }
        }

        /// <summary>
        /// 周转箱型号编码
        /// </summary>
        [Label("周转箱型号编码")]
        public static readonly Property<string> TurnoverBoxModelCodeProperty = P<StationGroup>.RegisterView<string>(e => e.TurnoverBoxModelCode, p => p.TurnoverBoxModel.Code);
        /// <summary>
        /// A read-only view value taken from TurnoverBoxModel.Code. It changes through
        /// TurnoverBoxModelId or TurnoverBoxModel, not directly, and GetStationGroups(warehouseId)
        /// loads it through LoadWithViewProperty.
        /// </summary>
        public string TurnoverBoxModelCode
        {
            get { return GetProperty(TurnoverBoxModelCodeProperty); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<StationGroup>.Register(e => e.State);
        /// <summary>
        /// Only State.Enable groups are returned by the GetStationGroups overloads and by
        /// GetStationGroupByTypes.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }


        /// <summary>
        /// 垛型（即周转箱型号编码）
        /// </summary>
        public string Model
        {
            // Returns the same value as TurnoverBoxModelCode, so it changes whenever the box model
            // does.
            get { return TurnoverBoxModelCode; }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty = P<StationGroup>.Register(e => e.Priority);
        /// <summary>
        /// No query in StationController sorts by this; groups there are ordered by Code.
        /// </summary>
        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// 是否立库出库站台组
        /// </summary>
        [Label("立库出库站台组")]
        public static readonly Property<bool> IsAutomatedOutboundStationGrpProperty = P<StationGroup>.Register(e => e.IsAutomatedOutboundStationGrp);
        /// <summary>
        /// Independent of StationGroupType: a group can have the Out type with this flag false, and
        /// no StationController query filters on it.
        /// </summary>
        public bool IsAutomatedOutboundStationGrp
        {
            get { return GetProperty(IsAutomatedOutboundStationGrpProperty); }
            set { SetProperty(IsAutomatedOutboundStationGrpProperty, value); }
        }

        /// <summary>
        /// 仓库站台
        /// </summary>
        [Label("仓库站台")]
        public static readonly IRefIdProperty WhStationIdProperty = P<StationGroup>.RegisterRefId(e => e.WhStationId, ReferenceType.Normal);
        /// <summary>
        /// A nullable link to a single Station, separate from the member stations held in
        /// StationGroupLineList.
        /// </summary>
        public double? WhStationId
        {
            get { return (double?)GetRefNullableId(WhStationIdProperty); }
            set { SetRefNullableId(WhStationIdProperty, value); }
        }
        public static readonly RefEntityProperty<Station> WhStationProperty = P<StationGroup>.RegisterRef(e => e.WhStation, WhStationIdProperty);
        public Station WhStation
        {
            get { return GetRefEntity(WhStationProperty); }
            set { SetRefEntity(WhStationProperty, value); }
        }

        /// <summary>
        /// 站点
        /// </summary>
        public static readonly ListProperty<EntityList<StationGroupLine>> StationGroupLineListProperty = P<StationGroup>.RegisterList(e => e.StationGroupLineList);
        /// <summary>
        /// Loaded lazily on first read, unless a query eagerly loads StationGroupLineListProperty,
        /// as GetOutAndPickingStationGroups does.
        /// </summary>
        public EntityList<StationGroupLine> StationGroupLineList
        {
            get { return GetLazyList(StationGroupLineListProperty); }
        }

        /// <summary>
        /// 站点组成员（即站点组明细）
        /// </summary>
        public EntityList<StationGroupLine> StationGroupMembers
        {
            // Both names read the same lazy list property.
            get { return StationGroupLineList; }
        }

    }

    /// <summary>
    /// 站点组映射到表 WH_STATION_GROUP
    /// </summary>
    internal class StationGroupConfig : EntityConfig<StationGroup>
    {
        protected override void ConfigMeta()
        {
            // Maps the group to WH_STATION_GROUP; StationGroupLineConfig maps the child rows to
            // WH_STATION_GROUP_LINE.
            Meta.MapTable("WH_STATION_GROUP").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Defines the station entity, a persisted record of one entry or exit point in a warehouse;
 * StationConfig maps it to WH_STATION. It holds a code, a name, an enable state, the
 * IsOutBoundPdaGrounding flag, a required warehouse reference and an optional storage location
 * reference. Each reference is a pair of registered properties: an id property holding the stored
 * key, and an entity property registered against that id property.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses.Stations
{
    /// <summary>
    /// 站点（站台）：仓库里的出入库口，可对应一个库位
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("站点")]
    [DisplayMember(nameof(Code))]
    [ConditionQueryType(typeof(StationCriteria))]
    public class Station : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Station>.Register(e => e.Code);
        /// <summary>
        /// Codes are not unique across warehouses. StationController.GetStationByCode(code) picks
        /// the lowest Id among the matches, while the overload taking a warehouse id narrows the
        /// search to that warehouse first.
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
        public static readonly Property<string> NameProperty = P<Station>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<Station>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable: the getter casts the stored reference id straight to double, unlike
        /// StorageLocationId, which is read through the nullable getter.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Registered with WarehouseIdProperty, so this entity reference and the id above describe
        /// the same warehouse.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<Station>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 库位
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<Station>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// Nullable: a station may have no storage location, in which case this returns null.
        /// </summary>
        public double? StorageLocationId
        {
            get { return (double?)GetRefNullableId(StorageLocationIdProperty); }
            set { SetRefNullableId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<Station>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<Station>.Register(e => e.State);
        /// <summary>
        /// StationController filters station groups by State.Enable but looks up stations by code
        /// without checking this value.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 出库PDA上架
        /// </summary>
        [Label("出库PDA上架")]
        public static readonly Property<bool> IsOutBoundPdaGroundingProperty = P<Station>.Register(e => e.IsOutBoundPdaGrounding);
        public bool IsOutBoundPdaGrounding
        {
            get { return GetProperty(IsOutBoundPdaGroundingProperty); }
            set { SetProperty(IsOutBoundPdaGroundingProperty, value); }
        }

    }

    /// <summary>
    /// 站点映射到表 WH_STATION
    /// </summary>
    internal class StationConfig : EntityConfig<Station>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WH_STATION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

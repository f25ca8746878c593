/*
 * Links one logic area to one storage location, with one row per membership. An area can therefore
 * hold many locations, and a location can appear in several areas. Both ends are required ids with
 * matching reference properties. WarehouseController counts and joins these rows to answer
 * membership and list queries.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 逻辑分区的库位
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("逻辑分区库位")]
    public class LogicAreaLocation : DataEntity
    {
        [Label("逻辑分区")]
        public static readonly IRefIdProperty LogicAreaIdProperty = P<LogicAreaLocation>.RegisterRefId(e => e.LogicAreaId, ReferenceType.Normal);
        /// <summary>
        /// Required id of the area. Together with StorageLocationId it forms the membership pair,
        /// and no code here stops the same pair from being stored twice.
        /// </summary>
        public double LogicAreaId
        {
            get { return (double)GetRefId(LogicAreaIdProperty); }
            set { SetRefId(LogicAreaIdProperty, value); }
        }
        public static readonly RefEntityProperty<LogicArea> LogicAreaProperty = P<LogicAreaLocation>.RegisterRef(e => e.LogicArea, LogicAreaIdProperty);
        public LogicArea LogicArea
        {
            get { return GetRefEntity(LogicAreaProperty); }
            set { SetRefEntity(LogicAreaProperty, value); }
        }

        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<LogicAreaLocation>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        public double StorageLocationId
        {
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<LogicAreaLocation>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }
    }

    /// <summary>
    /// Maps to WH_LOGIC_AREA_LOCATION with all properties and no further column settings.
    /// </summary>
    internal class LogicAreaLocationConfig : EntityConfig<LogicAreaLocation>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WH_LOGIC_AREA_LOCATION").MapAllProperties();
        }
    }
}

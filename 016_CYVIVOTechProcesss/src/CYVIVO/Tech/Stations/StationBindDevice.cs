/*
 * Stores one device bound to a workstation: its description, capped at 400 characters, and its MAC
 * address, as a child entity that holds a tight reference to its parent Station. Every value is
 * read and written through static property registrations, not backing fields.
 * StationBindDeviceConfig maps the entity's registered properties to the STATION_BIND_DEV table
 * and enables phantom support.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Stations
{
    /// <summary>
    /// 工位绑定设备
    /// </summary>
    [ChildEntity]
    [Label("绑定设备")]
    [Serializable]
    public class StationBindDevice : DataEntity
    {
        #region Constructors

        public StationBindDevice()
        {
        }

        #endregion

        #region 属性

        /// <summary>
        /// 工位
        /// </summary>
        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<StationBindDevice>.RegisterRefId(e => e.StationId, ReferenceType.Tight);

        /// <summary>
        /// The parent key is held as a double and goes through GetRefId and SetRefId, not plain
        /// property storage.
        /// </summary>
        public double StationId
        {
            get { return GetRefId(StationIdProperty); }
            set { SetRefId(StationIdProperty, value); }
        }

        /// <summary>
        /// 工位
        /// </summary>
        public static readonly RefEntityProperty<Station> StationProperty = P<StationBindDevice>.RegisterRef(e => e.Station, StationIdProperty);

        /// <summary>
        /// StationProperty is registered on StationIdProperty, so this reference and StationId read
        /// the same stored key.
        /// </summary>
        public Station Station
        {
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }

        /// <summary>
        /// 设备描述
        /// </summary>
        [Label("设备描述")]
        [MaxLength(400)]
        public static readonly Property<string> DescriptionProperty = P<StationBindDevice>.Register(e => e.Description);

        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 设备MAC地址
        /// </summary>
        [Label("设备MAC地址")]
        public static readonly Property<string> MacAddressProperty = P<StationBindDevice>.Register(e => e.MacAddress);

        public string MacAddress
        {
            get { return GetProperty(MacAddressProperty); }
            set { SetProperty(MacAddressProperty, value); }
        }

        #endregion
    }

    internal class StationBindDeviceConfig : EntityConfig<StationBindDevice>
    {
        /// <summary>
        /// MapAllProperties maps every property registered above, so a property added later is
        /// mapped without editing this method.
        /// </summary>
        protected override void ConfigMeta()
        {
            // Database mapping
            Meta.MapTable("STATION_BIND_DEV")
               .MapAllProperties();

            // Phantom support.
            Meta.EnablePhantoms();
        }
    }
}

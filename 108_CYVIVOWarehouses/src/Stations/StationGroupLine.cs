/*
 * Defines a station group line, a child row linking one StationGroup to one Station, mapped to
 * WH_STATION_GROUP_LINE. The parent link is registered as ReferenceType.Parent, which ties the row
 * to the group's StationGroupLineList, while the station link is a normal reference. StationCode
 * is a read-only view of the linked station's code and is also the display member.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses.Stations
{
    /// <summary>
    /// 站点组明细：站点组包含的站点
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("站点组明细")]
    [DisplayMember(nameof(StationCode))]
    public class StationGroupLine : DataEntity
    {
        /// <summary>
        /// 站点组
        /// </summary>
        [Label("站点组")]
        public static readonly IRefIdProperty StationGroupIdProperty = P<StationGroupLine>.RegisterRefId(e => e.StationGroupId, ReferenceType.Parent);
        /// <summary>
        /// Non-nullable parent id: a line exists only inside a group.
        /// </summary>
        public double StationGroupId
        {
            get { return (double)GetRefId(StationGroupIdProperty); }
            set { SetRefId(StationGroupIdProperty, value); }
        }
        public static readonly RefEntityProperty<StationGroup> StationGroupProperty = P<StationGroupLine>.RegisterRef(e => e.StationGroup, StationGroupIdProperty);
        public StationGroup StationGroup
        {
            get { return GetRefEntity(StationGroupProperty); }
            set { SetRefEntity(StationGroupProperty, value); }
        }

        /// <summary>
        /// 站点
        /// </summary>
        [Label("站点")]
        public static readonly IRefIdProperty StationIdProperty = P<StationGroupLine>.RegisterRefId(e => e.StationId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable: each line names exactly one station, whose Code feeds StationCode.
        /// </summary>
        public double StationId
        {
            get { return (double)GetRefId(StationIdProperty); }
            set { SetRefId(StationIdProperty, value); }
        }
        public static readonly RefEntityProperty<Station> StationProperty = P<StationGroupLine>.RegisterRef(e => e.Station, StationIdProperty);
        public Station Station
        {
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }

        /// <summary>
        /// 站点编码
        /// </summary>
        [Label("站点编码")]
        public static readonly Property<string> StationCodeProperty = P<StationGroupLine>.RegisterView(e => e.StationCode, p => p.Station.Code);
        /// <summary>
        /// Changes only through StationId or Station; there is no setter.
        /// </summary>
        public string StationCode
        {
            get { return GetProperty(StationCodeProperty); }
        }

    }

    /// <summary>
    /// 站点组明细映射到表 WH_STATION_GROUP_LINE
    /// </summary>
    internal class StationGroupLineConfig : EntityConfig<StationGroupLine>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WH_STATION_GROUP_LINE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

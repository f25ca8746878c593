/*
 * A child row saying that a station can perform a process. StationId is the parent reference, so
 * each row hangs off a Station and shows up in its StationProcessList, which
 * StationController.GetStations checks with an Exists subquery. ProcessId is a plain reference to
 * the process. StationProcessConfig maps all properties using the default table name.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Stations
{
    /// <summary>
    /// 工位工序：一行表示工位可做该工序
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("工位工序")]
    public class StationProcess : DataEntity
    {
        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<StationProcess>.RegisterRefId<double>(e => e.StationId, ReferenceType.Parent);
        public double StationId
        {
            get { return (double)GetRefId(StationIdProperty); }
            set { SetRefId(StationIdProperty, value); }
        }
        public static readonly RefEntityProperty<Station> StationProperty = P<StationProcess>.RegisterRef(e => e.Station, StationIdProperty);
        public Station Station
        {
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<StationProcess>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<StationProcess>.RegisterRef(e => e.Process, ProcessIdProperty);
        public CYVIVO.Tech.Processs.Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
    }

    internal class StationProcessConfig : EntityConfig<StationProcess>
    {
        protected override void ConfigMeta()
        {
            // MapTable() with no argument takes the framework's default table name, whereas
            // StationConfig names TECH_STATION explicitly.
            Meta.MapTable().MapAllProperties();
        }
    }
}

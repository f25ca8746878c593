/*
 * View model that holds the station and process chosen for task report work. Each one is stored as
 * a nullable numeric id plus an entity property. Every entity property is registered with its id
 * property as an argument, which ties each pair together in the managed property system. The class
 * is marked as a root entity and as serializable.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.TaskManagement;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Stations;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Editors;
using System;
using System.Security.Policy;
using System.Windows;
using Window = System.Windows.Window;

namespace CYVIVO.Wpf.MES.WIP.TaskMan
{
    /// <summary>
    /// 任务单报工视图模型基类
    /// </summary>
    [RootEntity]
    [CYVIVO.ObjectModel.Label("任务单报工")]
    [Serializable]
    public class TaskReportBaseViewModel : ViewModel
    {
        /// <summary>
        /// 工位
        /// </summary>
        [CYVIVO.ObjectModel.Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<TaskReportBaseViewModel>.RegisterRefId(e => e.StationId, ReferenceType.Tightness);
        public double? StationId
        {
            // The cast to double? means an id that was never set comes back as null rather than
            // zero.
            get { return (double?)GetRefNullableId(StationIdProperty); }
            set { SetRefNullableId(StationIdProperty, value); }
        }

        /// <summary>
        /// 工位
        /// </summary>
        public static readonly RefEntityProperty<Station> StationProperty = P<TaskReportBaseViewModel>.RegisterRef(e => e.Station, StationIdProperty);

        /// <summary>
        /// Reads and writes through StationProperty, which was registered against
        /// StationIdProperty, so this property and StationId describe the same reference.
        /// </summary>
        public Station Station
        {
            get { return GetRefEntity<Station>(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [CYVIVO.ObjectModel.Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<TaskReportBaseViewModel>.RegisterRefId(e => e.ProcessId, ReferenceType.Tightness);
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<TaskReportBaseViewModel>.RegisterRef(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// Paired with ProcessId through ProcessProperty, the same way Station is paired with
        /// StationId.
        /// </summary>
        public Process Process
        {
            get { return GetRefEntity<Process>(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
    }
}

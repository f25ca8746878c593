/*
 * Presents one control chart as a row of a list: code, name, project, topic, the linked inspection
 * station, control chart definition and manual input record, data mode, data period and last run
 * times, each as a registered managed property. The ConditionQueryType attribute names
 * SpcChartRecordViewModelCriteria as its query type, and that type's Fetch asks
 * SpcChartsMultiController for the chart list. Each reference pairs an Id property with an entity
 * property registered against that Id. Two properties are computed rather than set: the station
 * name, read through the station reference, and a display copy of the running state.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using static CYVIVO.SPC.ControlChartRules.GetDataMode;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.InputDatas;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.SPC.InspectionStations;

namespace CYVIVO.SPC.SpcChartsMulti.ViewModels
{
    /// <summary>
    /// ConditionQueryType links this view model to the criteria class that holds its list filters
    /// and fetches its rows.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SpcChartRecordViewModelCriteria))]
    [Label("控制图清单")]
    public class SpcChartRecordViewModel : ViewModel
    {
        #region field
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<SpcChartRecordViewModel>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>	
        public string Code
        {
            // Values are kept in the framework's property store under the static key, not in a
            // field. Each accessor reads or writes through GetProperty or SetProperty with that
            // key.
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> ItemNameProperty = P<SpcChartRecordViewModel>.Register(e => e.ItemName);
        /// <summary>
        /// 名称
        /// </summary>	
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 项目
        /// </summary>
        [Label("项目")]
        public static readonly Property<string> ProjectProperty = P<SpcChartRecordViewModel>.Register(e => e.Project);
        /// <summary>
        /// 项目
        /// </summary>	
        public string Project
        {
            get { return this.GetProperty(ProjectProperty); }
            set { this.SetProperty(ProjectProperty, value); }
        }

        /// <summary>
        /// 主题
        /// </summary>
        [Label("主题")]
        public static readonly Property<string> TopicProperty = P<SpcChartRecordViewModel>.Register(e => e.Topic);
        /// <summary>
        /// 主题
        /// </summary>	
        public string Topic
        {
            get { return this.GetProperty(TopicProperty); }
            set { this.SetProperty(TopicProperty, value); }
        }

        /// <summary>
        /// 检验站台Id
        /// </summary>
        [Label("检验站台")]
        public static readonly IRefIdProperty InspectionStationIdProperty = P<SpcChartRecordViewModel>.RegisterRefId<double>(e => e.InspectionStationId, ReferenceType.Normal);
        /// <summary>
        /// 检验站台Id
        /// </summary>
        public double InspectionStationId
        {
            // The station Id is cast to a plain double through GetRefId. The definition and manual
            // input Ids below use GetRefNullableId and double? instead, so the station is the one
            // reference this row does not model as optional.
            get { return (double)this.GetRefId(InspectionStationIdProperty); }
            set { this.SetRefId(InspectionStationIdProperty, value); }
        }
        /// <summary>
        /// 检验站台
        /// </summary>
        public static readonly RefEntityProperty<InspectionStation> InspectionStationProperty = P<SpcChartRecordViewModel>.RegisterRef(e => e.InspectionStation, InspectionStationIdProperty);
        /// <summary>
        /// 检验站台 
        /// </summary>
        public InspectionStation InspectionStation
        {
            // InspectionStationProperty is registered against InspectionStationIdProperty, so this
            // entity and InspectionStationId describe the same reference.
            get { return this.GetRefEntity(InspectionStationProperty); }
            set { this.SetRefEntity(InspectionStationProperty, value); }
        }

        /// <summary>
        /// 运行状态
        /// </summary>
        [Label("运行状态")]
        public static readonly Property<RunningState> RunningStateProperty = P<SpcChartRecordViewModel>.Register(e => e.RunningState);
        /// <summary>
        /// 运行状态
        /// </summary>	
        public RunningState RunningState
        {
            // This is the stored state. RunningStateDisplay below is derived from it.
            get { return this.GetProperty(RunningStateProperty); }
            set { this.SetProperty(RunningStateProperty, value); }
        }

        /// <summary>
        /// 控制图定义Id
        /// </summary>
        [Label("控制图定义")]
        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<SpcChartRecordViewModel>.RegisterRefId<double>(e => e.ControlChartDefinitionId, ReferenceType.Normal);
        /// <summary>
        /// 控制图定义Id
        /// </summary>
        public double? ControlChartDefinitionId
        {
            // The Id is nullable, so null means no control chart definition is linked to this row.
            get { return (double?)this.GetRefNullableId(ControlChartDefinitionIdProperty); }
            set { this.SetRefNullableId(ControlChartDefinitionIdProperty, value); }
        }
        /// <summary>
        /// 控制图定义
        /// </summary>
        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<SpcChartRecordViewModel>.RegisterRef(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
        /// <summary>
        /// 控制图定义 
        /// </summary>
        public ControlChartDefinition ControlChartDefinition
        {
            get { return this.GetRefEntity(ControlChartDefinitionProperty); }
            set { this.SetRefEntity(ControlChartDefinitionProperty, value); }
        }

        /// <summary>
        /// 数据手工录入Id
        /// </summary>
        [Label("数据手工录入")]
        public static readonly IRefIdProperty ManuallyInputDataIdProperty = P<SpcChartRecordViewModel>.RegisterRefId<double>(e => e.ManuallyInputDataId, ReferenceType.Normal);
        /// <summary>
        /// 数据手工录入Id
        /// </summary>
        public double? ManuallyInputDataId
        {
            // The Id is nullable, so a row need not point at a manual input record.
            get { return (double?)this.GetRefNullableId(ManuallyInputDataIdProperty); }
            set { this.SetRefNullableId(ManuallyInputDataIdProperty, value); }
        }
        /// <summary>
        /// 数据手工录入
        /// </summary>
        public static readonly RefEntityProperty<ManuallyInputData> ManuallyInputDataProperty = P<SpcChartRecordViewModel>.RegisterRef(e => e.ManuallyInputData, ManuallyInputDataIdProperty);
        /// <summary>
        /// 数据手工录入 
        /// </summary>
        public ManuallyInputData ManuallyInputData
        {
            get { return this.GetRefEntity(ManuallyInputDataProperty); }
            set { this.SetRefEntity(ManuallyInputDataProperty, value); }
        }

        /// <summary>
        /// 获取数据方式
        /// </summary>
        [Required]
        [Label("获取数据方式")]
        public static readonly Property<GetDataMode?> GetDataModeProperty = P<SpcChartRecordViewModel>.Register(e => e.GetDataMode);
        /// <summary>
        /// 获取数据方式
        /// </summary>	
        public GetDataMode? GetDataMode
        {
            // The type is nullable so that an unselected mode can be held. The Required attribute
            // on GetDataModeProperty still marks the field as one that must be filled.
            get { return this.GetProperty(GetDataModeProperty); }
            set { this.SetProperty(GetDataModeProperty, value); }
        }

        /// <summary>
        /// 数据隔离周期
        /// </summary>
        [Label("数据隔离周期(天)")]
        public static readonly Property<int> DataPeriodProperty = P<SpcChartRecordViewModel>.Register(e => e.DataPeriod);
        /// <summary>
        /// 数据隔离周期
        /// </summary>	
        public int DataPeriod
        {
            // The period is counted in days, as its label states.
            get { return this.GetProperty(DataPeriodProperty); }
            set { this.SetProperty(DataPeriodProperty, value); }
        }

        /// <summary>
        /// 最后一次开始时间
        /// </summary>
        [Label("最后一次开始时间")]
        public static readonly Property<DateTime?> LastRunStartTimeProperty = P<SpcChartRecordViewModel>.Register(e => e.LastRunStartTime);
        /// <summary>
        /// 最后一次开始时间
        /// </summary>	
        public DateTime? LastRunStartTime
        {
            // The time is nullable, so a chart with no recorded run start can leave it empty.
            get { return this.GetProperty(LastRunStartTimeProperty); }
            set { this.SetProperty(LastRunStartTimeProperty, value); }
        }

        /// <summary>
        /// 最后一次结束时间
        /// </summary>
        [Label("最后一次运行结束时间")]
        public static readonly Property<DateTime?> LastRunEndTimeProperty = P<SpcChartRecordViewModel>.Register(e => e.LastRunEndTime);
        /// <summary>
        /// 最后一次结束时间
        /// </summary>	
        public DateTime? LastRunEndTime
        {
            get { return this.GetProperty(LastRunEndTimeProperty); }
            set { this.SetProperty(LastRunEndTimeProperty, value); }
        }

        /// <summary>
        /// 控制图类型
        /// </summary>
        [Label("控制图")]
        public static readonly Property<string> TypeProperty = P<SpcChartRecordViewModel>.Register(e => e.Type);
        /// <summary>
        /// 控制图类型
        /// </summary>	
        public string Type
        {
            // The chart type is kept as free text, not as an enum.
            get { return this.GetProperty(TypeProperty); }
            set { this.SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 检验站台名称
        /// </summary>
        [Label("检验站台")]
        public static readonly Property<string> InspectionStationNameProperty = P<SpcChartRecordViewModel>.RegisterView(e => e.InspectionStationName, p => p.InspectionStation.InspStation);
        /// <summary>
        /// 检验站台名称
        /// </summary>	
        public string InspectionStationName
        {
            // There is no setter because RegisterView derives this value from the linked
            // InspectionStation's InspStation. It follows whichever station the reference holds.
            get { return this.GetProperty(InspectionStationNameProperty); }
        }

        /// <summary>
        /// 运行状态显示
        /// </summary>
        [Label("运行状态显示")]
        public static readonly Property<RunningState> RunningStateDisplayProperty = P<SpcChartRecordViewModel>.RegisterReadOnly(e => e.RunningStateDisplay, (e => e.GetRunningStateDisplay()),
            RunningStateProperty);
        /// <summary>
        /// 运行状态显示
        /// </summary>	
        public RunningState RunningStateDisplay
        {
            // The value is computed by GetRunningStateDisplay and registered with
            // RunningStateProperty as its dependency. A change to RunningState therefore drives
            // this value.
            get { return this.GetProperty(RunningStateDisplayProperty); }
        }
        private RunningState GetRunningStateDisplay()
        {
            // The stored state is returned unchanged. The display property is a separate read-only
            // column over the same value.
            return this.RunningState;
        }
        #endregion

        #region constructor
        public SpcChartRecordViewModel()
        {

        }
        #endregion
    }
}

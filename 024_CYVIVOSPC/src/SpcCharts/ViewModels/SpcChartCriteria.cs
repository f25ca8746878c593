/*
 * Holds the filter values for the single SPC chart query screen: how data is obtained, the
 * inspection station, the control chart definition, a manually entered data source, a sampling
 * time range and a history-analysis switch. Each reference is stored twice, as a nullable double
 * key plus an entity property bound to that key. Read-only view properties then walk from the
 * chosen definition or data source to show its rule type, data source, station, monitor item and
 * rule details. The constructor sets a default time range, and Fetch returns a list typed to
 * SpcChartViewModel.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.SPC.InputDatas;
using CYVIVO.SPC.InspectionStations;
using System;

namespace CYVIVO.SPC.SpcCharts.ViewModels
{
    [Serializable]
    [QueryEntity]
    [Label("SPC控制图查询实体")]
    public class SpcChartCriteria : Criteria
    {
        /// <summary>
        /// Every new criteria starts with a DateRange already assigned, so InputTime is not null
        /// right after construction. The OR of the DateRangeType values builds one combined value
        /// from six named range kinds (today, current, week, month, shift, work group). That
        /// combined value is stored in AllowDateRangeType.
        /// </summary>
        public SpcChartCriteria() : base()
        {
            InputTime = new DateRange() { AllowDateRangeType = DateRangeType.Today | DateRangeType.Current | DateRangeType.CurrentWeek | DateRangeType.CurrentMonth | DateRangeType.CurrentShift | DateRangeType.CurrentWorkGroup };
        }
        [Label("数据获取方式")]
        public static readonly Property<GetDataMode> ModeProperty = P<SpcChartCriteria>.Register(e => e.Mode);
        public GetDataMode Mode
        {
            get
            {
                return GetProperty(ModeProperty);
            }
            set
            {
                SetProperty(ModeProperty, value);
            }
        }
        #region Station
        [Label("检验站台")]
        public static readonly IRefIdProperty StationIdProperty = P<SpcChartCriteria>.RegisterRefId<double>(e => e.StationId);
        public double? StationId
        {
            get
            {
                return (double?)GetRefNullableId(StationIdProperty);
            }
            set
            {
                SetRefNullableId(StationIdProperty, value);
            }
        }
        #endregion


        #region Station
        /// <summary>
        /// Registered with StationIdProperty as its key, so Station and StationId describe the same
        /// reference through one stored id.
        /// </summary>
        public static readonly RefEntityProperty<InspectionStation> StationProperty = P<SpcChartCriteria>.RegisterRef(e => e.Station, StationIdProperty);
        public InspectionStation Station
        {
            get
            {
                return GetRefEntity(StationProperty);
            }
            set
            {
                SetRefEntity(StationProperty, value);
            }
        }
        #endregion

        #region ControlChartDefinition
        [Label("控制图")]
        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<SpcChartCriteria>.RegisterRefId<double>(e => e.ControlChartDefinitionId);
        public double? ControlChartDefinitionId
        {
            get
            {
                return (double?)GetRefNullableId(ControlChartDefinitionIdProperty);
            }
            set
            {
                SetRefNullableId(ControlChartDefinitionIdProperty, value);
            }
        }
        #endregion
        #region ControlChartDefinition
        /// <summary>
        /// Bound to ControlChartDefinitionIdProperty. The view properties further down read their
        /// values through this reference.
        /// </summary>
        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<SpcChartCriteria>.RegisterRef(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
        public ControlChartDefinition ControlChartDefinition
        {
            get
            {
                return GetRefEntity(ControlChartDefinitionProperty);
            }
            set
            {
                SetRefEntity(ControlChartDefinitionProperty, value);
            }
        }
        #endregion
        #region ManuallyInputData
        /// <summary>
        /// Registered like the other keys, but read and written through GetRefId and SetRefId
        /// instead of the nullable variants used for StationId and ControlChartDefinitionId.
        /// </summary>
        public static readonly IRefIdProperty ManuallyInputDataIdProperty = P<SpcChartCriteria>.RegisterRefId<double>(e => e.ManuallyInputDataId);
        public double? ManuallyInputDataId
        {
            get
            {
                return (double?)GetRefId(ManuallyInputDataIdProperty);
            }
            set
            {
                SetRefId(ManuallyInputDataIdProperty, value);
            }
        }
        #endregion
        #region ManuallyInputData
        /// <summary>
        /// Bound to ManuallyInputDataIdProperty. The ManuallyInputData view properties below follow
        /// this reference.
        /// </summary>
        public static readonly RefEntityProperty<ManuallyInputData> ManuallyInputDataProperty = P<SpcChartCriteria>.RegisterRef(e => e.ManuallyInputData, ManuallyInputDataIdProperty);
        public ManuallyInputData ManuallyInputData
        {
            get
            {
                return GetRefEntity(ManuallyInputDataProperty);
            }
            set
            {
                SetRefEntity(ManuallyInputDataProperty, value);
            }
        }
        #endregion

        [Label("抽样时间")]
        public static readonly Property<DateRange> InputTimeProperty = P<SpcChartCriteria>.Register(e => e.InputTime);
        public DateRange InputTime
        {
            get
            {
                return GetProperty(InputTimeProperty);
            }
            set
            {
                SetProperty(InputTimeProperty, value);
            }
        }
        [Label("分析历史数据")]
        public static readonly Property<bool> IsAnalysisHistoryDataProperty = P<SpcChartCriteria>.Register(e => e.IsAnalysisHistoryData);
        public bool IsAnalysisHistoryData
        {
            get
            {
                return GetProperty(IsAnalysisHistoryDataProperty);
            }
            set
            {
                SetProperty(IsAnalysisHistoryDataProperty, value);
            }
        }
        #region ControlChartDefinitionRuleType
        [Label("控制图定义类型")]
        public static readonly Property<string> ControlChartDefinitionRuleTypeProperty = P<SpcChartCriteria>.RegisterView(e => e.ControlChartDefinitionRuleType, p => p.ControlChartDefinition.Rule.Type);
        public string ControlChartDefinitionRuleType
        {
            get
            {
                return GetProperty(ControlChartDefinitionRuleTypeProperty);
            }
        }
        #endregion
        #region ControlChartDefinitionDataSourceSource
        [Label("控制图定义数据源")]
        public static readonly Property<string> ControlChartDefinitionDataSourceSourceProperty = P<SpcChartCriteria>.RegisterView(e => e.ControlChartDefinitionDataSourceSource, p => p.ControlChartDefinition.DataSource.Source);
        public string ControlChartDefinitionDataSourceSource
        {
            get
            {
                return GetProperty(ControlChartDefinitionDataSourceSourceProperty);
            }
        }
        #endregion
        #region ManuallyInputDataName
        [Label("数据源名称")]
        public static readonly Property<string> ManuallyInputDataNameProperty = P<SpcChartCriteria>.RegisterView(e => e.ManuallyInputDataName, p => p.ManuallyInputData.Name);
        public string ManuallyInputDataName
        {
            get
            {
                return GetProperty(ManuallyInputDataNameProperty);
            }
        }
        #endregion
        #region ManuallyInputDataInspStation
        [Label("检验站台")]
        public static readonly Property<string> ManuallyInputDataInspStationProperty = P<SpcChartCriteria>.RegisterView(e => e.ManuallyInputDataInspStation, p => p.ManuallyInputData.InspectionStation.InspStation);
        public string ManuallyInputDataInspStation
        {
            get
            {
                return GetProperty(ManuallyInputDataInspStationProperty);
            }
        }
        #endregion
        #region ManuallyInputDataMonitorItemName
        [Label("监控项目")]
        public static readonly Property<string> ManuallyInputDataMonitorItemNameProperty = P<SpcChartCriteria>.RegisterView(e => e.ManuallyInputDataMonitorItemName, p => p.ManuallyInputData.MonitorItem.MonitorItemName);
        public string ManuallyInputDataMonitorItemName
        {
            get
            {
                return GetProperty(ManuallyInputDataMonitorItemNameProperty);
            }
        }
        #endregion
        #region ManuallyInputDataControlChartRuleCode
        [Label("规则编码")]
        public static readonly Property<string> ManuallyInputDataControlChartRuleCodeProperty = P<SpcChartCriteria>.RegisterView(e => e.ManuallyInputDataControlChartRuleCode, p => p.ManuallyInputData.ControlChartRule.Code);
        public string ManuallyInputDataControlChartRuleCode
        {
            get
            {
                return GetProperty(ManuallyInputDataControlChartRuleCodeProperty);
            }
        }
        #endregion
        #region ManuallyInputDataControlChartRuleName
        [Label("数据源名称")]
        public static readonly Property<string> ManuallyInputDataControlChartRuleNameProperty = P<SpcChartCriteria>.RegisterView(e => e.ManuallyInputDataControlChartRuleName, p => p.ManuallyInputData.ControlChartRule.Name);
        public string ManuallyInputDataControlChartRuleName
        {
            get
            {
                return GetProperty(ManuallyInputDataControlChartRuleNameProperty);
            }
        }
        #endregion
        #region ManuallyInputDataControlChartRuleType
        [Label("控制图类型")]
        public static readonly Property<string> ManuallyInputDataControlChartRuleTypeProperty = P<SpcChartCriteria>.RegisterView(e => e.ManuallyInputDataControlChartRuleType, p => p.ManuallyInputData.ControlChartRule.Type);
        public string ManuallyInputDataControlChartRuleType
        {
            get
            {
                return GetProperty(ManuallyInputDataControlChartRuleTypeProperty);
            }
        }
        #endregion
        #region ControlChartDefinitionRealTimeAnalyzer
        [Label("控制图定义实时监控")]
        public static readonly Property<YesNo> ControlChartDefinitionRealTimeAnalyzerProperty = P<SpcChartCriteria>.RegisterView(e => e.ControlChartDefinitionRealTimeAnalyzer, p => p.ControlChartDefinition.RealTimeAnalyzer);
        public YesNo ControlChartDefinitionRealTimeAnalyzer
        {
            get
            {
                return GetProperty(ControlChartDefinitionRealTimeAnalyzerProperty);
            }
        }
        #endregion
        /// <summary>
        /// Builds a new, empty EntityList&lt;SpcChartViewModel&gt; without reading any of the
        /// criteria values above.
        /// </summary>
        protected override EntityList Fetch()
        {
            return new EntityList<SpcChartViewModel>();
        }




    }
}

/*
 * Holds the filter values for the multi-chart SPC monitoring screen: inspection station,
 * data-acquisition mode, control chart definition and manually entered data source. Each reference
 * uses the same pair as the single-chart criteria: a key declared as double? and an entity
 * property registered against that key. It has no time range, history switch or view properties.
 * Its data mode is nullable, so the mode can be left unset instead of always holding a value.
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
    [Label("SPC多图监控查询实体")]
    public class SpcChartMultiCriteria : Criteria
    {
        /// <summary>
        /// The constructor only calls the base constructor. Unlike SpcChartCriteria, it assigns no
        /// default time range.
        /// </summary>
        public SpcChartMultiCriteria() : base()
        {
            
        }


        #region Station
        [Label("检验站台")]
        public static readonly IRefIdProperty StationIdProperty = P<SpcChartMultiCriteria>.RegisterRefId<double>(e => e.StationId);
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
        /// Registered with StationIdProperty, so the entity and its id stay one reference.
        /// </summary>
        public static readonly RefEntityProperty<InspectionStation> StationProperty = P<SpcChartMultiCriteria>.RegisterRef(e => e.Station, StationIdProperty);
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

        [Label("数据获取方式")]
        public static readonly Property<GetDataMode?> GetDataModeProperty = P<SpcChartMultiCriteria>.Register(e => e.GetDataMode);
        public GetDataMode? GetDataMode
        {
            get
            {
                return GetProperty(GetDataModeProperty);
            }
            set
            {
                SetProperty(GetDataModeProperty, value);
            }
        }
        #region ControlChartDefinition
        [Label("控制图")]
        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<SpcChartMultiCriteria>.RegisterRefId<double>(e => e.ControlChartDefinitionId);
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
        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<SpcChartMultiCriteria>.RegisterRef(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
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
        /// Like its counterpart in SpcChartCriteria, this key uses GetRefId and SetRefId, not the
        /// nullable variants used for StationId.
        /// </summary>
        public static readonly IRefIdProperty ManuallyInputDataIdProperty = P<SpcChartMultiCriteria>.RegisterRefId<double>(e => e.ManuallyInputDataId);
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
        /// Bound to ManuallyInputDataIdProperty, the key declared just above.
        /// </summary>
        public static readonly RefEntityProperty<ManuallyInputData> ManuallyInputDataProperty = P<SpcChartMultiCriteria>.RegisterRef(e => e.ManuallyInputData, ManuallyInputDataIdProperty);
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
    }
}

/*
 * Holds the filter values for the query entity that SpcChartRecord names as its condition query
 * type. It covers code, project, topic, running state, data mode and the three references, each
 * stored through registered properties like the record itself. Every id and enum here is nullable,
 * so any of them can be left empty. The record's run times, data period and view values have no
 * filter here.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.SPC.InputDatas;
using CYVIVO.SPC.InspectionStations;
using System;

namespace CYVIVO.SPC.SpcChartsMulti
{
    /// <summary>
    /// 控制图记录查询实体
    /// </summary>
    [Label("控制图记录查询实体")]
    [QueryEntity]
    [Serializable]
    public class SpcChartRecordCriteria : Criteria
    {
        #region 属性

        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<SpcChartRecordCriteria>.Register(e => e.Code);
        /// <summary>
        /// Mirrors SpcChartRecord.Code, but this class registers its own property objects, so the
        /// two classes share names, not property instances.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 项目
        /// </summary>
        [Label("项目")]
        public static readonly Property<string> ProjectProperty = P<SpcChartRecordCriteria>.Register(e => e.Project);
        public string Project
        {
            get { return GetProperty(ProjectProperty); }
            set { SetProperty(ProjectProperty, value); }
        }

        /// <summary>
        /// 主题
        /// </summary>
        [Label("主题")]
        public static readonly Property<string> TopicProperty = P<SpcChartRecordCriteria>.Register(e => e.Topic);
        /// <summary>
        /// Unlike the record's Topic, no MaxLength attribute is declared on this property.
        /// </summary>
        public string Topic
        {
            get { return GetProperty(TopicProperty); }
            set { SetProperty(TopicProperty, value); }
        }
        /// <summary>
        /// 检验站台Id属性。
        /// </summary>
        [Label("检验站台")]
        public static readonly IRefIdProperty InspectionStationIdProperty = P<SpcChartRecordCriteria>.RegisterRefId(e => e.InspectionStationId);
        /// <summary>
        /// 获取或设置检验站台Id。
        /// </summary>
        public double? InspectionStationId
        {
            // double? here, while the record's InspectionStationId is a non-nullable double, so
            // the criteria can carry no station at all.
            get { return (double?)this.GetRefNullableId(InspectionStationIdProperty); }
            set { this.SetRefNullableId(InspectionStationIdProperty, value); }
        }
        /// <summary>
        /// 检验站台属性。
        /// </summary>
        public static readonly RefEntityProperty<InspectionStation> InspectionStationProperty = P<SpcChartRecordCriteria>.RegisterRef(e => e.InspectionStation, InspectionStationIdProperty);
        /// <summary>
        /// 获取或设置检验站台。
        /// </summary>
        public InspectionStation InspectionStation
        {
            // Bound to this class's InspectionStationIdProperty, so setting the station or setting
            // the id describes the same reference.
            get { return GetRefEntity(InspectionStationProperty); }
            set { SetRefEntity(InspectionStationProperty, value); }
        }
        /// <summary>
        /// 运行状态
        /// </summary>
        [Label("运行状态")]
        public static readonly Property<RunningState?> RunningStateProperty = P<SpcChartRecordCriteria>.Register(e => e.RunningState);
        /// <summary>
        /// A nullable enum, unlike the record's RunningState, so this criteria can hold no state
        /// instead of one of the enum's values.
        /// </summary>
        public RunningState? RunningState
        {
            get { return GetProperty(RunningStateProperty); }
            set { SetProperty(RunningStateProperty, value); }
        }
        /// <summary>
        /// 控制图定义Id属性。
        /// </summary>
        [Label("控制图定义")]

        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<SpcChartRecordCriteria>.RegisterRefId(e => e.ControlChartDefinitionId);
        /// <summary>
        /// 获取或设置控制图定义Id。
        /// </summary>
        public double? ControlChartDefinitionId
        {
            // Same nullable id pattern as the record's definition id, cast from the raw nullable
            // id to double?.
            get { return (double?)this.GetRefNullableId(ControlChartDefinitionIdProperty); }
            set { this.SetRefNullableId(ControlChartDefinitionIdProperty, value); }
        }
        /// <summary>
        /// 控制图定义属性。
        /// </summary>
        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<SpcChartRecordCriteria>.RegisterRef(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
        /// <summary>
        /// 获取或设置控制图定义。
        /// </summary>
        public ControlChartDefinition ControlChartDefinition
        {
            get { return GetRefEntity(ControlChartDefinitionProperty); }
            set { SetRefEntity(ControlChartDefinitionProperty, value); }
        }

        /// <summary>
        /// 数据手工录入Id属性。
        /// </summary>
        [Label("数据手工录入")]
        public static readonly IRefIdProperty ManuallyInputDataIdProperty = P<SpcChartRecordCriteria>.RegisterRefId(e => e.ManuallyInputDataId);
        /// <summary>
        /// 获取或设置数据手工录入Id。
        /// </summary>
        public double? ManuallyInputDataId
        {
            // The manual-input reference is held as a nullable id plus an entity, matching the
            // pair on the record.
            get { return (double?)this.GetRefNullableId(ManuallyInputDataIdProperty); }
            set { this.SetRefNullableId(ManuallyInputDataIdProperty, value); }
        }
        /// <summary>
        /// 数据手工录入属性。
        /// </summary>
        public static readonly RefEntityProperty<ManuallyInputData> ManuallyInputDataProperty = P<SpcChartRecordCriteria>.RegisterRef(e => e.ManuallyInputData, ManuallyInputDataIdProperty);
        /// <summary>
        /// 获取或设置数据手工录入。
        /// </summary>
        public ManuallyInputData ManuallyInputData
        {
            get { return GetRefEntity(ManuallyInputDataProperty); }
            set { SetRefEntity(ManuallyInputDataProperty, value); }
        }
        /// <summary>
        /// 获取数据方式
        /// </summary>
        [Label("数据获取方式")]
        public static readonly Property<GetDataMode?> GetDataModeProperty = P<SpcChartRecordCriteria>.Register(e => e.GetDataMode);
        /// <summary>
        /// The label's wording differs from the record's, but the type is the same nullable
        /// GetDataMode, with no [Required] attribute, so the criteria may leave it empty.
        /// </summary>
        public GetDataMode? GetDataMode
        {
            get { return GetProperty(GetDataModeProperty); }
            set { SetProperty(GetDataModeProperty, value); }
        }
        #endregion
    }
}

/*
 * Defines the stored SPC alert record. It holds when an alert fired, its code, project, topic,
 * rule text and chart type, and the serialized chart data behind it. It also links to the manual
 * input data, control chart definition and inspection station it belongs to. Scalar fields are
 * managed properties registered through P<SpcAlertRecord>.Register. Each link pairs a
 * RegisterRefId id property with a RegisterRef entity property built on that id. Three
 * RegisterView properties expose names from the linked entities and have no setter.
 * CriteriaSpcAlertRecordProvider is attached as the criteria query provider, and
 * SpcAlertRecordController lists records, steps between them and loads their chart data.
 */
using CYVIVO.Domain;
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using System.Linq.Expressions;
using CYVIVO.SPC.InspectionStations;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.InputDatas;
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.SpcAlerts
{
	[LabelAttribute("SPC预警记录")]
	[RootEntity]
    [DisplayMember("AlertTime")]
    [Serializable]
	[CriteriaQuery(typeof(CriteriaSpcAlertRecordProvider))]
	public class SpcAlertRecord : DataEntity
	{
		#region 常量/内部类型等

		#endregion

		#region 属性
		#region AlertTime

        /// <summary>
        /// AlertTime is the DisplayMember and the ordering key SpcAlertRecordController uses to
        /// step to the next or previous alert of the same series.
        /// </summary>
        [LabelAttribute("预警时间")]
        public static readonly Property<DateTime> AlertTimeProperty = P<SpcAlertRecord>.Register(e => e.AlertTime);
        public DateTime AlertTime { get { return GetProperty(AlertTimeProperty); } set { this.SetProperty(AlertTimeProperty, value); } }
		
		#endregion

        #region Code

        /// <summary>
        /// Code, Project and Topic are plain strings with no length or required rule here. Together
        /// with the three links and GetDataMode, the controller matches them exactly to decide
        /// which records form one series.
        /// </summary>
        [LabelAttribute("编码")]
        public static readonly Property<string> CodeProperty = P<SpcAlertRecord>.Register(e => e.Code);
        public string Code { get { return GetProperty(CodeProperty); } set { this.SetProperty(CodeProperty, value); } }

		#endregion

        #region Project

        [LabelAttribute("项目")]
        public static readonly Property<string> ProjectProperty = P<SpcAlertRecord>.Register(e => e.Project);
        public string Project { get { return GetProperty(ProjectProperty); } set { this.SetProperty(ProjectProperty, value); } }

		#endregion

        #region Topic

        [LabelAttribute("主题")]
        public static readonly Property<string> TopicProperty = P<SpcAlertRecord>.Register(e => e.Topic);
        public string Topic { get { return GetProperty(TopicProperty); } set { this.SetProperty(TopicProperty, value); } }

		#endregion

        #region AlertRule

        /// <summary>
        /// The model rule caps AlertRule at 200 characters, while SpcAlertRecordConfig sets its
        /// column length to 600; the two limits are set in separate places.
        /// </summary>
        [LabelAttribute("预警信息")]
        [MaxLength(200)]
        public static readonly Property<string> AlertRuleProperty = P<SpcAlertRecord>.Register(e => e.AlertRule);
        public string AlertRule { get { return GetProperty(AlertRuleProperty); } set { this.SetProperty(AlertRuleProperty, value); } }

		#endregion
        
        #region ChartType

        /// <summary>
        /// ChartType is the only property marked Required, so a record without it fails validation.
        /// </summary>
        [LabelAttribute("控制图类型")]
        [Required]
        public static readonly Property<string> ChartTypeProperty = P<SpcAlertRecord>.Register(e => e.ChartType);
        public string ChartType { get { return GetProperty(ChartTypeProperty); } set { this.SetProperty(ChartTypeProperty, value); } }

		#endregion

        #region ChartData

        /// <summary>
        /// ChartData has no MaxLength, and its column is mapped as MAX in SpcAlertRecordConfig. The
        /// list query clears it and GetChartDatas loads it by itself, so list results never carry
        /// it.
        /// </summary>
        [LabelAttribute("图表数据")]
        public static readonly Property<string> ChartDataProperty = P<SpcAlertRecord>.Register(e => e.ChartData);
        public string ChartData { get { return GetProperty(ChartDataProperty); } set { this.SetProperty(ChartDataProperty, value); } }

		#endregion	

        #region ManuallyInputData

        /// <summary>
        /// The id is read through GetRefNullableId and exposed as double?, so a record can have no
        /// linked ManuallyInputData; null means no link.
        /// </summary>
        [LabelAttribute("数据源编码")]
        public static readonly IRefIdProperty ManuallyInputDataIdProperty = P<SpcAlertRecord>.RegisterRefId<double>(e => e.ManuallyInputDataId, ReferenceType.Association);
        public double? ManuallyInputDataId { get { return (double?)GetRefNullableId(ManuallyInputDataIdProperty); } set { SetRefNullableId(ManuallyInputDataIdProperty, value); } }
        /// <summary>
        /// RegisterRef ties this entity property to ManuallyInputDataIdProperty, so the entity it
        /// returns is the one whose id is stored there.
        /// </summary>
        public static readonly RefEntityProperty<ManuallyInputData> ManuallyInputDataProperty = P<SpcAlertRecord>.RegisterRef(e => e.ManuallyInputData, ManuallyInputDataIdProperty);
        public ManuallyInputData ManuallyInputData { get { return GetRefEntity(ManuallyInputDataProperty); } set { SetRefEntity(ManuallyInputDataProperty, value); } }	
		#endregion

        #region ControlChartDefinition

        /// <summary>
        /// Like the input data link, the chart definition link is a double? and can be left empty.
        /// </summary>
        [LabelAttribute("控制图定义")]
        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<SpcAlertRecord>.RegisterRefId<double>(e => e.ControlChartDefinitionId, ReferenceType.Association);
        public double? ControlChartDefinitionId { get { return (double?)GetRefNullableId(ControlChartDefinitionIdProperty); } set { SetRefNullableId(ControlChartDefinitionIdProperty, value); } }
        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<SpcAlertRecord>.RegisterRef(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
        public ControlChartDefinition ControlChartDefinition { get { return GetRefEntity(ControlChartDefinitionProperty); } set { SetRefEntity(ControlChartDefinitionProperty, value); } }	
		#endregion

        #region InspectionStation

        /// <summary>
        /// Unlike the two links above, InspectionStationId is a non-nullable double read through
        /// GetRefId, so its accessor has no null case.
        /// </summary>
        [LabelAttribute("检验站台")]
        public static readonly IRefIdProperty InspectionStationIdProperty = P<SpcAlertRecord>.RegisterRefId<double>(e => e.InspectionStationId, ReferenceType.Association);
        public double InspectionStationId { get { return (double)GetRefId(InspectionStationIdProperty); } set { SetRefId(InspectionStationIdProperty, value); } }
        public static readonly RefEntityProperty<InspectionStation> InspectionStationProperty = P<SpcAlertRecord>.RegisterRef(e => e.InspectionStation, InspectionStationIdProperty);
        public InspectionStation InspectionStation { get { return GetRefEntity(InspectionStationProperty); } set { SetRefEntity(InspectionStationProperty, value); } }	
		#endregion
		
		#region GetDataMode

        /// <summary>
        /// GetDataMode is one of the values the controller matches exactly when it looks for
        /// neighbouring alerts.
        /// </summary>
        [LabelAttribute("数据获取方式")]
        public static readonly Property<GetDataMode> GetDataModeProperty = P<SpcAlertRecord>.Register(e => e.GetDataMode);
        public GetDataMode GetDataMode { get { return GetProperty(GetDataModeProperty); } set { this.SetProperty(GetDataModeProperty, value); } }
		
		#endregion

        #region InspectionStationName

        /// <summary>
        /// The value is read from InspectionStation.InspStation through the view registration. It
        /// is filled in list results because GetSpcAlertRecords eager-loads view properties.
        /// </summary>
        [LabelAttribute("检验站台名称")]
        public static readonly Property<string> InspectionStationNameProperty = P<SpcAlertRecord>.RegisterView(e => e.InspectionStationName, p => p.InspectionStation.InspStation);
        public string InspectionStationName { get { return GetProperty(InspectionStationNameProperty); } }

        #endregion

        #region ManuallyInputDataCode
        /// <summary>
        /// Read-only view of ManuallyInputData.Code, loaded the same way as InspectionStationName.
        /// </summary>
        [LabelAttribute("手工录入编码")]
        public static readonly Property<string> ManuallyInputDataCodeProperty = P<SpcAlertRecord>.RegisterView(e => e.ManuallyInputDataCode, p=>p.ManuallyInputData.Code);

        public string ManuallyInputDataCode { get { return GetProperty(ManuallyInputDataCodeProperty); } }
        #endregion
       
        #region ControlChartDefinitionName

        
        /// <summary>
        /// Read-only view of ControlChartDefinition.Name, loaded the same way as the other two view
        /// properties.
        /// </summary>
        [LabelAttribute("控制图定义名称")]
        public static readonly Property<string> ControlChartDefinitionNameProperty = P<SpcAlertRecord>.RegisterView(e => e.ControlChartDefinitionName, p=>p.ControlChartDefinition.Name);
        public string ControlChartDefinitionName { get { return GetProperty(ControlChartDefinitionNameProperty); } }

        #endregion

		#region 构造函数

		public SpcAlertRecord() : base() { }
		#endregion
		#endregion


		#region 模型验证
        #endregion


		#region 关联实体

        #endregion

	}
}

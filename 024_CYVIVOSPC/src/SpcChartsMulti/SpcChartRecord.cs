/*
 * Defines a stored SPC control-chart record and its table mapping. The entity class keeps each
 * value in the framework's registered-property store. Some values are plain, some are reference id
 * and entity pairs to an inspection station, a chart definition and a manual input record, and
 * three are read-only view values reached through those references. The internal config class maps
 * the entity to the SPC_CHART_REC table and adds a duplicate rule over the data mode, the three
 * reference ids and the topic. The rule's error text depends on the data mode.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.SPC.InputDatas;
using CYVIVO.SPC.InspectionStations;
using CYVIVO.SPC.SpcChartsMulti.Configs;
using System;

namespace CYVIVO.SPC.SpcChartsMulti
{
    /// <summary>
    /// SPC控制图记录
    /// </summary>
    [RootEntity]
    [DisplayMember(nameof(SpcChartRecord.Code))] //显示编号
    [EntityWithConfig(typeof(SpcChartsMultiQtyConfig))]
    [Label("控制图记录")]
    [ConditionQueryType(typeof(SpcChartRecordCriteria))]
    [Serializable]
    public class SpcChartRecord : DataEntity
    {
        #region 属性
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<SpcChartRecord>.Register(e => e.Code);
        /// <summary>
        /// Read and written only through the registered CodeProperty, so the value lives in the
        /// framework's property store rather than in a field; the other simple properties follow
        /// the same pattern.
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
        public static readonly Property<string> ProjectProperty = P<SpcChartRecord>.Register(e => e.Project);
        public string Project
        {
            get { return GetProperty(ProjectProperty); }
            set { SetProperty(ProjectProperty, value); }
        }
        /// <summary>
        /// 主题
        /// </summary>
        [MaxLength(400)]
        [Label("主题")]
        public static readonly Property<string> TopicProperty = P<SpcChartRecord>.Register(e => e.Topic);
        /// <summary>
        /// The attribute above caps values at 400 characters, while the config class below sets the
        /// mapped column's length to 800.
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
        public static readonly IRefIdProperty InspectionStationIdProperty = P<SpcChartRecord>.RegisterRefId(e => e.InspectionStationId);
        /// <summary>
        /// 获取或设置检验站台Id。
        /// </summary>
        public double InspectionStationId
        {
            // A non-nullable reference id: the raw id is cast straight to double, unlike the
            // definition and manual-input ids below, which use the nullable helpers.
            get { return (double)this.GetRefId(InspectionStationIdProperty); }
            set { this.SetRefId(InspectionStationIdProperty, value); }
        }
        /// <summary>
        /// 检验站台属性。
        /// </summary>
        public static readonly RefEntityProperty<InspectionStation> InspectionStationProperty = P<SpcChartRecord>.RegisterRef(e => e.InspectionStation, InspectionStationIdProperty);
        /// <summary>
        /// 获取或设置检验站台。
        /// </summary>
        public InspectionStation InspectionStation
        {
            // InspectionStationProperty was registered against InspectionStationIdProperty, so
            // this entity and the id above describe one reference.
            get { return GetRefEntity<InspectionStation>(InspectionStationProperty); }
            set { SetRefEntity(InspectionStationProperty, value); }
        }
        /// <summary>
        /// 运行状态
        /// </summary>
        [Label("运行状态")]
        public static readonly Property<RunningState> RunningStateProperty = P<SpcChartRecord>.Register(e => e.RunningState);
        public RunningState RunningState
        {
            get { return GetProperty(RunningStateProperty); }
            set { SetProperty(RunningStateProperty, value); }
        }
        /// <summary>
        /// 控制图定义Id属性。
        /// </summary>
        [Label("控制图定义")]
        public static readonly IRefIdProperty ControlChartDefinitionIdProperty = P<SpcChartRecord>.RegisterRefId(e => e.ControlChartDefinitionId);
        /// <summary>
        /// 获取或设置控制图定义Id。
        /// </summary>
        public double? ControlChartDefinitionId
        {
            // Nullable, so the record may hold no chart definition; the raw id is cast to double?
            // and comes back as null when absent.
            get { return (double?)this.GetRefNullableId(ControlChartDefinitionIdProperty); }
            set { this.SetRefNullableId(ControlChartDefinitionIdProperty, value); }
        }
        /// <summary>
        /// 控制图定义属性。
        /// </summary>
        public static readonly RefEntityProperty<ControlChartDefinition> ControlChartDefinitionProperty = P<SpcChartRecord>.RegisterRef(e => e.ControlChartDefinition, ControlChartDefinitionIdProperty);
        /// <summary>
        /// 获取或设置控制图定义。
        /// </summary>
        public ControlChartDefinition ControlChartDefinition
        {
            // Same reference pattern as the station, with the generic argument inferred from
            // ControlChartDefinitionProperty.
            get { return GetRefEntity(ControlChartDefinitionProperty); }
            set { SetRefEntity(ControlChartDefinitionProperty, value); }
        }
        /// <summary>
        /// 数据手工录入Id属性。
        /// </summary>
        [Label("数据手工录入")]
        public static readonly IRefIdProperty ManuallyInputDataIdProperty = P<SpcChartRecord>.RegisterRefId(e => e.ManuallyInputDataId);
        /// <summary>
        /// 获取或设置数据手工录入Id。
        /// </summary>
        public double? ManuallyInputDataId
        {
            // Also nullable; this id, the definition id and the station id all take part in the
            // duplicate rule in the config class.
            get { return (double?)this.GetRefNullableId(ManuallyInputDataIdProperty); }
            set { this.SetRefNullableId(ManuallyInputDataIdProperty, value); }
        }
        /// <summary>
        /// 数据手工录入属性。
        /// </summary>
        public static readonly RefEntityProperty<ManuallyInputData> ManuallyInputDataProperty = P<SpcChartRecord>.RegisterRef(e => e.ManuallyInputData, ManuallyInputDataIdProperty);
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
        [Required]
        [Label("获取数据方式")]
        public static readonly Property<GetDataMode?> GetDataModeProperty = P<SpcChartRecord>.Register(e => e.GetDataMode);
        /// <summary>
        /// A nullable enum marked [Required], so null is the unset state that the required rule
        /// catches; the duplicate message also branches on this value.
        /// </summary>
        public GetDataMode? GetDataMode
        {
            get { return GetProperty(GetDataModeProperty); }
            set { SetProperty(GetDataModeProperty, value); }
        }
        /// <summary>
        /// 数据隔离周期(天)
        /// </summary>
        [Label("数据隔离周期(天)")]
        public static readonly Property<int> DataPeriodProperty = P<SpcChartRecord>.Register(e => e.DataPeriod);
        /// <summary>
        /// A whole number of days, per its label.
        /// </summary>
        public int DataPeriod
        {
            get { return GetProperty(DataPeriodProperty); }
            set { SetProperty(DataPeriodProperty, value); }
        }
        /// <summary>
        /// 最后一次开始时间
        /// </summary>
        [Label("最后一次开始时间")]
        public static readonly Property<DateTime?> LastRunStartTimeProperty = P<SpcChartRecord>.Register(e => e.LastRunStartTime);
        /// <summary>
        /// Nullable, so either run time may be absent.
        /// </summary>
        public DateTime? LastRunStartTime
        {
            get { return GetProperty(LastRunStartTimeProperty); }
            set { SetProperty(LastRunStartTimeProperty, value); }
        }
        /// <summary>
        /// 最后一次运行结束时间
        /// </summary>
        [Label("最后一次运行结束时间")]
        public static readonly Property<DateTime?> LastRunEndTimeProperty = P<SpcChartRecord>.Register(e => e.LastRunEndTime);
        public DateTime? LastRunEndTime
        {
            get { return GetProperty(LastRunEndTimeProperty); }
            set { SetProperty(LastRunEndTimeProperty, value); }
        }
        /// <summary>
        /// 控制图类型
        /// </summary>
        [Label("控制图类型")]
        public static readonly Property<string> ManuallyInputDataControlChartRuleTypeProperty = P<SpcChartRecord>.RegisterView(e => e.ManuallyInputDataControlChartRuleType, p => p.ManuallyInputData.ControlChartRule.Type);
        /// <summary>
        /// Registered with RegisterView over the path ManuallyInputData, ControlChartRule, Type, so
        /// it has only a getter and its value is derived through the manual input reference.
        /// </summary>
        public string ManuallyInputDataControlChartRuleType
        {
            get { return GetProperty(ManuallyInputDataControlChartRuleTypeProperty); }
        }
        /// <summary>
        /// 控制图定义类型
        /// </summary>
        [Label("控制图定义类型")]
        public static readonly Property<string> ControlChartDefinitionRuleTypeProperty = P<SpcChartRecord>.RegisterView(e => e.ControlChartDefinitionRuleType, p => p.ControlChartDefinition.Rule.Type);
        /// <summary>
        /// Same view pattern, but it reaches the rule through ControlChartDefinition.Rule, giving
        /// the record one rule-type view for each data source.
        /// </summary>
        public string ControlChartDefinitionRuleType
        {
            get { return GetProperty(ControlChartDefinitionRuleTypeProperty); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ManuallyInputDataItemNameProperty = P<SpcChartRecord>.RegisterView(e => e.ManuallyInputDataItemName, p => p.ManuallyInputData.MonitorItem.Name);
        /// <summary>
        /// Item name read through ManuallyInputData.MonitorItem.Name; read-only like the other
        /// views.
        /// </summary>
        public string ManuallyInputDataItemName
        {
            get { return GetProperty(ManuallyInputDataItemNameProperty); }
        }
        #endregion
    }

    /// <summary>
    /// Configuration for SpcChartRecord, bound to it by deriving from
    /// EntityConfig&lt;SpcChartRecord&gt;; it holds the table mapping and the validation rules.
    /// </summary>
    internal class SpcChartRecordConfig : EntityConfig<SpcChartRecord>
    {
        /// <summary>
        /// MapAllProperties runs before the per-property override, so the column-length setting for
        /// Topic applies to a property that is already mapped.
        /// </summary>
        protected override void ConfigMeta()
        {
            //meta 映射表名
            Meta.MapTable("SPC_CHART_REC").MapAllProperties();
            // 其他配置内容
            Meta.Property(SpcChartRecord.TopicProperty).ColumnMeta.HasLength(800);
            Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            // Base rules are added first, so this override adds to them rather than replacing
            // them.
            base.AddValidations(rules);
            // Two records count as duplicates only when all five values match. Example: two
            // Automatic records with station 5, definition 7, no manual input and topic A collide,
            // but changing only the topic to B passes the rule.
            rules.Add(new NotDuplicateRule
            {
                Properties = { SpcChartRecord.GetDataModeProperty, SpcChartRecord.InspectionStationIdProperty, SpcChartRecord.ControlChartDefinitionIdProperty, SpcChartRecord.ManuallyInputDataIdProperty, SpcChartRecord.TopicProperty },
                MessageBuilder = e => {
                    // The pattern test checks the type and casts in one step; any other entity
                    // type gets an empty message.
                    if (e is SpcChartRecord entity)
                    {
                        // Automatic mode names the station, the definition and the topic; every
                        // other mode, including a null mode, names the manual input and the topic.
                        // The ?. operators turn a missing reference into a null format argument
                        // instead of throwing.
                        if (entity.GetDataMode == GetDataMode.Automatic)
                            return "控制图【{0}/{1}/{2}】已存在。".L10nFormat(entity.InspectionStation?.InspStation, entity.ControlChartDefinition?.Name, entity.Topic);
                        else
                            return "手工录入【{0}/{1}】已存在。".L10nFormat(entity.ManuallyInputData?.Name, entity.Topic);
                    }
                    else
                        return "";
                }
            });
        }
    }
}

/*
 * Defines the persisted control chart definition entity and the configuration that maps it to the
 * SPC_CHART_DEFINITION table. The entity holds its own scalar values and three references, each
 * stored as a numeric id paired with an entity accessor. It also has several child lists that are
 * loaded lazily when first read, and read-only view values taken through the Rule and DataSource
 * references. ControlChartDefinitionConfig supplies the table mapping and the column widths the
 * framework uses when persisting the entity.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.SPC.AnalyzerManagement;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.SPC.DataSources;
using System;


namespace CYVIVO.SPC.ControlChartDefinitions
{
    /// <summary>
    /// Marked as a root entity that is queried through ControlChartDefinitionCriteria, with Name as
    /// the member shown when an instance is displayed.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ControlChartDefinitionCriteria))]
    [Label("控制图定义")]
    [DisplayMember("Name")]
    public class ControlChartDefinition : DataEntity
    {
        /// <summary>
        /// A newly constructed definition starts with RealTimeAnalyzer set to Yes, so callers must
        /// assign No explicitly for a definition that should not be monitored in real time.
        /// </summary>
        public ControlChartDefinition()
        {
            RealTimeAnalyzer = YesNo.Yes;
        }

        /// <summary>
        /// Code must be present, must not repeat an existing value and is limited to 80 characters.
        /// The rules sit on the static registration, so the instance accessors below only route
        /// through GetProperty and SetProperty.
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ControlChartDefinition>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Name carries the same three rules as Code, so two definitions cannot share either value.
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("控制图名称")]
        public static readonly Property<string> NameProperty = P<ControlChartDefinition>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        [Label("实时监控")]
        public static readonly Property<YesNo> RealTimeAnalyzerProperty = P<ControlChartDefinition>.Register(e => e.RealTimeAnalyzer);
        public YesNo RealTimeAnalyzer
        {
            get { return GetProperty(RealTimeAnalyzerProperty); }
            set { this.SetProperty(RealTimeAnalyzerProperty, value); }
        }

        /// <summary>
        /// RuleId is the stored key, and RuleProperty below is registered with RuleIdProperty as
        /// its key, so the id and the Rule accessor describe a single reference. Ids are typed as
        /// double, and the same holds for DataSourceId and OtherConfigId.
        /// </summary>
        [Label("规则编码")]
        public static readonly IRefIdProperty RuleIdProperty = P<ControlChartDefinition>.RegisterRefId(e => e.RuleId);
        public double RuleId
        {
            get { return GetRefId(RuleIdProperty); }
            set { SetRefId(RuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<ControlChartRule> RuleProperty = P<ControlChartDefinition>.RegisterRef(e => e.Rule, RuleIdProperty);
        public ControlChartRule Rule
        {
            get { return GetRefEntity(RuleProperty); }
            set { SetRefEntity(RuleProperty, value); }
        }

        /// <summary>
        /// DataSourceId and DataSource follow the same id-plus-entity pairing as RuleId and Rule,
        /// and the DataSource view values further down are read through this reference.
        /// </summary>
        [Label("数据源编码")]
        public static readonly IRefIdProperty DataSourceIdProperty = P<ControlChartDefinition>.RegisterRefId(e => e.DataSourceId);
        public double DataSourceId
        {
            get { return GetRefId(DataSourceIdProperty); }
            set { SetRefId(DataSourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<DataSourceConfig> DataSourceProperty = P<ControlChartDefinition>.RegisterRef(e => e.DataSource, DataSourceIdProperty);
        public DataSourceConfig DataSource
        {
            get { return GetRefEntity(DataSourceProperty); }
            set { SetRefEntity(DataSourceProperty, value); }
        }

        /// <summary>
        /// Child lists expose only a getter backed by GetLazyList. Callers change their contents in
        /// place rather than replacing the list, and the same pattern applies to SortFieldList,
        /// DataSourceFieldList, LayerConditionList and GroupFieldList.
        /// </summary>
        public static readonly ListProperty<EntityList<ControlChartInInspStation>> InspStationListProperty = P<ControlChartDefinition>.RegisterList(e => e.InspStationList);
        public EntityList<ControlChartInInspStation> InspStationList
        {
            get { return GetLazyList<EntityList<ControlChartInInspStation>>(InspStationListProperty); }
        }

        public static readonly ListProperty<EntityList<SortField>> SortFieldListProperty = P<ControlChartDefinition>.RegisterList(e => e.SortFieldList);
        public EntityList<SortField> SortFieldList
        {
            get { return GetLazyList<EntityList<SortField>>(SortFieldListProperty); }
        }

        public static readonly ListProperty<EntityList<DataSourceField>> DataSourceFieldListProperty = P<ControlChartDefinition>.RegisterList(e => e.DataSourceFieldList);
        public EntityList<DataSourceField> DataSourceFieldList
        {
            get { return GetLazyList<EntityList<DataSourceField>>(DataSourceFieldListProperty); }
        }

        /// <summary>
        /// OtherConfigId and OtherConfig form a third id-plus-entity reference pair, registered the
        /// same way as the rule and data source references.
        /// </summary>
        [Label("其它设置")]
        public static readonly IRefIdProperty OtherConfigIdProperty = P<ControlChartDefinition>.RegisterRefId(e => e.OtherConfigId);
        public double OtherConfigId
        {
            get { return GetRefId(OtherConfigIdProperty); }
            set { SetRefId(OtherConfigIdProperty, value); }
        }
        public static readonly RefEntityProperty<OtherConfig> OtherConfigProperty = P<ControlChartDefinition>.RegisterRef(e => e.OtherConfig, OtherConfigIdProperty);
        public OtherConfig OtherConfig
        {
            get { return GetRefEntity(OtherConfigProperty); }
            set { SetRefEntity(OtherConfigProperty, value); }
        }
        public static readonly ListProperty<EntityList<LayerCondition>> LayerConditionListProperty = P<ControlChartDefinition>.RegisterList(e => e.LayerConditionList);
        public EntityList<LayerCondition> LayerConditionList
        {
            get { return GetLazyList<EntityList<LayerCondition>>(LayerConditionListProperty); }
        }

        /// <summary>
        /// CheckValue, SamplQty, FailQty and DefectQty are plain strings rather than references, so
        /// nothing ties their text to the entries in DataSourceFieldList.
        /// </summary>
        [Label("测量值字段")]
        public static readonly Property<string> CheckValueProperty = P<ControlChartDefinition>.Register(e => e.CheckValue);
        public string CheckValue
        {
            get { return GetProperty(CheckValueProperty); }
            set { this.SetProperty(CheckValueProperty, value); }
        }
        [Label("样本数字段")]
        public static readonly Property<string> SamplQtyProperty = P<ControlChartDefinition>.Register(e => e.SamplQty);
        public string SamplQty
        {
            get { return GetProperty(SamplQtyProperty); }
            set { this.SetProperty(SamplQtyProperty, value); }
        }
        [Label("不合格品数字段")]
        public static readonly Property<string> FailQtyProperty = P<ControlChartDefinition>.Register(e => e.FailQty);
        public string FailQty
        {
            get { return GetProperty(FailQtyProperty); }
            set { this.SetProperty(FailQtyProperty, value); }
        }
        [Label("缺陷数字段")]
        public static readonly Property<string> DefectQtyProperty = P<ControlChartDefinition>.Register(e => e.DefectQty);
        public string DefectQty
        {
            get { return GetProperty(DefectQtyProperty); }
            set { this.SetProperty(DefectQtyProperty, value); }
        }
        public static readonly ListProperty<EntityList<GroupField>> GroupFieldListProperty = P<ControlChartDefinition>.RegisterList(e => e.GroupFieldList);
        public EntityList<GroupField> GroupFieldList
        {
            get { return GetLazyList<EntityList<GroupField>>(GroupFieldListProperty); }
        }

        /// <summary>
        /// View properties have no setter, and each value is projected through the lambda from the
        /// referenced Rule; for example, RuleCode yields Rule.Code. The only way to change these
        /// values here is to point Rule or RuleId at a different rule.
        /// </summary>
        [Label("规则编码")]
        public static readonly Property<string> RuleCodeProperty = P<ControlChartDefinition>.RegisterView(e => e.RuleCode, p => p.Rule.Code);
        public string RuleCode { get { return GetProperty(RuleCodeProperty); } }

        [Label("规则名称")]
        public static readonly Property<string> RuleNameProperty = P<ControlChartDefinition>.RegisterView(e => e.RuleName, p => p.Rule.Name);
        public string RuleName { get { return GetProperty(RuleNameProperty); } }

        [Label("规则类型")]
        public static readonly Property<string> RuleTypeProperty = P<ControlChartDefinition>.RegisterView(e => e.RuleType, p => p.Rule.Type);
        public string RuleType { get { return GetProperty(RuleTypeProperty); } }

        /// <summary>
        /// These three views read Code, Name and Source from the referenced DataSource in the same
        /// way, so they follow whatever DataSourceId currently refers to.
        /// </summary>
        [Label("数据源编码")]
        public static readonly Property<string> DataSourceCodeProperty = P<ControlChartDefinition>.RegisterView(e => e.DataSourceCode, p => p.DataSource.Code);
        public string DataSourceCode { get { return GetProperty(DataSourceCodeProperty); } }

        [Label("数据源名称")]
        public static readonly Property<string> DataSourceNameProperty = P<ControlChartDefinition>.RegisterView(e => e.DataSourceName, p => p.DataSource.Name);
        public string DataSourceName { get { return GetProperty(DataSourceNameProperty); } }

        [Label("数据来源")]
        public static readonly Property<string> DataSourceSourceProperty = P<ControlChartDefinition>.RegisterView(e => e.DataSourceSource, p => p.DataSource.Source);
        public string DataSourceSource { get { return GetProperty(DataSourceSourceProperty); } }

    }

    /// <summary>
    /// Supplies the mapping metadata for ControlChartDefinition; it is internal, so only this
    /// assembly can reference it directly.
    /// </summary>
    internal class ControlChartDefinitionConfig : EntityConfig<ControlChartDefinition>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to its table first and then maps every registered property, so the
            // column adjustments below apply to columns that this call has already set up.
            Meta.MapTable("SPC_CHART_DEFINITION")
                .MapAllProperties();
            // Sets an explicit column length of 160 for the Code and Name columns in storage,
            // separate from the MaxLength attributes checked on the properties themselves.
            Meta.Property(ControlChartDefinition.CodeProperty).ColumnMeta.HasLength(160);
            Meta.Property(ControlChartDefinition.NameProperty).ColumnMeta.HasLength(160);

            Meta.EnablePhantoms();
        }
    }
}

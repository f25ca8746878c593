using CYVIVO.SPC.AnalyzerManagement;
namespace CYVIVO.SPC.ControlChartDefinitions
{
    using System;
    using Domain;
    using ControlChartRules;
    using DataSources;
    using ManagedProperty;
    using ObjectModel;

    /// <summary>
    /// 控制图定义查询实体.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("控制图定义查询实体")]
    public class ControlChartDefinitionCriteria : Criteria
    {
        /// <summary>
        /// 编码属性
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ControlChartDefinitionCriteria>.Register(e => e.Code);

        /// <summary>
        /// 名称属性
        /// </summary>
        [Label("控制图名称")]
        public static readonly Property<string> NameProperty = P<ControlChartDefinitionCriteria>.Register(e => e.Name);

        /// <summary>
        /// 规则编码属性
        /// </summary>
        [Label("规则编码")]
        public static readonly IRefIdProperty RuleIdProperty = P<ControlChartDefinitionCriteria>.RegisterRefId(e => e.RuleId, ReferenceType.General);

        /// <summary>
        /// 规则属性
        /// </summary>
        public static readonly RefEntityProperty<ControlChartRule> RuleProperty = P<ControlChartDefinitionCriteria>.RegisterRef(e => e.Rule, RuleIdProperty);

        /// <summary>
        /// 数据源属性
        /// </summary>
        [Label("数据源编码")]
        public static readonly IRefIdProperty DataSourceIdProperty = P<ControlChartDefinitionCriteria>.RegisterRefId(e => e.DataSourceId, ReferenceType.General);

        /// <summary>
        /// 数据源属性
        /// </summary>
        public static readonly RefEntityProperty<DataSourceConfig> DataSourceProperty = P<ControlChartDefinitionCriteria>.RegisterRef(e => e.DataSource, DataSourceIdProperty);

        /// <summary>
        /// 创建时间属性
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<ControlChartDefinitionCriteria>.Register(e => e.CreateDate);

        /// <summary>
        /// Initializes a new instance of the ControlChartDefinitionCriteria class.
        /// 构造函数
        /// </summary>
        public ControlChartDefinitionCriteria()
        {
            // A new criteria object starts filtered to the last month by day, so a search with no
            // changes covers only recent definitions.
            this.CreateDate = new DateRange
            {
                DateRangeType = DateRangeType.LastMonth,
                DateTimePart = DateTimePart.Day
            };
        }

        /// <summary>
        /// Gets or sets the 编码 value.
        /// </summary>
        public string Code
        {
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the 名称 value.
        /// </summary>
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Gets or sets the 规则编码 value.
        /// </summary>
        public double? RuleId
        {
            // A null id means the search does not filter by rule.
            get { return this.GetRefNullableId(RuleIdProperty); }
            set { this.SetRefNullableId(RuleIdProperty, value); }
        }

        /// <summary>
        /// Gets or sets the 规则编码 value.
        /// </summary>
        public ControlChartRule Rule
        {
            get { return this.GetRefEntity(RuleProperty); }
            set { this.SetRefEntity(RuleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the 数据源编码 value.
        /// </summary>
        public double? DataSourceId
        {
            // A null id means the search does not filter by data source.
            get { return this.GetRefNullableId(DataSourceIdProperty); }
            set { this.SetRefNullableId(DataSourceIdProperty, value); }
        }

        /// <summary>
        /// Gets or sets the 数据源编码 value.
        /// </summary>
        public DataSourceConfig DataSource
        {
            get { return this.GetRefEntity(DataSourceProperty); }
            set { this.SetRefEntity(DataSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the 创建时间 value.
        /// </summary>
        public DateRange CreateDate
        {
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Fetches the criteria.
        /// </summary>
        /// <returns>The Entity List for the Criteria.</returns>
        protected override EntityList Fetch()
        {
            // The query itself is delegated to the controller's criteria overload, so any
            // filtering change belongs there.
            return AppRuntime.Service.Resolve<ControlChartDefinitionController>().GetControlChartDefinition(this);
        }
    }
}

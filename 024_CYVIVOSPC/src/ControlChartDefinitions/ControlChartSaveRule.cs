/*
 * Holds the validation rules for control chart definitions and their child lists, plus duplicate
 * and delete-reference rules. Most rules cast the entity to ControlChartDefinition and set
 * e.BrokenDescription with a localized message when a field is blank or inconsistent. Which fields
 * are required depends on how SpcChartType classifies Rule.Type (continuous, fail-quantity,
 * defect-quantity, attribute) and on whether DataSource.Source is Database or Queue. Two rules
 * compare names with real columns, asking DataBaseController about database tables or matching
 * names against a queue topic's field list.
 */
using CYVIVO.ControlChart.Common;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.SPC.DataBases;
using CYVIVO.SPC.DataSources;
using CYVIVO.SPC.InspectionStations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.SPC.AnalyzerManagement;

namespace CYVIVO.SPC.ControlChartDefinitions
{
    [DisplayName("控制图定义保存验证规则")]
    [Description("控制图定义中必须配置分析维度")]
    public class ControlChartAnalysisRules : EntityRule<ControlChartDefinition>
    {
        /// <summary>
        /// Limits the rule to inserts and updates, so it does not run on delete.
        /// </summary>
        public ControlChartAnalysisRules()
        {
            this.Scope = EntityStatusScopes.InsertOrUpdate;
        }

        /// <summary>
        /// A definition with no Rule is skipped, since the chart type decides which measure fields
        /// are required: continuous charts need CheckValue, fail-quantity charts need FailQty and
        /// SamplQty, and defect-quantity charts need DefectQty and SamplQty.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartDefinition;
            if (item.Rule == null)
                return;
            if (SpcChartType.IsContinuousCharType(item.Rule.Type) && string.IsNullOrWhiteSpace(item.CheckValue))
            {
                e.BrokenDescription = "控制图定义{0}的分析维度测量值字段不能为空".L10nFormat(item.Code);
            }

            if (SpcChartType.IsFailQtyType(item.Rule.Type))
            {
                if (string.IsNullOrWhiteSpace(item.FailQty))
                    e.BrokenDescription = "控制图定义{0}的分析维度不合格品数字段不能为空".L10nFormat(item.Code);

                // When FailQty and SamplQty are both blank, both assignments run one after the
                // other.
                if (string.IsNullOrWhiteSpace(item.SamplQty))
                    e.BrokenDescription = "控制图定义{0}的分析维度样本数字段不能为空".L10nFormat(item.Code);
            }
            if (SpcChartType.IsDefectQtyType(item.Rule.Type))
            {
                if (string.IsNullOrWhiteSpace(item.DefectQty))
                    e.BrokenDescription = "控制图定义{0}的分析维度缺陷数字段不能为空".L10nFormat(item.Code);
                if (string.IsNullOrWhiteSpace(item.SamplQty))
                    e.BrokenDescription = "控制图定义{0}的分析维度样本数字段不能为空".L10nFormat(item.Code);
            }
        }
    }

    [DisplayName("控制图定义保存验证规则")]
    [Description("控制图定义中必须配置分组维度")]
    public class ControlChartGroupFieldRules : EntityRule<ControlChartDefinition>
    {
        public ControlChartGroupFieldRules()
        {
            this.Scope = EntityStatusScopes.InsertOrUpdate;
        }

        /// <summary>
        /// Group fields are required only for database sources. An empty GroupFieldList, or a group
        /// field with an empty Name, breaks the rule. A null DataSource or a queue source skips the
        /// check.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartDefinition;

            if (item.DataSource != null)  
            {
                if (item.DataSource.Source == DataSource.Database)
                {
                    if (item.GroupFieldList.Count == 0)
                        e.BrokenDescription = "必须配置分组维度".L10N();
                    foreach (var groupField in item.GroupFieldList)
                    {
                        if (string.IsNullOrEmpty(groupField.Name))
                        {
                            e.BrokenDescription = "分组维度字段名称不能为空".L10N();
                        }
                    }
                }
            }
        }
    }

    [DisplayName("控制图定义保存验证规则")]
    [Description("控制图定义，分组维度和数据排序分别仅能配置一个时间字段")]
    public class ControlChartRealTimeAnalyzerRules : EntityRule<ControlChartDefinition>
    {
        public ControlChartRealTimeAnalyzerRules()
        {
            this.Scope = EntityStatusScopes.InsertOrUpdate;
        }

        /// <summary>
        /// Requires exactly one time field among the group fields and at most one sort field. For
        /// database sources it also checks that those fields are DateTime columns. Example: group
        /// fields [Shift, TestTime (time)] give one time field and pass; marking both as time
        /// fields gives a count of 2 and fails.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartDefinition;
            item.GetAllChildData<ControlChartDefinition, GroupField>();
            if (item.GroupFieldList.Count > 0)
            {
                // Zero and two time fields both fail. The return skips the database lookups that
                // follow.
                if (item.GroupFieldList.Count(p => p.IsTimeField == true) != 1)
                {
                    e.BrokenDescription = "控制图定义{0}，分组维度的查询时间属性要维护一个字段，且字段类型必须为时间类型。".L10nFormat(item.Code);
                    return;
                }
                if (item.DataSource != null)   
                {
                    if (item.DataSource.Source == DataSource.Database)
                    {
                        var dataBaseController = AppRuntime.Service.Resolve<DataBaseController>();
                        // Only the names of group fields flagged as time fields are sent. The
                        // returned column descriptions are then tested for a DataType other than
                        // DateTime.
                        var results =
                            dataBaseController.ValidateDatabaseColumns(item.DataSource.Database, item.DataSource.DataTable,
                                                                       item.GroupFieldList.Where(p => p.IsTimeField == true).Select(item => item.Name), item.Code);

                        // A single non-DateTime column breaks the rule and returns before the sort
                        // fields are looked at.
                        if (results.Exists(column => column.DataType != typeof(System.DateTime)))
                        {
                            e.BrokenDescription = "控制图定义{0}，分组维度的字段类型必须是时间类型".L10nFormat(item.Code);
                            return;
                        }

                    }
                }
            }

            if (item.SortFieldList.Count > 0)
            {
                // More than one sort field fails without any database lookup. A single sort field
                // on a database source is looked up and must be a DateTime column, like the time
                // group field above.
                if (item.SortFieldList.Count > 1)
                {
                    e.BrokenDescription = "控制图定义{0}，数据排序最多能维护一个字段，且字段类型必须为时间类型。".L10nFormat(item.Code);
                }
                else if (item.DataSource != null)   

                {
                    if (item.DataSource.Source == DataSource.Database)
                    {
                        var dataBaseController = AppRuntime.Service.Resolve<DataBaseController>();
                        var results = dataBaseController.ValidateDatabaseColumns(item.DataSource.Database, item.DataSource.DataTable,
                                                                                 item.SortFieldList.Select(item => item.Name), item.Code);

                        if (results.Exists(column => column.DataType != typeof(System.DateTime)))
                        {
                            e.BrokenDescription = "控制图定义{0}，数据排序的字段类型必须是时间类型".L10nFormat(item.Code);
                        }

                    }
                }
            }

        }
    }

    [DisplayName("控制图定义保存验证规则")]
    [Description("控制图定义中数据源是数据库时，数据关联不允许为空")]
    public class ControlChartDataSourceFieldRules : EntityRule<ControlChartDefinition>
    {
        public ControlChartDataSourceFieldRules()
        {
            this.Scope = EntityStatusScopes.InsertOrUpdate;
        }

        /// <summary>
        /// For database sources, each data-association row must fill both StandardField and
        /// DataField or neither. Example: StandardField "LOT" with an empty DataField hits the
        /// second check. A row with both sides empty passes here.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartDefinition;
            if (item.DataSource != null)  
            {
                if (item.DataSource.Source == DataSource.Database)
                {
                    foreach (var dataSourceField in item.DataSourceFieldList)
                    {
                        if (string.IsNullOrEmpty(dataSourceField.StandardField) && !string.IsNullOrEmpty(dataSourceField.DataField))
                        {
                            e.BrokenDescription = "数据关联：标准表字段不能为空".L10N();
                        }
                        if (string.IsNullOrEmpty(dataSourceField.DataField) && !string.IsNullOrEmpty(dataSourceField.StandardField))
                        {
                            e.BrokenDescription = "数据关联：数据表字段不能为空".L10N();
                        }
                    }
                }
            }
        }
    }

    [DisplayName("控制图定义保存验证规则")]
    [Description("控制图定义中数据排序不能填写空的")]
    public class ControlChartDataSortFieldRules : EntityRule<ControlChartDefinition>
    {
        public ControlChartDataSortFieldRules()
        {
            this.Scope = EntityStatusScopes.InsertOrUpdate;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            // Any sort field with an empty Name breaks the rule, whatever the data source. An
            // empty SortFieldList passes.
            var item = entity as ControlChartDefinition;
            foreach (var dataSourceField in item.SortFieldList)
            {
                if (string.IsNullOrEmpty(dataSourceField.Name))
                {
                    e.BrokenDescription = "数据排序字段名称不能为空".L10N();
                }
            }
        }
    }

    [DisplayName("控制图定义保存验证规则")]
    [Description("控制图定义保存验证规则，层别条件编辑类型不是时间类型时，无需填写默认值2")]
    public class ControlChartLayerControlTypeRules : EntityRule<ControlChartDefinition>
    {
        public ControlChartLayerControlTypeRules()
        {
            this.Scope = EntityStatusScopes.InsertOrUpdate;
        }

        /// <summary>
        /// Only the date-time editor takes a second default value. A layer condition with any other
        /// ControlType and a non-empty DefaultValue2 breaks the rule.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartDefinition;
            foreach (var layerCondition in item.LayerConditionList)
            {
                if (layerCondition.ControlType != ControlType.DateTimeEdit && !string.IsNullOrEmpty(layerCondition.DefaultValue2))
                {
                    e.BrokenDescription = "层别条件编辑类型不是时间类型时，无需填写默认值2".L10N();
                }
            }
        }
    }

    [DisplayName("控制图定义保存验证规则")]
    [Description("控制图定义中层别条件不允许重复")]
    public class ControlChartLayerNotDuplicateRules : NotDuplicateRule<LayerCondition>
    {
        /// <summary>
        /// Layer conditions count as duplicates only when they share both Name and parent
        /// definition id, so the same name is allowed under different definitions.
        /// </summary>
        public ControlChartLayerNotDuplicateRules()
        {
            this.Properties.Add(LayerCondition.NameProperty);
            this.Properties.Add(LayerCondition.ControlChartDefinitionIdProperty);
            this.MessageBuilder = e => "层别条件不允许重复".L10N();
        }
    }

    [DisplayName("控制图定义保存验证规则")]
    [Description("控制图定义中数据关联字段不允许重复")]
    public class ControlChartDataFieldNotDuplicateRules : NotDuplicateRule<DataSourceField>
    {
        /// <summary>
        /// A data-association row is a duplicate only when standard field, data field and
        /// definition id all match. Pairing one side with a different partner is allowed.
        /// </summary>
        public ControlChartDataFieldNotDuplicateRules()
        {
            this.Properties.Add(DataSourceField.StandardFieldProperty);
            this.Properties.Add(DataSourceField.DataFieldProperty);
            this.Properties.Add(DataSourceField.ControlChartDefinitionIdProperty);
            this.MessageBuilder = e => "数据关联字段不允许重复".L10N();
        }
    }

    [DisplayName("NoReferencedRule验证规则")]
    [Description("控制图定义已经关联的数据源，不能删除")]
    public class UndeleteInvolveDataSource : NoReferencedRule<DataSourceConfig>
    {
        /// <summary>
        /// Blocks deleting a DataSourceConfig while a control chart definition still points at it
        /// through DataSourceIdProperty. The message names the config's Code and the referencing
        /// entity kind.
        /// </summary>
        public UndeleteInvolveDataSource()
        {
            this.Properties.Add(ControlChartDefinition.DataSourceIdProperty);
            this.MessageBuilder = (o, e) =>
            {
                var dataSource = o as DataSourceConfig;
                return "数据源配置[{0}]已经被[{1}]引用，不能删除".L10nFormat(dataSource.Code, "控制图定义");
            };
        }
    }

    [DisplayName("控制图定义保存验证规则")]
    [Description("控制图定义中数据源是消息队列时，层别条件中的编辑类型不能选放大镜")]
    public class SpcChartControlTypeRule : EntityRule<ControlChartDefinition>
    {
        public SpcChartControlTypeRule()
        {
            this.Scope = EntityStatusScopes.InsertOrUpdate;
        }

        /// <summary>
        /// Lookup editors are rejected on layer conditions only when the source is a message queue.
        /// Database sources and a null DataSource pass.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartDefinition;
            if (item.DataSource != null)

            {
                if (item.DataSource.Source == DataSource.Queue && item.LayerConditionList.Any(p => p.ControlType == ControlType.LookUpEdit))
                    e.BrokenDescription = "数据源是消息队列时，层别条件中的编辑类型不能选放大镜".L10N();
            }
        }
    }

    [DisplayName("控制图定义保存验证规则")]
    [Description("控制图定义设置的字段须在视图或消息队列中存在")]
    public class ControlChartDefinitionColumnRules : EntityRule<ControlChartDefinition>
    {
        public ControlChartDefinitionColumnRules()
        {
            this.Scope = EntityStatusScopes.InsertOrUpdate;
            // Set only on this rule, which compares the definition's field names with database
            // column metadata.
            this.ConnectToDataSource = true;
        }

        /// <summary>
        /// Checks that every field name the definition uses exists in its source: database tables
        /// through DataBaseController, or queue topic fields by name.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ControlChartDefinition;
            if (item.DataSource == null || item.Rule == null)
                return;

            #region 必须项的校验
            // If any required name is blank the rule returns before checking columns, so blank
            // names are never sent as column names. Blanks are reported instead by rules such as
            // ControlChartAnalysisRules and ControlChartDataSortFieldRules.
            if (item.LayerConditionList.FirstOrDefault(item => (string.IsNullOrWhiteSpace(item.Name))) != null ||
                (SpcChartType.IsContinuousCharType(item.Rule.Type) && string.IsNullOrWhiteSpace(item.CheckValue)) ||
                (SpcChartType.IsAttributeCharType(item.Rule.Type) && string.IsNullOrWhiteSpace(item.SamplQty)) ||
                (SpcChartType.IsFailQtyType(item.Rule.Type) && string.IsNullOrWhiteSpace(item.FailQty)) ||
                (SpcChartType.IsDefectQtyType(item.Rule.Type) && string.IsNullOrWhiteSpace(item.DefectQty)) ||
                item.GroupFieldList.FirstOrDefault(item => (string.IsNullOrWhiteSpace(item.Name))) != null ||
                item.SortFieldList.FirstOrDefault(item => (string.IsNullOrWhiteSpace(item.Name))) != null ||
                item.DataSourceFieldList.FirstOrDefault(item => (string.IsNullOrWhiteSpace(item.DataField))) != null ||
                item.DataSourceFieldList.FirstOrDefault(item => (string.IsNullOrWhiteSpace(item.StandardField))) != null)
                return;
            #endregion

            if (item.DataSource.Source == DataSource.Database)
            {
                // Layer names, the chart type's measure fields, group names, sort names and
                // data-side association fields all belong to the data table, so they are collected
                // into one list.
                var columns = new List<string>();
                columns.AddRange(item.LayerConditionList.Select(item => item.Name).ToList());
                // The else-if chain adds one chart type's measure fields. A type that is neither
                // continuous, fail-quantity nor defect-quantity adds none.
                if (SpcChartType.IsContinuousCharType(item.Rule.Type))
                {
                    columns.Add(item.CheckValue);
                }
                else if (SpcChartType.IsFailQtyType(item.Rule.Type))
                {
                    columns.Add(item.FailQty);
                    columns.Add(item.SamplQty);
                }
                else if (SpcChartType.IsDefectQtyType(item.Rule.Type))
                {
                    columns.Add(item.DefectQty);
                    columns.Add(item.SamplQty);
                }
                columns.AddRange(item.GroupFieldList.Select(item => item.Name).ToList());
                columns.AddRange(item.SortFieldList.Select(item => item.Name).ToList());
                columns.AddRange(item.DataSourceFieldList.Select(item => item.DataField).ToList());

                // A name used in two roles is checked once. Example: [Lot, Time, Time] becomes
                // [Lot, Time].
                columns = columns.Distinct().ToList();

                //验证视图字段
                AppRuntime.Service.Resolve<DataBaseController>().ValidateDatabaseColumns(item.DataSource.Database, item.DataSource.DataTable, columns, item.Code);

                // The list is reused for the standard-side association fields, which are checked
                // against StandardTable instead. With no association rows the second lookup is
                // skipped.
                columns.Clear();
                columns.AddRange(item.DataSourceFieldList.Select(item => item.StandardField).ToList());
                if (columns.Count > 0)
                {
                    AppRuntime.Service.Resolve<DataBaseController>().ValidateDatabaseColumns(item.DataSource.Database, item.DataSource.StandardTable, columns, item.Code);
                }
            }
            else if (item.DataSource.Source == DataSource.Queue)
            {
                // There is no separate standard table for a queue, so standard-side fields join
                // the same list and are all matched against one topic.
                var columns = new List<string>();
                columns.AddRange(item.LayerConditionList.Select(item => item.Name).ToList());
                if (SpcChartType.IsContinuousCharType(item.Rule.Type))
                {
                    columns.Add(item.CheckValue);
                }
                else if (SpcChartType.IsFailQtyType(item.Rule.Type))
                {
                    columns.Add(item.FailQty);
                    columns.Add(item.SamplQty);
                }
                else if (SpcChartType.IsDefectQtyType(item.Rule.Type))
                {
                    columns.Add(item.DefectQty);
                    columns.Add(item.SamplQty);
                }
                columns.AddRange(item.GroupFieldList.Select(item => item.Name).ToList());
                columns.AddRange(item.SortFieldList.Select(item => item.Name).ToList());
                columns.AddRange(item.DataSourceFieldList.Select(item => item.DataField).ToList());
                columns.AddRange(item.DataSourceFieldList.Select(item => item.StandardField).ToList());

                columns = columns.Distinct().ToList();
                var fields = new List<string>();
                // Each distinct name missing from QueueTopic.FieldList (exact FieldName match with
                // ==) is gathered, so one message lists them all.
                foreach (var columnName in columns)
                {

                    if (item.DataSource.QueueTopic.FieldList.FirstOrDefault
                        (item => item.FieldName == columnName) == null)
                    {
                        fields.Add(columnName);
                    }

                }

                // Missing queue fields throw ValidationException here instead of setting
                // BrokenDescription. Names are joined with "、", so missing A and B appear as
                // "A、B".
                if (fields.Count > 0)
                    throw new ValidationException("控制图定义{0}的消息队列主题{1}中，字段{2}不存在".L10nFormat(item.Code, item.DataSource.QueueTopic.Topic, string.Join("、", fields)));
            }
        }
    }

    [DisplayName("其他设置规则上下限数值验证")]
    [Description("其他设置规则上下限验证规则")]
    public class SetOtherSpecLimitRule : EntityRule<ControlChartDefinition>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {

            // An entity that is not a ControlChartDefinition casts to null and is ignored.
            ControlChartDefinition controlChartDefinition = entity as ControlChartDefinition;
            if (controlChartDefinition != null)
            {
                // A definition with no rule chosen skips this check.
                if (controlChartDefinition.Rule == null || !SpcChartType.IsContinuousCharType(controlChartDefinition.Rule.Type))
                    return;
                // Only continuous charts reach this point, and the limits are compared only when
                // both are set. The upper limit must be strictly greater: Low 10 with Max 10
                // breaks the rule, Low 9.5 with Max 10 passes.
                if (controlChartDefinition.OtherConfig.SpecLimitLow != null && controlChartDefinition.OtherConfig.SpecLimitMax != null
                   && controlChartDefinition.OtherConfig.SpecLimitLow >= controlChartDefinition.OtherConfig.SpecLimitMax)
                {
                    e.BrokenDescription = "控制图定义{0}其他设置[规格上限]必须大于[规格下限]".L10nFormat(controlChartDefinition.Code);
                }
            }
        }
    }

    [DisplayName("控制图设置-数据精度验证规则")]
    [Description("控制图设置数据精度验证规则 必填")]
    public class SetDataDigitsModeRule : EntityRule<ControlChartDefinition>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ControlChartDefinition controlChartDefinition = entity as ControlChartDefinition;
            if (controlChartDefinition != null)
            {
                // Precision is required only for continuous charts. Other chart types, or a
                // missing Rule, skip the check.
                if (controlChartDefinition.Rule == null || !SpcChartType.IsContinuousCharType(controlChartDefinition.Rule.Type))
                    return;
                // Only null counts as missing; any value that is set, including zero, passes.
                if (controlChartDefinition.OtherConfig.Digits == null)
                {
                    e.BrokenDescription = "控制图定义[{0}]的数据精度必填".L10nFormat(controlChartDefinition.Code);
                }
            }
        }
    }
}

/*
 * Defines the inspection issue type entity, with a code, a name and a description stored in the
 * INSPECTION_ISSUE_TYPE table, along with its validation and mapping setup. Its ConditionQueryType
 * attribute ties it to InspectionIssueTypeCriterial, whose Fetch runs the controller's filtered
 * query over these rows. The nested config class requires code and name and rejects a code that
 * duplicates an existing one. It also maps every property to a column.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.InspectionIssue;
using CYVIVO.Services;
using System;
using CYVIVO.Domain.Validation;

namespace CYVIVO.PQC.InspectionIssue
{
    [DisplayMember(nameof(Code))]
    [Label("检验问题类型")]
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(InspectionIssueTypeCriterial))]
    public class InspectionIssueType : DataEntity
    {
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<InspectionIssueType>.Register(e => e.Code);
        public string Code
        {
            get
            {
                return GetProperty(CodeProperty);
            }
            set
            {
                SetProperty(CodeProperty, value);
            }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<InspectionIssueType>.Register(e => e.Name);
        public string Name
        {
            get
            {
                return GetProperty(NameProperty);
            }
            set
            {
                SetProperty(NameProperty, value);
            }
        }

        [Label("描述")]
        public static readonly Property<string> DescripeProperty = P<InspectionIssueType>.Register(e => e.Descripe);
        public string Descripe
        {
            get
            {
                return GetProperty(DescripeProperty);
            }
            set
            {
                SetProperty(DescripeProperty, value);
            }
        }

        /// <summary>
        /// Framework configuration for InspectionIssueType; its two overrides supply the validation
        /// rules and the table mapping.
        /// </summary>
        public class AndonTypeConfig : EntityConfig<InspectionIssueType>
        {
            protected override void AddValidations(IValidationDeclarer rules)
            {
                base.AddValidations(rules);

                rules.AddRule(CodeProperty, new RequiredRule
                {
                    MessageBuilder = (e) => { return "编码不能为空".L10N(); }
                });

                rules.AddRule(NameProperty, new RequiredRule
                {
                    MessageBuilder = (e) => { return "名称不能为空".L10N(); }
                });

                // Uniqueness is checked only for the Code property, and only when an entity is
                // added or updated.
                rules.AddRule(new NotDuplicateRule
                {
                    Properties = { CodeProperty },
                    MessageBuilder = o => { return "已经存在[编码\r\n".L10N(); }
                }, new RuleMeta
                {
                    Scope = EntityStatusScopes.Add | EntityStatusScopes.Update
                });

            }

            protected override void ConfigMeta()
            {
                Meta.MapTable("INSPECTION_ISSUE_TYPE").MapAllProperties();
                // Adds a database index on the inherited creation date column, on top of the
                // mapped properties.
                Meta.Property(DataEntity.CreateDateProperty).ColumnMeta.HasIndex();
                Meta.EnablePhantoms();
            }
        }
    }
}

/*
 * Defines the DataView root entity, a named data source record made of a description, connection
 * string, database schema and provider name, along with its table mapping and validation. Each
 * value is registered as a managed property, and its accessor reads and writes through GetProperty
 * and SetProperty instead of a backing field. DataViewConfig maps the entity to the RPTS_DATA_VIEW
 * table and sets the widths of the text columns. It also declares the checks run when a DataView
 * is validated: the required fields, and a name that must be unique among all DataView records.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Documents;
using System;

namespace CYVIVO.ReportServerCore.DataModels
{
    /// <summary>
    /// 数据视图-模块
    /// </summary>
    [RootEntity]
    [Serializable]
    [CriteriaQuery]
    [Label("数据源")]
    [DisplayMember(nameof(Name))]
    public class DataView : DataEntity, IDataView
    {
        /// <summary>
        /// 名称属性
        /// </summary>
        [Required]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<DataView>.Register(e => e.Name);

        /// <summary>
        /// 描述属性
        /// </summary>
        [MaxLength(1000)]
        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<DataView>.Register(e => e.Description);

        /// <summary>
        /// 连接字符串属性
        /// </summary>
        [MaxLength(1000)]
        [Label("连接字符串")]
        public static readonly Property<string> ConnectionStringProperty = P<DataView>.Register(e => e.ConnectionString);

        /// <summary>
        /// DB架构属性
        /// </summary>
        [Label("Db架构")]
        public static readonly Property<string> DbSchemaProperty = P<DataView>.Register(e => e.DbSchema);

        /// <summary>
        /// Class属性
        /// </summary>
        [Required]
        [Label("数据提供者")]
        public static readonly Property<string> ProviderProperty = P<DataView>.Register(e => e.Provider);


        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

       

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 连接字符串
        /// </summary>
        public string ConnectionString
        {
            get { return GetProperty(ConnectionStringProperty); }
            set { SetProperty(ConnectionStringProperty, value); }
        }

        /// <summary>
        /// Db架构
        /// </summary>
        public string DbSchema
        {
            get { return GetProperty(DbSchemaProperty); }
            set { SetProperty(DbSchemaProperty, value); }
        }

        /// <summary>
        /// Class
        /// </summary>
        public string Provider
        {
            get { return GetProperty(ProviderProperty); }
            set { SetProperty(ProviderProperty, value); }
        }       
    }

    /// <summary>
    /// DataView实体类设计时
    /// </summary>
    internal class DataViewConfig : EntityConfig<DataView>
    {
        /// <summary>
        /// 配置元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties creates a column for every registered property; the Property calls
            // below adjust the column metadata built here, so they come after it.
            Meta.MapTable("RPTS_DATA_VIEW").MapAllProperties();

            // Sizes the description and connection string database columns at 2000 characters.
            Meta.Property(DataView.DescriptionProperty).ColumnMeta.HasLength(2000);
            Meta.Property(DataView.ConnectionStringProperty).ColumnMeta.HasLength(2000);
            // The schema text has no length attribute of its own and is given the "MAX" length, so
            // its column has no fixed width.
            Meta.Property(DataView.DbSchemaProperty).ColumnMeta.HasLength("MAX");

            Meta.EnablePhantoms();
        }

        /// <summary>
        /// Name, ConnectionString and Provider must each be non-empty, matching the Required
        /// attributes on Name and Provider and adding the same check for ConnectionString.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            //名称不能为空
            rules.Add(DataView.NameProperty, new RequiredRule());

            // Uniqueness is checked only when a record is added or updated, so deleting a DataView
            // never trips this rule; the message is passed through L10N for localization.
            rules.Add(new Domain.Validation.NotDuplicateRule
            {
                Properties = { DataView.NameProperty },
                MessageBuilder = e => "名称不能重复".L10N()
            }, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });

            //连接字符串不能为空
            rules.Add(DataView.ConnectionStringProperty, new RequiredRule());

            //数据提供者不能为空
            rules.Add(DataView.ProviderProperty, new RequiredRule());

            //自定义验证事件
            rules.Add((o, e) =>
            {
            });

            // Calling the base last keeps any rules declared by the parent config in addition to
            // the ones above.
            base.AddValidations(rules);
        }
    }
}

/*
 * Defines the stored alert data source record (name, description, connection string, provider and
 * a default flag), together with its table mapping and validation. AlertDataSource keeps each
 * value in a registered managed property. DataViewConfig maps those properties to the
 * ALERT_DATA_SOURCE table and declares the rules that are checked before a save.
 * AlertDataSourceController reads these records to test connections. The seeding migration creates
 * the default record, and the delete rules look at DefaultValue and at references from
 * AlertSqlManage.
 */
namespace CYVIVO.Alert.AlertDataSources {
    using ManagedProperty;
    using Domain;
    using ObjectModel;
    using System;
    using Domain.Validation;
    using CYVIVO.MetaModel;

    /// <summary>
    /// 预警数据源定义，名称，描述，连接字符串
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("预警数据源")]
    [DisplayMember(nameof(Name))]
    public class AlertDataSource : DataEntity {
        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<AlertDataSource>.Register(e => e.Name);

        /// <summary>
        /// 名称
        /// </summary>
        public string Name {
            // The value lives in the managed property store under NameProperty, and DataViewConfig
            // keys its required and no-duplicate rules to that property.
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [MaxLength(1000)]
        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<AlertDataSource>.Register(e => e.Description);

        /// <summary>
        /// 描述
        /// </summary>
        public string Description {
            get { return this.GetProperty(DescriptionProperty); }
            set { this.SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 连接字符串
        /// </summary>
        [MaxLength(1000)]
        [Label("连接字符串")]
        public static readonly Property<string> ConnectionStringProperty = P<AlertDataSource>.Register(e => e.ConnectionString);

        /// <summary>
        ///  连接字符串
        /// </summary>
        public string ConnectionString {
            get { return this.GetProperty(ConnectionStringProperty); }
            set { this.SetProperty(ConnectionStringProperty, value); }
        }

        /// <summary>
        /// 默认值
        /// </summary>
        [Label("默认值")]
        public static readonly Property<bool> DefaultValueProperty = P<AlertDataSource>.Register(e => e.DefaultValue);

        /// <summary>
        /// 默认值
        /// </summary>
        public bool DefaultValue {
            // True marks the system default source. The migration seeds one record with this set,
            // and AlertDataSourceRules refuses to delete any record where it is true.
            get { return this.GetProperty(DefaultValueProperty); }
            set { this.SetProperty(DefaultValueProperty, value); }
        }

        /// <summary>
        /// 数据提供者
        /// </summary>
        [Required]
        [Label("数据提供者")]
        public static readonly Property<DataSourceEnum> ProviderProperty = P<AlertDataSource>.Register(e => e.Provider);

        /// <summary>
        /// 数据提供者
        /// </summary>
        public DataSourceEnum Provider {
            get { return this.GetProperty(ProviderProperty); }
            set { this.SetProperty(ProviderProperty, value); }
        }
    }


    /// <summary>
    /// 预警数据源定义实体配置
    /// </summary>
    internal class DataViewConfig : EntityConfig<AlertDataSource> {
        /// <summary>
        /// 配置实体
        /// </summary>
        protected override void ConfigMeta() {
            // Maps the registered properties of AlertDataSource onto ALERT_DATA_SOURCE. The lines
            // below then set the column length for single properties.
            Meta.MapTable("ALERT_DATA_SOURCE")
                .MapAllProperties();
            // At table level the Description column is sized MAX and the ConnectionString column
            // 2000.
            Meta.Property(AlertDataSource.DescriptionProperty).ColumnMeta.HasLength("MAX");
            Meta.Property(AlertDataSource.ConnectionStringProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
        protected override void AddValidations(IValidationDeclarer rules) {
            // Name must be present. For records being added or modified it must also be unique
            // across data sources, so saving a second record with the same name fails with the
            // localized 名称不能重复 message.
            rules.Add(AlertDataSource.NameProperty, new RequiredRule());
            rules.Add(
                new NotDuplicateRule { Properties = { AlertDataSource.NameProperty }, MessageBuilder = e => ("名称不能重复").L10N() }
                , new RuleMeta { Scope = EntityStatusScopes.MaybeAdd | EntityStatusScopes.Modified }
            );
            // Connection string and provider are required too, because VerifySqlConnection and
            // GetProviderName read both.
            rules.Add(AlertDataSource.ConnectionStringProperty, new RequiredRule());
            rules.Add(AlertDataSource.ProviderProperty, new RequiredRule());

            // Declarations from the base configuration are added after the ones above.
            base.AddValidations(rules);
        }
    }
}

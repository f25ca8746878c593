/*
 * Defines the alert SQL setting: a named, versioned SQL statement that runs against one
 * AlertDataSource, with an optional level field and remark. Each value sits in a registered
 * managed property. The data source link is a double id property paired with a reference property,
 * so it can be read either as an id or as the entity. AlertSqlManageConfig maps the entity to
 * AL_ALERT_SQL_MANAGE and makes each Code and Version pair unique. UndeleteAlertDataSourceRule
 * counts rows through AlertDataSourceIdProperty to block deleting a data source still in use.
 */
namespace CYVIVO.Alert.AlertManages {
    using ManagedProperty;
    using Domain;
    using ObjectModel;
    using System;
    using CYVIVO.Alert.AlertSqlManages;
    using CYVIVO.Alert.AlertDataSources;
    using CYVIVO.MetaModel;
    using CYVIVO.Domain.Validation;

    /// <summary>
    /// 预警SQL设置管理
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("预警SQL设置管理")]
    [DisplayMember(nameof(Code))]
    public class AlertSqlManage : DataEntity {
        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [Label("名称")]
        public static readonly Property<string> CodeProperty = P<AlertSqlManage>.Register(e => e.Code);

        /// <summary>
        /// 名称
        /// </summary>
        public string Code {
            // Code is the name shown for this entity, through DisplayMember, and half of the
            // unique Code and Version key.
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// SQL语句
        /// </summary>
        [Required]
        [Label("SQL语句")]
        public static readonly Property<string> SqlStatementProperty = P<AlertSqlManage>.Register(e => e.SqlStatement);

        /// <summary>
        /// SQL语句
        /// </summary>
        public string SqlStatement {
            get { return this.GetProperty(SqlStatementProperty); }
            set { this.SetProperty(SqlStatementProperty, value); }
        }

        /// <summary>
        /// 版本
        /// </summary>
        [Required]
        [Label("版本")]
        public static readonly Property<AlertSqlManageVersion> VersionProperty = P<AlertSqlManage>.Register(e => e.Version);

        /// <summary>
        /// 版本
        /// </summary>
        public AlertSqlManageVersion Version {
            // Lets the same Code exist several times, once per AlertSqlManageVersion member.
            get { return this.GetProperty(VersionProperty); }
            set { this.SetProperty(VersionProperty, value); }
        }

        /// <summary>
        /// 预警数据源定义Id
        /// </summary>
        [Label("预警数据源定义")]
        public static readonly IRefIdProperty AlertDataSourceIdProperty = P<AlertSqlManage>.RegisterRefId<double>(e => e.AlertDataSourceId, referenceType: ReferenceType.Single);

        /// <summary>
        /// 预警数据源定义Id
        /// </summary>
        public double AlertDataSourceId {
            // Stored as a double id, the same type that GetAlertDataSource compares
            // AlertDataSource ids against.
            get { return (double)this.GetRefId(AlertDataSourceIdProperty); }
            set { this.SetRefId(AlertDataSourceIdProperty, value); }
        }

        /// <summary>
        /// RegisterRef binds this entity property to AlertDataSourceIdProperty, so the id and the
        /// entity describe one link.
        /// </summary>
        public static readonly RefEntityProperty<AlertDataSource> AlertDataSourceProperty = P<AlertSqlManage>.RegisterRef(e => e.AlertDataSource, AlertDataSourceIdProperty);
        /// <summary>
        /// 预警数据源定义
        /// </summary>
        public AlertDataSource AlertDataSource {
            // Resolves the referenced AlertDataSource through AlertDataSourceProperty, which is
            // paired with the id above.
            get { return GetRefEntity(AlertDataSourceProperty); }
            set { this.SetRefEntity(AlertDataSourceProperty, value); }
        }

        /// <summary>
        /// 等级字段
        /// </summary>
        [Label("等级字段")]
        public static readonly Property<string> LevelFieldProperty = P<AlertSqlManage>.Register(e => e.LevelField);

        /// <summary>
        /// 等级字段
        /// </summary>
        public string LevelField {
            get { return this.GetProperty(LevelFieldProperty); }
            set { this.SetProperty(LevelFieldProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<AlertSqlManage>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

    }

    /// <summary>
    /// 预警SQL设置管理实体配置
    /// </summary>
    internal class AlertSqlManageConfig : EntityConfig<AlertSqlManage> {
        /// <summary>
        /// 配置实体
        /// </summary>
        protected override void ConfigMeta() {
            // The SQL statement and remark columns get MAX length, and the other columns keep
            // their mapped defaults.
            Meta.MapTable("AL_ALERT_SQL_MANAGE")
                .MapAllProperties();
            Meta.Property(AlertSqlManage.SqlStatementProperty).ColumnMeta.HasLength("MAX");
            Meta.Property(AlertSqlManage.RemarkProperty).ColumnMeta.HasLength("MAX");
            Meta.EnablePhantoms();
        }
        protected override void AddValidations(IValidationDeclarer rules) {
            // For added or modified rows, Code and Version together must be unique. Code A with V1
            // and Code A with V2 may both exist, but a second A with V1 fails with 名称与版本不能重复.
            rules.Add(
                new NotDuplicateRule { Properties = { AlertSqlManage.CodeProperty, AlertSqlManage.VersionProperty }, MessageBuilder = e => ("名称与版本不能重复").L10N() }
                , new RuleMeta { Scope = EntityStatusScopes.MaybeAdd | EntityStatusScopes.Modified }
            );
            // Base declarations are added after this one.
            base.AddValidations(rules);
        }
    }
}

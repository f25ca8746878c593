/*
 * Declares two checks that stop an alert data source from being deleted. One rejects the default
 * source, and the other rejects a source that AlertSqlManage records still reference.
 */
namespace CYVIVO.Alert.AlertDataSources {
    using System.ComponentModel;
    using Domain;
    using Domain.Validation;
    using MetaModel;
    using CYVIVO.Alert.AlertManages;

    /// <summary>
    /// 预警数据源定义验证规则
    /// </summary>
    [DisplayName("预警数据源定义删除验证规则")]
    [Description("默认系统数据源不能删除")]
    public class AlertDataSourceRules : EntityRule<AlertDataSource> {
        public AlertDataSourceRules() {
            // The scope limits this check to deletion.
            this.Scope = EntityStatusScopes.CanDelete;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e) {
            var obj = entity as AlertDataSource;
            // A default source, such as the one the migration seeds, gets a broken-rule
            // description, and the delete is refused.
            if(obj.DefaultValue) {
                e.BrokenDescription = "默认系统数据源不能删除".L10N();
                return;
            }
        }
    }

    /// <summary>
    /// 检查预警数据源定义是否被预警SQL设置引用，如果被引用则不能删除
    /// </summary>
    [DisplayName("预警SQL设置引用验证规则")]
    [Description("预警SQL设置引用不允许删除")]
    public class UndeleteAlertDataSourceRule : NoReferencedRule<AlertDataSource> {
        public UndeleteAlertDataSourceRule() {
            // References are counted through AlertSqlManage.AlertDataSourceIdProperty. The builder
            // fills in the source name and the count c: a source named Main used 3 times gives
            // 预警数据源[Main]被预警SQL设置引用了[3]次.
            this.Properties.Add(AlertSqlManage.AlertDataSourceIdProperty);
            this.MessageBuilder = (e, c) => {
                var dataSource = e as AlertDataSource;
                return "预警数据源[{0}]被预警SQL设置引用了[{1}]次，不允许删除".L10nFormat(dataSource.Name, c);
            };
        }
    }
}

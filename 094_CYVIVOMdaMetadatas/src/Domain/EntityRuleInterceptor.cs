/*
 * Connects metadata-defined rules to validation. Intercept subscribes one handler to
 * ValidationRulesManager.Initialized, which adds the rules from EntityRuleManager to the declarer
 * of each entity type. It subscribes a second handler to RepositoryDataProvider.Submitted, which
 * updates the rule version after an EntityRule is saved. Each call to Intercept adds another pair
 * of handlers.
 */
using CYVIVO;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Domain;
using CYVIVO.Data.DbMigration;
using CYVIVO.MetaModel;

namespace CYVIVO.Mda.Metadatas.Domain
{
    /// <summary>
    /// 实体业务规则拦截器
    /// </summary>
    public class EntityRuleInterceptor
    {
        public static void Intercept()
        {
            // For each entity type being initialised, the handler skips the type while a migration
            // runs. It also skips Criteria subclasses and types carrying IgnoreEntityRuleAttribute
            // directly (inherit is false).
            ValidationRulesManager.Initialized += (v, d) =>
            {
                // 迁移数据，生成业务规则数据表
                if (DbMigration.IsRuning || d.EntityType.IsSubclassOf(typeof(Criteria))
                    || d.EntityType.IsDefined(typeof(IgnoreEntityRuleAttribute), false)
                    )
                    return;

                // 根据元数据的配置作为业务规则
                int index = 100;
                // Priorities start at 100 and go up by one per rule in the order GetRules returns
                // them. The first three rules get 100, 101 and 102, so their relative order is
                // kept.
                foreach (var rule in EntityRuleManager.GetRules(d.EntityType))
                {
                    var meta = new RuleMeta
                    {
                        Priority = index++,
                        Level = rule.Level,
                        Scope = rule.Scope
                    };

                    // A rule with a Property is bound to that property; a rule without one is
                    // declared at entity level. Both wrap the same metadata rule in
                    // DynamicEntityValidationRule.
                    if (rule.Property != null)
                        d.Declarer.Add(rule.Property, new DynamicEntityValidationRule(rule), meta);
                    else
                        d.Declarer.Add(new DynamicEntityValidationRule(rule), meta);
                }
            };

            // 业务规则修改版本
            RepositoryDataProvider.Submitted += RdbDataProvider_Submitted;
        }

        /// <summary>
        /// 修改版本
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">实体已新增事件对象</param>
        private static void RdbDataProvider_Submitted(object sender, EntitySubmittedEventArgs e)
        {
            // Only EntityRule submissions matter here. Type.GetType returns null for a name it
            // cannot resolve, and then no version update happens.
            if (e.Entity is EntityRule end)
            {
                Type entityType = Type.GetType(end.EntityMetadata.Type);
                if (entityType != null)
                    ValidationHelper.UpdateRuleVersion(entityType);
            }
        }
    }
}

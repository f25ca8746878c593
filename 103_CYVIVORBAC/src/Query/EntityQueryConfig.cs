/*
 * Maps saved query entities to their own table with every property mapped and enables phantoms. It
 * caps the length of the criteria string and module key columns. It keeps the base validations and
 * adds one rule: on add or update, no two queries may share the same name, module key and creator.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.Rbac.Query
{
    /// <summary>
    /// EntityQuery 元数据
    /// </summary>
    internal class EntityQueryConfig : EntityConfig<EntityQuery>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SYS_USER_QUERY").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.Property(EntityQuery.CriteriaStringProperty).ColumnMeta.HasLength(2000);
            Meta.Property(EntityQuery.ModuleKeyProperty).ColumnMeta.HasLength(200);
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            //同一用户在同一模块下查询条件名称不能重复
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { EntityQuery.NameProperty, EntityQuery.ModuleKeyProperty, DataEntity.CreateByProperty },
                MessageBuilder = o => "已经存在相同名称的查询条件".L10N()
            }, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
        }
    }
}

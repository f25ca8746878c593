/*
 * Maps EntityRule to MDA_ENTITY_RULE and gives four text columns 200 characters each. It requires
 * Name and RuleType, enables sorting and phantoms, and disables org isolation.
 */
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.Mda.Metadatas.Domain
{
    /// <summary>
    /// 实体规则
    /// </summary>
    internal class EntityRuleConfig : EntityConfig<EntityRule>
    {
        /// <summary>
        /// 验证规则
        /// </summary>
        /// <param name="rules">验证规则</param>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // This override does not call base.AddValidations, so from this method the declarer
            // gets only these two required rules. Each is added with null rule meta.
            rules.Add(EntityRule.NameProperty, new RequiredRule(), null); // 名称

            rules.Add(EntityRule.RuleTypeProperty, new RequiredRule(), null); // 规则类型
        }

        /// <summary>
        /// 建模
        /// </summary>
        protected override void ConfigMeta()
        {
            // The extension calls at the end run after the table and all properties are mapped.
            // They add sort support and phantoms to the same Meta and turn off org isolation.
            this.Meta.MapTable("MDA_ENTITY_RULE").MapAllProperties();
            
            this.Meta.Property(EntityRule.NameProperty).ColumnMeta.HasLength(200);

            this.Meta.Property(EntityRule.DescriptionProperty).ColumnMeta.HasLength(200);

            this.Meta.Property(EntityRule.RuleTypeProperty).ColumnMeta.HasLength(200);

            this.Meta.Property(EntityRule.DeclareTypeProperty).ColumnMeta.HasLength(200);

            // 排序
            SortEntityMetaExtension.EnableSort(this.Meta);
            // 禁用组织隔离
            InvOrgEntityMetaExtension.DisableInvOrg(Meta);
            // 启用模型流程
            EntityMetaPhantomExtension.EnablePhantoms(Meta);
        }
    }
}

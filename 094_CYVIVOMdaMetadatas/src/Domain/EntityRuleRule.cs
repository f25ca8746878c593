/*
 * Rejects a second EntityRule with the same entity metadata id, property and rule type, whether
 * the entity is new or modified.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.Mda.Metadatas.Domain{
	[DisplayName("同一实体元数据，属性和规则类型唯一校验规则")]
	[Description("同一实体元数据，属性和规则类型唯一校验规则")]
	public class EntityRuleRule : NotDuplicateRule<EntityRule>
	{
		public EntityRuleRule()
		{
			Scope = EntityStatusScopes.Attached;//无论实体是添加还是修改，都遵守规则
			Properties.Add(EntityRule.EntityMetadataIdProperty);
			Properties.Add(EntityRule.PropertyProperty);
			Properties.Add(EntityRule.RuleTypeProperty);
		}
	}
}

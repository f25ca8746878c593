/*
 * Entity configuration for EquipNumberRule that maps it to table EQ_NUM_RULE and adds a uniqueness
 * rule.
 */
using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Common.NumberRules;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Equipments.EquipmentCards
{
    /// <summary>
    /// 设备编码规则配置
    /// </summary>
    class EquipNumberRuleConfig : EntityConfig<EquipNumberRule>
    {

        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            // Rejects adding or updating a rule whose TypeCategory, DepartmentId and EquipTypeId
            // all match an existing rule, with a localised message.
            rules.AddRule(new NotDuplicateRule() { Properties = { EquipNumberRule.TypeCategoryProperty, EquipNumberRule.DepartmentIdProperty, EquipNumberRule.EquipTypeIdProperty}, MessageBuilder = e => "设备类型+部门+设备类型编码不能重复".L10N() }, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
        }


        protected override void ConfigMeta()
        {
            Meta.MapTable("EQ_NUM_RULE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

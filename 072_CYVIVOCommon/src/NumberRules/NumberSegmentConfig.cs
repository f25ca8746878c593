/*
 * Maps NumberSegment to NUMBER_SEG with a 500-character AlgorithmClass column and phantoms
 * enabled. It also registers a save-time NumberSegmentDisableRule that counts the NumberRuleDetail
 * rows referencing the segment through SegmentId.
 */
using CYVIVO;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.NumberRules
{
    class NumberSegmentConfig : EntityConfig<NumberSegment>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.Add(

                new NumberSegmentDisableRule()
                {
                    ReferenceProperty = new ConcreteProperty(NumberRuleDetail.SegmentIdProperty ,typeof(NumberRuleDetail)),
                    MessageBuilder = (e, i) =>
                    {
                        NumberSegment seg = e as NumberSegment;

                        return "无法禁用编码段：编码:{0}，已经关联了{1}个编码规则".L10nFormat(seg.Name, i);
                    }
                },
                new RuleMeta { Scope = EntityStatusScopes.Save }
            );
        }

        protected override void ConfigMeta()
        {
            this.Meta.MapTable("NUMBER_SEG").MapAllProperties();

            this.Meta.MapColumn(this.Meta.Property(NumberSegment.AlgorithmClassProperty)).HasLength(500);
            this.Meta.EnablePhantoms();
        }
    }
}

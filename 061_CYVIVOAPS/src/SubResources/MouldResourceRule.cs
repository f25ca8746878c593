/*
 * Holds two validation rules for MouldResource: one reports a broken priority unless it is above
 * zero, and the other rejects a second row with the same mould and production resource pair.
 */
using CYVIVO.Domain.Validation;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.SubResources
{
    [DisplayName("机模配优先级验证"), Description("优先级必须大于0")]
    public class MouldResourceRule : EntityRule<MouldResource>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var mouldResource = entity as MouldResource;
            if (!(mouldResource.Priority > 0))
            {
                e.BrokenDescription = "优先级必须大于0!".L10N();
            }

        }

    }

    [DisplayName("同一个模具，资源编码不能重复"), Description("同一个模具，资源编码不能重复")]
    public class MouldResourceNotDuplicate : NotDuplicateRule<MouldResource>
    {

        public MouldResourceNotDuplicate() {
            // Both ids together form the key: two rows under mould 7 that both point to resource 5
            // clash, while resource 5 under moulds 7 and 8 is allowed.
            this.Properties.Add(MouldResource.MouldIdProperty);
            this.Properties.Add(MouldResource.WipResourceIdProperty);
            this.MessageBuilder = e => "同一个模具，资源编码不能重复!";
        }

    }
}

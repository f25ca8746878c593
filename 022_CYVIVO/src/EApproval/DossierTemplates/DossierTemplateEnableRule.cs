/*
 * Checks DossierTemplate saves on insert and update: an Active template must have a product family
 * or a workshop set, otherwise a localized broken-rule message is recorded. Inactive templates and
 * other entity types pass without checks.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.EApproval.Common;

namespace CYVIVO.EApproval.DossierTemplates
{
    /// <summary>
	/// 启用的规则
	/// 启用状态
	/// 产品族和车间必填一种
	/// </summary>
	[DisplayName("启用的电子批档案模板规则")]
    [Description("启用的电子批档案模板，产品族或者车间必须有一个必填。")]
    public class DossierTemplateEnableRule : EntityRule<DossierTemplate>
    {
        public DossierTemplateEnableRule()
        {
            // The rule runs only on insert and update.
            this.Scope = EntityStatusScopes.Insert | EntityStatusScopes.Update;
        }
        /// <summary>
        /// 实体保存事件
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var o = entity as DossierTemplate;
            if (o != null)
            {
                if (o.State == State.Active)
                {
                    if (!o.ProductFamilyId.HasValue && !o.WorkShopId.HasValue)
                    {
                        // Setting BrokenDescription breaks the rule, so the save fails with this
                        // message.
                        e.BrokenDescription = "启用的电子批档案模板，产品族或者车间必须有一个必填。".L10N();
                    }
                }
            }
        }
    }
}

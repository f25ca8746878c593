/*
 * Fails validation with a localized message when IsAffectKitting is Yes but IsJoinAssign is No, so
 * a config may only affect kitting if it also joins assignment.
 */
using System.ComponentModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Common;
using CYVIVO.APS.Kitting;
using CYVIVO.APS.Kitting.ItemKittingConfigs;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.APS.Kitting.ItemKittingConfigs
{
    [DisplayName("物料齐套设置验证规则")]
    [Description("参与分配为'否',影响齐套不能为'是'")]
    public class ItemKittingConfigRule : EntityRule<ItemKittingConfig>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemKittingConfig itemKittingConfig = entity as ItemKittingConfig;
            if (itemKittingConfig.IsAffectKitting == YesNo.Yes &&
                itemKittingConfig.IsJoinAssign == YesNo.No)
            {
                e.BrokenDescription = "参与分配为'否'时,影响齐套不能为'是'".L10N();
            }
        }
    }
}

/*
 * Rejects a lead-time rule whose lower quantity exceeds its upper quantity.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.LoadingAssignRules
{
    [DisplayName("结束数量必须大于等于开始数量")]
    [Description("结束数量必须大于等于开始数量")]
    public class LoadingQtyRule : EntityRule<LoadingAssignRule>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var loadingAssignRule = entity as LoadingAssignRule;
        
            // The comparison is strict, so equal bounds such as 5 and 5 pass, while 6 and 5 break
            // the rule.
            if (loadingAssignRule.OrderQtyLower > loadingAssignRule.OrderQtyUpper)
            {
                e.BrokenDescription = "结束数量必须大于等于开始数量".L10N();
            }
        }
    }
}

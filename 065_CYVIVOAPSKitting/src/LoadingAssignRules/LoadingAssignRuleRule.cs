/*
 * Checks one lead-time rule's numbers in order (lower quantity, upper quantity, then cycle) and
 * reports only the first failure.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.LoadingAssignRules
{
    #region Code Rule
    /// <summary>
    /// 生产提前期规则验证规则
    /// </summary>
    [DisplayName("生产提前期规则验证规则")]
    [Description("生产提前期规则验证规则")]
    public class LoadingAssignRuleRule : EntityRule<LoadingAssignRule>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            LoadingAssignRule rule = entity as LoadingAssignRule;
            
            // Zero is allowed for the lower bound but not for the upper bound or the cycle. With a
            // lower bound of -1 and a cycle of 0, only the lower-bound message is set.
            if (rule.OrderQtyLower < 0)
            {
                e.BrokenDescription = "开始数量必须大于等于0".L10N();
            }
            else if (rule.OrderQtyUpper <= 0)
            {
                e.BrokenDescription = "结束数量必须大于0".L10N();
            }
            else if (rule.Cycle <= 0)
            {
                e.BrokenDescription = "周期必须大于0".L10N();
            }
        }
    }
    #endregion
}

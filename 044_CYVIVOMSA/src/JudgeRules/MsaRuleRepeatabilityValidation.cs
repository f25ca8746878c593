/*
 * Declares two entity rules for MsaRuleRepeatability that run on add and update but not on delete.
 * ScopeCompareTypeRule requires a range comparison type. For LessThan and GreaterThan it also
 * queries, through the service, for an existing saved row of the same type under the same judge
 * rule. JudgeResultRule requires a judge result. Both rules put the parent judge rule's Code into
 * the message, so MsaJudgeRule must be reachable from the row.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Common;

namespace CYVIVO.MSA.JudgeRules
{
    /// <summary>
    /// 重复性和再现性中的范围必选
    /// </summary>
    [DisplayName("重复性和再现性中的范围必选")]
    [Description("重复性和再现性中的范围必选")]
    public class ScopeCompareTypeRule : EntityRule<MsaRuleRepeatability>
    {
        public ScopeCompareTypeRule()
        {
            // Runs for added and updated rows only.
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
            this.ConnectToDataSource = false;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            //validation of property "ScopeCompareType"
            MsaRuleRepeatability repeatability = entity as MsaRuleRepeatability;
            // The null check returns early, so the duplicate lookup below only runs once a
            // comparison type exists.
            if (repeatability.ScopeCompareType == null)
            {
                e.BrokenDescription = "编号[{0}]的重复性和再现性中的[范围比较]必选".L10nFormat(repeatability.MsaJudgeRule.Code);
                return;
            }
            // Only LessThan and GreaterThan are limited to one row per judge rule. Other
            // comparison types may appear any number of times.
            if (repeatability.ScopeCompareType == ScopeCompareType.LessThan || repeatability.ScopeCompareType == ScopeCompareType.GreaterThan)
            {
                //如果大于小于，同样的范围比较存在一个
                MsaRuleRepeatabilityService service = AppRuntime.Service.Resolve<MsaRuleRepeatabilityService>();
                // Counts saved rows with the same type under the same judge rule.
                int records = service.GetScopeCompareType(repeatability.ScopeCompareType, repeatability.MsaJudgeRule.Id);
                // IsNew keeps edits from failing on their own saved row. For example, if a rule
                // already has one saved GreaterThan row, adding another gives records = 1 with
                // IsNew true, which breaks the rule. Editing the saved row gives records = 1 with
                // IsNew false, which passes.
                if (records > 0 && repeatability.IsNew)
                {
                    e.BrokenDescription = "编号[{0}]的重复性和再现性中的[范围比较]已经存在[{1}],请勿重复添加".L10nFormat(repeatability.MsaJudgeRule.Code, repeatability.ScopeCompareType.ToLabel());
                    return;
                }
            }
        }
    }

    /// <summary>
    ///重复性和再现性中的判定必选
    /// </summary>
    [DisplayName("重复性和再现性中的判定必选")]
    [Description("重复性和再现性中的判定必选")]
    public class JudgeResultRule : EntityRule<MsaRuleRepeatability>
    {
        public JudgeResultRule()
        {
            // Runs for added and updated rows only, like ScopeCompareTypeRule.
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
            this.ConnectToDataSource = false;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            //validation of property "JudgeResult"
            MsaRuleRepeatability repeatability = entity as MsaRuleRepeatability;
            // Only presence is checked. Any JudgeResult value is accepted.
            if (repeatability.JudgeResult == null)
            {
                e.BrokenDescription = "编号[{0}]的重复性和再现性中的[判定]必选".L10nFormat(repeatability.MsaJudgeRule.Code);
                return;
            }
        }
    }
}

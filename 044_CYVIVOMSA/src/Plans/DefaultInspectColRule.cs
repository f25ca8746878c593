/*
 * Checks that a Stability plan names a default observation column of at least 1, and lets plans of
 * every other dimension pass unchecked.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
using CYVIVO.Domain;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// 默认观测值业务规则
    /// </summary>
    [DisplayName("默认观测值列应为正整数")]
    [Description("默认观测值列应为正整数")]
    public class DefaultInspectColRule : EntityRule<MsaPlan>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var msa = entity as MsaPlan;
            if (msa.AnalysisDimension == AnalysisDimension.Stability)
            {
                // For example, a Stability plan with DefaultInspectCol 0 breaks, while a Grr plan
                // with 0 passes.
                if (msa.DefaultInspectCol < 1)
                    e.BrokenDescription = "默认观测值列应为正整数。".L10nFormat();
            }
        }
    }
}

/*
 * Rejects a plan whose TV calculation method is ProcessVariation but whose process variation value
 * is missing, and lets plans with no TV method pass.
 */
using System.ComponentModel;
using CYVIVO.Core;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// 当TV计算方法为通过已知过程变差计算时，过程变差必填
    /// </summary>
    [DisplayName("过程变差规则")]
    [Description("过程变差规则")]
    public class ProcessVariationRule : EntityRule<MsaPlan>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            MsaPlan msaPlan = entity as MsaPlan;
            if (msaPlan.TvCalMethod != null)
            {
                // TvCalMethodRule makes the same check only for Deviation, Linear and XbarR GRR
                // plans, while this rule applies it to plans of any dimension.
                if (msaPlan.TvCalMethod == TvCalMethod.ProcessVariation && msaPlan.ProcessVariation == null)
                {
                    e.BrokenDescription = "[TV计算方法]为通过已知过程变差计算，过程变差不能为空。".L10nFormat();
                }
            }
            
        }
    }
}

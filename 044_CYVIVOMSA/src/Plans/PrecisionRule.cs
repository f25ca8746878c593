/*
 * Requires a gauge precision on plans whose analysis dimension is Deviation or Linear, with a
 * message that names the dimension, and lets every other dimension pass.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
using CYVIVO.Domain;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// 分析维度为[偏倚]时，[量具精度]必填的业务规则
    /// </summary>
    [DisplayName("分析维度为[偏倚]时，[量具精度]必填")]
    [Description("分析维度为[偏倚]时，[量具精度]必填")]
    public class PrecisionRule : EntityRule<MsaPlan>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var msa = entity as MsaPlan;
            // A plan has one dimension, so at most one of the two checks can fire and set a
            // message.
            if (msa.AnalysisDimension == AnalysisDimension.Deviation) {
                if (msa.Precision == null)
                {
                    e.BrokenDescription = "分析维度为[偏倚]时，[量具精度]必填。".L10nFormat();
                }
            }
            // For example, a Linear plan with Precision null gets the second message, and a
            // Stability plan with Precision null passes.
            if (msa.AnalysisDimension == AnalysisDimension.Linear)
            {
                if (msa.Precision == null)
                {
                    e.BrokenDescription = "分析维度为[线性]时，[量具精度]必填。".L10nFormat();
                }
            }
            
        }
    }
}

/*
 * Breaks a GRR plan whose sample count is below 2, and places no sample minimum on plans of other
 * dimensions.
 */
using System.ComponentModel;
using CYVIVO.Core;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// 当分析维度为[GRR]时，样本数需要大于或等于2
    /// </summary>
    [DisplayName("分析维度为[GRR]时，样本数需要大于或等于2")]
    [Description("分析维度为[GRR]时，样本数需要大于或等于2")]
    public class SampleQtyRule : EntityRule<MsaPlan>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            MsaPlan msaPlan = entity as MsaPlan;
            // For example, a Grr plan with SampleQty 1 fails and one with 2 passes, while a
            // Stability plan with 0 passes.
            if (msaPlan.AnalysisDimension == AnalysisDimension.Grr && (msaPlan.SampleQty < 2))
            {
                e.BrokenDescription = "分析维度为[GRR]时，样本数需要大于或等于2".L10nFormat();
            }
        }
    }
}

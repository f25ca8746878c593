/*
 * Requires a TV calculation method for Deviation and Linear plans and for GRR plans that use
 * XbarR, then checks the input that method needs. StandardLimit needs at least one spec limit and
 * ProcessVariation needs a process variation. Stability plans and GRR plans with other methods are
 * not checked here.
 */
using System.ComponentModel;
using CYVIVO.Core;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// TV计算方法规则
    /// </summary>
    [DisplayName("TV计算方法规则")]
    [Description("TV计算方法规则")]
    public class TvCalMethodRule : EntityRule<MsaPlan>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            MsaPlan msaPlan = entity as MsaPlan;
            // 1.线性、偏倚，为必填字段
            // 2.GRR维度，分析方法为均值极差法，为必填字段
            if (msaPlan.AnalysisDimension == AnalysisDimension.Deviation ||
                msaPlan.AnalysisDimension == AnalysisDimension.Linear ||
                (msaPlan.AnalysisDimension == AnalysisDimension.Grr && msaPlan.AnalysisMethod == AnalysisMethod.XbarR))
            {
                // The else-if chain sets at most one message, and the first failing check wins.
                if (msaPlan.TvCalMethod == null)
                {
                    e.BrokenDescription = "[TV计算方法]必填。".L10nFormat();
                }
                else if (msaPlan.TvCalMethod == TvCalMethod.StandardLimit && msaPlan.LimitLower == null &&
                         msaPlan.LimitUpper == null)
                {
                    // This is reached only when both limits are null, because either limit alone
                    // satisfies StandardLimit. For example, LimitLower 0 with LimitUpper null
                    // passes.
                    e.BrokenDescription = "[TV计算方法]为通过规格限计算，规格上限或规格下限不能同时为空。".L10nFormat();
                }
                else if (msaPlan.TvCalMethod == TvCalMethod.ProcessVariation && msaPlan.ProcessVariation == null)
                {
                    // ProcessVariationRule repeats this check for plans of every dimension.
                    e.BrokenDescription = "[TV计算方法]为通过已知过程变差计算，过程变差不能为空。".L10nFormat();
                }
            }
        }
    }
}

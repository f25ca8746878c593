/*
 * Sets a plan's minimum measurement count by its analysis method: at least 2 for XbarR or Single,
 * and at least 1 for every other method.
 */
using System;
using System.ComponentModel;
using CYVIVO.Core;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// 当分析方法为均值极差时，测量次数须大于等于2
    /// </summary>
    [DisplayName("当分析方法为均值极差时，测量次数须大于等于2")]
    [Description("当分析方法为均值极差时，测量次数须大于等于2")]
    public class MeasureQtyRule : EntityRule<MsaPlan>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            MsaPlan msaPlan = entity as MsaPlan;
            // A plan with no analysis method set fails both comparisons, so it falls to the else
            // branch.
            if (msaPlan.AnalysisMethod == AnalysisMethod.XbarR || msaPlan.AnalysisMethod == AnalysisMethod.Single)
            {
                if (msaPlan.MeasureQty < 2)
                {
                    e.BrokenDescription = "[测量次数]须大于或等于2。".L10nFormat();
                }
            }
            else
            {
                // For example, MeasureQty 1 passes here but fails when the method is XbarR, and 0
                // fails under either branch.
                if (msaPlan.MeasureQty < 1)
                {
                    e.BrokenDescription = "[测量次数]须大于或等于1。".L10nFormat();
                }
            }
        }
    }
}

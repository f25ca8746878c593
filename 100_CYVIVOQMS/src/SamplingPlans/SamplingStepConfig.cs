/*
 * Validates SamplingStep records and maps them to the BD_SAMP_STEP table. The first rule collects
 * every problem for the chosen SamplingMethod into one multi-line message, calling either the Plan
 * check or the shared Percent/Fixed check; Full sampling gets no checks there. The second rule
 * sets separate messages about the sample quantity for Percent and Fixed steps. The custom rules
 * are added before the base rules.
 */
using System;
using System.Text;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.QMS;
using CYVIVO.QMS.Common;
namespace CYVIVO.QMS.SamplingPlans
{
    internal class SamplingStepConfig : EntityConfig<SamplingStep>
    {
        /// <summary>
        /// Joins a message and a line break, so each failed check becomes its own line in the
        /// combined text.
        /// </summary>
        private const string twoFormat = "{0}{1}";
        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.AddRule(new HandlerRule
            {
                Handler = (e, args) =>
                {
                    StringBuilder errMsg = new StringBuilder();
                    var step = e as SamplingStep;
                    if (step.SamplingMethod == SamplingMethod.Plan)
                    {
                        CheckPlanError(errMsg, step);
                    }
                    if (step.SamplingMethod == SamplingMethod.Percent ||
                        step.SamplingMethod == SamplingMethod.Fixed)
                    {
                        CheckPercentOrFixedError(errMsg, step);
                    }
                    // The rule is reported broken only when at least one check appended text. An
                    // empty builder leaves the step valid for this rule.
                    if (errMsg.Length > 0)
                    {
                        args.BrokenDescription = errMsg.ToString();
                    }
                }
            });
            rules.AddRule(new HandlerRule
            {
                Handler = (e, args) =>
                {
                    var step = e as SamplingStep;
                    if (step.SamplingMethod == SamplingMethod.Percent && (step.SampleQty == null || step.SampleQty == 0))
                    {
                        args.BrokenDescription = "请填写抽样数,用小数形式例如0.1对应10%;".L10N();
                    }
                    if (step.SamplingMethod == SamplingMethod.Fixed)
                    {
                        if (step.SampleQty == null)
                        {
                            args.BrokenDescription = "请填写抽样数,使用正整数!".L10N();
                        }
                        // A lifted comparison with null is false, so a null SampleQty keeps the
                        // message set just above. A value of 0 or -2 sets this message instead.
                        if (step.SampleQty <= 0)
                        {
                            args.BrokenDescription = "抽样数必须是正整数!".L10N();
                        }
                    }
                }
            });
            base.AddValidations(rules);
        }

        private void CheckPlanError(StringBuilder errMsg, SamplingStep samplingStep)
        {
            if (!samplingStep.SamplingPlanId.HasValue)
            {
                errMsg.AppendFormat(twoFormat, "请选择抽样方案".L10N(), Environment.NewLine);
            }
            if (!samplingStep.SamplingAqlId.HasValue)
            {
                errMsg.AppendFormat(twoFormat, "请选择严格度-AQL".L10N(), Environment.NewLine);
            }
        }
        private void CheckPercentOrFixedError(StringBuilder errMsg, SamplingStep samplingStep)
        {
            var one = 1;
            if (samplingStep.SamplingMethod == SamplingMethod.Fixed)
            {
                if (!samplingStep.SampleQty.HasValue)
                    errMsg.AppendFormat(twoFormat, "样本数不能为空".L10N(), System.Environment.NewLine);
                else if (!samplingStep.SampleQty.Value.IsInteger())
                    errMsg.AppendFormat(twoFormat, "样本数必须是整数".L10N(), Environment.NewLine);
            }
            // Lifted comparisons with a null operand are false. This check and the Re <= Ac check
            // therefore stay silent on null values, which the checks for missing values report
            // instead.
            if (samplingStep.SampleQty <= 0)
            {
                errMsg.AppendFormat(twoFormat, "样本数必须是正数!".L10N(), Environment.NewLine);
            }
            if (!samplingStep.Re.HasValue)
            {
                errMsg.AppendFormat(twoFormat, "Re不可为空".L10N(), System.Environment.NewLine);
            }
            if (!samplingStep.Ac.HasValue)
            {
                errMsg.AppendFormat(twoFormat, "Ac不可为空".L10N(), System.Environment.NewLine);
            }
            if (samplingStep.Re <= samplingStep.Ac)
            {
                errMsg.AppendFormat(twoFormat, "Re要大于Ac".L10N(), Environment.NewLine);
            }
            // Subtracting with a null Re or Ac yields null, and null != 1 is true, so a missing
            // value also adds this line. For example, Re 1 with Ac 1 fails both this check and the
            // one above, while Re 3 with Ac 1 fails only this one.
            if ((samplingStep.Re - samplingStep.Ac) != one)
            {
                errMsg.AppendFormat(twoFormat, "Re只能比Ac大1".L10N(), Environment.NewLine);
            }
            // Percent stores a fraction: 0.1 passes, while 0 or 1.5 add this line. A value of 0
            // also adds the positive-number line.
            if ((samplingStep.SamplingMethod == SamplingMethod.Percent) &&
                (samplingStep.SampleQty <= 0 || samplingStep.SampleQty > one))
            {
                errMsg.AppendFormat(twoFormat, "抽样百分比取值范围：0 < 抽样百分比 <=1".L10N(), Environment.NewLine);
            }
        }

        protected override void ConfigMeta()
        {
            var table = Meta.MapTable("BD_SAMP_STEP");
            table.MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

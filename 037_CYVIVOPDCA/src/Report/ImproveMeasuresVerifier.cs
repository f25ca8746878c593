/*
 * Checks that a submitted ImproveMeasures entity has a Verifier while its improvement bill is
 * NoInitialized or ReasonAnalysis. A measure with no problem list fails at once. Its scope test
 * matches the responsible-person rule: non-Permanent measures are always in scope, and Permanent
 * ones only with a TreePId or IsImport.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.PDCA.Common;

namespace CYVIVO.PDCA.Report
{
    [DisplayName("改善对策验证人验证规则")]
    [Description("请选择验证人")]
    public class ImproveMeasuresVerifier : PropertyRule<ImproveMeasures>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return ImproveMeasures.VerifierIdProperty;
            }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var model = entity as ImproveMeasures;
            if (model?.ImproveProblemList == null)
            {
                e.BrokenDescription = "对策的问题不能为空".L10N();
                return;
            }
            var OtherModel = model.ImproveProblemList.Improvement;
            // Example: a submitted, imported Permanent measure with no TreePId and no Verifier,
            // under a bill in NoInitialized, fails with the long-term message. If IsSubmit is
            // false, it passes.
            bool valBool =
                (OtherModel.State == BillState.NoInitialized || OtherModel.State == BillState.ReasonAnalysis) //特殊处理，第二期借用已有改善对策清单,单据未走流程，状态未发生变化，还是初始化
                && model.IsSubmit
                && (model.MeasureType != MeasureType.Permanent || model.TreePId.HasValue || (model.MeasureType == MeasureType.Permanent && model.IsImport))
                && model.Verifier == null;
            // Any MeasureType other than Temporary or Permanent falls to the last branch and gets
            // the preventive message.
            var str = "";
            if (model.MeasureType == MeasureType.Temporary)
                str = "“临时对策”中有“验证人”未选择。".L10N();
            else if (model.MeasureType == MeasureType.Permanent)
                str = "“长期对策”中有“验证人”未选择。".L10N();
            else
                str = "“预防对策”中有“验证人”未选择。".L10N();
            // The message is built for every entity, but it is reported only when all four
            // conditions hold.
            if (valBool)
            {
                e.BrokenDescription = str;
            }
        }
    }
}

/*
 * Checks the ImproveMeasure text of an ImproveMeasures entity. A measure without a problem list
 * fails at once. Otherwise it fails only if all of these hold: the problem list is not rectified,
 * the improvement bill is NoInitialized or ReasonAnalysis, the measure is submitted, it is in
 * scope, and its text is null or whitespace. A Permanent measure is in scope only when it has a
 * TreePId.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.PDCA.Common;

namespace CYVIVO.PDCA.Report
{
    [DisplayName("改善对策对策验证规则")]
    [Description("请填写对策")]
    public class ImproveMeasuresImproveMeasure : PropertyRule<ImproveMeasures>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return ImproveMeasures.ImproveMeasureProperty;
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
            // A rectified problem list ends the check, so its measures pass even with blank text.
            if (model.ImproveProblemList.IsRectifyed == YesNo.Yes) return;
            var OtherModel = model.ImproveProblemList.Improvement;
            // Example: a submitted Temporary measure with blank text under a bill in
            // ReasonAnalysis fails. The same measure as Permanent with no TreePId passes.
            bool valBool = 
                (OtherModel.State == BillState.NoInitialized || OtherModel.State == BillState.ReasonAnalysis) //特殊处理，第二期借用已有改善对策清单,单据未走流程，状态未发生变化，还是初始化
                && model.IsSubmit
                && (model.MeasureType != MeasureType.Permanent || model.TreePId.HasValue)
                && model.ImproveMeasure.IsNullOrWhiteSpace();
            var str = "";
            // The message is chosen before the check; any type other than Temporary or Permanent
            // gets the preventive wording.
            if (model.MeasureType == MeasureType.Temporary)
                str = "“临时对策”中有对策未填写。".L10N();
            else if (model.MeasureType == MeasureType.Permanent)
                str = "“长期对策”中有对策未填写。".L10N();
            else
                str = "“预防对策”中有对策未填写。".L10N();
            if (valBool)
            {
                e.BrokenDescription = str;
            }
        }
    }
}

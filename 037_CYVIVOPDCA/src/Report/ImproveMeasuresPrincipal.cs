/*
 * Checks that a submitted ImproveMeasures entity has a Principal while its improvement bill is
 * NoInitialized or ReasonAnalysis. A measure with no problem list fails at once with a separate
 * message. This rule has no IsRectifyed exemption, so a rectified problem list can still fail
 * here.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.PDCA.Common;

namespace CYVIVO.PDCA.Report
{
    [DisplayName("改善清单改善对策验证规则")]
    [Description("请选择责任人")]
    public class ImproveMeasuresPrincipal : PropertyRule<ImproveMeasures>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return ImproveMeasures.PrincipalIdProperty;
            }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var model = entity as ImproveMeasures;
            // The as cast yields null for a null or non-ImproveMeasures entity, so those cases
            // also report the missing problem list.
            if (model?.ImproveProblemList == null)
            {
                e.BrokenDescription = "对策的问题不能为空".L10N();
                return;
            }
            var OtherModel = model.ImproveProblemList.Improvement;
            // A Permanent measure is in scope when it has a TreePId or IsImport is true; if it has
            // neither, it is never flagged. Other types are always in scope.
            bool valBool =
                (OtherModel.State == BillState.NoInitialized || OtherModel.State == BillState.ReasonAnalysis)
                && model.IsSubmit
                && (model.MeasureType != MeasureType.Permanent || model.TreePId.HasValue || (model.MeasureType == MeasureType.Permanent && model.IsImport))
                && model.Principal == null;
            var str = "";
            if (model.MeasureType == MeasureType.Temporary)
                str = "“临时对策”中有“责任人”未选择。".L10N();
            else if (model.MeasureType == MeasureType.Permanent)
                str = "“长期对策”中有“责任人”未选择。".L10N();
            else
                str = "“预防对策”中有“责任人”未选择。".L10N();
            // Leaving BrokenDescription unset when valBool is false lets the entity pass this
            // rule.
            if (valBool)
            {
                e.BrokenDescription = str;
            }
        }
    }
}

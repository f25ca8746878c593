/*
 * Checks that a submitted ImproveMeasures entity has a FinishDate while its improvement bill is
 * NoInitialized or ReasonAnalysis. A measure with no problem list fails at once. Non-Permanent
 * measures are always in scope, and Permanent ones only with a TreePId or IsImport.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.PDCA.Common;

namespace CYVIVO.PDCA.Report
{
    [DisplayName("改善对策完成时间验证规则")]
    [Description("请选择完成时间")]
    public class ImproveMeasuresVerifyDate : PropertyRule<ImproveMeasures>
    {
        protected override IManagedProperty Property
        {
            get
            {
                return ImproveMeasures.FinishDateProperty;
            }
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var model = entity as ImproveMeasures;
            // A null entity, a non-ImproveMeasures entity, or one with no problem list all take
            // this branch and return before any date check.
            if (model?.ImproveProblemList == null)
            {
                e.BrokenDescription = "对策的问题不能为空".L10N();
                return;
            }
            var OtherModel = model.ImproveProblemList.Improvement;
            // FinishDate is nullable, so only an unset date fails. Any set date passes, whatever
            // its value.
            bool valBool = 
                (OtherModel.State == BillState.NoInitialized || OtherModel.State == BillState.ReasonAnalysis) //特殊处理，第二期借用已有改善对策清单,单据未走流程，状态未发生变化，还是初始化
                && model.IsSubmit
                && (model.MeasureType != MeasureType.Permanent || model.TreePId.HasValue || (model.MeasureType == MeasureType.Permanent && model.IsImport))
                && !model.FinishDate.HasValue;
            var str = "";
            // The wording depends only on MeasureType; a type other than Temporary or Permanent is
            // reported as preventive.
            if (model.MeasureType == MeasureType.Temporary)
                str = "“临时对策”中有“完成时间”未填写。".L10N();
            else if (model.MeasureType == MeasureType.Permanent)
                str = "“长期对策”中有“完成时间”未填写。".L10N();
            else
                str = "“预防对策”中有“完成时间”未填写。".L10N();
            if (valBool)
            {
                e.BrokenDescription = str;
            }
        }
    }
}

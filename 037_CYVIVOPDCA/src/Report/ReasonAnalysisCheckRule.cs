/*
 * Supplies four validation rules for the reason analysis entity, each bound to one property and
 * checked against the parent Problem's Improvement. Each rule first reports a missing Problem.
 * Otherwise it checks only while the improvement is in the New or ReasonAnalysis state and
 * IsSubmit is true. Reason text and analysis text are required on every node, while category and
 * analyst are required only on root nodes, those with no TreePId.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.PDCA.Common;
using System.ComponentModel;
using CYVIVO.MetaModel;

namespace CYVIVO.PDCA.Report
{
    /// <summary>
    /// 原因类别非空验证
    /// </summary>
    [DisplayName("原因分析原因类别非空验证")]
    [Description("请录入主原因类别")]
    public class ReasonCategroyRule : PropertyRule<ReasonAnalysis>
    {
        protected override CYVIVO.ManagedProperty.IManagedProperty Property
        {
            get { return ReasonAnalysis.CategoryProperty; }
        }

        /// <summary>
        /// The message is set through BrokenDescription after localising it with L10N; with no
        /// Problem set, only the "problem empty" message is reported.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var analysist = entity as ReasonAnalysis;
            if (analysist.Problem == null)
            {
                e.BrokenDescription = "问题不能为空。".L10N();
            }
            else
            {
                var improvement = analysist.Problem.Improvement;
                // A root row in the New state with IsSubmit true and no category fails this check.
                // A child row, or any row once the improvement has left those two states, passes.
                if ((improvement.State == BillState.New || improvement.State == BillState.ReasonAnalysis) && analysist.IsSubmit && !analysist.TreePId.HasValue && !analysist.Category.HasValue)
                    e.BrokenDescription = "主原因的原因类别 不能为空".L10N();
            }        
        }
    }
    /// <summary>
    /// 原因非空验证
    /// </summary>
    [DisplayName("原因非空验证")]
    [Description("原因 不能为空")]
    public class ReasonAnalysisRule : PropertyRule<ReasonAnalysis>
    {
        protected override CYVIVO.ManagedProperty.IManagedProperty Property
        {
            get { return ReasonAnalysis.AnalysisReasonProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var analysist = entity as ReasonAnalysis;
            if (analysist.Problem == null)
            {
                e.BrokenDescription = "问题不能为空。".L10N();
            }
            else
            {
                var improvement = analysist.Problem.Improvement;
                // This applies to every node, root or child, and whitespace-only text counts as
                // empty.
                if ((improvement.State == BillState.New || improvement.State == BillState.ReasonAnalysis) && analysist.IsSubmit && analysist.AnalysisReason.IsNullOrWhiteSpace())
                    e.BrokenDescription = "原因 不能为空".L10N();
            }        
        }
    }
    /// <summary>
    /// 原因简写非空验证
    /// </summary>
    [DisplayName("原因简写非空验证")]
    [Description("原因简写 不能为空")]
    public class ReasonAnalysisReasonRule : PropertyRule<ReasonAnalysis>
    {
        protected override CYVIVO.ManagedProperty.IManagedProperty Property
        {
            get { return ReasonAnalysis.ReasonProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var analysist = entity as ReasonAnalysis;
            if (analysist.Problem == null)
            {
                e.BrokenDescription = "问题不能为空。".L10N();
            }
            else
            {
                var improvement = analysist.Problem.Improvement;
                if ((improvement.State == BillState.New || improvement.State == BillState.ReasonAnalysis) && analysist.IsSubmit && analysist.Reason.IsNullOrWhiteSpace())
                    e.BrokenDescription = "原因简写 不能为空".L10N();
            }
        }
    }
    /// <summary>
    /// 分析人非空验证
    /// </summary>
    [DisplayName("原因分析分析人非空验证")]
    [Description("分析人 不能为空")]
    public class ReasonAnalysisAnalysitIdRule : PropertyRule<ReasonAnalysis>
    {
        protected override CYVIVO.ManagedProperty.IManagedProperty Property
        {
            get { return ReasonAnalysis.AnalysitIdProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var analysist = entity as ReasonAnalysis;
            if (analysist.Problem == null)
            {
                e.BrokenDescription = "问题不能为空。".L10N();
            }
            else
            {
                var improvement = analysist.Problem.Improvement;
                // Like the category rule, only root nodes are checked, and the test is on the
                // loaded Analysit entity rather than on the id.
                if ((improvement.State == BillState.New || improvement.State == BillState.ReasonAnalysis) && analysist.IsSubmit &&!analysist.TreePId.HasValue && analysist.Analysit == null)
                    e.BrokenDescription = "主原因的分析人 不能为空".L10N();            
            }    
        }
    }
}

/*
 * Blocks deleting a transfer rule when SamplingPlanController reports that a sampling step still
 * refers to its id.
 */
using System.ComponentModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// 转移规则不允许删除验证规则。
    /// </summary>
    [DisplayName("转移规则验证")]
    [Description("转移规则被引用时不允许删除验证")]
    public class UnDeleteInspetionMode : Domain.Validation.EntityRule<TransferRule>
    {
        public UnDeleteInspetionMode()
        {
            // Only deletions run this rule, and the failure message names the rule by its Code.
            Scope = MetaModel.EntityStatusScopes.Delete;
            ConnectToDataSource = true;
        }
        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs args)
        {
            var model = entity as TransferRule;
            var columns = AppRuntime.Service.Resolve<SamplingPlanController>();
            if (columns.SampStepHasTransferRule(model.Id))
            {
                args.BrokenDescription = "转移规则{0}已被抽样过程引用，不允许删除".L10nFormat(model.Code);
            }
        }
    }
}

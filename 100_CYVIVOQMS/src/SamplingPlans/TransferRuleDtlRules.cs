/*
 * Validates a transfer rule detail on add and update: at least one of the three thresholds must be
 * set, and neither batch threshold may exceed Quantity.
 */
using System.ComponentModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    ///     转移规则明细验证规则
    /// </summary>
    [DisplayName("转移规则明细验证规则")]
    [Description("验证接收批次、拒收批次、转移得分不能同时为空且同时只能设置一个")]
    public class TransferRuleDtlRules : Domain.Validation.EntityRule<TransferRuleDetail>
    {

        public TransferRuleDtlRules()
        {
            ConnectToDataSource = true;
            Scope = MetaModel.EntityStatusScopes.Add | MetaModel.EntityStatusScopes.Update;
        }

        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var model = entity as TransferRuleDetail;
            if (model.ReceivedBatch == null && model.RejectedBatch == null && model.TransferScore == null)
            {
                e.BrokenDescription = "接收批次、拒收批次、转移得分不能同时为空".L10N();
            }
            // Each check assigns BrokenDescription in turn, so when several checks fail the last
            // message wins; for example, Quantity 3 with ReceivedBatch 5 and RejectedBatch 4
            // reports the rejected-batch message.
            if (model.ReceivedBatch != null && model.ReceivedBatch > model.Quantity)
            {
                e.BrokenDescription = "接收批次设置值不能大于连续批次-数量设置值".L10N();
            }
            if (model.RejectedBatch != null && model.RejectedBatch > model.Quantity)
            {
                e.BrokenDescription = "拒收批次设置值不能大于连续批次-数量设置值".L10N();
            }
        }
    }
}

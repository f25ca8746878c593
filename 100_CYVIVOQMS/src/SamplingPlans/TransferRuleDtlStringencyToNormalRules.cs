/*
 * Validates on add and update that a stringency-to-normal detail with a received-batch threshold
 * has that threshold equal to Quantity.
 */
using System.ComponentModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    ///     抽样方案转移规则明细加严转正常验证规则
    /// </summary>
    [DisplayName("转移规则明细加严转正常验证规则")]
    [Description("验证加严转正常时，连续批次要与接收批次一致")]
    public class TransferRuleDtlStringencyToNormalRules : Domain.Validation.EntityRule<TransferRuleDetail>
    {
        public TransferRuleDtlStringencyToNormalRules() => Scope = MetaModel.EntityStatusScopes.Add | MetaModel.EntityStatusScopes.Update;

        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var model = entity as TransferRuleDetail;
            // A null ReceivedBatch or any other transition passes; Quantity 5 with ReceivedBatch 4
            // fails, while 5 and 5 passes.
            if (model.StringencyTransfer == StringencyTransfer.StringencyToNormal && model.ReceivedBatch != null &&
                model.Quantity != model.ReceivedBatch.Value)
            {
                e.BrokenDescription = "加严转正常时，连续批次要与接收批次一致。".L10N();
            }
        }
    }
}

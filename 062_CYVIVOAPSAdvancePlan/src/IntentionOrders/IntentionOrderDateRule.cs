/*
 * Rejects an intention order whose suggested start is later than its suggested end by setting a
 * localized broken description on the rule arguments.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using System.ComponentModel;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    /// <summary>
    /// 建议开工日期不能大于建议结束日期
    /// </summary>
    [DisplayName("时间验证")]
    [Description("建议开工日期不能大于建议结束日期")]
    public class IntentionOrderDateRule : EntityRule<IntentionOrder>
    {
        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var order = (entity as IntentionOrder);
            // If either date is null, the lifted comparison is false, so the rule passes.
            if(order.SuggestStart > order.SuggestEnd)
            {
                e.BrokenDescription = "建议开工日期不能大于建议结束日期!".L10N();
            }
        }
    }
}

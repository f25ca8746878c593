/*
 * Rejects an intention order whose required quantity Qty is zero or negative by setting a
 * localized broken description; for example, Qty 0 fails and Qty 1 passes.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using System.ComponentModel;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    /// <summary>
    /// 需求数量必须大于0
    /// </summary>
    [DisplayName("需求数量验证")]
    [Description("需求数量必须大于0")]
    public class IntentionOrderQtyRule : EntityRule<IntentionOrder>
    {
        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var order = (entity as IntentionOrder);
            if (order.Qty <= 0)
            {
                e.BrokenDescription = "需求数量必须大于0!".L10N();
            }
        }
    }
}

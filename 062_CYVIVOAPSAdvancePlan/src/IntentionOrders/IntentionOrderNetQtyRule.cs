/*
 * Rejects an intention order whose net required quantity is zero or negative by setting a
 * localized broken description; for example, NetQty 0 fails and NetQty 1 passes.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using System.ComponentModel;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    /// <summary>
    /// 净需数量必须大于0
    /// </summary>
    [DisplayName("净需数量验证")]
    [Description("净需数量必须大于0")]
    public class IntentionOrderNetQtyRule : EntityRule<IntentionOrder>
    {
        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            var order = (entity as IntentionOrder);
            if (order.NetQty <= 0)
            {
                e.BrokenDescription = "净需数量必须大于0!".L10N();
            }
        }
    }
}

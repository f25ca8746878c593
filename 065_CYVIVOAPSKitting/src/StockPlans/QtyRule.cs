/*
 * Breaks a StockPlan when MinStock is greater than SafeStock, for example 10 against 8. Both
 * values are nullable, so a missing value on either side makes the comparison false and the plan
 * passes.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.APS.Kitting.StockPlans
{
    [DisplayName("最小库存必须小于等于安全库存")]
    [Description("最小库存必须小于等于安全库存")]
    public class QtyRule : EntityRule<StockPlan>
    {
        protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
        {
            var msg = entity as StockPlan;
            var minStock = msg.MinStock;
            var safeStock = msg.SafeStock;

            if (minStock > safeStock)
            {
                e.BrokenDescription = "最小库存必须小于等于安全库存".L10N();
            }
        }
    }
}

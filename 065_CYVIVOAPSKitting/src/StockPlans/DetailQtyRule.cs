/*
 * Validation rule for a stock plan detail that breaks when the parent plan's MinStock is greater
 * than the detail's Qty. If MinStock is null, the lifted comparison is false and the detail
 * passes.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.APS.Kitting.StockPlans
{
    [DisplayName("安全库存明细的数量不可小于于最小库存")]
    [Description("安全库存明细的数量不可小于最小库存")]
    public class DetailQtyRule : EntityRule<StockPlanDetail>
    {
        protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
        {
            var msg = entity as StockPlanDetail;
            var minStock = msg.StockPlan.MinStock;
            var detailQty = msg.Qty;
            if (minStock > detailQty)
            {
                e.BrokenDescription = "安全库存明细的数量不可小于于最小库存".L10N();
            }
        }
    }
}

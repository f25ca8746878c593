/*
 * Validation rule for a StockPlan that walks its StockPlanDetail children. It breaks when any
 * detail Qty is below the plan's MinStock.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.APS.Kitting.StockPlans
{
    /// <summary>
    /// 最小库存不可大于安全库存明细的数量
    /// </summary>
    [DisplayName("最小库存不可大于安全库存明细的数量")]
    [Description("最小库存不可大于安全库存明细的数量")]
    public class LessThanDetailQtyRule : EntityRule<StockPlan>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            StockPlan stockPlanInfo = entity as StockPlan;
            EntityList detailList = stockPlanInfo.GetChildProperty<StockPlanDetail>();
            foreach (var info in detailList)
            {
                var model = info as StockPlanDetail;
                // With MinStock 10, a detail Qty of 8 breaks the rule and Qty 10 passes. One fixed
                // message is set however many details fail.
                if (model.Qty < stockPlanInfo.MinStock)
                {
                    e.BrokenDescription = "最小库存不可大于安全库存明细的数量".L10N();
                }
            }
        }
    }
}

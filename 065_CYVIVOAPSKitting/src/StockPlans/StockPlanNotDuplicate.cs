/*
 * Validation rule that breaks a StockPlan when StockPlanService.DoExistStockPlan, given the plan's
 * Id, ItemId and ItemExtProp, reports an existing match. The service is resolved from AppRuntime
 * on each validation.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.APS.Kitting.StockPlans
{
    /// <summary>
    /// 物料及扩展属性不能重复
    /// </summary>
    [DisplayName("物料及扩展属性不能重复")]
    [Description("物料及扩展属性不能重复")]
    public class StockPlanNotDuplicate : EntityRule<StockPlan>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            StockPlan stockPlanInfo = entity as StockPlan;
            if (AppRuntime.Service.Resolve<StockPlanService>().DoExistStockPlan(stockPlanInfo.Id, stockPlanInfo.ItemId, stockPlanInfo.ItemExtProp))
            {
                e.BrokenDescription = "物料及扩展属性不能重复".L10N();
            }
        }
    }
}

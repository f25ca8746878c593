/*
 * Breaks a stock plan when both SafeStock and MinStock are null, so at least one stock level must
 * be filled in.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Kitting.StockPlans
{
    [DisplayName("库存计划的验证规则")]
    [Description("库存计划的验证规则")]
    public class StockPlanRule : EntityRule<StockPlan>
    {
        public StockPlanRule()
        {
            // Limited to new and modified plans; unchanged saved plans are not checked.
            Scope = EntityStatusScopes.New | EntityStatusScopes.Modified;
        }

        /// <summary>
        /// 安全库存或最小库存必须选填一项
        /// </summary>
        protected override void Validate(IEntity entity, MetaModel.RuleArgs e)
        {
            var msg = entity as StockPlan;

            if (!msg.SafeStock.HasValue && !msg.MinStock.HasValue)
            {
                e.BrokenDescription = "安全库存或最小库存必须选填一项".L10N();
            }
        }
    }
}

/*
 * Rejects a lead-time rule whose quantity range overlaps another rule with the same factory,
 * product model, item, extended property and process tech. It collects candidates through
 * LoadingAssignRuleService, skips the rule being validated by Id, and stops at the first overlap
 * found by three interval tests.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.LoadingAssignRules
{
    [DisplayName("同个工厂、同个产品机型、同个物料及扩展属性、同个制程，数量范围不能重复")]
    [Description("同个工厂、同个产品机型、同个物料及扩展属性、同个制程，数量范围不能重复")]
    public class LoadingAssignRuleNotDuplicate : EntityRule<LoadingAssignRule>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var currentLoadingAssignRule = entity as LoadingAssignRule;

            var currentLower = currentLoadingAssignRule.OrderQtyLower;
            var currentUpper = currentLoadingAssignRule.OrderQtyUpper;

            var loadingAssignRules = AppRuntime.Service.Resolve<LoadingAssignRuleService>().GetLoadingAssignRuleList(
                currentLoadingAssignRule.FactoryId,
                currentLoadingAssignRule.ProductModelId,
                currentLoadingAssignRule.ItemId,
                currentLoadingAssignRule.ItemExtProp,
                currentLoadingAssignRule.ProcessTechId);

            if (loadingAssignRules.Count < 1) return;

            var result = false;

            foreach (var loadingAssignRule in loadingAssignRules)
            {
                // Skips the stored copy of the rule being edited, so saving an unchanged range
                // does not clash with itself.
                if (loadingAssignRule.Id == currentLoadingAssignRule.Id)
                {
                    continue;
                }
                //同个工厂、同个产品机型、同个物料及扩展属性，数量范围不能重复

                //完全包含
                if (loadingAssignRule.OrderQtyLower >= currentLower && loadingAssignRule.OrderQtyUpper <= currentUpper)
                {
                    // The existing range lies inside the current one, for example an existing
                    // 12–18 against a current 10–20.
                    result = true;
                    break;
                }
                //包右
                else if (loadingAssignRule.OrderQtyLower <= currentUpper &&
                         loadingAssignRule.OrderQtyUpper > currentUpper)
                {
                    // The existing range starts at or before the current upper bound and ends
                    // after it. With a current range of 10–20, an existing 20–25 is rejected
                    // because the bounds touch at 20.
                    result = true;
                    break;
                }
                //包左
                else if (loadingAssignRule.OrderQtyLower <= currentLower &&
                         loadingAssignRule.OrderQtyUpper > currentLower)
                {
                    // The existing range starts at or before the current lower bound and ends
                    // after it. With a current range of 10–20, an existing 0–20 is rejected here,
                    // while 5–10 passes because its upper bound is not above 10.
                    result = true;
                    break;
                }
            }

            if (result)
            {
                e.BrokenDescription = "同个工厂、同个产品机型、同个物料及扩展属性、同个制程，数量范围不能重复".L10N();
            }
        }
    }
}

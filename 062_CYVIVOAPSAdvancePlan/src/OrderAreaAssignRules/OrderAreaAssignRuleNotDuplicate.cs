/*
 * Validation rule that rejects a rule whose customer, factory, product model, delivery area and
 * level combination already exists. It asks the controller for the first stored rule with exactly
 * those values. A match with the same id is accepted, and any other match breaks the rule only
 * while the entity has unsaved changes.
 */
using System.ComponentModel;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.AdvancePlan.OrderAreaAssignRules
{
    ///<summary>
    ///客户、产品机型、级别、属地、分配工厂组合不能重复</summary>
    [DisplayName("客户、产品机型、级别、属地、分配工厂组合不能重复")]
    [Description("客户、产品机型、级别、属地、分配工厂组合不能重复")]
    public class OrderAreaAssignRuleNotDuplicate : EntityRule<OrderAreaAssignRule>
    {
        protected override void Validate(global::CYVIVO.Domain.IEntity entity, global::CYVIVO.MetaModel.RuleArgs e)
        {
            var orderAreaAssignRule = entity as OrderAreaAssignRule;

            var cof = AppRuntime.Service.Resolve<OrderAreaAssignRuleController>().GetOrderAreaAssignRule(
                orderAreaAssignRule.CustomerId, orderAreaAssignRule.FactoryId, orderAreaAssignRule.ProductModelId,
                orderAreaAssignRule.DeliverArea, orderAreaAssignRule.AssignLevel);

            if (cof != null)
            {
                // The same id means the stored match is this rule itself, for example when an
                // existing rule is validated again.
                if (orderAreaAssignRule.Id == cof.Id)
                    return;
                else
                {
                    if (orderAreaAssignRule.IsDirty)
                    {
                        e.BrokenDescription = "客户、产品机型、级别、属地、分配工厂组合不能重复!".L10N() ;//返回错误信息
                    }
                }
            }
        }

    }
}

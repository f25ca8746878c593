/*
 * Validation rule that rejects an order-area assignment rule when it has no customer, no product
 * model and an empty delivery area. Setting the broken description on the rule arguments is how
 * the failure is reported.
 */
using System.ComponentModel;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.AdvancePlan.OrderAreaAssignRules
{
    ///<summary>
    ///客户、产品机型、属地必填一个</summary>
    [DisplayName("客户、产品机型、属地必填一个")]
    [Description("客户、产品机型、属地必填一个")]
    public class OrderAreaAssignRequireRule : EntityRule<OrderAreaAssignRule>
    {
        protected override void Validate(global::CYVIVO.Domain.IEntity entity, global::CYVIVO.MetaModel.RuleArgs e)
        {
            var orderArea = entity as OrderAreaAssignRule;

            if (orderArea.Customer == null && orderArea.ProductModel == null && orderArea.DeliverArea.IsNullOrEmpty())
            {
                e.BrokenDescription = "客户、产品机型、属地必填一个!".L10N();//返回错误信息
            }
        }
    }
}

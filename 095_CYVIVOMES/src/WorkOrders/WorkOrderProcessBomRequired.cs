/*
 * Puts a property rule on SingleQty of a work-order process BOM. Validate sets a localized broken
 * description when the quantity is zero or negative, and leaves the rule unbroken otherwise.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工序BOM验证规则
    /// </summary>
    [System.ComponentModel.DisplayName(@"工序BOM验证规则")]
    [System.ComponentModel.Description(@"工序BOM单机定额必须大于0")]
    public class WorkOrderProcessBomRequired : PropertyRule<WorkOrderProcessBom>
    {
        protected override IManagedProperty Property => WorkOrderProcessBom.SingleQtyProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var bom = entity as WorkOrderProcessBom;
            // For example, a SingleQty of 0 fails and a SingleQty of 1 passes.
            if (bom.SingleQty <= 0)
            {
                e.BrokenDescription = @"单机定额必须大于0".L10N();
            }
        }
    }
}

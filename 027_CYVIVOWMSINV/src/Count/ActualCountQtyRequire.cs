/*
 * Validates the actual count quantity only on stock count detail lines marked as new inventory. On
 * those lines a missing value or one of zero or below breaks the rule. Other lines are never
 * checked.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

using CYVIVO.Packages;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.WMS.INV.Count
{
    [DisplayName("实盘数量非空验证规则")]
    [Description("实盘数量必须大于0")]
    public class ActualCountQtyRequire : CYVIVO.Domain.Validation.PropertyRule<StockCountDetail>
    {
        protected override IManagedProperty Property
        {
            get { return StockCountDetail.ActualCountQtyProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            StockCountDetail detail = entity as StockCountDetail;
            if (detail != null && detail.IsNewInventory)
            {
                // Both the null case and the non-positive case report the same message. For
                // example, 0 or -3 fails and 5 passes.
                if (!detail.ActualCountQty.HasValue)
                    e.BrokenDescription = "实盘数量必须大于0".L10N();
                else if (detail.ActualCountQty <= 0)
                    e.BrokenDescription = "实盘数量必须大于0".L10N();
            }
        }
   }
}

/*
 * Validation rule bound to the UnitPrice property that breaks when a purchase order line's price
 * is negative, and reports a localized message.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.PO.PurchaseOrders;
using System.ComponentModel;

namespace CYVIVO.PO.PurchaseOrders
{
    [DisplayName("采购明细单价验证")]
    [Description("采购单价必须大于等于0")]
    public class PurchaseOrderDetailUnitPriceRule : EntityRule<PurchaseOrderDetail>
    {
        public PurchaseOrderDetailUnitPriceRule()
        {
            this.Property = PurchaseOrderDetail.UnitPriceProperty;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var line = entity as PurchaseOrderDetail;
            // Zero is accepted: a price of 0 passes, while -1 is broken.
            if (line.UnitPrice < 0)
                e.BrokenDescription = "采购单价必须大于等于0".L10N();
        }
    }
}

/*
 * Validation rule bound to the Quantity property that breaks when a purchase order line's quantity
 * is not positive, and reports a localized message.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.PO.PurchaseOrders;
using System.ComponentModel;

namespace CYVIVO.PO.PurchaseOrders
{
    [DisplayName("采购明细数量验证")]
    [Description("采购数量必须大于0")]
    public class PurchaseOrderDetailQtyRule : EntityRule<PurchaseOrderDetail>
    {
        public PurchaseOrderDetailQtyRule()
        {
            this.Property = PurchaseOrderDetail.QuantityProperty;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var line = entity as PurchaseOrderDetail;
            // Zero fails too: a quantity of 0 or -1 is broken, while 1 passes.
            if (line.Quantity <= 0)
                e.BrokenDescription = "采购数量必须大于0".L10N();
        }
    }
}

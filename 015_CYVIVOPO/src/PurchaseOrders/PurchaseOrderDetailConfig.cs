/*
 * Maps purchase order lines to the PO_DTL table with phantoms enabled, sets the length of the two
 * item-extension columns, and adds a rule that rejects a line number used twice in one order.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.PO.PurchaseOrders
{
    internal class PurchaseOrderDetailConfig : EntityConfig<PurchaseOrderDetail>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);

            rules.AddRule(new NotDuplicateRule
            {
                Properties = { PurchaseOrderDetail.LineNoProperty, PurchaseOrderDetail.PurchaseOrderIdProperty },
                MessageBuilder = e => "已经存在相同的行号".L10N(),
            }, new RuleMeta { Scope = EntityStatusScopes.UN_CHANGED_OR_NEW });
        }

        protected override void ConfigMeta()
        {
            this.Meta.MapTable("PO_DTL").MapAllProperties();

            Meta.Property(PurchaseOrderDetail.ItemExtPropProperty).ColumnMeta
                .HasLength(480);

            Meta.Property(PurchaseOrderDetail.ItemExtPropNameProperty).ColumnMeta
                .HasLength(2000);

            // PurchaseOrderDetailWithDelete maps the same table but calls DisablePhantoms instead.
            Meta.EnablePhantoms();
        }
    }
}

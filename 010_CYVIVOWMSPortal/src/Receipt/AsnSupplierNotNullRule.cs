/*
 * On add and update, a PtAsn fails when its SupplierId is null or 0. It also fails when its
 * OrderType is CustomerIn, which the message says the supplier portal cannot create.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Portal.Receipt
{
    [DisplayName("供应商必填")]
    [Description("供应商必填")]
    public class AsnSupplierNotNullRule : EntityRule<PtAsn>
    {
        public AsnSupplierNotNullRule()
        {
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var asn = entity as PtAsn;
            if (asn.SupplierId == null || asn.SupplierId == 0)
            {
                e.BrokenDescription = "供应商不能为空！".L10N();
            }

            // Runs after the supplier check and overwrites its message, so an order with both
            // problems reports only the CustomerIn message.
            if(asn.OrderType == Core.Enums.OrderType.CustomerIn)
            {
                e.BrokenDescription = "供应商门户不能创建客供入库订单类型数据".L10N();
            }
        }
    }
}

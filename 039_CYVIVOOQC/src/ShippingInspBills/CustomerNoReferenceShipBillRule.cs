/*
 * Blocks deleting a customer while any finished-product inspection bill still refers to it. The
 * rule runs only in the delete scope, with a data-source connection. It fetches bills by the
 * customer's Id and sets a localized broken description if the list is not empty.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.OQC.ShippingInspBills
{
    /// <summary>
    /// 客户删除验证规则
    /// </summary>
    [DisplayName("客户删除验证规则")]
    [Description("关联成品检验单的客户不能删除")]
    public class CustomerNoReferenceShipBillRule : EntityRule<CSM.Customers.Customer>
    {
        public CustomerNoReferenceShipBillRule()
        {
            Scope = EntityStatusScopes.Delete;
            ConnectToDataSource = true;
        }
        protected override void Validate(Domain.IEntity entity, RuleArgs e)
        {
            var customer = entity as CSM.Customers.Customer;

            // The lookup takes the customer Id with false as its second argument, where the item
            // rule passes an item Id with true.
            var shipBillList = AppRuntime.Service
            .Resolve<ShippingInspBillController>().GetShippingInspBills(customer.Id, false);
            if (shipBillList.Count > 0)
                e.BrokenDescription = "不能删除，客户被成品检验单引用".L10N();
        }
    }
}

/*
 * Checks that the storer code on a new-inventory count detail names a customer returned by the
 * customer controller's enabled-customer lookup. A code of "*" or an empty code is accepted
 * without any lookup.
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
    [DisplayName("货主编码验证规则")]
    [Description("货主编码是否存在客户基础资料中")]
    public class StorerCodeRule : PropertyRule<StockCountDetail>
    {
        public StorerCodeRule()
        {
            // The rule queries data, so it is flagged as connecting to the data source.
            this.ConnectToDataSource = true;
        }

        protected override IManagedProperty Property
        {
            get { return StockCountDetail.StorerCodeProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            StockCountDetail detail = entity as StockCountDetail;
            if (detail != null && detail.IsNewInventory)
            {
                if (detail.StorerCode!= "*" && !detail.StorerCode.IsNullOrEmpty())
                {
                    var customer = AppRuntime.Service.Resolve<CustomerController>().GetEnableCustomer(detail.StorerCode);
                    // A null result breaks the rule, and the message includes the storer code.
                    if (customer is null)
                        e.BrokenDescription = "货主编码[{0}] 不存在".L10nFormat(detail.StorerCode);

                }
             }
        }

  }
}

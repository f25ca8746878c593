/*
 * Blocks deleting a customer that ASN records still reference through their customer or shipper
 * field, and reports the customer's code in a localized message.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.CSM.Customers;

namespace CYVIVO.WMS.Receipt
{
	/// <summary>
	/// EXTEND VALIDATION
	/// </summary>
	[DisplayName("NoReferencedRule验证规则")]
	[Description("ASN管理已经关联客户，不能删除")]
	public class UndeleteInvolveAsnCustomer: NoReferencedRule<Customer>
	{
		public UndeleteInvolveAsnCustomer()
		{
		   base.Properties.Add(BaseAsn.CustomerIdProperty);
		   base.Properties.Add(BaseAsn.ShipperIdProperty);
		   this.MessageBuilder = (o, e)=>{
				Customer item = o as Customer;
				// The customer's code fills placeholder {0} and the fixed text "ASN管理" fills {1}
				// when the message is formatted.
				return "客户[{0}]已经被[{1}]引用，不能删除".L10nFormat(item.Code, "ASN管理");	};
		}
	}
}

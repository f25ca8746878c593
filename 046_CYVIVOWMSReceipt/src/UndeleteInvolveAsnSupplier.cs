/*
 * Blocks deleting a supplier that ASN records still reference through their supplier field, and
 * reports the supplier's code in a localized message.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.CSM.Suppliers;

namespace CYVIVO.WMS.Receipt
{
	/// <summary>
	/// EXTEND VALIDATION
	/// </summary>
	[DisplayName("NoReferencedRule验证规则")]
	[Description("ASN管理已经关联供应商，不能删除")]
	public class UndeleteInvolveAsnSupplier: NoReferencedRule<Supplier>
	{
		public UndeleteInvolveAsnSupplier()
		{
		   base.Properties.Add(BaseAsn.SupplierIdProperty);
		   // The builder ignores its second argument; only the supplier's code goes into the
		   // message.
		   this.MessageBuilder = (o, e)=>{
				Supplier item = o as Supplier;
				return "供应商[{0}]已经被[{1}]引用，不能删除".L10nFormat(item.Code, "ASN管理");	};
		}
	}
}

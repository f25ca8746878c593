/*
 * Delete check that blocks removing an item package rule while it is still referenced through
 * BaseAsnDetail's ItemPackageRuleId. The localized message reports the rule's code and the IQC
 * inspection function.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Packages;

namespace CYVIVO.WMS.Receipt
{
	/// <summary>
	/// EXTEND VALIDATION
	/// </summary>
	[DisplayName("NoReferencedRule验证规则")]
	[Description("WMS中IQC检验已经关联物料包装规则，不能删除")]
	public class UndeleteInvolveAsnIqcItemPackageRule: NoReferencedRule<ItemPackageRule>
	{
		public UndeleteInvolveAsnIqcItemPackageRule()
		{
		   base.Properties.Add(BaseAsnDetail.ItemPackageRuleIdProperty);
		   this.MessageBuilder = (o, e)=>{
				ItemPackageRule item = o as ItemPackageRule;
				return "物料包装规则[{0}]已经被[{1}]引用，不能删除".L10nFormat(item.Code, "WMS中IQC检验功能");	};
		}
	}
}

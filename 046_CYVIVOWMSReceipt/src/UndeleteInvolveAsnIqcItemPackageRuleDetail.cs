/*
 * Delete check that blocks removing an item package rule detail while it is still referenced
 * through BaseAsnDetail's ItemPackageRuleDetailId. Because the message is formatted with item.Id,
 * the localized text shows the detail's Id.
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
	[Description("IQC检验已经关联物料包装规则明细，不能删除")]
	public class UndeleteInvolveAsnIqcItemPackageRuleDetail: NoReferencedRule<ItemPackageRuleDetail>
	{
		public UndeleteInvolveAsnIqcItemPackageRuleDetail()
		{
		   base.Properties.Add(BaseAsnDetail.ItemPackageRuleDetailIdProperty);
		   this.MessageBuilder = (o, e)=>{
				ItemPackageRuleDetail item = o as ItemPackageRuleDetail;
				return "物料包装规则明细[{0}]已经被[{1}]引用，不能删除".L10nFormat(item.Id, "WMS中IQC检验功能");	};
		}
	}
}

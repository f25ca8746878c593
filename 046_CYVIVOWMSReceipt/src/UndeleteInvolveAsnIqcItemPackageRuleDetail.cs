using CYVIVO.Common;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System.ComponentModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Attachments;
using CYVIVO.XPort;
using CYVIVO.Purchasing;
using CYVIVO.FeiShu.Trancefer;

namespace CYVIVO.WMS.Receipt
{
	[DisplayName("NoReferencedRule验证规则")]
	[Description("IQC检验已经关联物料包装规则明细，不能删除")]
	public class UndeleteInvolveAsnIqcItemPackageRuleDetail : NoReferencedRule<ItemPackageRuleDetail>
	{
		/// <summary>
		/// Refuses to delete an ItemPackageRuleDetail while any ASN detail still points at it
		/// through ItemPackageRuleDetailId.
		/// </summary>
		public UndeleteInvolveAsnIqcItemPackageRuleDetail()
		{
			this.Properties.Add(BaseAsnDetail.ItemPackageRuleDetailIdProperty);
			this.MessageBuilder = (IEntity o, int e) =>
			{
				// The message identifies the detail by its Id.
				var reference = o as ItemPackageRuleDetail;
				return "物料包装规则明细[{0}]已经被[{1}]引用，不能删除".L10nFormat(reference.Id, "WMS中IQC检验功能");
			};
		}
	}
}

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
	/// <summary>
	/// Refuses to delete an ItemPackageRule while any ASN detail still points at it through
	/// ItemPackageRuleId.
	/// </summary>
	[DisplayName("NoReferencedRule验证规则")]
	[Description("WMS中IQC检验已经关联物料包装规则，不能删除")]
	public class UndeleteInvolveAsnIqcItemPackageRule : NoReferencedRule<ItemPackageRule>
	{
		public UndeleteInvolveAsnIqcItemPackageRule()
		{
			this.Properties.Add(BaseAsnDetail.ItemPackageRuleIdProperty);
			this.MessageBuilder = (IEntity o, int e) =>
			{
				// The entity being deleted arrives as o and is read as an ItemPackageRule, so the
				// message can show its Code.
				var reference = o as ItemPackageRule;
				return "物料包装规则[{0}]已经被[{1}]引用，不能删除".L10nFormat(reference.Code, "WMS中IQC检验功能");
			};
		}
	}
}

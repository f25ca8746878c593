/*
 * Delete check that refuses to remove a warehouse while it is still referenced through BaseAsn's
 * WarehouseId. The localized message names the warehouse code and ASN management.
 */
using System.ComponentModel;
using CYVIVO.Warehouses;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
	[DisplayName("NoReferencedRule验证规则")]
	[Description("ASN管理已经关联仓库，不能删除")]
	public class UndeleteInvolveAsnWarehouse : NoReferencedRule<Warehouse>
	{
		public UndeleteInvolveAsnWarehouse()
		{
			this.Properties.Add(BaseAsn.WarehouseIdProperty);
			this.MessageBuilder = (IEntity o, int e) =>
			{
				var reference = o as Warehouse;
				return "仓库[{0}]已经被[{1}]引用，不能删除".L10nFormat(reference.Code, "ASN管理");
			};
		}
	}
}

using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Settings;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Outbounds;

namespace CYVIVO.WMS.Receipt
{
	/// <summary>
	/// EXTEND VALIDATION
	/// </summary>
	[DisplayName("NoReferencedRule验证规则")]
	[Description("ASN管理已经关联仓库，不能删除")]
	public class UndeleteInvolveAsnWarehouse: NoReferencedRule<Warehouse>
	{
		/// <summary>
		/// Blocks deleting a warehouse while any inbound notice still refers to it.
		/// </summary>
		public UndeleteInvolveAsnWarehouse()
		{
		   base.Properties.Add(BaseAsn.WarehouseIdProperty);
		   this.MessageBuilder = (o, e)=>{
				Warehouse item = o as Warehouse;
				return "仓库[{0}]已经被[{1}]引用，不能删除".L10nFormat(item.Code, "ASN管理");	};
		}
	}
}

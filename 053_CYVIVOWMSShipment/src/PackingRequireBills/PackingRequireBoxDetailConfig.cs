using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Shipment.PackingRequireBills;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
	///
	/// 装箱明细表（主表）配置类
	/// 
	internal class PackingRequireBoxDetailConfig: EntityConfig<PackingRequireBoxDetail> {

		#region
		/// <summary>
		/// Maps the box entity onto the PKG_REQ_BILL_BOX_DTL table.
		/// </summary>
		protected override void ConfigMeta() {
			Meta.MapTable("PKG_REQ_BILL_BOX_DTL").MapAllProperties();
			// BoxQty is excluded from the table so it stays a runtime-only value.
			Meta.Property(PackingRequireBoxDetail.BoxQtyProperty).DontMapColumn();
			// Enables phantom records for this entity.
			Meta.EnablePhantoms();
		}
		#endregion


	}
}

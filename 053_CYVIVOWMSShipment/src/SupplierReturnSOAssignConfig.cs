/*
 * Configures how the supplier-return assignment entity is stored: all properties map to
 * SHIPPING_ORDER_ASSIGN, then the remark column gets a length and two quantity properties are left
 * unmapped.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 发运单分配（供应商退货）的实体配置类。
	/// </summary>
	internal class SupplierReturnSOAssignConfig : EntityConfig<SupplierReturnSOAssign>
	{
		//处理说明：更新本方法可以调整实体配置。

		/// <summary>
		/// 配置实体元数据
		/// </summary>
		protected override void ConfigMeta()
		{
			Meta.MapTable("SHIPPING_ORDER_ASSIGN").MapAllProperties();  //映射到表SHIPPING_ORDER_ASSIGN

            Meta.Property(ShippingOrderAssignBase.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ShippingOrderAssignBase.AssignQtyExtProperty).DontMapColumn(); 
            Meta.Property(ShippingOrderAssignBase.HandleQtyProperty).DontMapColumn(); 

            Meta.EnablePhantoms();
		}

	}
}

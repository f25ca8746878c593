using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// ShippingOrderAssignBase
	/// </summary>
	internal class ShippingOrderAssignBaseConfig : EntityConfig<ShippingOrderAssignBase>
	{
		
		/// <summary>
		/// ConfigMeta
		/// </summary>
		protected override void ConfigMeta()
		{
			
			//Table Mapping
			Meta.MapTable("SHIPPING_ORDER_ASSIGN").MapAllProperties();
			
			//Column Constraints, Required and Format definition
			Meta.Property(ShippingOrderAssignBase.RemarkProperty).ColumnMeta
				.HasLength(4000);
			
			// Kept out of storage, so this value and HandleQty are never read from or written to
			// SHIPPING_ORDER_ASSIGN and must be filled in code after loading.
			Meta.Property(ShippingOrderAssignBase.AssignQtyExtProperty).DontMapColumn();
			Meta.Property(ShippingOrderAssignBase.HandleQtyProperty).DontMapColumn();

			// Turns on soft deletion, so deleted rows stay in the table.
			Meta.EnablePhantoms();
		}
	}
}

/*
 * Maps allocation assignments onto SHIPPING_ORDER_ASSIGN, mapping every property first so the
 * later lines can override single ones.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment
{
    class AllocateSOAssignConfig : EntityConfig<AllocateSOAssign>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("SHIPPING_ORDER_ASSIGN").MapAllProperties();

			Meta.Property(ShippingOrderAssignBase.RemarkProperty).ColumnMeta.HasLength(4000);
			// These two quantities get no column, so saves and loads skip them.
			Meta.Property(ShippingOrderAssignBase.AssignQtyExtProperty).DontMapColumn();
			Meta.Property(ShippingOrderAssignBase.HandleQtyProperty).DontMapColumn();
            Meta.EnablePhantoms();
		}
	}
}

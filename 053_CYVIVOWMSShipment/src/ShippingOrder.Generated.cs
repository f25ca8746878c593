/*
 * Maps the shipping order entity to the SHIPPING_ORDER table by mapping every property, then
 * setting column lengths for the text fields and leaving one property unmapped.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Rbac;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 出库订单
	/// </summary>
	internal class ShippingOrderBaseConfig : EntityConfig<ShippingOrderBase>
	{
		protected override void ConfigMeta()
		{
			// The per-property calls below refine or exclude columns from this blanket mapping.
			Meta.MapTable("SHIPPING_ORDER").MapAllProperties();
			Meta.Property(ShippingOrderBase.AddressProperty).ColumnMeta.HasLength(4000);
			Meta.Property(ShippingOrderBase.CancelReasonProperty).ColumnMeta.HasLength(4000);
			Meta.Property(ShippingOrderBase.TransportCompanyProperty).ColumnMeta.HasLength(480);
			Meta.Property(ShippingOrderBase.RemarkProperty).ColumnMeta.HasLength(4000);
			// HasDetail gets no column, so it is not stored in this table.
			Meta.Property(ShippingOrderBase.HasDetailProperty).DontMapColumn();
			Meta.Property(ShippingOrderBase.CollectRemarkProperty).ColumnMeta.HasLength(4000);
			Meta.Property(ShippingOrderBase.PickUpRemarkProperty).ColumnMeta.HasLength(4000);
			Meta.EnablePhantoms();
		}
	}
}

/*
 * Configures storage for supplier-return detail lines: MapAllProperties maps every property to
 * SHIPPING_ORDER_DTL, OrderNo gets a length of 160, and a set of base-class properties is then
 * excluded from columns. Because the exclusions come after the blanket mapping, each DontMapColumn
 * call removes a mapping that MapAllProperties had made.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 发运单明细（供应商退货）的实体配置类。
	/// </summary>
	internal class SupplierReturnSODetailConfig : EntityConfig<SupplierReturnSODetail>
	{
		//处理说明：更新本方法可以调整实体配置。

		/// <summary>
		/// 配置实体元数据
		/// </summary>
		protected override void ConfigMeta()
		{
			Meta.MapTable("SHIPPING_ORDER_DTL").MapAllProperties();  //映射到表SHIPPING_ORDER_DTL

            Meta.Property(ShippingOrderDetailBase.OrderNoProperty).ColumnMeta.HasLength(160);
            // The four quantity properties ending in Ext are excluded here, so they have no column
            // in SHIPPING_ORDER_DTL.
            Meta.Property(ShippingOrderDetailBase.ExpectQtyExtProperty).DontMapColumn(); 
            Meta.Property(ShippingOrderDetailBase.AssignQtyExtProperty).DontMapColumn(); 
            Meta.Property(ShippingOrderDetailBase.PickingQtyExtProperty).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.ShippingQtyExtProperty).DontMapColumn();
            // The flag properties from IsProductDate through IsBatchArr12 are excluded too, so
            // none of these twelve flags is read from or written to the detail table.
            Meta.Property(ShippingOrderDetailBase.IsProductDateProperty).DontMapColumn(); 
            Meta.Property(ShippingOrderDetailBase.IsInvalidDateProperty).DontMapColumn(); 
            Meta.Property(ShippingOrderDetailBase.IsCollectDateProperty).DontMapColumn(); 
            Meta.Property(ShippingOrderDetailBase.IsProductBatchProperty).DontMapColumn(); 
            Meta.Property(ShippingOrderDetailBase.IsBatchArr05Property).DontMapColumn(); 
            Meta.Property(ShippingOrderDetailBase.IsBatchArr06Property).DontMapColumn(); 
            Meta.Property(ShippingOrderDetailBase.IsBatchArr07Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr08Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.IsBatchArr09Property).DontMapColumn(); 
            Meta.Property(ShippingOrderDetailBase.IsBatchArr10Property).DontMapColumn(); 
            Meta.Property(ShippingOrderDetailBase.IsBatchArr11Property).DontMapColumn(); 
            Meta.Property(ShippingOrderDetailBase.IsBatchArr12Property).DontMapColumn();
            Meta.Property(ShippingOrderDetailBase.OnhandQtyProperty).DontMapColumn(); 
            Meta.EnablePhantoms();
		}

	}
}

/*
 * Configures storage for the supplier-return order: every property maps to SHIPPING_ORDER, then
 * text columns get explicit lengths and HasDetail and TransactionName are kept out of the table.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 发运单（供应商退货）的实体配置类。
	/// </summary>
	internal class SupplierReturnSOConfig : EntityConfig<SupplierReturnSO>
	{
		//处理说明：更新本方法可以调整实体配置。

		/// <summary>
		/// 配置实体元数据
		/// </summary>
		protected override void ConfigMeta()
		{
			Meta.MapTable("SHIPPING_ORDER").MapAllProperties();  //映射到表SHIPPING_ORDER

            Meta.Property(ShippingOrderBase.AddressProperty).ColumnMeta.HasLength(4000);
			Meta.Property(ShippingOrderBase.AddressProperty).ColumnMeta.HasLength(4000);
			Meta.Property(ShippingOrderBase.CancelReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(ShippingOrderBase.TransportCompanyProperty).ColumnMeta.HasLength(480);
            Meta.Property(ShippingOrderBase.RemarkProperty).ColumnMeta.HasLength(4000);
            // These follow MapAllProperties, so they remove two properties it had mapped; both
            // stay on the entity but have no column.
            Meta.Property(ShippingOrderBase.HasDetailProperty).DontMapColumn();
            Meta.Property(ShippingOrderBase.TransactionNameProperty).DontMapColumn();

            Meta.EnablePhantoms();
		}

	}
}

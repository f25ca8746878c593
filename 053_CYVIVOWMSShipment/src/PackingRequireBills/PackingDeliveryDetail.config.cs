/*
 * Maps PackingDeliveryDetail to the PKG_REQ_BILL_DELIVERY_DTL table.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    internal class PackingDeliveryDetailConfig : EntityConfig<PackingDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PKG_REQ_BILL_DELIVERY_DTL").MapAllProperties();
			// RePackingQty is excluded, so that table has no column for it.
			Meta.DontMapColumn(Meta.Property(PackingDeliveryDetail.RePackingQtyProperty));
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Maps SaleRetDeliveryDetail to table SALE_RET_DELIVERY_DTL, mapping all its properties and
 * enabling phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt.SaleRetDeliveryReceipt
{
    class SaleRetDeliveryDetailConfig : EntityConfig<SaleRetDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SALE_RET_DELIVERY_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

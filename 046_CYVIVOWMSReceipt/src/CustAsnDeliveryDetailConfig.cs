/*
 * Maps every property of the delivery detail onto table ASN_DELIVERY_DTL and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    internal class CustAsnDeliveryDetailConfig : EntityConfig<CustAsnDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_DELIVERY_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

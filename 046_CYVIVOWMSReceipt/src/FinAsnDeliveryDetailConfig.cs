/*
 * Maps FinAsnDeliveryDetail onto the ASN_DELIVERY_DTL table, with every property as a column and
 * phantoms enabled.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    class FinAsnDeliveryDetailConfig : EntityConfig<FinAsnDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_DELIVERY_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

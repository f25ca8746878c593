/*
 * Stores the outsourced-return delivery detail entity in the ASN_DELIVERY_DTL table with all
 * properties mapped and phantoms enabled.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Core;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory;
using CYVIVO.Rbac;

namespace CYVIVO.WMS.Receipt
{
    class OutRetAsnDeliveryDetailConfig : EntityConfig<OutRetAsnDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ASN_DELIVERY_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Maps every registered property of the delivery detail entity onto the
 * PORTAL_INF_ASN_DELIVERY_DTL table and turns on phantoms.
 */
using
System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
    internal class PortalAsnDeliveryDetailInfConfig : EntityConfig<PortalAsnDeliveryDetailInf>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PORTAL_INF_ASN_DELIVERY_DTL").MapAllProperties().EnablePhantoms();
        }
    }
}

/*
 * Configures PortalAsnDetailInf metadata: maps it to table PORTAL_INF_ASN_DTL with all registered
 * properties, then calls EnablePhantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download{
    internal class PortalAsnDetailInfConfig : EntityConfig<PortalAsnDetailInf>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PORTAL_INF_ASN_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

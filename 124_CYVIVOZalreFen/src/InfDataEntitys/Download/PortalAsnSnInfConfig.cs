/*
 * Binds the entity's metadata to table PORTAL_INF_ASN_SN, mapping every registered property and
 * enabling phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
    class PortalAsnSnInfConfig : EntityConfig<PortalAsnSnInf>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("PORTAL_INF_ASN_SN").MapAllProperties();
            EntityMetaPhantomExtension.EnablePhantoms(Meta);
        }
    }

}

/*
 * Configures PortalAsnInf metadata: maps the entity to table PORTAL_INF_ASN with all its
 * registered properties, then calls EnablePhantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download{
    /// <summary>
    /// 门户ASN单中间表
    /// </summary>
    internal class PortalAsnInfConfig : EntityConfig<PortalAsnInf>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PORTAL_INF_ASN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

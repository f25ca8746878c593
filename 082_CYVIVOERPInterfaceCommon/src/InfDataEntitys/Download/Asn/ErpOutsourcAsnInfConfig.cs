/*
 * Maps this subtype to the shared INF_ERP_ASN table, tags its rows with the discriminator value
 * OutsourcAsn, and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Asn
{
    internal class ErpOutsourcAsnInfConfig : EntityConfig<ErpOutsourcAsnInf>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("INF_ERP_ASN").MapAllProperties();

            this.Meta.EnableDiscriminator("OutsourcAsn");
            this.Meta.EnablePhantoms();
        }
    }
}

/*
 * Uses the same shared INF_ERP_ASN mapping as the outsourcing subtype, but its rows carry the
 * discriminator value SaleRetAsn.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Asn
{
    internal class ErpSaleRetAsnInfConfig : EntityConfig<ErpSaleRetAsnInf>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("INF_ERP_ASN").MapAllProperties();

            this.Meta.EnableDiscriminator("SaleRetAsn");
            this.Meta.EnablePhantoms();
        }
    }
}

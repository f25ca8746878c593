/*
 * Maps the other-inbound staging entity to its own table, widens both note columns to 2000
 * characters and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Asn
{
    internal class ErpOtherAsnInfConfig : EntityConfig<ErpOtherAsnInf>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("INF_ERP_OTHER_ASN").MapAllProperties();

            this.Meta.Property(e => e.FNote).ColumnMeta.HasLength(2000);
            this.Meta.Property(e => e.FEntryNote).ColumnMeta.HasLength(2000);

            this.Meta.EnablePhantoms();
        }
    }
}

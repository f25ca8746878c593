using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    internal class CustAsnConfig : EntityConfig<CustAsn>
    {
        protected override void ConfigMeta()
        {
            // Shares the Asn table with other receipt types, so the criteria's OrderType is what
            // separates these rows.
            this.Meta.MapTable("Asn").MapAllProperties();
            this.Meta.Property(CustAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
            this.Meta.Property(CustAsn.RemarkProperty).ColumnMeta.HasLength(4000);
            // Both flags are kept out of the table, so saving never writes them.
            this.Meta.Property(CustAsn.HasDetailProperty).DontMapColumn();
            this.Meta.Property(CustAsn.HasDeliveryProperty).DontMapColumn();
            // Phantom support is enabled for this entity.
            this.Meta.EnablePhantoms();
        }
    }
}

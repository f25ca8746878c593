using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    class CustAsnConfig : EntityConfig<CustAsn>
    {
        protected override void ConfigMeta()
        {
            // Custom-supplied headers use the same Asn table as finished goods; HasDetail and
            // HasDelivery are not stored.
            Meta.MapTable("Asn").MapAllProperties();
            Meta.Property(BaseAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsn.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(CustAsn.HasDetailProperty).DontMapColumn();
            Meta.Property(CustAsn.HasDeliveryProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Maps FinAsn onto the Asn table and widens shipper name to 480 and remark to 4000. HasDetail and
 * HasDelivery get no column, so neither is read from nor written to the table.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    class FinAsnConfig : EntityConfig<FinAsn>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("Asn").MapAllProperties();
            Meta.Property(BaseAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsn.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(FinAsn.HasDetailProperty).DontMapColumn();
            Meta.Property(FinAsn.HasDeliveryProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}

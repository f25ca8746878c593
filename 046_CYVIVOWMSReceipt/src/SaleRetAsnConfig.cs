/*
 * Maps SaleRetAsn to the Asn table, sets the shipper name to 480 and the remark to 4000
 * characters, and leaves HasDetail and HasDelivery unmapped before enabling phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    internal class SaleRetAsnConfig : EntityConfig<SaleRetAsn>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("Asn").MapAllProperties();
            Meta.Property(SaleRetAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
            Meta.Property(SaleRetAsn.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(SaleRetAsn.HasDetailProperty).DontMapColumn();
            Meta.Property(SaleRetAsn.HasDeliveryProperty).DontMapColumn();
            this.EnablePhantoms();
        }
    }

}

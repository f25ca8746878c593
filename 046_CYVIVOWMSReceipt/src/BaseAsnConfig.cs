/*
 * Sets how BaseAsn entities are stored: they map to the Asn table with every property as a column,
 * three text columns get fixed lengths, and phantoms are turned on.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    class BaseAsnConfig : EntityConfig<BaseAsn>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("Asn").MapAllProperties();
            Meta.Property(BaseAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsn.RemarkProperty).ColumnMeta.HasLength(4000);
            Meta.Property(BaseAsn.ShippingOrderNosProperty).ColumnMeta.HasLength(500);
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Maps VirtualWhAsn to the Asn table, sets two column lengths, leaves two flags unstored, and adds
 * an index.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt {
    internal class VirtualWhAsnConfig: EntityConfig<VirtualWhAsn> {
        protected override void ConfigMeta() {
            Meta.MapTable("Asn").MapAllProperties();
            Meta.Property(BaseAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsn.RemarkProperty).ColumnMeta.HasLength(4000);

            // These two flags have no database column, so their values are never written to the
            // Asn table.
            Meta.Property(VirtualWhAsn.HasDetailProperty).DontMapColumn();
            Meta.Property(VirtualWhAsn.HasDeliveryProperty).DontMapColumn();

            // Adds one index group over WarehouseId and CreateDate.
            Meta.IndexGroupOnProperties(BaseAsn.WarehouseIdProperty, DataEntity.CreateDateProperty);
            Meta.EnablePhantoms();
        }
    }
}

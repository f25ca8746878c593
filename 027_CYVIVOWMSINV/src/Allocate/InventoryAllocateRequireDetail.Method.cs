/*
 * Configures persistence for InventoryAllocateRequireDetail: all properties are mapped to table
 * INV_REQUIRE_DTL, an index is built on item plus shipping requirement number, and the two
 * extended-property columns are sized explicitly.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.WMS.Common;
using CYVIVO.Common;
namespace CYVIVO.WMS.INV.Allocate
{
    internal class InventoryAllocateRequireDetailConfig : EntityConfig<InventoryAllocateRequireDetail>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("INV_REQUIRE_DTL").MapAllProperties();
            // Composite index on ItemId then SoRequireNo, for lookups by item together with
            // shipping requirement number.
            this.Meta.IndexGroupOnProperties(InventoryAllocateRequireDetail.ItemIdProperty,
            InventoryAllocateRequireDetail.SoRequireNoProperty
                                                               );
            // The lengths here, 480 and 2000, match the MaxLength on the instance properties
            // rather than the 120 and 500 on the registered property fields.
            this.Meta.Property(InventoryAllocateRequireDetail.ItemExtPropProperty).ColumnMeta.HasLength(480);
            this.Meta.Property(InventoryAllocateRequireDetail.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            this.Meta.EnablePhantoms();
        }

    }
}

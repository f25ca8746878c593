/*
 * Maps the InventoryAllocate entity onto the INV_ALLOCATE table by mapping every property first
 * and then adjusting single ones: a 4000-length reason column, an indexed transaction date, and
 * three properties kept out of the table.
 */
using System;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.INV.Allocate
{
    internal class InventoryAllocateConfig : EntityConfig<InventoryAllocate>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("INV_ALLOCATE").MapAllProperties();
            Meta.Property(InventoryAllocate.ReasonDescProperty).ColumnMeta.HasLength(4000);
            Meta.Property(InventoryAllocate.HasDetailProperty).DontMapColumn();
            Meta.Property(InventoryAllocate.HasRequirementProperty).DontMapColumn();
            Meta.Property(InventoryAllocate.TransDateProperty).MapColumn().HasIndex(IndexTypeMeta.Index);
            Meta.Property(InventoryAllocate.IsMustEditProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Maps the PackingLabelSn entity onto table PACK_LABEL_SN, with two composite indexes, a
 * 2000-length repair-mark column, and phantoms enabled and data sync disabled.
 */
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Common
{
    internal class PackingLabelSnConfig : EntityConfig<PackingLabelSn>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PACK_LABEL_SN").MapAllProperties();
            Meta.IndexGroupOnProperties(PackingLabelSn.SnProperty, PackingLabelSn.SNStateProperty);
            Meta.IndexGroupOnProperties(PackingLabelSn.StorageLocationProperty, PackingLabelSn.ItemProperty);
            Meta.Property(PackingLabelSn.RepairMarkProperty).ColumnMeta.HasLength(2000);
            // PalletCode stays a property on the entity, but it gets no column, so its value is
            // never read from or written to this table.
            Meta.Property(PackingLabelSn.PalletCodeProperty).DontMapColumn();
            Meta.EnablePhantoms();
            Meta.DisableDataSync();
        }
    }
}

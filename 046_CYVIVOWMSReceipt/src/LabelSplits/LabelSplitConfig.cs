/*
 * Maps LabelSplit to table PACK_LABEL_Split, leaves two properties without columns and enables
 * phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.LabelSplits
{
    internal class LabelSplitConfig : EntityConfig<LabelSplit>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PACK_LABEL_Split").MapAllProperties();

            // ProjectNo and TaskNo stay on the entity but have no table column.
            Meta.DontMapColumn(Meta.Property(LabelSplit.ProjectNoProperty));
            Meta.DontMapColumn(Meta.Property(LabelSplit.TaskNoProperty));
            Meta.EnablePhantoms();
        }
    }
}

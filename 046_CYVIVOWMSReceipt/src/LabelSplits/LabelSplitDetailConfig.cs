/*
 * Maps LabelSplitDetail to table PACK_LABEL_Split_Detail with all its properties and turns on the
 * framework's phantom support.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt.LabelSplits
{
    internal class LabelSplitDetailConfig : EntityConfig<LabelSplitDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PACK_LABEL_Split_Detail").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Maps CauseItem to table APS_CAUSES_ITEM with all its properties, sets the content column to
 * 4000, and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Common.Causes
{
    internal class CausesItemConfig : EntityConfig<CauseItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_CAUSES_ITEM").MapAllProperties();
            Meta.Property(CauseItem.ContentReasonsProperty).ColumnMeta.HasLength(4000);
            Meta.EnablePhantoms();
        }
    }
}

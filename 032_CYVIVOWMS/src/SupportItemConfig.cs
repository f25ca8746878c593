/*
 * Maps SupportItem to the SUPPORT_ITEM table, with every property as a column except IsCreate, and
 * enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.WMS;

namespace CYVIVO.WMS
{
    internal class SupportItemConfig : EntityConfig<SupportItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SUPPORT_ITEM").MapAllProperties();
            Meta.Property(SupportItem.IsCreateProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}

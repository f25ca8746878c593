/*
 * Maps the group-to-quality-category child entity onto table BD_INSP_GROUP_QUALITY, mapping all
 * properties and enabling phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.QMS.InspectionGroups
{
    internal class InspectGroupItemCategoryConfig : EntityConfig<InspectGroupItemCategory>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("BD_INSP_GROUP_QUALITY")
                .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}

/*
 * Maps inspection group member rows to the BD_INSP_GROUP_USER table, with every property mapped
 * and phantoms enabled, as for the parent InspectionGroup.
 */
namespace CYVIVO.QMS.InspectionGroups
{
    using CYVIVO.Domain.Validation;
    using CYVIVO.MetaModel;

    internal class InspectGroupUserConfig : EntityConfig<InspectGroupUser>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("BD_INSP_GROUP_USER").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}

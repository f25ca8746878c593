/*
 * Maps TargetProject to the APS_TARGET_PROJECT table with all registered properties and enables
 * phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Scheduling.TargetProjects
{
    internal sealed class TargetProjectConfig : EntityConfig<TargetProject>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_TARGET_PROJECT").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}

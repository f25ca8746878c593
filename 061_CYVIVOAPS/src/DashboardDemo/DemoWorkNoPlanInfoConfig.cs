/*
 * Maps DemoWorkNoPlanInfo to the Demo_ApsWorkNoPlanInfo table with all its registered properties,
 * and enables phantoms on it.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.DashboardDemo
{
    internal class DemoWorkNoPlanInfoConfig : EntityConfig<DemoWorkNoPlanInfo>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("Demo_ApsWorkNoPlanInfo")
                .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}

/*
 * Maps DemoKittingResult to the Demo_ApsKittingResult table with all its registered properties,
 * and enables phantoms on it.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.DashboardDemo
{
    internal class DemoKittingResultConfig : EntityConfig<DemoKittingResult>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("Demo_ApsKittingResult")
                .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}

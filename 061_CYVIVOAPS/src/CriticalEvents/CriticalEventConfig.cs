/*
 * Maps CriticalEvent to the APS_CriticalEvent table with all its registered properties, and
 * enables phantoms on it.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.CriticalEvents
{
    internal class CriticalEventConfig : EntityConfig<CriticalEvent>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_CriticalEvent")
                .MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}

/*
 * Maps CriticalEventRule to the APS_CriticalEventRule table, applies MapAllProperties, and turns
 * on phantoms for the entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.CriticalEvents
{
    class CriticalEventRuleConfig : EntityConfig<CriticalEventRule>
    {
        protected override void ConfigMeta()
        {
            Meta
                .MapTable("APS_CriticalEventRule")
                .MapAllProperties()
            ;

            Meta.EnablePhantoms();
        }
    }
}

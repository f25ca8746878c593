/*
 * Maps the rule detail to the ZENNOTIA_DISSIPATION_RULE_DTL table with all properties mapped,
 * turns off inventory-organization and data-sync handling, and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.DataSync;
using CYVIVO.Inventory;

namespace CYVIVO.MES.ProductionSchedulings
{
    internal class DissipationRuleDtlConfig : EntityConfig<DissipationRuleDtl>
    {
         protected override void ConfigMeta()
        {
            Meta.MapTable("ZENNOTIA_DISSIPATION_RULE_DTL")
                .MapAllProperties();
            Meta.DisableInvOrg();
            Meta.DisableDataSync();
            Meta.EnablePhantoms();
        }
    }
}

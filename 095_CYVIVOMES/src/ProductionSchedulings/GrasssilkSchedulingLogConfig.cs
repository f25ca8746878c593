/*
 * Maps GrasssilkSchedulingLog to ZENNOTIA_SCHEDULING_LOG, the table GranulationLog also uses. Data
 * sync and inventory-organization handling are off and phantoms are on.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.DataSync;

namespace CYVIVO.MES.ProductionSchedulings
{
    internal class GrasssilkSchedulingLogConfig : EntityConfig<GrasssilkSchedulingLog>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ZENNOTIA_SCHEDULING_LOG")
                .MapAllProperties();
            Meta.DisableDataSync();
            Meta.DisableInvOrg();
            Meta.EnablePhantoms();
        }
    }
}

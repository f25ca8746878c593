/*
 * Maps ContinuousProduce to the APS_CTN_PRODUCE table with all registered properties and enables
 * phantoms, unlike the score parameter tables.
 */
using CYVIVO.MetaModel;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.APS.Scheduling.TargetProjects
{
    internal sealed class ContinuousProduceConfig : EntityConfig<ContinuousProduce>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_CTN_PRODUCE").MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}

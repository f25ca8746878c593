/*
 * Maps ScoreParam to the APS_SCORE_PARAM table with all its registered properties and keeps
 * phantoms disabled.
 */
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Scheduling.TargetProjects
{
    internal sealed class ScoreParamConfig : EntityConfig<ScoreParam>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_SCORE_PARAM").MapAllProperties();

            Meta.DisablePhantoms();
        }
    }
}

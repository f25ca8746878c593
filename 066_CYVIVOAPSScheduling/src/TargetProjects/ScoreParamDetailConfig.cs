/*
 * Maps ScoreParamDetail to the APS_SCORE_PARAM_DTL table with every registered property and
 * disables phantoms, matching its parent ScoreParam.
 */
using CYVIVO.MetaModel;
using CYVIVO.APS.Scheduling.TargetProjects.Enums;

namespace CYVIVO.APS.Scheduling.TargetProjects
{
    /// <summary>
    /// 评分项明细 的对象-关系元数据配置
    /// </summary>
    internal sealed class ScoreParamDetailConfig : EntityConfig<ScoreParamDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_SCORE_PARAM_DTL").MapAllProperties();
            Meta.DisablePhantoms();
        }
    }
}

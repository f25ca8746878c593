/*
 * Project type for quality improvement, numbered 0 to 7; the first seven share TeamEnum's labels
 * in the same order, and Evaluation adds business assessment.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.QualityImproves
{
    /// <summary>
    /// 项目类型
    /// </summary>
    [Label("项目类型")]
    public enum ProjectTypeSource
    {
        [Label("色差")]
        ColorDiff,
        [Label("打卷")]
        Rolling,
        [Label("掉草")]
        Shedding,
        [Label("草坪人为")]
        LawnHumanError,
        [Label("其他人为")]
        OtherHumanError,
        [Label("其他")]
        Other,
        [Label("工厂总体")]
        Factory,
        [Label("业务评估%")]
        Evaluation//业务评估
    }
}

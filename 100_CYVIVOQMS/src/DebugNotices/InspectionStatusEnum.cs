/*
 * Workflow steps of a debug notice; the five analysis and confirmation steps (0 to 4) carry
 * Category EffectReject, and Completed follows at 5.
 */
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.QMS.DebugNotices
{
    /// <summary>
    /// 检验单状态
    /// </summary>
    [Label("检验单状态")]
    public enum InspectionStatusEnum
    {
        [Category("EffectReject")]
        [Label("现象描述")]
        PhenomenonDescription,
        [Category("EffectReject")]
        [Label("生产分析")]
        ProductAnalysis,
        [Category("EffectReject")]
        [Label("工艺分析")]
        ProcessAnalysis,
        [Category("EffectReject")]
        [Label("保全分析")]
        PreservationAnalysis,
        [Category("EffectReject")]
        [Label("改善效果确认")]
        ImprovementEffect,
        [Label("已完成")]
        Completed,
        /// <summary>
        /// Closed aliases Completed (5); Save follows it without a number, so Save takes 6.
        /// </summary>
        Closed = Completed,
        [Label("保存")]
        Save,

    }
}

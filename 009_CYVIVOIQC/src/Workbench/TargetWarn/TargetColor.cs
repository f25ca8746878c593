/*
 * Defines the warning colours and the comparison kinds that target-warning details store; each
 * comparison value has both an English and a Chinese member name.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkBenchCommon.Workbench.TargetWarn
{
    /// <summary>
    /// 目标预警颜色
    /// </summary>
    public enum TargetColor
    {
        [Label("绿色")]
        Green = 0,
        [Label("黄色")]
        Yellow = 1,
        [Label("红色")]
        Red = 2,
    }

    /// <summary>
    /// 目标比较方式（中文名与英文名同值）
    /// </summary>
    public enum TargetOpetators
    {
        /// <summary>合格率达到上限值（≥MaxValue）</summary>
        [Label("小于等于")]
        Larger = 0,
        /// <summary>
        /// Same value as Larger, so either name stands for stored value 0.
        /// </summary>
        小于等于 = 0,
        /// <summary>介于两值之间（不含边界）</summary>
        [Label("之间")]
        LargerSmaller = 1,
        之间 = 1,
        /// <summary>合格率不高于下限值（≤MinValue）</summary>
        [Label("大于等于")]
        Smaller = 2,
        大于等于 = 2,
    }
}

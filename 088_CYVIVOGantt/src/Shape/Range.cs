/*
 * Holds a daily working period as start and end hours.
 */
namespace CYVIVO.Gantt.Shape
{
    /// <summary>
    /// 一天内的工作时段：开始与结束的小时数（如 8 到 17.5）
    /// </summary>
    public class Range
    {
        public float Start { get; set; }

        public float End { get; set; }
    }
}

using System;

namespace CYVIVO.MSA.Algorithms.Core
{
    /// <summary>
    /// Grr Xbar R 计算项
    /// </summary>
    [Serializable]
    public class GrrRangeData
    {
        /// <summary>
        /// 测量次数 从第一次开始 i
        /// </summary>
        public int MeasureIndex { get; set; }

        /// <summary>
        /// 零件数 从第一次开始 j
        /// </summary>
        public int SampleIndex { get; set; }
 
        /// <summary>
        /// 均值
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// 评价人 从第一次开始 k
        /// </summary>
        public double JudgePersonIndex { get; set; }
    }
}

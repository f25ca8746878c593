using System;

namespace CYVIVO.MSA.Algorithms.Core
{
    /// <summary>
    /// One reading identified by measure and sample index, with no appraiser.
    /// </summary>
    [Serializable]
    public class SampleData
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int MeasureIndex { get; set; }

        /// <summary>
        /// 样本数量
        /// </summary>
        public int SampleIndex { get; set; }

        /// <summary>
        /// 测量值
        /// </summary>
        public double Value { get; set; }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.ControlChart.SpcUtils
{
    /// <summary>
    /// 控制图的一个样本组（子组）：组内的测量值及其均值、极差
    /// </summary>
    [Serializable]
    public class SampleGroup : DataPoint
    {
        /// <summary>
        /// 组内测量值
        /// </summary>
        public double[] Datas { get; set; } = new double[0];

        /// <summary>
        /// 组名（图上 X 轴的标签）
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 采样时间
        /// </summary>
        public DateTime? SamplingTime { get; set; }

        /// <summary>
        /// 来源数据（每个测量值对应的原始记录）
        /// </summary>
        public List<Dictionary<object, object>> Source { get; set; }

        /// <summary>
        /// 过程能力指数 Cp
        /// </summary>
        public double? Cp { get; set; }

        /// <summary>
        /// 过程能力指数 Cpk
        /// </summary>
        public double? Cpk { get; set; }

        /// <summary>
        /// 组均值（空组为 0）
        /// </summary>
        public double Avg
        {
            get { return Datas == null || Datas.Length == 0 ? 0 : Datas.Average(); }
        }

        /// <summary>
        /// 组极差：最大值 - 最小值（空组为 0）
        /// </summary>
        public double R
        {
            get { return Datas == null || Datas.Length == 0 ? 0 : Datas.Max() - Datas.Min(); }
        }
    }
}

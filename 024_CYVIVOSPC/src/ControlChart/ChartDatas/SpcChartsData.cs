using System;
using System.Collections.Generic;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.ControlChart.ChartDatas
{
    /// <summary>
    /// 控制图的绘图数据：描点、控制线及过程能力
    /// </summary>
    [Serializable]
    public class SpcChartsData
    {
        /// <summary>描点</summary>
        public List<SpcChartPoint> Datas { get; set; } = new List<SpcChartPoint>();

        /// <summary>上图（均值/单值/比率图）控制线</summary>
        public ControlLine UpChartControlLine { get; set; }

        /// <summary>下图（极差/标准差/移动极差图）控制线；计数型图为 null</summary>
        public ControlLine DownChartControlLine { get; set; }

        /// <summary>规格上限</summary>
        public double? Usl { get; set; }

        /// <summary>规格下限</summary>
        public double? Lsl { get; set; }

        /// <summary>全部数据的均值</summary>
        public double Avg { get; set; }

        /// <summary>估计的过程标准差</summary>
        public double StdDev { get; set; }

        /// <summary>过程能力指数 Cp（需要双侧规格限）</summary>
        public double Cp { get; set; }

        /// <summary>过程能力指数 Cpk</summary>
        public double Cpk { get; set; }

        /// <summary>准确度 Ca（需要双侧规格限）</summary>
        public double Ca { get; set; }

        /// <summary>上侧能力指数 Cpu</summary>
        public double Cpu { get; set; }

        /// <summary>下侧能力指数 Cpl</summary>
        public double Cpl { get; set; }
    }

    /// <summary>
    /// 控制图上的一个描点
    /// </summary>
    [Serializable]
    public class SpcChartPoint : DataPoint
    {
        /// <summary>组名</summary>
        public string GroupName { get; set; }

        /// <summary>采样时间</summary>
        public DateTime? SamplingTime { get; set; }

        /// <summary>上图描点值</summary>
        public double UpValue { get; set; }

        /// <summary>下图描点值（没有下图或第一个移动极差时为 null）</summary>
        public double? DownValue { get; set; }

        /// <summary>本点的上控制限（控制限随样本数变化的图才有）</summary>
        public double? Ucl { get; set; }

        /// <summary>本点的下控制限（控制限随样本数变化的图才有）</summary>
        public double? Lcl { get; set; }

        /// <summary>组内数据</summary>
        public double[] Values { get; set; }

        /// <summary>来源数据</summary>
        public List<Dictionary<object, object>> Source { get; set; }

        /// <summary>违反的规则</summary>
        public List<SpcRullWarning> Warnings { get; set; } = new List<SpcRullWarning>();
    }

    /// <summary>
    /// 描点违反的一条规则
    /// </summary>
    [Serializable]
    public class SpcRullWarning
    {
        /// <summary>规则说明</summary>
        public string RullDescription { get; set; }

        /// <summary>是否在上图上违反（否则为下图）</summary>
        public bool IsUpChart { get; set; }
    }
}

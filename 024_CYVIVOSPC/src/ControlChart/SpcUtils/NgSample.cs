using System;
using System.Collections.Generic;

namespace CYVIVO.ControlChart.SpcUtils
{
    /// <summary>
    /// 计数型控制图的一个样本：不良数（缺陷数）与样本数
    /// </summary>
    [Serializable]
    public class NgSample : DataPoint
    {
        /// <summary>不良数（缺陷数）</summary>
        public int NgQty { get; set; }

        /// <summary>样本数</summary>
        public int SampleQty { get; set; }

        /// <summary>组名</summary>
        public string GroupName { get; set; }

        /// <summary>来源数据</summary>
        public List<Dictionary<object, object>> Source { get; set; }

        /// <summary>采样时间</summary>
        public DateTime? SamplingTime { get; set; }
    }

    /// <summary>
    /// 违反判异规则的样本组
    /// </summary>
    [Serializable]
    public class ExceedRuleSample : DataPoint
    {
        /// <summary>组名</summary>
        public string GroupName { get; set; }

        /// <summary>采样时间</summary>
        public DateTime? SamplingTime { get; set; }

        /// <summary>描点值</summary>
        public double Value { get; set; }

        /// <summary>违反的规则说明</summary>
        public List<string> RullDescriptions { get; set; } = new List<string>();
    }
}

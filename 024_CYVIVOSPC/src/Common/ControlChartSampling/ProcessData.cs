using System;
using System.Collections.Generic;

namespace CYVIVO.SPC.Common.ControlChartSampling
{
    /// <summary>
    /// 记录抽样完成的数据, 以及剩余的数据
    /// </summary>
    [Serializable]
    public class ProcessData
    {
        /// <summary>
        /// 抽样完成的数据
        /// </summary>
        public List<SimpleGroup> SimpleGroups { get; set; }
        /// <summary>
        /// 剩余的数据
        /// </summary>
        public List<Dictionary<object, object>> UnUsedDatas { get; set; }

        /// <summary>
        /// 分析时超过规格的数据
        /// </summary>
        public List<SimpleGroup> ExceedStandardDatas { get; set; }
    }
}

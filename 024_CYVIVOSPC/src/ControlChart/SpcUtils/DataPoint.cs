using System;

namespace CYVIVO.ControlChart.SpcUtils
{
    /// <summary>
    /// 控制图上的一个描点（子组）：Number 是它在图上的序号（从 1 起）。
    /// </summary>
    [Serializable]
    public class DataPoint
    {
        /// <summary>描点序号</summary>
        public int Number { get; set; }
    }
}

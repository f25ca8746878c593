using System;

namespace CYVIVO.ControlChart.SpcUtils
{
    /// <summary>
    /// 控制图系数：各数组的下标即子组大小 n（没有系数的位置为 null）
    /// </summary>
    [Serializable]
    public class ChartCalConst
    {
        /// <summary>均值-极差图的 A2</summary>
        public double?[] A2 { get; set; }

        /// <summary>中位数图的 A2</summary>
        public double?[] MeA2 { get; set; }

        /// <summary>d2</summary>
        public double?[] D2 { get; set; }

        /// <summary>极差图下限系数 D3</summary>
        public double?[] D3 { get; set; }

        /// <summary>极差图上限系数 D4</summary>
        public double?[] D4 { get; set; }

        /// <summary>均值-标准差图的 A3</summary>
        public double?[] A3 { get; set; }

        /// <summary>c4</summary>
        public double?[] C4 { get; set; }

        /// <summary>标准差图下限系数 B3</summary>
        public double?[] B3 { get; set; }

        /// <summary>标准差图上限系数 B4</summary>
        public double?[] B4 { get; set; }

        /// <summary>单值-移动极差图的 E2</summary>
        public double?[] E2 { get; set; }
    }
}

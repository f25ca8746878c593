using CYVIVO.ObjectModel;

namespace CYVIVO.Items.Units
{
    /// <summary>
    /// 圆整类型
    /// </summary>
    public enum RoundType
    {
        /// <summary>
        /// 四舍五入
        /// </summary>
        [Label("四舍五入")]
        Rounding = 1,
        /// <summary>
        /// 进位
        /// </summary>
        [Label("进位")]
        Carry = 2,
        /// <summary>
        /// 舍位
        /// </summary>
        [Label("舍位")]
        Position = 3
    }
}

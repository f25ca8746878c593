using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Instruments.Enum
{
    /// <summary>
    /// 能源类型
    /// </summary>
    public enum EnergyType
    {
        /// <summary>
        /// 电
        /// </summary>
        [Label("电")]
        Electricity = 0,
        /// <summary>
        /// 水
        /// </summary>
        [Label("水")]
        Water = 1,
        /// <summary>
        /// 压缩空气
        /// </summary>
        [Label("压缩空气")]
        CompressedAir = 2,
        /// <summary>
        /// 蒸汽
        /// </summary>
        [Label("蒸汽")]
        Vapour = 3,
    }
}

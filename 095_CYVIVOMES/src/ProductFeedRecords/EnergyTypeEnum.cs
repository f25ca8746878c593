using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductFeedRecords
{
    /// <summary>
    /// 能源类型（额定能耗维护用；取值与仪表的能源类型 Instruments.Enum.EnergyType 一致）
    /// </summary>
    public enum EnergyTypeEnum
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

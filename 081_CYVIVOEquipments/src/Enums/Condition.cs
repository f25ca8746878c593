using CYVIVO.ObjectModel;


namespace CYVIVO.Equipments.Enums
{
    /// <summary>
    /// 设备状态
    /// </summary>
    public enum Condition
    {
        /// <summary>
        /// 正常
        /// </summary>
        [Label("正常")]
        Normal = 0,

        /// <summary>
        /// 异常
        /// </summary>
        [Label("异常")]
        Abnormal =1
    }
}

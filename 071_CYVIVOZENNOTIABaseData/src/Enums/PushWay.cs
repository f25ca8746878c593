using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Enums
{
    /// <summary>
    /// 推送方式
    /// </summary>
    public enum PushWay
    {
        /// <summary>
        /// 单次
        /// </summary>
        [Label("单次")]
        Once=10,

        /// <summary>
        /// 多次
        /// </summary>
        [Label("多次")]
        ManyTimes = 20
    }
}

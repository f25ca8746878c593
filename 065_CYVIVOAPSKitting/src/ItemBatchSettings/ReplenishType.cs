using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.ItemBatchSettings
{
    /// <summary>
    /// 补充方式
    /// </summary>
    public enum ReplenishType
    {
        /// <summary>
        /// 不补充
        /// </summary>
        [Label("不补充")]
        UnReplenish = 0,

        /// <summary>
        /// 一对一补充
        /// </summary>
        [Label("一对一补充")]
        OneVsOne = 10,

        /// <summary>
        /// 批量补充
        /// </summary>
        [Label("批量补充")]
        BatchReplenish = 20,
    }
}

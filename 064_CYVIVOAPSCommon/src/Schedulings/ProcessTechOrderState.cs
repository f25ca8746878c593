using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 制程工艺单状态
    /// </summary>
    public enum ProcessTechOrderState
    {
        /// <summary>
        /// 未排
        /// </summary>
        [Label("未排")]
        UNARRANGE = 0,

        /// <summary>
        /// 已排
        /// </summary>
        [Label("已排")]
        ARRANGE = 10,

        /// <summary>
        /// 部分下达
        /// </summary>
        [Label("部分下达")]
        PARTIALRELEASE = 15,

        /// <summary>
        /// 已下达
        /// </summary>
        [Label("已下达")]
        RELEASE = 18,

        /// <summary>
        /// 已完成
        /// </summary>
        [Label("已完成")]
        COMPLETE = 20
    }
}

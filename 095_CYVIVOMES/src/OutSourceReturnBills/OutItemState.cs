using CYVIVO.ObjectModel;

namespace CYVIVO.MES.OutSourceReturnBills
{
    /// <summary>
    /// 退料检验单明细行状态
    /// </summary>
    public enum OutItemState
    {
        /// <summary>
        /// 已接收
        /// </summary>
        [Label("已接收")]
        Received = 0,
        /// <summary>
        /// 已用毕
        /// </summary>
        [Label("已用毕")]
        Finish = 2,
        /// <summary>
        /// 已退料
        /// </summary>
        [Label("已退料")]
        Return = 3,
        // 调用方使用的值
        Closed = 4,
        Save = 5,
    }
}

using CYVIVO.ObjectModel;

namespace CYVIVO.MES.LoadItems
{
    /// <summary>
    /// 上走料枚举
    /// </summary>
    public enum DeductItemState
    {
        /// <summary>
        /// Success and Fail are 10 and 20, so a zero value matches neither and shows an unset
        /// state.
        /// </summary>
        [Label("成功")]
        Success = 10,
        [Label("失败")]
        Fail = 20,
    }

    /// <summary>
    /// 物料消耗类型
    /// </summary>
    /// <remarks>
    /// 1.定额位拉式，按消耗 2.推式，根据生产进度点“消耗”，消耗点指数
    /// </remarks>
    public enum DeductItemConsumeType
    {
        /// <summary>
        /// 拉式
        /// </summary>
        [Label("拉式")]
        Pull = 10,

        /// <summary>
        /// 推式
        /// </summary>
        [Label("推式")]
        Push = 20
    }

    /// <summary>
    /// UnConfirm is 0, so a new unload record starts unconfirmed.
    /// </summary>
    public enum UnloadState
    {
        [Label("待确认")]
        UnConfirm = 0,
        /// <summary>正常（刚下料、待确认，可重新上料）</summary>
        正常 = UnConfirm,

        [Label("已确认")]
        Confirmed = 1,

        [Label("重新上料")]
        ReloadItem = 2
    }
}

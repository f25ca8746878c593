using CYVIVO.ObjectModel;

namespace CYVIVO.MES.BatchWIP.Configs
{
    /// <summary>
    /// 解绑时机
    /// </summary>
    public enum UnbindMode
    {
        /// <summary>
        /// 转入后解绑
        /// </summary>
        [Label("转入后解绑")]
        MoveIn,
        /// <summary>
        /// 转出后解绑
        /// </summary>
        [Label("转出后解绑")]
        MoveOut
    }
}

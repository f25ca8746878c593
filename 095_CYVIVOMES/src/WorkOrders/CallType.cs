using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 叫料方式
    /// </summary>
    [Label("叫料方式")]
    public enum CallType
    {
        /// <summary>
        /// 自动触发
        /// </summary>
        [Label("自动触发")]
        Auto = 0,

        /// <summary>
        /// 手动叫料
        /// </summary>
        [Label("手动叫料")]
        Manual = 1
    }
}

using CYVIVO.ObjectModel;

namespace CYVIVO.Senders
{
    /// <summary>
    /// 应用消息。
    /// </summary>
    public enum AppMsgType
    {
        /// <summary>
        /// 混合型。
        /// </summary>
        [Label("混合型")]
        hybrid,
        /// <summary>
        /// H5页面。
        /// </summary>
        [Label("H5页面")]
        web,
        /// <summary>
        /// 原生。
        /// </summary>
        [Label("原生")]
        native
    }
}

using CYVIVO.ObjectModel;

namespace CYVIVO.Dashboard.WebCustomes {
    /// <summary>
    /// 图表类型
    /// </summary>
    public enum WebBoardChartType {
        /// <summary>
        /// 默认
        /// </summary>
        [Label("默认")]
        Default,
        /// <summary>
        /// 指定地址
        /// </summary>
        [Label("指定地址")]
        UserAttachmentUrl,
    }
}

using CYVIVO.ObjectModel;

namespace CYVIVO.Items.Udis
{
    /// <summary>
    /// UDI标签语言
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// 中文
        /// </summary>
        [Label("中文")]
        CHS = 0,
        /// <summary>
        /// 英文
        /// </summary>
        [Label("英文")]
        ENG = 1,
        /// <summary>
        /// 中英文
        /// </summary>
        [Label("中英文")]
        All = 2,
    }
}

using CYVIVO.ObjectModel;

namespace CYVIVO.DataTrace.Business.WorkFlowExtensions
{
    /// <summary>
    /// Numeric values are kept stable for stored or serialised selections.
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
        ENG = 1
    }
}

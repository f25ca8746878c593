using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// 图档状态
    /// </summary>
    public enum StandardDocumentState
    {
        /// <summary>
        /// 正常
        /// </summary>
        [Label("正常")]
        Normal = 0,

        /// <summary>
        /// 报废
        /// </summary>
        [Label("报废")]
        Scrap = 1
    }
}

using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// 图档类型
    /// </summary>
    public enum StandardDocumentType
    {
        /// <summary>
        /// 作业指导书
        /// </summary>
        [Label("作业指导书")]
        Sop = 0,

        /// <summary>
        /// 规格书
        /// </summary>
        [Label("规格书")]
        Spec = 1,

        /// <summary>
        /// 图档
        /// </summary>
        [Label("图档")]
        Drawing = 2,

        /// <summary>
        /// 模板
        /// </summary>
        [Label("模板")]
        Templet = 3
    }
}

using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Manuscriptfiles
{
    /// <summary>
    /// Operations logged for manuscript files, numbered from 1.
    /// </summary>
    public enum ManuscriptOperationType
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Create = 1,

        /// <summary>
        /// 修改
        /// </summary>
        [Label("修改")]
        Modify = 2,

        /// <summary>
        /// 删除
        /// </summary>
        [Label("删除")]
        Delete = 3
    }
}

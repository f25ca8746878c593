using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Programfiles
{
    /// <summary>
    /// Program file operations start at 0; Detect stands for delete.
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Create = 0,
        /// <summary>
        /// 下载
        /// </summary>
        [Label("下载")]
        Download = 1,
        /// <summary>
        /// 删除
        /// </summary>
        [Label("删除")]
        Detect = 2
    }
}

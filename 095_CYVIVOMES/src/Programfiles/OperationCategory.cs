using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Programfiles
{
    /// <summary>
    /// Delete is named Detect here; values start at 1, unlike OperationType.
    /// </summary>
    public enum OperationCategory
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
        Edit = 2,
        /// <summary>
        /// 删除
        /// </summary>
        [Label("删除")]
        Detect = 3
    }
}

using CYVIVO.ObjectModel;

namespace CYVIVO.MED.Core.AuditTrails
{
    /// <summary>
    /// 操作类型
    /// </summary>
    public enum OperationType
    {
        /// <summary>新增</summary>
        [Label("新增")]
        Add,
        /// <summary>修改</summary>
        [Label("修改")]
        Modify,
        /// <summary>删除</summary>
        [Label("删除")]
        Delete,
        /// <summary>批量新增</summary>
        [Label("批量新增")]
        BatchAdd,
        /// <summary>批量修改</summary>
        [Label("批量修改")]
        BatchModify,
        /// <summary>批量删除</summary>
        [Label("批量删除")]
        BatchDelete
    }
}

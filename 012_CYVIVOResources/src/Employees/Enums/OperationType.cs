using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.Employees.Enums
{
    /// <summary>
    /// 操作类型
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// 上线
        /// </summary>
        [Label("上线")]
        Online = 0,

        /// <summary>
        /// 下线
        /// </summary>
        [Label("下线")]
        OffLine = 1,

    }
}

using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs.Manages.Enums
{
    /// <summary>
    /// 操作类型
    /// </summary>
    public enum OpType
    {
        /// <summary>
        /// 重新提交
        /// </summary>
        [Label("重新提交")]
        ReSubmit = 1,
        /// <summary>
        /// 关闭单据
        /// </summary>
        [Label("关闭单据")]
        CloseOrder = 2,
    }
}

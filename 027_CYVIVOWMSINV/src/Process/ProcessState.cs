using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// Repackaging states; PartProcess and Processed track how much is processed before Finish, and
    /// the label of Audit differs from its summary.
    /// </summary>
    public enum ProcessState
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Create = 0,
        Created = Create,

        /// <summary>
        /// 审批
        /// </summary>
        [Label("审核")]
        Audit = 1,

        
        /// <summary>
        /// 部分加工
        /// </summary>
        [Label("部分加工")]
        PartProcess = 2,

        /// <summary>
        /// 已加工
        /// </summary>
        [Label("已加工")]
        Processed = 3,

        /// <summary>
        /// 完工
        /// </summary>
        [Label("完工")]
        Finish = 4,

        /// <summary>
        /// 关闭
        /// </summary>
        [Label("关闭")]
        Close = 5
    }
}

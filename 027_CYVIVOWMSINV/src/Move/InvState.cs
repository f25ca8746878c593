/*
 * States of a move document, from 0 (created) to 4 (closed), each labeled for display.
 */
using CYVIVO.LES;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Move
{
    public enum InvState
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Create = 0,

        /// <summary>
        /// 审批
        /// </summary>
        [Label("审批")]
        Audit= 1,

     
        /// <summary>
        /// 执行中
        /// </summary>
        [Label("执行中")]
        Executing  = 2,
      

        /// <summary>
        /// 完工
        /// </summary>
        [Label("完工")]
        Finish = 3,

        /// <summary>
        /// 关闭
        /// </summary>
        [Label("关闭")]
        Close = 4,
        /// <summary>
        /// Alias names map other spellings onto the five states. For example, Completed and
        /// Finished both give 3, and 已分配 gives Audit (1), so parsing either name yields the same
        /// value.
        /// </summary>
        Created = Create, 创建 = Create, Normal = Create, Audited = Audit, Complete = Finish, Completed = Finish, Finished = Finish, Canceled = Close, 已分配 = Audit, 审核 = Audit, 执行中 = Executing

    }
}

/*
 * Equipment running states, where several names share one number so each module can use its own
 * term.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Enums
{
    /// <summary>
    /// 设备台账运行状态（各模块叫法不同，同一状态的别名取同一个值）
    /// </summary>
    public enum AccountState
    {
        /// <summary>
        /// 无
        /// </summary>
        [Label("无")]
        None = 0,

        /// <summary>
        /// 运行
        /// </summary>
        [Label("运行")]
        Running = 1,

        /// <summary>
        /// Alias of Running (1); ToString on a value with several names may return any of them, so
        /// compare values, not names.
        /// </summary>
        [Label("运行")]
        运行 = Running,

        /// <summary>
        /// 待机
        /// </summary>
        [Label("待机")]
        Idle = 2,

        [Label("待机")]
        待机 = Idle,

        [Label("待机")]
        Free = Idle,

        /// <summary>
        /// 停机
        /// </summary>
        [Label("停机")]
        Stopped = 3,

        [Label("停机")]
        停机 = Stopped,

        [Label("停机")]
        Inactive = Stopped,

        /// <summary>
        /// 故障
        /// </summary>
        [Label("故障")]
        Fault = 4,
        /// <summary>
        /// Faulted and Abnormity equal Fault (4), so a switch cannot hold separate cases for them.
        /// </summary>
        [Label("故障")]
        Faulted = Fault,
        [Label("故障")]
        Abnormity = Fault,
    }
}

using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.WCS.Instructs;

namespace CYVIVO.WCS.Statistics
{
    /// <summary>
    /// 指令状态
    /// </summary>
    public enum InstructStatus
    {
        /// <summary>
        /// 未完工
        /// </summary>
        [Label("未完工")]
        NotFinish = 0,

        /// <summary>
        /// 已完工
        /// </summary>
        [Label("已完工")]
        Finish = 1,

        /// <summary>
        /// 失败
        /// </summary>
        [Label("失败")]
        Fail = 2,
        /// <summary>
        /// 全部
        /// </summary>
        [Label("全部")]
        All = 3
    }

    /// <summary>
    /// 指令设备状态
    /// </summary>
    public enum InstructDeviceStatus
    {
        /// <summary>
        /// 被分配创建
        /// </summary>
        [Label("被分配创建")]
        Create = 1,

        /// <summary>
        /// 执行中
        /// </summary>
        [Label("执行中")]
        Working = 2,

        /// <summary>
        /// 搬运成功
        /// </summary>
        [Label("搬运成功")]
        Success = 3,

        /// <summary>
        /// 搬运失败
        /// </summary>
        [Label("搬运失败")]
        Fail = 4,
        
        /// <summary>
        /// 指令取消
        /// </summary>
        [Label("指令取消")]
        Cancel = 5
    }

    
}

using System.ComponentModel.DataAnnotations;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Common.Utils;
using CYVIVO.Core.Common;
using CYVIVO.WCS.Devices;
using CYVIVO.WCS.Statistics;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Users;
using CYVIVO.Equipments;
using CYVIVO.Inventory;
using CYVIVO.Packages;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WCS.Instructs
{
    /// <summary>
    /// WCS状态
    /// </summary>
    public enum WCSStatus
    {
        /// <summary>
        /// 等待
        /// </summary>
        [Label("等待")]
        Waiting = 0,

        /// <summary>
        /// 执行中
        /// </summary>
        [Label("执行中")]
        Processing = 1,

        /// <summary>
        /// 通知OPC处理
        /// </summary>
        [Label("通知OPC处理")]
        NotifyOPC = 2,

        /// <summary>
        /// 搬运完成
        /// </summary>
        [Label("搬运完成")]
        TransportCompleted = 3,

        /// <summary>
        /// 命令发送WMS
        /// </summary>
        [Label("命令发送WMS")]
        CmdSend = 4,
    }

   
}

using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Enums
{
    /// <summary>
    /// 设备使用状态
    /// </summary>
    public enum UseState
    {
        /// <summary>
        /// 释放
        /// </summary>
        [Label("释放")]
        Release=0,
        /// <summary>
        /// 待安装
        /// </summary>
        [Label("待安装")]
        ToBeInstalled = 1,
        /// <summary>
        /// 已安装
        /// </summary>
        [Label("已安装")]
        Installed = 2,
        // 调用方使用的值
        InUse = 3,
        Repairing = 4,
        Scrap = 5,
    }
}

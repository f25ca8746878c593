using System;
using CYVIVO.Services;

namespace CYVIVO.Wpf.Services
{
    /// <summary>
    /// 网络变化监视：本机网络连通、断开时在界面线程上发出事件（看板的时钟与刷新据此停止、恢复）。
    /// 客户端中只有一个（NetworkChangeMonitor）。
    /// </summary>
    [Service(typeof(NetworkChangeMonitor), ServiceLifeStyle.Singleton)]
    public interface INetworkChangeMonitor
    {
        /// <summary>网络恢复可用</summary>
        event EventHandler NetworkAvailableEvent;

        /// <summary>网络不可用</summary>
        event EventHandler NetworkNotAvailableEvent;
    }
}

/*
 * Turns the system's network availability changes into two events raised asynchronously on the
 * client's main thread, choosing the event by each change's IsAvailable flag.
 */
using System;
using System.Net.NetworkInformation;

namespace CYVIVO.Wpf.Services
{
    /// <summary>
    /// 网络变化监视：系统的网络可用性变化（NetworkChange.NetworkAvailabilityChanged）转为界面线程上的事件
    /// </summary>
    public class NetworkChangeMonitor : INetworkChangeMonitor
    {
        public event EventHandler NetworkAvailableEvent;
        public event EventHandler NetworkNotAvailableEvent;

        public NetworkChangeMonitor()
        {
            NetworkChange.NetworkAvailabilityChanged += (sender, e) => ClientRuntime.MainThread.InvokeAsync(() =>
            {
                // The handler is read inside the posted call, so the subscribers present when it
                // runs are the ones invoked.
                var handler = e.IsAvailable ? this.NetworkAvailableEvent : this.NetworkNotAvailableEvent;
                handler?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}

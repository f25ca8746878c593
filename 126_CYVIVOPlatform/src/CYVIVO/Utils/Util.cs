/*
 * Finds the machine's first IPv4 address on an interface that is up and not loopback, and caches
 * it as text.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace CYVIVO.Utils
{
    /// <summary>
    /// 杂项帮助方法
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Lazy runs FindIP once for the process, so later network changes are not seen.
        /// </summary>
        private static readonly Lazy<string> _ip = new Lazy<string>(FindIP);

        /// <summary>
        /// 本机的 IPv4 地址（第一个在用的非回环网卡）；没有时为 127.0.0.1
        /// </summary>
        public static string GetIP() => _ip.Value;

        private static string FindIP()
        {
            try
            {
                var address = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(a => a.Address)
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                // Unlike the Snowflake lookup, loopback addresses are filtered out here too; with
                // none left, the result is 127.0.0.1.
                return (address ?? IPAddress.Loopback).ToString();
            }
            catch (NetworkInformationException)
            {
                return IPAddress.Loopback.ToString();
            }
        }
    }
}

/*
 * Finds an IPv4 address of this machine as other hosts would reach it, returning an empty string
 * instead of throwing when none can be found.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace CYVIVO.Wpf.MES.BurnRecords
{
    public static class LocalEndPointHelper
    {
        /// <summary>
        /// First asks for the address of the interface that routes to a fixed public address. If
        /// that yields nothing, it falls back to the first non-loopback IPv4 address registered for
        /// the host name.
        /// </summary>
        public static string GetLocalIp()
        {
            var ip = GetLocalIpTo("8.8.8.8");
            if (!string.IsNullOrWhiteSpace(ip))
                return ip;

            try
            {
                var addresses = Dns.GetHostAddresses(Dns.GetHostName());
                foreach (var addr in addresses)
                {
                    if (addr.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(addr))
                    {
                        return addr.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }

        public static string GetLocalIpTo(string targetIp)
        {
            if (string.IsNullOrWhiteSpace(targetIp))
                return string.Empty;

            try
            {
                // Connecting a UDP socket sends no data. It only makes the OS choose a route and
                // bind a local address, which LocalEndPoint then reveals. Any failure, such as no
                // route, returns an empty string.
                using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    socket.Connect(targetIp, 65530);
                    var localEndPoint = socket.LocalEndPoint as IPEndPoint;
                    return localEndPoint?.Address.ToString() ?? string.Empty;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}

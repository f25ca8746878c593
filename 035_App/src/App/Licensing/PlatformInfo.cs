/*
 * Routes hardware fingerprinting to the implementation for the running OS and supplies a list of
 * MAC addresses. GetMachineInformation and GetUUData check for Windows, then Linux, then macOS,
 * and return null when none matches.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;
using System.Net.NetworkInformation;
using System.Management;
using CYVIVO.DataPortal.Licenses;


namespace App.Licensing
{
    class PlatformInfo
    {
        /// <summary>
        /// Collects the hardware address of each interface that is up and not loopback, in the
        /// order the system reports them. PhysicalAddress.ToString gives bare hex digits, and the
        /// list is passed to Concat with a comma separator. With no such interface the list is
        /// empty.
        /// </summary>
        public static string GetMAC()
        {
            var interfaces = NetworkInterface.GetAllNetworkInterfaces();
            var result = new List<string>();
            foreach (var ifac in interfaces)
            {
                bool isUp = ifac.OperationalStatus == OperationalStatus.Up;
                bool isLoopback = ifac.NetworkInterfaceType == NetworkInterfaceType.Loopback;
                if (isUp && !isLoopback)
                {
                    var tmp = ifac.GetPhysicalAddress().ToString();
                    result.Add(tmp);
                }
            }
            return result.Concat(",");
        }

        public static MachineInformation GetMachineInformation()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return FingerprintBuilder.GatherInformation();
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return LinuxHardwareInfo.GatherInformation();
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return MacHardwareInfo.GatherInformation();
            }
            return null;
        }

        /// <summary>
        /// The version argument is passed through to the selected platform's GetUUData.
        /// </summary>
        public static string GetUUData(int version)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return FingerprintBuilder.GetUUData( version);
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return LinuxHardwareInfo.GetUUData(version);

            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return MacHardwareInfo.GetUUData(version);
            }
            return null;
        }
    }
}

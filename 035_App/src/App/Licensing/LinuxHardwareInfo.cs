/*
 * Describes a Linux machine. GatherInformation seeds a MachineInformation from Environment and
 * RuntimeInformation, then overwrites CPU name, physical cores and RAM capacity from /proc.
 * GetUUData formats the result as OS, CPU and RAM lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using CYVIVO.DataPortal.Licenses;

namespace App.Licensing
{
    class LinuxHardwareInfo
    {
        /// <summary>
        /// Three labelled lines joined by CRLF, as on macOS.
        /// </summary>
        public static string GetUUData(int version)
        {
            var information = GatherInformation();
            return "OS>>{0}\r\nCPU>>{1}\r\nRAM>>{2}".FormatArgs(information.OperatingSystem, information.Cpu, information.Ram);
        }

        /// <summary>
        /// Reads /proc/cpuinfo and /proc/meminfo; what cannot be read keeps the values taken from
        /// Environment.
        /// </summary>
        public static MachineInformation GatherInformation()
        {
            var information = new MachineInformation();
            information.OperatingSystem = Environment.OSVersion;
            information.Cpu.LogicalCores = Environment.ProcessorCount;
            information.Cpu.Architecture = RuntimeInformation.ProcessArchitecture.ToString();
            // A failure stops the remaining reads but keeps the values already set. If
            // /proc/cpuinfo cannot be read, RAM is not read either and Capacity stays 0.
            try
            {
                // Splits each line at the first colon only and drops lines without a colon, such
                // as blank separators.
                var cpu = File.ReadAllLines("/proc/cpuinfo").Select(l => l.Split(':', 2)).Where(p => p.Length == 2)
                    .Select(p => (Key: p[0].Trim(), Value: p[1].Trim())).ToList();
                information.Cpu.Name = cpu.FirstOrDefault(p => p.Key == "model name").Value;
                information.Cpu.Caption = information.Cpu.Name;
                // Without a cpu cores line, physical cores fall back to the logical count.
                information.Cpu.PhysicalCores = int.Parse(cpu.FirstOrDefault(p => p.Key == "cpu cores").Value ?? information.Cpu.LogicalCores.ToString());

                var memTotal = File.ReadAllLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
                // Example: a "MemTotal:  16318412 kB" line gives 16318412 * 1024 = 16710053888
                // bytes.
                information.Ram.Capacity = long.Parse(memTotal.Split(' ', StringSplitOptions.RemoveEmptyEntries)[1]) * 1024;
            }
            catch (Exception)
            {
            }
            information.Ram.CapacityHRF = ProcessHelper.FormatBytes(information.Ram.Capacity);
            return information;
        }
    }
}

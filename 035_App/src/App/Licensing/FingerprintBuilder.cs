/*
 * Builds machine fingerprint text for licensing from WMI queries and environment values. GetUUData
 * chooses the content by version: version 0 joins four hardware identifiers read through
 * GetComponentId, and any other version formats the OS, CPU and RAM fields of the
 * MachineInformation returned by GatherInformation. GetComponentId gets each identifier through
 * ReadWmiProperty, which returns the first readable value of a WMI class property. Most failures
 * inside WMI reads are swallowed. A missing value therefore yields null, empty text or a default
 * field rather than an exception.
 */
using System;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using CYVIVO.DataPortal.Licenses;

namespace App.Licensing
{
    internal class FingerprintBuilder
    {
        public static string GetUUData(int version)
        {
            if (version == 0)
            {
                // Components are fetched in the order UUID, CPU, BIOS, board, and the labels in
                // the template must stay aligned with that order.
                return string.Concat(new object[] { "UUID>>{0}\r\nCPU>>{1}\r\nBIOS>>{2}\r\nBOARD>>{3}".FormatArgs(new object[] { GetComponentId(0), GetComponentId(1), GetComponentId(2), GetComponentId(3) }) });
            }

            // Every nonzero version, negative values included, takes this path.
            MachineInformation information = FingerprintBuilder.GatherInformation();
            return string.Concat(new object[] { "OS>>{0}\r\nCPU>>{1}\r\nRAM>>{2}".FormatArgs(new object[] { information.OperatingSystem, information.Cpu, information.Ram }) });
        }

        /// <summary>
        /// Returns the property's text from the first instance where reading it succeeds. An
        /// instance whose property is null makes ToString throw, and the catch then moves on to the
        /// next instance. The result stays null when the class has no instances or none of them
        /// yields the property.
        /// </summary>
        private static string ReadWmiProperty(string className, string propertyName)
        {
            string ret = null;
            ManagementClass managementClass = new ManagementClass(className);
            foreach (ManagementBaseObject instance in managementClass.GetInstances())
            {
                try
                {
                    ret = instance[propertyName].ToString();
                    break;
                }
                catch (Exception)
                {
                }
            }

            return ret;
        }

        /// <summary>
        /// Chooses the identifier by number: 0 reads the product UUID, 1 the CPU, 2 the BIOS, and
        /// any other value, 3 included, the baseboard.
        /// </summary>
        private static string GetComponentId(int component)
        {
            var result = default(string);

            if (component != 0)
            {
                if (component != 1)
                {
                    if (component == 2)
                    {
                        // Null parts from ReadWmiProperty become empty text in the concatenation,
                        // so a missing SerialNumber shortens the result rather than failing.
                        var biosId = ReadWmiProperty("Win32_BIOS", "Manufacturer") + ReadWmiProperty("Win32_BIOS", "SMBIOSBIOSVersion") + ReadWmiProperty("Win32_BIOS", "IdentificationCode") + ReadWmiProperty("Win32_BIOS", "SerialNumber") + ReadWmiProperty("Win32_BIOS", "ReleaseDate") + ReadWmiProperty("Win32_BIOS", "Version");
                        result = biosId;
                    }
                    else
                    {
                        string boardModel = ReadWmiProperty("Win32_BaseBoard", "Model");
                        var boardDetails = ReadWmiProperty("Win32_BaseBoard", "Manufacturer") + ReadWmiProperty("Win32_BaseBoard", "Name") + ReadWmiProperty("Win32_BaseBoard", "SerialNumber");
                        result = boardModel + boardDetails;
                    }
                }
                else
                {
                    // Each fallback below runs only when the previous read comes back empty under
                    // IsNullOrEmpty, so the first non-empty source wins.
                    var cpuId = ReadWmiProperty("Win32_Processor", "UniqueId");
                    if (cpuId.IsNullOrEmpty())
                    {
                        cpuId = ReadWmiProperty("Win32_Processor", "ProcessorId");
                        if (cpuId.IsNullOrEmpty())
                        {
                            cpuId = ReadWmiProperty("Win32_Processor", "Name");
                            if (cpuId.IsNullOrEmpty())
                            {
                                cpuId = ReadWmiProperty("Win32_Processor", "Manufacturer");
                            }
                            // MaxClockSpeed is appended only on this branch, after both UniqueId
                            // and ProcessorId came back empty. For example, Name "X" with a speed
                            // of 3600 gives "X3600".
                            cpuId = cpuId + ReadWmiProperty("Win32_Processor", "MaxClockSpeed");
                        }
                    }
                    result = cpuId;
                }
            }
            else
            {
                var uuid = default(string);

                using (var searcher = new ManagementObjectSearcher(new SelectQuery("select UUID from Win32_ComputerSystemProduct")))
                {
                    foreach (ManagementBaseObject product in searcher.Get())
                    {
                        using (product)
                        {
                            // The loop overwrites uuid on each instance, so the last product
                            // returned wins. It stays null when the query yields no instances.
                            uuid = product["UUID"].ToString();
                        }
                    }
                }
                result = uuid;
            }

            return result;
        }

        /// <summary>
        /// Fills fields from Environment first, so they keep those values if a later WMI query
        /// throws.
        /// </summary>
        public static MachineInformation GatherInformation()
        {
            MachineInformation information = new MachineInformation();
            information.OperatingSystem = Environment.OSVersion;
            information.Cpu.LogicalCores = Environment.ProcessorCount;
            information.Cpu.Architecture = RuntimeInformation.ProcessArchitecture.ToString();
            information.Cpu.Caption = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
            information.Cpu.Name = information.Cpu.Caption;
            // A single try covers all three queries, so an exception in one skips the queries
            // after it. Fields already set keep their values.
            try
            {
                using (ManagementObjectSearcher processorSearcher = new ManagementObjectSearcher("select Name,L2CacheSize,L3CacheSize,NumberOfEnabledCore,NumberOfLogicalProcessors,SocketDesignation,MaxClockSpeed from Win32_Processor"))
                {
                    // When there is more than one processor instance, each one overwrites the CPU
                    // fields, so the last one reported wins.
                    foreach (ManagementBaseObject processor in processorSearcher.Get())
                    {
                        foreach (PropertyData property in processor.Properties)
                        {
                            switch (property.Name)
                            {
                                case "Name":
                                    information.Cpu.Name = property.Value.ToString().Trim();
                                    break;
                                case "L2CacheSize":
                                    // int.Parse throws on a null value. The outer catch then
                                    // abandons the rest of the gathering.
                                    information.Cpu.L2CacheSize = int.Parse(property.Value.ToString());
                                    break;
                                case "L3CacheSize":
                                    information.Cpu.L3CacheSize = int.Parse(property.Value.ToString());
                                    break;
                                case "NumberOfEnabledCore":
                                    information.Cpu.PhysicalCores = int.Parse(property.Value.ToString());
                                    break;
                                case "NumberOfLogicalProcessors":
                                    // Replaces the Environment.ProcessorCount value set above with
                                    // the WMI count for the processor instance.
                                    information.Cpu.LogicalCores = int.Parse(property.Value.ToString());
                                    break;
                                case "SocketDesignation":
                                    information.Cpu.Socket = property.Value.ToString().Trim();
                                    break;
                                case "MaxClockSpeed":
                                    information.Cpu.MaxClockSpeed = int.Parse(property.Value.ToString());
                                    break;
                            }
                        }
                    }
                }
                using (ManagementObjectSearcher memorySearcher = new ManagementObjectSearcher("select ConfiguredClockSpeed,Manufacturer,Capacity from Win32_PhysicalMemory"))
                {
                    foreach (ManagementBaseObject memory in memorySearcher.Get())
                    {
                        foreach (PropertyData property in memory.Properties)
                        {
                            switch (property.Name)
                            {
                                case "ConfiguredClockSpeed":
                                    // Speed and manufacturer come from the last memory module
                                    // enumerated.
                                    information.Ram.Speed = long.Parse(property.Value.ToString());
                                    break;
                                case "Manufacturer":
                                    information.Ram.Manfucturer = property.Value.ToString();
                                    break;
                                case "Capacity":
                                    // Capacity is summed across modules. Two modules of 8589934592
                                    // bytes each give 17179869184.
                                    information.Ram.Capacity += long.Parse(property.Value.ToString());
                                    break;
                            }
                        }
                    }
                }
                using (ManagementObjectSearcher biosSearcher = new ManagementObjectSearcher("select Caption from Win32_BIOS"))
                {
                    foreach (ManagementBaseObject bios in biosSearcher.Get())
                    {
                        foreach (PropertyData property in bios.Properties)
                        {
                            if (property.Name == "Caption")
                            {
                                // The BIOS Caption is stored on the CPU object as BIOSVersion.
                                information.Cpu.BIOSVersion = property.Value.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Formatting has its own try, so a failure here leaves CapacityHRF unset but still
            // returns everything gathered.
            try
            {
                information.Ram.CapacityHRF = ProcessHelper.FormatBytes(information.Ram.Capacity);
            }
            catch (Exception)
            {
            }
            return information;
        }
    }
}

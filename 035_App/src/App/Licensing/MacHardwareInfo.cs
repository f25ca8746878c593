/*
 * Collects a macOS hardware profile for licensing. GatherInformation seeds a MachineInformation
 * from .NET environment values. It then overwrites the CPU name, clock speed, core counts and RAM
 * size with the output of successive sysctl queries, and finally adds a readable RAM size.
 * GetUUData turns that profile into three lines of OS, CPU and RAM text. The sysctl queries share
 * one try block, so the first failure stops the remaining queries and leaves their fields at the
 * values already set.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using CYVIVO.DataPortal.Licenses;


namespace App.Licensing
{
    class MacHardwareInfo
    {
        /// <summary>
        /// Builds the text from a fresh GatherInformation call, with one labelled line per field
        /// and CRLF between the lines.
        /// </summary>
        public static string GetUUData(int version)
        {
            var myLic = GatherInformation();
            var txt = "OS>>{0}\r\nCPU>>{1}\r\nRAM>>{2}";
            return txt.FormatArgs(
                myLic.OperatingSystem,
                myLic.Cpu,
                myLic.Ram
            );
        }


        public static MachineInformation GatherInformation()
        {
            var MachineInfo = new MachineInformation();

            // These values are fallbacks. The sysctl results below replace Name and LogicalCores
            // and add clock speed, physical cores and RAM.
            MachineInfo.OperatingSystem = Environment.OSVersion;
            MachineInfo.Cpu.LogicalCores = Environment.ProcessorCount;
            MachineInfo.Cpu.Architecture = RuntimeInformation.ProcessArchitecture.ToString();
            MachineInfo.Cpu.Caption = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
            MachineInfo.Cpu.Name = MachineInfo.Cpu.Caption;
            try
            {
                // brand_string has the form "name @ speed". The text after '@' is reduced to a
                // whole MHz number, so " 2600MHz" becomes 2600. A brand with no '@' throws here
                // and skips every later query.
                using (var proc = ProcessHelper.StartProcess("sysctl", "-n machdep.cpu.brand_string"))
                {
                    using (StreamReader reader = proc.StandardOutput)
                    {
                        proc.WaitForExit();
                        var brand = reader.ReadToEnd().Trim();
                        int freq;
                        char[] separators = { '@' };
                        var parts = brand.Split(separators);
                        // A GHz value is multiplied by 1000 and a KHz value divided by 1000, so
                        // both end up in MHz before the suffix strip below.
                        if (parts[1].EndsWith("GHz"))
                        {
                            freq = int.Parse(parts[1].Replace("GHz", ""));
                            parts[1] = (freq * 1000).ToString();
                        }
                        if (parts[1].EndsWith("KHz"))
                        {
                            freq = int.Parse(parts[1].Replace("KHz", ""));
                            parts[1] = (freq / 1000).ToString();
                        }
                        parts[1] = parts[1].Replace("MHz", "");
                        parts[1] = parts[1].Trim();
                        MachineInfo.Cpu.Name = parts[0];

                        MachineInfo.Cpu.MaxClockSpeed = Int32.Parse(parts[1]);
                    }

                }
                using (var proc = ProcessHelper.StartProcess("sysctl", "-n hw.physicalcpu"))
                {
                    using (StreamReader reader = proc.StandardOutput)
                    {
                        proc.WaitForExit();
                        var output = reader.ReadToEnd().Trim();
                        MachineInfo.Cpu.PhysicalCores = Int32.Parse(output);
                    }
                }
                using (var proc = ProcessHelper.StartProcess("sysctl", "-n hw.logicalcpu"))
                {
                    using (StreamReader reader = proc.StandardOutput)
                    {
                        proc.WaitForExit();
                        var output = reader.ReadToEnd().Trim();
                        // Overrides the Environment.ProcessorCount value set earlier.
                        MachineInfo.Cpu.LogicalCores = Int32.Parse(output);
                    }
                }
                using (var proc = ProcessHelper.StartProcess("sysctl", "-n hw.memsize"))
                {
                    using (StreamReader reader = proc.StandardOutput)
                    {
                        proc.WaitForExit();
                        var output = reader.ReadToEnd().Trim();
                        // hw.memsize reports bytes, which is the unit FormatBytes expects.
                        MachineInfo.Ram.Capacity = Int64.Parse(output);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Kept in its own try so that a formatting failure cannot discard the sysctl data
            // already stored.
            try
            {
                MachineInfo.Ram.CapacityHRF = ProcessHelper.FormatBytes(MachineInfo.Ram.Capacity);
            }
            catch (Exception)
            {
            }
            return MachineInfo;
        }
    }
}

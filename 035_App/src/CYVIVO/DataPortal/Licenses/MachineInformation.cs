/*
 * Data holders for a machine description. MachineInformation owns a CpuInformation and a
 * RamInformation that are created with it and never replaced. OperatingSystem stays null until it
 * is set.
 */
using System;

namespace CYVIVO.DataPortal.Licenses
{
    /// <summary>
    /// 机器信息：操作系统、处理器与内存，许可证按它识别机器
    /// </summary>
    public class MachineInformation
    {
        public OperatingSystem OperatingSystem { get; set; }

        public CpuInformation Cpu { get; } = new CpuInformation();

        public RamInformation Ram { get; } = new RamInformation();
    }

    /// <summary>
    /// 处理器信息
    /// </summary>
    public class CpuInformation
    {
        public string Name { get; set; }

        public string Caption { get; set; }

        public string Architecture { get; set; }

        public string Socket { get; set; }

        public string BIOSVersion { get; set; }

        public int PhysicalCores { get; set; }

        public int LogicalCores { get; set; }

        public int MaxClockSpeed { get; set; }

        public int L2CacheSize { get; set; }

        public int L3CacheSize { get; set; }

        /// <summary>
        /// Example: Name "Xeon", 8 physical, 16 logical and "X64" give "Xeon 8/16 X64".
        /// </summary>
        public override string ToString() => "{0} {1}/{2} {3}".FormatArgs(this.Name, this.PhysicalCores, this.LogicalCores, this.Architecture);
    }

    /// <summary>
    /// 内存信息
    /// </summary>
    public class RamInformation
    {
        /// <summary>
        /// Bytes, as filled by LinuxHardwareInfo.
        /// </summary>
        public long Capacity { get; set; }

        /// <summary>
        /// Set separately from Capacity and not recomputed when Capacity changes; ToString returns
        /// it, so it returns null until this is set.
        /// </summary>
        public string CapacityHRF { get; set; }

        public long Speed { get; set; }

        public string Manfucturer { get; set; }

        public override string ToString() => this.CapacityHRF;
    }
}

using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位状态（可组合的标记；都没有时为非设备区的普通库位）
    /// </summary>
    [Flags]
    public enum LocationStatusEnum
    {
        /// <summary>
        /// 非设备区
        /// </summary>
        [Label("非设备区")]
        NonDeviceArea = 0,

        /// <summary>
        /// 出库锁
        /// </summary>
        [Label("出库锁")]
        PickInLock = 1,

        /// <summary>
        /// 盘点锁
        /// </summary>
        [Label("盘点锁")]
        CheckLock = 2,

        /// <summary>
        /// 预留库位
        /// </summary>
        [Label("预留库位")]
        ReserveLocation = 4,

        /// <summary>
        /// 不可用
        /// </summary>
        [Label("不可用")]
        Unavailable = 8,
    }

    /// <summary>
    /// 库位状态标记的常用名称
    /// </summary>
    public static class LocationStatus
    {
        public const LocationStatusEnum PickInLock = LocationStatusEnum.PickInLock;
        public const LocationStatusEnum CheckLock = LocationStatusEnum.CheckLock;
        public const LocationStatusEnum ReserveLocation = LocationStatusEnum.ReserveLocation;
        public const LocationStatusEnum Unavailable = LocationStatusEnum.Unavailable;
    }

    /// <summary>
    /// 库位状态标记的判断
    /// </summary>
    public static class LocationStatusExtension
    {
        /// <summary>
        /// 是否带有 flags 中的任一标记
        /// </summary>
        public static bool IsSet(this LocationStatusEnum status, LocationStatusEnum flags)
        {
            return (status & flags) != 0;
        }
    }
}

/*
 * TaskLevel keeps two bands in one enum: values 0 to 9 name the unit of work (detail, order,
 * pallet and so on) and values 20 to 25 name a priority. Alias members carry no Label and reuse
 * the primary member's number, so a stored 3 is the same value whether it was written as LPN, Lpn
 * or FullLpn.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 任务等级：任务的作业粒度（明细/单据/整托…）与优先级
    /// 各模块叫法不一，别名与主值取同一个数值。
    /// </summary>
    public enum TaskLevel
    {
        [Label("未指定")]
        Unspecified = 0,

        [Label("明细级")]
        Detail = 1,

        [Label("单据级")]
        Order = 2,
        OrderLevel = Order,
        ReferenceDoc = Order,
        ShippingOrder = Order,
        ASN = Order,

        [Label("托盘级")]
        LPN = 3,
        Lpn = LPN,
        FullLpn = LPN,
        托盘 = LPN,
        垛级模型 = LPN,

        [Label("拣货")]
        Picking = 4,

        [Label("排队")]
        LineUp = 5,

        [Label("归类作业")]
        归类作业 = 6,

        [Label("物理任务")]
        物理任务 = 7,

        [Label("库存")]
        Inventory = 8,

        [Label("尾数")]
        Residue = 9,

        /// <summary>
        /// Priority values start at 20, so values 10 to 19 are unused.
        /// </summary>
        [Label("低")]
        Low = 20,
        低 = Low,

        [Label("常规")]
        Normal = 21,
        常规 = Normal,
        中 = Normal,

        [Label("高")]
        High = 22,
        高 = High,

        [Label("紧急")]
        Urgent = 23,
        Emergency = Urgent,

        [Label("临时")]
        Temporary = 24,

        [Label("特殊")]
        Spacial = 25,
    }
}

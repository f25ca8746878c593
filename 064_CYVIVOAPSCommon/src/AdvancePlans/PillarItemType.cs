/*
 * Bit flags for capacity and loading categories. Each base category is its own power of two from 1
 * to 8192, so several can be combined and tested with HasFlag. Two members are unions: reviewed
 * loading 8+32 = 40 and not-reviewed loading 64+128 = 192. The remaining names alias existing
 * values.
 */
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Common.AdvancePlans
{
    /// <summary>
    /// With [Flags], ToString of a combined value lists member names; where aliases share a bit,
    /// any of them may be printed.
    /// </summary>
    [Flags]
    public enum PillarItemType
    {
        /// <summary>
        /// None is the empty set, and HasFlag(None) is true for any value.
        /// </summary>
        None = 0,
        /// <summary>
        /// 正常产能
        /// </summary>
        [Label("正常产能")]
        NormalCapacity = 1,
        /// <summary>
        /// 加班产能
        /// </summary>
        [Label("加班产能")]
        OTCapacity = 2,
        /// <summary>
        /// 外协产能
        /// </summary>
        [Label("外协产能")]
        OutCapacity = 4,
        /// <summary>
        /// 已评审已排负载
        /// </summary>
        [Label("已评审已排负载")]
        PoPlanLoading = 8,
        /// <summary>
        /// 已评审已排延期负载
        /// </summary>
        [Label("已评审已排延期负载")]
        PoPlanDelayLoading = 16,
        /// <summary>
        /// 已评审未排负载
        /// </summary>
        [Label("已评审未排负载")]
        PoAudingLoading = 32,
        /// <summary>
        /// 已评审负载
        /// </summary>
        [Label("已评审负载")]
        PoPlanAudingLoading =8+32,
        /// <summary>
        /// 未评审实单负载
        /// </summary>
        [Label("未评审实单负载")]
        PoLoading = 64,
        /// <summary>
        /// 未评审非实单负载
        /// </summary>
        [Label("未评审非实单负载")]
        VirPoLoading = 128,
        /// <summary>
        /// 未评审负载
        /// </summary>
        [Label("未评审负载")]
        PoVirPoLoading = 64+128,
        /// <summary>
        /// 外协负载
        /// </summary>
        [Label("外协负载")]
        OutLoading = 256,
        /// <summary>
        /// 已锁定负载
        /// </summary>
        [Label("已锁定负载")]
        已锁定负载 = 512,
        /// <summary>
        /// 未锁定负载
        /// </summary>
        [Label("未锁定负载")]
        未锁定负载 = 1024,

        /// <summary>
        /// These Chinese names reuse existing values, so parsing either name gives an identical
        /// value; 已评审负载 is the union 40, not a single bit.
        /// </summary>
        标准产能 = NormalCapacity,
        加班产能 = OTCapacity,
        外协产能 = OutCapacity,
        已排负载 = PoPlanLoading,
        已排延期负载 = PoPlanDelayLoading,
        已评审未排负载 = PoAudingLoading,
        已评审负载 = PoPlanAudingLoading,
        实单负载 = PoLoading,
        工单负载 = VirPoLoading,
        外协负载 = OutLoading,
        /// <summary>
        /// ALTERNATIVE takes the next free bit, 2048, after the 512 and 1024 lock flags.
        /// </summary>
        [Label("替代产能")]
        ALTERNATIVE = 2048,
        /// <summary>
        /// English aliases for the same bits; Normal and NORMAL differ only in case, which matters
        /// when names are parsed case-sensitively.
        /// </summary>
        Normal = NormalCapacity,
        NORMAL = NormalCapacity,
        OT = OTCapacity,
        PLAN_OUT = OutCapacity,
        Plan = PoPlanLoading,
        PORecord = PoAudingLoading,
        PO = PoLoading,
        Reserve = VirPoLoading,
        OutMade = OutLoading,
        产能 = NormalCapacity,
        产能加班 = OTCapacity,
        产能其他 = OutCapacity,
        /// <summary>
        /// These alias the two unions, so HasFlag(负荷未审核) is true only when both 64 and 128 are set.
        /// </summary>
        负荷审核 = PoPlanAudingLoading,
        负荷未审核 = PoVirPoLoading,
        负荷未安排 = PoAudingLoading,
        负荷已安排 = PoPlanLoading,
        负荷延期 = PoPlanDelayLoading,
        负荷其它 = OutLoading,
        /// <summary>已开工负载</summary>
        [Label("已开工负载")]
        负荷开工 = 4096,
        /// <summary>未开工负载</summary>
        [Label("未开工负载")]
        负荷未开工 = 8192
    }
}

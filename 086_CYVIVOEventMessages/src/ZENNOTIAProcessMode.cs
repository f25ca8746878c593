/*
 * Lists processing modes as an enum with explicit values 0 to 34. 返工返修 and 报废 are aliases that
 * share the values 0 and 3. Label attributes give display text for some of the members.
 */
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 处理方式
    /// </summary>
    public enum ZENNOTIAProcessMode
    {
        /// <summary>
        /// 返工返修
        /// </summary>
        [Category("Normal")]
        [Label("返工返修")]
        ReworkRepair = 0,
        /// <summary>
        /// An alias with the same value 0 as ReworkRepair. Enum.ToString or GetName for 0 may
        /// return either name, so compare values, not names.
        /// </summary>
        返工返修 = ReworkRepair,
        /// <summary>
        /// 让步
        /// </summary>
        [Category("Normal")]
        [Label("让步")]
        PQCConcession = 1,
        /// <summary>
        /// 呆滞
        /// </summary>
        [Label("呆滞")]
        Stop= 2,
        /// <summary>
        /// 报废
        /// </summary>
        [Label("报废")]
        Scrap = 3,
        报废 = Scrap,
        /// <summary>
        /// 重跑
        /// </summary>
        [Label("重跑")]
        RepeatedRunning = 4,
        /// <summary>
        /// 全检
        /// </summary>
        [Label("全检")]
        FullInspection = 5,
        // 调用方使用的值
        Abandon = 6,
        /// <summary>
        /// Values 6 to 29 carry no Label or Category attribute. Because every number is explicit,
        /// adding or reordering members does not shift existing values.
        /// </summary>
        Acceptance = 7,
        Concession = 8,
        DirectBack = 9,
        DirectUse = 10,
        Division = 11,
        FPY = 12,
        HaulBack = 13,
        JuDecide = 14,
        NoAcceptance = 15,
        ReInspect = 16,
        Reject = 17,
        Release = 18,
        ReleaseMachine = 19,
        RepairMachine = 20,
        Request = 21,
        Return = 22,
        ReturnMachine = 23,
        ReturnProductInspec = 24,
        Rework = 25,
        Sampled = 26,
        Scrapped = 27,
        StopChecking = 28,
        Unwind = 29,
        [Label("留待使用")]
        留待使用 = 30,
        [Label("继续使用")]
        继续使用 = 31,
        [Label("返回业管中心")]
        返回业管中心 = 32,
        [Label("返回工序")]
        返回工序 = 33,
        [Label("降级使用")]
        降级使用 = 34,
    }
}

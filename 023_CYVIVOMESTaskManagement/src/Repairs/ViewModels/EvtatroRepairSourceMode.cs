/*
 * Lists the sources of a repair, with the process inspection bill as value 0 and the default.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Repairs.ViewModels
{
    /// <summary>
    /// 维修来源方式
    /// </summary>
    public enum EvtatroRepairSourceMode
    {
        /// <summary>
        /// 来自过程检验单（默认方式）
        /// </summary>
        [Label("过程检验单")]
        SamplingInspBill = 0,

        /// <summary>
        /// 来自成品检验单
        /// </summary>
        [Label("成品检验单")]
        FinInspBill = 1,

        /// <summary>
        /// 来自老化测试
        /// </summary>
        [Label("老化测试")]
        Aging = 2,
        [Label("生产自检")]
        ProductSelf = 3,

        // 030 维修采集的名称
        Sampling = SamplingInspBill, ProcessInspect = SamplingInspBill,
        /// <summary>
        /// Aliases share numbers: Sampling and ProcessInspect are 0, and Finished and FinInspect
        /// are 1. Parsing any alias gives the same value, but ToString on 0 may return any name
        /// that shares it.
        /// </summary>
        Finished = FinInspBill, FinInspect = FinInspBill,
    }
}

using System;

namespace CYVIVO.EventMessages.WMS.Inv
{
    /// <summary>
    /// Ties one recheck verdict to one allocation bill and move line. Labels holds the whole label
    /// group in a single string, not a list.
    /// </summary>
    [Serializable]
    public class CurvedCheckAgainParam
    {
        /// <summary>
        /// 调拨单号
        /// </summary>
        public string InvAllocateNo { get; set; }
        /// <summary>
        /// 移库单明细行号
        /// </summary>
        public string OnhandMoveLineNo { get; set; }

        /// <summary>
        /// 条码组
        /// </summary>
        public string Labels { get; set; }
        /// <summary>
        /// 判定结果
        /// </summary>
        public ZENNOTIA.BaseData.Enums.JudgeResultEnum JudgeResult { get; set; }
        /// <summary>
        /// 使用场景
        /// </summary>
        public ZENNOTIA.BaseData.Enums.UsageScenariosEnum UsageScenarios { get; set; }
    }
}

/*
 * Serializable result of the IQC sampling pass-rate warning. Every numeric field and the
 * TargetColor are nullable, so any of them can be absent.
 */
using System;
using CYVIVO.WorkBenchCommon.Workbench.TargetWarn;

namespace CYVIVO.IQC.IqcBills.ApiModel
{
    /// <summary>
    /// IQC抽样合格率预警
    /// </summary>
    [Serializable]
    public class IqcInspPassRateWarning
    {
        public decimal? PassRate { get; set; }

        public decimal? CompareLastYear { get; set; }

        public decimal? CompareLastMonth { get; set; }

        public string MainBadProduct { get; set; }

        public string MainDefect { get; set; }

        public string MainSupplier { get; set; }

        public TargetColor? RateColor { get; set; }

        public decimal? TargetPassRate { get; set; }
    }
}

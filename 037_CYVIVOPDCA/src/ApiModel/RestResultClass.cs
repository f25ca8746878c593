using System;
using System.Collections.Generic;

namespace CYVIVO.PDCA.ApiModel
{
    /// <summary>
    /// Per-source improvement statistics. Closed bills are counted into close-cycle day bands, and
    /// bills still in progress into elapsed-day bands.
    /// </summary>
    [Serializable]
    public class ImprovementInfo
    {
        /// <summary>
        /// 问题来源
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// 已关闭数量
        /// </summary>
        public double CloseQty { get; set; }

        /// <summary>
        /// 进行中数量
        /// </summary>
        public double ImproveQty { get; set; }

        /// <summary>
        /// 已关闭单据3天结案周期数量
        /// </summary>
        public double ThreeDaysClosePeriod { get; set; }

        /// <summary>
        /// 已关闭单据3-5天结案周期数
        /// </summary>
        public double ThreeToFiveClosePeriod { get; set; }

        /// <summary>
        /// 已关闭单据5-7天结案周期数
        /// </summary>
        public double FiveToSevenClosePeriod { get; set; }

        /// <summary>
        /// 已关闭单据7-15天结案周期数
        /// </summary>
        public double SevenToFifteenClosePeriod { get; set; }

        /// <summary>
        /// 已关闭单据15天以上结案周期数
        /// </summary>
        public double OverFifteenClosePeriod { get; set; }

        /// <summary>
        /// 进行中3-7天结案时间
        /// </summary>
        public double ThreeToSevenPeriod { get; set; }

        /// <summary>
        /// 进行中7-15天结案时间
        /// </summary>
        public double SevenToFifteenPeriod { get; set; }

        /// <summary>
        /// 进行中15天以上结案时间
        /// </summary>
        public double OverFifteenPeriod { get; set; }
    }

    /// <summary>
    /// Wrapper so the statistics list serializes as a single object.
    /// </summary>
    [Serializable]
    public class ImprovementInfoList
    {
        public List<ImprovementInfo> ImproveList { get; set; }
    }
}

using CYVIVO.WorkBenchCommon.Workbench.TargetWarn;
using System;

namespace CYVIVO.PQC.FirstInspBills.ApiModel
{
    ///<summary>
    ///首检合格率
    ///</summary>
    [Serializable]
    public class FirstInspPassRateWarning
    {

        /// <summary>
        /// 合格率
        /// </summary>
        public decimal? PassRate { get; set; }

        /// <summary>
        /// 同比上一年
        /// </summary>
        public decimal? CompareLastYear { get; set; }

        /// <summary>
        /// 同比上月
        /// </summary>
        public decimal? CompareLastMonth { get; set; }
        /// <summary>
        /// 主要不良品种
        /// </summary>
        public string MainBadProduct { get; set; }
        /// <summary>
        /// 主要不良现象
        /// </summary>
        public string MainDefect { get; set; }

        /// <summary>
        /// 主要不良线体
        /// </summary>
        public string MainBadLine { get; set; }

        /// <summary>
        /// 合格率颜色
        /// </summary>
        public TargetColor? RateColor { get; set; }


        /// <summary>
        /// 目标合格率
        /// </summary>
        public decimal? TargetPassRate { get; set; }
    }
}

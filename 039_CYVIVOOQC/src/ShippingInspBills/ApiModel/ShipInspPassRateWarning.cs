using System;
using CYVIVO.WorkBenchCommon.Workbench.TargetWarn;

namespace CYVIVO.OQC.ShippingInspBills.ApiModel
{
    /// <summary>
    /// 质量目标异常实体
    /// </summary>
    [Serializable]
    public class ShipInspPassRateWarning
    {
        /// <summary>
        /// 检验合格率
        /// </summary>
        public decimal? PassRate { get; set; }

        /// <summary>
        /// 检验合格率同比
        /// </summary>
        public decimal? CompareLastYear { get; set; }

        /// <summary>
        /// 检验合格率环比
        /// </summary>
        public decimal? CompareLastMonth { get; set; }

        /// <summary>
        /// 出现次数最多的料号
        /// </summary>
        public string MainBadProduct { get; set; }

        /// <summary>
        /// 出现次数最多的缺陷
        /// </summary>
        public string MainDefect { get; set; }

        /// <summary>
        /// 出现次数最多的生产线别
        /// </summary>
        public string MainBadLine { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        public string MainCustomer { get; set; }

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

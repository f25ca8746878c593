/*
 * Source of quality target data, numbered 0 to 3: yearly improvement target, or yearly, quarterly
 * or monthly quantified indicator.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.QualityImproves
{
    /// <summary>
    /// 数据来源
    /// </summary>
    [Label("数据")]
    public enum QualityDateSource
    {
        [Label("年度改善目标")]
        YearImprovePoint,
        [Label("年度量化指标")]
        YearQuantifyPoint,
        [Label("季度量化")]
        QuarterQuantifyPoint,
        [Label("月度量化")]
        MonthQuantifyPoint,
    }
}

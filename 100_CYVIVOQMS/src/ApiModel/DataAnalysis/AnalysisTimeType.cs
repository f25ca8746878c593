/*
 * Time granularity for analysis; Month is declared first, so it is 0 and the default value.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 分析类型：年，月，日
    /// </summary>
    [Label("分析类型")]
    public enum AnalysisTimeType
    {
        [Label("月")]
        Month,
        [Label("年")]
        Year,
        [Label("日")]
        Day,
        [Label("月内按日")]
        DayInMonth

    }
}

/*
 * Two status enums with display labels. One records whether a mark interface log call failed (0)
 * or succeeded (1); the other records whether a task is unreported, reported, or failed reporting.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Marks
{

    public enum MarkInfLogStatus
    {
        [Label("失败")]
        Failed = 0,
        [Label("成功")]
        Successful = 1,

    }

    public enum TaskReportState
    {
        [Label("未报工")]
        NonReport = 0,
        [Label("已报工")]
        Reported = 1,
        [Label("报工失败")]
        Failure = 2,
    }
}

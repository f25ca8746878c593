/*
 * How a lawn quality exception is resolved: rework, rerun, sluggish stock, concession or
 * scrapping, numbered 0 to 4.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    /// <summary>
    /// 草坪质量异常的解决方式
    /// </summary>
    [Label("解决方式")]
    public enum LawmSolutionType
    {
        [Label("返工返修")]
        ReworkRepair,
        [Label("重跑")]
        RepeatedRunning,
        [Label("呆滞")]
        Sluggishness,
        [Label("让步")]
        Concession,
        [Label("报废")]
        Scrapping, //报废
    }
}

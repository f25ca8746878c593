/*
 * Common chart control contract: disposable, with a settable timer interval.
 */
using System;

namespace CYVIVO.WorkBenchChartBase.Commons
{
    /// <summary>
    /// 图形控件公共接口
    /// </summary>
    public interface IChart : IDisposable
    {
        void SetTimerInterval(double timeSpan);
    }
}

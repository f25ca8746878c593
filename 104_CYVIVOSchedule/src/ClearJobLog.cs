/*
 * Preset job that purges schedule logs older than a configured number of days by handing the
 * delete to JobController; ClearJobLogParameter is the entity that carries that day count as the
 * job's parameter.
 */
using System;
using CYVIVO.Schedule;
using CYVIVO.Common.Schdules;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Schedule
{
    #region  预置任务:清理调度任务的日志

    [Job("清理调度任务的日志", typeof(ClearJobLogParameter))]
    class ClearJobLog : JobBase
    {
        protected override void ExecuteJob(object param)
        {
            var parameter = param as ClearJobLogParameter;
            // A missing or wrong-typed parameter yields null, and a Period of zero or less fails
            // the test, so in either case nothing is deleted.
            if (parameter?.Period > 0)
            {
                this.AddLog("开始清空{0}天以前的日志".FormatArgs(parameter.Period));
                this.Resolve<JobController>().DeleteLog(parameter.Period);
            }
        }
    }

    [Serializable, RootEntity]
    public class ClearJobLogParameter : JobParameter
    {
        [Label("日志保留天数")]
        public static readonly Property<int> PeriodProperty = P<ClearJobLogParameter>.Register(e => e.Period);
        public int Period
        {
            get { return this.GetProperty(PeriodProperty); }
            set { this.SetProperty(PeriodProperty, value); }
        }
    }

    #endregion
}

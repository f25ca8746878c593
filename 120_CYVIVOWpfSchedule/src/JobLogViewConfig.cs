/*
 * Sets the job log list columns: State narrow at 60, start and end times, then Message and Error
 * widened to 400.
 */
using CYVIVO.Common.Schdules;

namespace CYVIVO.Wpf.Schedule
{
    class JobLogViewConfig: WPFViewConfig<JobLog>
    {
        protected override void ConfigListView()
        {
            View.Property(p => p.State).ShowInList(60);
            View.Property(p => p.StartTime);
            View.Property(p => p.EndTime);
            View.Property(p => p.Message).ShowInList(400);
            View.Property(p => p.Error).ShowInList(400);
        }
    }
}

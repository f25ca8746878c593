/*
 * Hangfire server filter that cancels a job before it runs when its first argument is a JobContext
 * whose key no longer matches an Available JobConfig.
 */
using Hangfire.Server;
using CYVIVO.Common.Schdules;
using CYVIVO.Services;

namespace CYVIVO.Schedule.Filters
{
    public class RecurringJobFilter : IServerFilter
    {
        public void OnPerforming(PerformingContext filterContext)
        {
            var args = (filterContext as PerformContext)?.BackgroundJob?.Job?.Args;
            if (args != null)
            {
                if (args[0] is JobContext context)
                {
                    var key = context.Key;
                    if (!this.Resolve<JobController>().IsExistEnableJob(key))
                    {
                        // Cancelling stops Hangfire from invoking the job, so a disabled or
                        // deleted config does not run a leftover recurring entry.
                        filterContext.Canceled = true;
                    }
                }
            }
        }

        public void OnPerformed(PerformedContext filterContext)
        {

        }
    }
}

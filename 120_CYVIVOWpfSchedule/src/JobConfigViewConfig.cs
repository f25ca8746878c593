/*
 * Configures how JobConfig appears in WPF. In the add-job view group, the detail view shows name
 * and job class first and hides the audit fields. The list view allows inline editing, adds the
 * job commands and uses the cron and parameter editors, referred to by the names Module registers.
 * It also attaches a paged JobLog child list loaded through JobController. The query view filters
 * by name and job class.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Schedule;
using CYVIVO.Wpf.Schedule.Commands;

namespace CYVIVO.Wpf.Schedule
{
    class JobConfigViewConfig : WPFViewConfig<JobConfig>
    {
        /// <summary>
        /// The view group name that selects the short add-job detail layout; other groups get only
        /// the base configuration.
        /// </summary>
        public const string AddJobViewGroup = "AddJobViewGroup";

        protected override void ConfigView()
        {
            base.ConfigView();

            if (ViewGroup ==AddJobViewGroup)
            {
                // OrderProperties(1) wraps these properties so the framework can order them
                // starting from 1.
                using (View.OrderProperties(1))
                {
                    View.Property(p => p.Name).Show();
                    View.Property(p => p.JobClass).Show();

                    View.Property(p => p.CreateByName).Show(ShowInWhere.Hide);
                    View.Property(p => p.CreateDate).Show(ShowInWhere.Hide);
                    View.Property(p => p.CreateByName).Show(ShowInWhere.Hide);
                    View.Property(p => p.UpdateDate).Show(ShowInWhere.Hide);
                }
            }
            
        }

        protected override void ConfigListView()
        {
            View.InlineEdit();
            View.UseCommands(typeof(JobAdd), ListEdit, ListDelete,typeof(JobSave));
            View.UseCommands(typeof(JobRun), typeof(JobTrigger), typeof(JobEnable), typeof(JobDisable));

            View.Property(p => p.Name);
            View.Property(p => p.JobClass).Readonly().ShowInList(400);
            // These editor name strings must equal CronEditor.EditorName and
            // MethodParameterEditor.EditorName, which Module registers after all modules
            // initialize.
            View.Property(p => p.CronExpression).UseEditor("ScheduleCronEditor");
            View.Property(p => p.Parameter).UseEditor("ScheduleMethodParameterEditor");

            View.Property(p => p.SyncLockTimeOut).UseListSetting(p =>
            {
                p.HelpInfo = "同步锁可以防止JOB没完成再次启动导致的重复执行，少于1将不使用锁";
            });

            View.Property(p => p.InvOrg);
            View.Property(p => p.EmployeeId).UsePagingLookUpEditor(p =>
            {
                p.DisplayMember = "Name";
            });
            View.Property(p => p.LastRunTime);
            View.Property(p => p.State);

            // Loads the logs for the selected job page by page. When the args are not
            // ChildPagingDataArgs or the parent is not a JobConfig, an empty list is returned
            // instead of querying.
            View.AttachChildrenProperty(typeof(JobLog), e=> 
            {
                ChildPagingDataArgs pDataArgs= e as ChildPagingDataArgs;
                var job= pDataArgs?.Parent as JobConfig;
                if(job == null) 
                {
                    return new EntityList<JobLog>();
                }

                var controller = AppRuntime.Service.Resolve<JobController>();
                // Logs are fetched by the job's key with the grid's paging and sort info, so only
                // the requested page is loaded.
                return controller.GetLogs(job.Key, pDataArgs.PagingInfo,pDataArgs.SortInfo);


            }, null, true);
        }

        protected override void ConfigQueryView()
        {
            View.Property(p => p.Name);
            View.Property(p => p.JobClass);
        }
    }
}

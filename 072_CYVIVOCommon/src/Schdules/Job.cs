/*
 * Runs scheduled jobs under a per-type, per-organisation lock and records each run as a JobLog.
 * Execute takes the lock through JobLockerController, saves the log at the start and end of the
 * run, and releases the lock in finally. The ExecuteJob(JobContext) overload sets up the runtime
 * context and builds a typed JobParameter from the job class's JobAttribute. It then passes that
 * parameter to the abstract ExecuteJob(object).
 */
using CYVIVO.Domain;
namespace CYVIVO.Common.Schdules
{
    using System;
    using System.Reflection;
    using Domain;
    using Logging;

    [AttributeUsage(AttributeTargets.Class)]
    public class JobAttribute : Attribute
    {
        /// <summary>
        /// ParameterType is the JobParameter subtype that ExecuteJob(JobContext) creates for this
        /// job; when it is null, JobParameter itself is used.
        /// </summary>
        public JobAttribute(string Description, Type ParameterType)
        {
            this.Description = Description;
            this.ParameterType = ParameterType;
        }

        public JobAttribute(string Description) : this(Description, null) { }

        public string Description { get; private set; }
        public Type ParameterType { get; private set; }
    }

    public abstract class JobBase
    {
        private JobLog log;

        protected abstract void ExecuteJob(object param);

        public virtual void Execute(JobContext context)
        {
            // The locker is read before locking so the condition below can see an existing lock's
            // UnLockTime.
            var service = AppRuntime.Service.Resolve<JobLockerController>();
            int? invOrg = context.InvOrg;
            var locker = service.GetLocker(this.GetType(), invOrg);
            // This runs before the lock check, so LastRunTime is updated even when this run is
            // then skipped.
            UpdateRunTime(context.Key);
            log = new JobLog();
            var needUnLock = true;
            try
            {
                log.Key = context.Key;
                log.StartTime = DateTime.Now;
                log.State = JobState.Start;

                // An unexpired lock held by another run, or a lock another run took first, causes a
                // skip; needUnLock is cleared so the other run's lock stays in place.
                // The lock is released in finally whether the job succeeds or fails.
                if (locker != null && locker.UnLockTime > DateTime.Now || !service.Lock(this.GetType(), invOrg, context.LockTimeOut))
                {
                    locker = service.GetLocker(this.GetType(), invOrg);
                    AddLog("任务已锁，锁定时间[{0}],解锁时间[{1}],本次不执行".FormatArgs(locker.LockTime.ToString("yyyy-MM-dd HH:mm:ss"), locker.UnLockTime.ToString("yyyy-MM-dd HH:mm:ss")));
                    log.State = JobState.Skip;
                    SaveLog(log);
                    needUnLock = false;
                    // Returning inside try skips the EndTime assignment, so a skipped run's log
                    // keeps no EndTime.
                    return;
                }
                SaveLog(log);
                ExecuteJob(context);
                log.State = JobState.Success;
            }
            catch (Exception e)
            {
                // The exception is recorded rather than rethrown, so a failing job still gets its
                // end time and final log saved below.
                log.Error = e.GetExceptionDetail();
                log.State = JobState.Error;
            }
            finally
            {
                if (needUnLock)
                {
                    service.UnLock(this.GetType(), invOrg);
                }
            }
            log.EndTime = DateTime.Now;
            SaveLog(log);
        }

        /// <summary>
        /// Failures are only logged, so a database error here never stops the job from running.
        /// </summary>
        private void UpdateRunTime(string key)
        {
            try
            {
                DB.Update<JobConfig>().Set(p => p.LastRunTime, DateTime.Now).Where(p => p.Key == key).Execute();
            }
            catch (Exception e)
            {
                AppRuntime.Logger.Error(e);
            }
        }

        /// <summary>
        /// Exceptions are swallowed so logging problems never interrupt a job or its lock release.
        /// </summary>
        private void SaveLog(JobLog log)
        {
            try
            {
                log.UpdateDate = DateTime.Now;
                RepositoryFactory.Save(log);
            }
            catch (Exception e)
            {
                LogManager.GetLogger("").Error(e);
            }
        }

        /// <summary>
        /// Appends with no separator and saves at once; the log field is set only inside Execute,
        /// so this is usable only during a run.
        /// </summary>
        protected virtual void AddLog(string msg)
        {
            log.Message = log.Message + msg;
            SaveLog(log);
        }

        protected virtual void ExecuteJob(JobContext context)
        {
            AppRuntime.InvOrg = context.InvOrg;
            AppRuntime.Principal = new DataPortal.DataPortalPrincipal(context.IdentityId, 0, "");
            AppRuntime.InvOrg = context.InvOrg;
            var jobAttri = Type.GetType(context.JobClass).GetCustomAttribute<JobAttribute>();
            var parameterType = jobAttri?.ParameterType ?? typeof(JobParameter);
            // If the attribute names a type that is not a JobParameter, param is null and the job
            // receives null without initialisation.
            var param = Activator.CreateInstance(parameterType) as JobParameter;
            if (param != null)
            {
                param.Initialize(context.Parameter);
            }
            ExecuteJob(param);
        }
    }
}

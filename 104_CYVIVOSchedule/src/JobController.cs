/*
 * Domain service behind schedule management: it discovers job classes, persists JobConfig
 * entities, keeps Hangfire recurring jobs in step with them through ScheduleApi, and reads or
 * purges JobLog rows. Save, Enable and Disable change the Hangfire registration before persisting,
 * so an Available config has a recurring entry under its Key. Run executes a job in-process while
 * Trigger asks Hangfire to fire it now, and IsExistEnableJob is the check RecurringJobFilter uses
 * to cancel runs of configs that are no longer Available.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Modules;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Configuration;

namespace CYVIVO.Schedule
{
    public class JobController : DomainController
    {
        /// <summary>
        /// 查找可用的job列表
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<JobConfig> FindAvailableJob(string name, string jobClass)
        {
            // Builds unsaved JobConfig candidates from each non-abstract JobBase subclass in the
            // loaded modules that carries a JobAttribute; name and jobClass are case-sensitive
            // substring filters, and an empty filter matches everything.
            var list = new EntityList<JobConfig>();

            var types = AppRuntime.GetAllModules().SelectMany(p => p.Assembly.GetTypes()).Where(p => p.IsSubclassOf(typeof(JobBase)) && !p.IsAbstract).ToList();
            foreach (var type in types)
            {
                if (jobClass.IsNullOrEmpty() || type.GetQualifiedName().Contains(jobClass))
                {
                    var att = type.GetCustomAttribute<JobAttribute>();
                    if (att != null)
                    {
                        var conf = new JobConfig { Name = att.Description, JobClass = type.GetQualifiedName() };
                        if ((name.IsNullOrEmpty() || conf.Name.Contains(name)) && (jobClass.IsNullOrEmpty() || conf.JobClass.Contains(jobClass)))
                        {
                            list.Add(conf);
                        }
                    }
                }
            }
            return list;
        }

        public virtual bool IsExistEnableJob(string key)
        {
            return Query<JobConfig>().Where(p => p.Key == key && p.State == State.Available).Count() > 0;
        }

        public virtual void Save(EntityList<JobConfig> list)
        {
            foreach (var data in list)
            {
                // A deleted entry drops its recurring job first, then saving the entity persists
                // the deletion.
                if (data.PersistenceStatus == PersistenceStatus.Deleted)
                {
                    ScheduleApi.Instance.Remove(data.Key);
                    RepositoryFactory.Save(data);
                }
                if (data.PersistenceStatus == PersistenceStatus.Modified || data.PersistenceStatus == PersistenceStatus.New)
                {
                    var type = Type.GetType(data.JobClass);
                    Type paramType = type.GetCustomAttribute<JobAttribute>()?.ParameterType ?? typeof(JobParameter);
                    // A parameter is required only when the job's JobAttribute names a parameter
                    // type other than the base JobParameter, so TestJob, declared with
                    // JobParameter, can be saved without one.
                    if (data.Parameter.IsNullOrEmpty() && paramType != typeof(JobParameter))
                    {
                        throw new ValidationException("请设置{0}调度任务参数".L10nFormat(data.Name));
                    }
                    // 检查简单合法性
                    if (data.CronExpression.IsNullOrWhiteSpace())
                    {
                        throw new ValidationException("请设置{0}调度Cron表达式".L10nFormat(data.Name));
                    }
                    // Only Available configs are registered with Hangfire; UpdateJob runs before
                    // the save so that a newly generated Key is stored with the entity.
                    if (data.State == State.Available)
                    {
                        this.UpdateJob(data);
                    }
                    RepositoryFactory.Save(data);
                }
            }
            // Entities removed from the list are tracked in Deleted and get the same
            // remove-then-save treatment.
            foreach (var data in list.Deleted)
            {
                ScheduleApi.Instance.Remove(data.Key);
                RepositoryFactory.Save(data);
            }
        }

        private void UpdateJob(JobConfig data)
        {
            // Keys are 32-character hex GUIDs, shared by the JobConfig, its Hangfire recurring job
            // and its JobLog rows.
            if (data.Key.IsNullOrEmpty())
            {
                data.Key = Guid.NewGuid().ToString("N");
            }
            var type = Type.GetType(data.JobClass);
            if (type == null || !typeof(JobBase).IsAssignableFrom(type))
            {
                throw new ValidationException("无效的JobClass[{0}],必须是JobBase的子类".L10nFormat(data.JobClass));
            }
            var context = this.CreateContext(data);
            // The context is the call's argument and is stored with the recurring job;
            // RecurringJobFilter reads it back as the first argument to check the key before each
            // run.
            ScheduleApi.Instance.AddOrUpdate(data.Key, () => ((JobBase)Activator.CreateInstance(type)).Execute(context), data.CronExpression);
        }

        private JobContext CreateContext(JobConfig data)
        {
            return new JobContext()
            {
                IdentityId = data.EmployeeId.GetValueOrDefault(),
                Key = data.Key,
                InvOrg = data.InvOrg,
                JobClass = data.JobClass,
                Name = data.Name,
                Parameter = data.Parameter,
                LockTimeOut = data.SyncLockTimeOut
            };
        }

        public virtual void Disable(IList<JobConfig> list)
        {
            foreach (var data in list)
            {
                ScheduleApi.Instance.Remove(data.Key);
                data.State = State.Invalid;
                RepositoryFactory.Save(data);
            }
        }

        public virtual void Enable(IList<JobConfig> list)
        {
            foreach (var data in list)
            {
                // UpdateJob may assign a Key and throws on an invalid JobClass before the state is
                // changed or saved.
                this.UpdateJob(data);
                data.State = State.Available;
                RepositoryFactory.Save(data);
            }
        }

        public virtual EntityList<JobLog> GetLogs(string key, PagingInfo pagingInfo, IList<OrderInfo> orders)
        {
            var get = Query<JobLog>().Where(p => p.Key == key);
            // Caller-supplied orders take precedence; with none given, the newest runs by
            // StartTime come first.
            if (orders.Count > 0)
            {
                get.OrderBy(orders);
            }
            else
            {
                get.OrderByDescending(p => p.StartTime);
            }
            return get.ToList(pagingInfo);
        }

        /// <summary>
        /// Runs synchronously on the calling thread, outside Hangfire, so RecurringJobFilter's
        /// check does not apply and even a disabled config executes.
        /// </summary>
        public virtual void Run(JobConfig job)
        {
            var type = Type.GetType(job.JobClass);
            if (type == null || !typeof(JobBase).IsAssignableFrom(type))
            {
                throw new ValidationException("无效的JobClass[{0}],必须是JobBase的子类".L10nFormat(job.JobClass));
            }
            var context = this.CreateContext(job);
            ((JobBase)Activator.CreateInstance(type)).Execute(context);
        }

        public virtual void Trigger(JobConfig job)
        {
            // Asks Hangfire to fire the recurring job with this key now; that run still passes
            // through RecurringJobFilter.
            ScheduleApi.Instance.Trigger(job.Key);
        }

        public virtual void DeleteLog(int days)
        {
            // The cutoff comes from the database clock, not the application server; with days =
            // 30, rows whose StartTime is more than 30 days before it are removed.
            var dt = RepositoryFactory.Find<JobLog>().GetDbTime();
            DB.Delete<JobLog>().Where(p => p.StartTime < dt.AddDays(-days)).Execute();
        }

        public virtual void DeleteLog(string key)
        {
            // Removes every log row of one job, whatever its age.
            DB.Delete<JobLog>().Where(p => p.Key == key).Execute();
        }
    }
}

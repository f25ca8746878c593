namespace CYVIVO.DataSync.Jobs
{
    using CYVIVO.Common.Schdules;
    using CYVIVO.DataSync.Core;
    using CYVIVO.DataSync.DataSyncTasks;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    [Job("同步数据调度-抓取方式", typeof(DataSyncCatchJobParameter))]
    public class DataSyncCatchJob : JobBase
    {
        /// <summary>
        /// Keyed by the SyncHandlerName string exactly as stored on the task.
        /// </summary>
        private Dictionary<string, DataSyncCatchHandlerBase> _handlers = new Dictionary<string, DataSyncCatchHandlerBase>();

        private object _locker = new object();

        protected override void ExecuteJob(object param)
        {
            // Defaults are the first page of 1000 tasks, run one at a time. Each parameter
            // overrides its default only when greater than zero; null compares false, so it also
            // keeps the default.
            var pi = new PagingInfo() { PageNumber = 1, PageSize = 1000 };
            
            var parrelExeNum = 1;
            if (param is DataSyncCatchJobParameter dataSyncPara)
            {
                if (dataSyncPara.MaxTaskQty > 0)
                    pi.PageSize = dataSyncPara.MaxTaskQty.Value;
                if (dataSyncPara.ParrelExecuteQty > 0)
                    parrelExeNum = dataSyncPara.ParrelExecuteQty.Value;
            }

            var ctrl = AppRuntime.Service.Resolve<DataSyncTaskController>();

            var tasks = ctrl.GetToDoDataSyncTasks(pi);

            // Example: ParrelExecuteQty 4 with 10 tasks runs at most 4 tasks at once. A value of
            // 1, or no value, runs them in order on the calling thread.
            if (parrelExeNum <= 1)
            {
                foreach (var task in tasks)
                {
                    ExecuteHandler(ctrl, task);
                }
            }
            else
            {
                ParallelOptions parallelOption = new ParallelOptions();
                parallelOption.MaxDegreeOfParallelism = parrelExeNum;
                var reslt = Parallel.For(0, tasks.Count, parallelOption, (i, state) =>
                {
                    var task = tasks[i];
                    ExecuteHandler(ctrl, task);
                });
            }
        }

        private void ExecuteHandler(DataSyncTaskController ctrl, DataSyncTask task)
        {
            //捕获异常记录日志
            try
            {
                var handler = GetSyncHandler(task.SyncHandlerName); //反射得到同步处理器
                var result = handler.Execute(task);                 //执行
                //完成任务
                if (result)
                    ctrl.FinishTask(task.Id);
            }
            catch (Exception ex)
            {
                AddLog($"顺序执行处理方式。抓取同步数据任务[{task.SyncHandlerName}_{task?.Id}]执行失败。{ex.Message}");
                //更新任务状态
                ctrl.UpdateTaskError(task.Id, ex.Message);
            }
        }

        protected DataSyncCatchHandlerBase GetSyncHandler(string syncHandlerName)
        {
            lock (_locker)
            {
                // Cache hits skip reflection. A name that failed before was never cached, so it
                // fails again on every lookup.
                if (_handlers.ContainsKey(syncHandlerName))
                    return _handlers[syncHandlerName];
                var handlerType = Type.GetType(syncHandlerName);

                if (handlerType == null)
                    throw new ValidationException("不存在实体类型[{0}]".L10N().FormatArgs(syncHandlerName));

                // The handler type needs a public parameterless constructor. A type that is not a
                // DataSyncCatchHandlerBase is rejected.
                if (Activator.CreateInstance(handlerType) is DataSyncCatchHandlerBase hnadler)
                {
                    _handlers.Add(syncHandlerName, hnadler);
                    return hnadler;
                }
                else
                {
                    throw new ValidationException("[{0}]不是DataSyncCatchHandlerBase类型".L10nFormat(syncHandlerName));
                }
            }
        }
    }
}

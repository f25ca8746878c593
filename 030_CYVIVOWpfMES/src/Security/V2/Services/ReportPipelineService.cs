/*
 * Runs work-report jobs on a dedicated background thread. Callers add tasks to a bounded queue.
 * The consumer uploads the security code when needed, reports the work, saves a failure state on
 * error and queues a result. The UI side drains results with DequeueResults, which raises
 * OnResultReady on the calling thread. Tasks are accepted only between Start and Stop.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.MES.WIP.Security;
using CYVIVO.MES.Securitys;
using CYVIVO.Wpf.MES.Security.V2.Models;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Wpf.MES.Security.V2.Services
{
    public class ReportPipelineService : IDisposable
    {
        /// <summary>
        /// Holds at most 100 pending tasks; Start replaces it after Stop has completed adding.
        /// </summary>
        private BlockingCollection<ReportTask> _taskQueue = new BlockingCollection<ReportTask>(100);
        // 消费线程向UI线程发送结果的队列（异步解耦，不阻塞打印）
        private readonly ConcurrentQueue<ReportTaskResult> _resultQueue = new ConcurrentQueue<ReportTaskResult>();
        private Thread _consumerThread;
        /// <summary>
        /// Volatile because Stop sets it on the caller's thread while the consumer thread reads it.
        /// </summary>
        private volatile bool _isRunning = false;

        // 报工结果通知事件（在UI线程中处理）
        public event Action<ReportTaskResult> OnResultReady;
        public void Start()
        {
            if (_isRunning) return;
            // A collection marked complete by Stop takes no new items, so a restart needs a fresh
            // one.
            if (_taskQueue.IsAddingCompleted)
                _taskQueue = new BlockingCollection<ReportTask>(100);
            _isRunning = true;

            _consumerThread = new Thread(ConsumerLoop)
            {
                Name = "SecurityReportPipeline",
                IsBackground = true,
                Priority = ThreadPriority.AboveNormal
            };
            _consumerThread.Start();

            System.Diagnostics.Debug.WriteLine("[报工流水线] 已启动");
        }

        /// <summary>
        /// Marks the queue complete so the consumer's enumeration ends, then waits up to five
        /// seconds for the thread. Tasks still queued are not processed, because the loop checks
        /// _isRunning before each one.
        /// </summary>
        public void Stop()
        {
            if (!_isRunning) return;
            _isRunning = false;
            _taskQueue.CompleteAdding();
            _consumerThread?.Join(5000);

            System.Diagnostics.Debug.WriteLine("[报工流水线] 已停止");
        }

        public bool EnqueueTask(ReportTask task)
        {
            if (!_isRunning)
            {
                AppRuntime.Logger.Warn("报工流水线未启动，任务被拒绝");
                return false;
            }

            // Waits up to 100 ms for space; if the queue is still full, the task is dropped and
            // the caller gets false.
            if (!_taskQueue.TryAdd(task, 100))
            {
                AppRuntime.Logger.Warn($"报工队列已满({_taskQueue.Count}条)，任务被丢弃");
                return false;
            }

            System.Diagnostics.Debug.WriteLine($"[报工流水线] 任务入队: {task.Data.HostCodeStr}, 队列积压 {_taskQueue.Count} 条");
            return true;
        }

        /// <summary>
        /// Raises OnResultReady for at most maxCount results, on the thread that calls this method,
        /// and returns how many were handled; zero means the queue was empty.
        /// </summary>
        public int DequeueResults(int maxCount = 10)
        {
            int count = 0;
            while (count < maxCount && _resultQueue.TryDequeue(out var result))
            {
                OnResultReady?.Invoke(result);
                count++;
            }
            return count;
        }

        public int GetQueueCount() => _taskQueue.Count;

        private void ConsumerLoop()
        {
            System.Diagnostics.Debug.WriteLine("[报工流水线] 消费者线程启动");

            try
            {
                foreach (var task in _taskQueue.GetConsumingEnumerable())
                {
                    if (!_isRunning) break;
                    ProcessTask(task);
                }
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("[报工流水线] 消费者线程异常", ex);
            }

            System.Diagnostics.Debug.WriteLine("[报工流水线] 消费者线程退出");
        }

        /// <summary>
        /// Ends by queueing one result, success or failure. A record already in ToSuccess skips the
        /// upload; otherwise the upload must succeed before the report runs, and any failure is
        /// saved on the record.
        /// </summary>
        private void ProcessTask(ReportTask task)
        {
            var sw = Stopwatch.StartNew();
            var result = new ReportTaskResult { Data = task.Data};
            bool isUploaded = false;
            bool isReported = false;
            try
            {
                System.Diagnostics.Debug.WriteLine($"[报工流水线] 开始处理: {task.Data.HostCodeStr}");

                // 如果 DB 已有同主机号的未成功记录，复用其 Id（走更新而非插入）
                ReuseExistingRecord(task.Data);

                // 若已报工成功（码可重新打印但不需要重新报工）则跳过
                isReported = task.Data.ReportResult == ReportResult.ToSuccess;

                // isReported is read after ReuseExistingRecord, so a stored ToSuccess state
                // carries over to this task.
                if (!isReported)
                {
                    // 第一步：上传防伪码数据
                    try
                    {
                        if (!AppRuntime.Service.Resolve<WOSecurityController>().UploadSecurity(task.Data))
                            throw new ValidationException($"上传防伪系统失败：未返回上传结果");
                    }
                    catch (Exception ex)
                    {
                        // This Fail state stays on the record and is saved by the outer catch. The
                        // rethrown message already contains the inner text.
                        task.Data.RequestResult = RequestResult.Fail;
                        throw new Exception($"上传防伪系统失败：{ex.InnerException?.Message ?? ex.Message}", ex);
                    }
                    isUploaded = true;
                    task.Data.RequestResult = RequestResult.Success;
                }

                // 前置任务
                AppRuntime.Service.Resolve<IWipTaskReport>().StartDispatchTask(task.WorkOrderNo, task.ProcessId, task.IdentityId);

                // 第二步：执行报工
                task.Data.ReportResult = ReportResult.Default;
                // The last argument passes whether this task performed the upload.
                var udi = AppRuntime.Service.Resolve<WOSecurityController>().SecurityTaskReport(
                    task.Data,
                    task.ManufactureDate,
                    task.Data.HostCodeStr,
                    task.WorkOrderNo,
                    task.ProcessId,
                    task.IdentityId,
                    task.StationId,
                    true,//任务日志
                    task.PoorQty,
                    task.SelectParams,
                    true,
                    1,
                    isUploaded);

                sw.Stop();
                result.Success = true;
                result.Udi = udi;
                result.ElapsedMs = sw.ElapsedMilliseconds;

                System.Diagnostics.Debug.WriteLine($"[报工流水线] 报工成功: {task.Data.HostCodeStr}, 耗时 {sw.ElapsedMilliseconds}ms");
            }
            catch (Exception ex)
            {
                sw.Stop();
                result.Success = false;
                // After an upload, the inner exception's message is preferred. For example, a
                // report failing with inner message X records X rather than the wrapper's text.
                result.ErrorMessage = isUploaded ? ex.InnerException?.Message ?? ex.Message : ex.Message;
                result.ElapsedMs = sw.ElapsedMilliseconds;

                // 报工/上传失败时保存记录
                try
                {
                    // ToSuccess when the upload ran or the record was already ToSuccess, otherwise
                    // Success. A later task for the same host code then reads ToSuccess through
                    // ReuseExistingRecord and skips the upload.
                    task.Data.ReportResult = isUploaded || isReported ? ReportResult.ToSuccess : ReportResult.Success;
                    task.Data.FailReason = result.ErrorMessage;
                    task.Data.ProcessId = task.ProcessId;
                    task.Data.StationId = task.StationId;
                    RepositoryFactory.Save(task.Data);
                }
                catch (Exception saveEx)
                {
                    // A save failure is only logged, so the result is still queued.
                    AppRuntime.Logger.Error("[报工流水线] 保存失败状态时出错: " + task.Data.HostCodeStr, saveEx);
                }

                AppRuntime.Logger.Error("[报工流水线] 报工失败: " + task.Data.HostCodeStr, ex);
                System.Diagnostics.Debug.WriteLine("[报工流水线] 报工失败: " + task.Data.HostCodeStr + ", 错误: " + result.ErrorMessage);
            }

            _resultQueue.Enqueue(result);
        }

        /// <summary>
        /// 如果数据库中已存在同主机号的记录，将当前 data 的 Id 设为该记录的 Id。
        /// 这样 Submit 就会走 Update 路径修改原记录，而非插入新记录。
        /// </summary>
        private static void ReuseExistingRecord(WOSecurity data)
        {
            // Without a host code nothing is looked up, and the record keeps its own Id and state.
            if (string.IsNullOrEmpty(data.HostCodeStr)) return;

            // The host code is trimmed for the lookup, and only the first match is used.
            var existing = AppRuntime.Service.Resolve<SecurityController>()
                .GetByCodes(new System.Collections.Generic.List<string> { data.HostCodeStr.Trim() })
                .FirstOrDefault();

            if (existing == null) return;

            // 复用已有记录的 Id
            data.Id = existing.Id;
            data.RequestResult = existing.RequestResult;
            // Any stored state other than ToSuccess becomes Success, so only ToSuccess survives
            // the reuse.
            data.ReportResult = existing.ReportResult == ReportResult.ToSuccess ? ReportResult.ToSuccess : ReportResult.Success;
            data.PersistenceStatus = PersistenceStatus.Modified;
            System.Diagnostics.Debug.WriteLine($"[报工流水线] 主机号 {data.HostCodeStr} 已有未成功记录 Id={existing.Id}，改为更新");
        }

        /// <summary>
        /// Stop runs first, so the consumer has ended, or has had five seconds to end, before the
        /// queue is disposed.
        /// </summary>
        public void Dispose()
        {
            Stop();
            _taskQueue?.Dispose();
        }
    }
}

/*
 * Moves security-code reporting off the UI thread: EnqueueTask places ReportTask items in a
 * bounded queue, and one background consumer thread takes them in order, starts the WIP dispatch
 * task and calls WOSecurityController.SecurityTaskReport for each. Processed tasks yield a
 * ReportTaskResult, successful or failed, in a result queue that the UI polls with DequeueResults,
 * which raises OnResultReady per result. Failed reports are also saved on the record as Fail with
 * their reason. Start must come before EnqueueTask; Stop or Dispose ends the consumer, and Start
 * may restart it with a new queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using CYVIVO.Domain;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.Services;
using CYVIVO.Wpf.MES.Security.V2.Models;
using ReportTaskResult = CYVIVO.Wpf.MES.Security.V2.Models.ReportTaskResult;

namespace CYVIVO.Wpf.MES.Security.V2.Services
{
    /// <summary>
    /// 报工流水线服务 - 生产者-消费者模式
    /// 将报工业务相关内容移动到独立的线程，解耦UI线程
    /// </summary>
    public class ReportPipelineService : IDisposable
    {
        /// <summary>
        /// Bounded to 100 pending tasks; not readonly because Start swaps in a new collection after
        /// a Stop.
        /// </summary>
        private BlockingCollection<ReportTask> _taskQueue = new BlockingCollection<ReportTask>(100);
        /// <summary>
        /// Unbounded; filled by the consumer thread and drained only through DequeueResults.
        /// </summary>
        private readonly ConcurrentQueue<ReportTaskResult> _resultQueue = new ConcurrentQueue<ReportTaskResult>();
        private Thread _consumerThread;
        /// <summary>
        /// Volatile so the consumer thread sees the write from Stop without locking.
        /// </summary>
        private volatile bool _isRunning;

        /// <summary>
        /// 报工结果回调 - 在UI线程中触发
        /// </summary>
        public event Action<ReportTaskResult> OnResultReady;

        /// <summary>
        /// 启动流水线
        /// </summary>
        public void Start()
        {
            if (_isRunning) return;
            // A collection marked complete by Stop rejects further adds, so a restart needs a
            // fresh one; tasks left in the old one are not carried over.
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

            Debug.WriteLine("[报工流水线] 已启动");
        }

        /// <summary>
        /// 停止流水线
        /// </summary>
        public void Stop()
        {
            if (!_isRunning) return;
            // Clearing the flag first makes the consumer stop after its current task even if tasks
            // are still queued; CompleteAdding then wakes a consumer blocked on an empty queue.
            _isRunning = false;

            _taskQueue.CompleteAdding();
            _consumerThread?.Join(5000);

            Debug.WriteLine("[报工流水线] 已停止");
        }

        /// <summary>
        /// 投递报工任务（快速返回，不阻塞UI）
        /// </summary>
        public bool EnqueueTask(ReportTask task)
        {
            if (!_isRunning)
            {
                AppRuntime.Logger.Warn("报工流水线未启动，任务被拒绝");
                return false;
            }

            // Waits up to 100 ms for room; if 100 tasks are still pending after that, the task is
            // dropped and false is returned.
            if (!_taskQueue.TryAdd(task, 100))
            {
                AppRuntime.Logger.Warn($"报工队列已满({_taskQueue.Count}条)，任务被丢弃");
                return false;
            }

            Debug.WriteLine($"[报工流水线] 任务入队: {task.Data.HostCodeStr}, 队列积压 {_taskQueue.Count} 条");
            return true;
        }

        /// <summary>
        /// 在UI线程中批量处理报工结果（避免UI线程频繁切换）
        /// </summary>
        public int DequeueResults(int maxCount = 10)
        {
            int count = 0;
            // At most maxCount results per call; e.g. with 25 pending and the default 10, three
            // calls return 10, 10 and 5. Handlers run on the thread that calls this.
            while (count < maxCount && _resultQueue.TryDequeue(out var result))
            {
                OnResultReady?.Invoke(result);
                count++;
            }
            return count;
        }

        /// <summary>
        /// 获取当前队列积压数量
        /// </summary>
        public int GetQueueCount() => _taskQueue.Count;

        /// <summary>
        /// 消费者线程主循环
        /// </summary>
        private void ConsumerLoop()
        {
            Debug.WriteLine("[报工流水线] 消费者线程启动");

            try
            {
                // Blocks while the queue is empty, and ends once CompleteAdding has been called
                // and the queue is drained.
                foreach (var task in _taskQueue.GetConsumingEnumerable())
                {
                    if (!_isRunning) break;
                    ProcessTask(task);
                }
            }
            catch (Exception ex)
            {
                // An exception reaching here ends the loop and the consumer thread.
                AppRuntime.Logger.Error("[报工流水线] 消费者线程异常", ex);
            }

            Debug.WriteLine("[报工流水线] 消费者线程退出");
        }

        /// <summary>
        /// 处理单个报工任务（在子线程中执行）
        /// </summary>
        private void ProcessTask(ReportTask task)
        {
            var sw = Stopwatch.StartNew();
            var result = new ReportTaskResult { Data = task.Data };

            try
            {
                Debug.WriteLine($"[报工流水线] 开始处理: {task.Data.HostCodeStr}");

                // 调度任务
                var wipTask = AppRuntime.Service.Resolve<IWipTaskReport>();
                // The dispatch task starts before the report, and a failure here is handled like a
                // report failure.
                wipTask.StartDispatchTask(task.WorkOrderNo, task.ProcessId, task.IdentityId);

                // 报工 - 先置为 Processing 状态
                task.Data.ReportResult = ReportResult.Processing;
                var controller = AppRuntime.Service.Resolve<WOSecurityController>();
                var udi = controller.SecurityTaskReport(task.Data, task.ManufactureDate,
                    task.Data.HostCodeStr, task.WorkOrderNo, task.ProcessId,
                    task.IdentityId, task.StationId, true, task.PoorQty, task.SelectParams, true);

                sw.Stop();
                result.Success = true;
                result.Udi = udi;
                result.ElapsedMs = sw.ElapsedMilliseconds;

                Debug.WriteLine($"[报工流水线] 报工成功: {task.Data.HostCodeStr}, 耗时 {sw.ElapsedMilliseconds}ms");
            }
            catch (Exception ex)
            {
                sw.Stop();
                result.Success = false;
                // Prefers the inner exception's message when there is one.
                result.ErrorMessage = ex.InnerException?.Message ?? ex.Message;
                result.ElapsedMs = sw.ElapsedMilliseconds;

                // 失败，设置并显著写在安全码明细页面（ReportResult.Fail = 1）
                try
                {
                    task.Data.ReportResult = ReportResult.Fail;
                    task.Data.FailReason = result.ErrorMessage;
                    // Process and station are copied from the task, so the saved failed record
                    // shows where it failed.
                    task.Data.ProcessId = task.ProcessId;
                    task.Data.StationId = task.StationId;
                    RepositoryFactory.Save(task.Data);
                }
                catch (Exception saveEx)
                {
                    // A save failure is only logged; the result still goes to the queue with the
                    // report's own error.
                    AppRuntime.Logger.Error($"[报工流水线] 保存失败状态时出错: {task.Data.HostCodeStr}", saveEx);
                }

                AppRuntime.Logger.Error($"[报工流水线] 报工失败: {task.Data.HostCodeStr}", ex);
                Debug.WriteLine($"[报工流水线] 报工失败: {task.Data.HostCodeStr}, 错误: {result.ErrorMessage}");
            }

            // 将结果存入结果队列（UI线程会定期拉取）
            _resultQueue.Enqueue(result);
        }

        public void Dispose()
        {
            // Stops the consumer before disposing the task queue.
            Stop();
            _taskQueue?.Dispose();
        }
    }
}

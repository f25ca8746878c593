/*
 * Runs label printing on one background STA thread fed by a bounded queue, and reports each result
 * back on the UI thread. Enqueue starts the worker on first use. The worker takes jobs one at a
 * time, calls their Print action, and posts Completed to the main thread. Shutdown or Dispose
 * stops new jobs with CompleteAdding, after which the worker drains what is left and resets the
 * BarTender engine cache. Also configures the print view's commands and detail fields. Its start
 * command lets the job start only while the dispatch task is Executing and a login check passes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media.TextFormatting;
using DevExpress.Xpf.Editors;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Core.EvtatroTemplates;
using CYVIVO.Domain;
using CYVIVO.Equipments;
using CYVIVO.MES.LoadItems.ViewModels;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.MES.Editors;
using CYVIVO.Wpf.MES.Security;
using CYVIVO.Wpf.MES.TaskManagement.Reports.Commands;
using CYVIVO.Wpf.MES.TaskManagement.Reports.Prints;

namespace CYVIVO.Wpf.MES.WIP.Prints
{
    /// <summary>
    /// 单个打印任务
    /// </summary>
    public class PrintJob
    {
        /// <summary>
        /// 标签说明
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 执行打印
        /// </summary>
        public Action Print { get; set; }

        /// <summary>
        /// 打印完成回调（成功/失败 + 结果文本）
        /// </summary>
        public Action<bool, string> Completed { get; set; }
    }

    /// <summary>
    /// 打印作业队列
    /// 最多缓存 MaxQueueCount 条，超出直接拒绝
    /// </summary>
    public class PrintJobQueue : IDisposable
    {
        /// <summary>
        /// This is the capacity of the blocking collection. Once 200 jobs are waiting, a further
        /// Enqueue returns false at once instead of blocking the caller.
        /// </summary>
        public const int MaxQueueCount = 200;

        private readonly BlockingCollection<PrintJob> _jobs = new BlockingCollection<PrintJob>(MaxQueueCount);
        private readonly object _startLock = new object();

        private Thread _thread;
        /// <summary>
        /// The flag is volatile so the unlocked first check in EnsureWorker sees writes made by
        /// Shutdown or Dispose on other threads.
        /// </summary>
        private volatile bool _isRunning;

        /// <summary>
        /// The instance is created lazily on the first read of Current. Lazy's default mode is
        /// thread-safe, so concurrent first callers get the same queue.
        /// </summary>
        private static readonly Lazy<PrintJobQueue> _current =
            new Lazy<PrintJobQueue>(() => new PrintJobQueue());

        public static PrintJobQueue Current => _current.Value;

        /// <summary>
        /// 当前队列中等待执行的任务数（不含正在执行的）
        /// </summary>
        public int PendingCount => _jobs.Count;

        /// <summary>
        /// 添加打印任务到队列
        /// </summary>
        /// <returns>入队成功返回 true；队列已满返回 false</returns>
        public bool Enqueue(PrintJob job)
        {
            if (job == null) throw new ArgumentNullException(nameof(job));
            if (job.Print == null) throw new ArgumentException("打印作业没有打印动作", nameof(job));

            // The worker is started before adding, so a job accepted here always has a consumer
            // thread running for it.
            EnsureWorker();

            try
            {
                // Without a timeout, TryAdd never waits: it returns false immediately when the
                // collection already holds MaxQueueCount items.
                if (!_jobs.TryAdd(job))
                {
                    AppRuntime.Logger.Warn("打印队列已满，作业被拒绝：" + job.Name);
                    return false;
                }
            }
            catch (InvalidOperationException ex)
            {
                // TryAdd throws InvalidOperationException after CompleteAdding, so jobs offered
                // after Shutdown or Dispose are logged and refused here.
                AppRuntime.Logger.Warn("打印队列已停止，作业被拒绝：" + job.Name + "，" + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 预热打印队列（提前创建打印线程和 BarTender 引擎）
        /// </summary>
        public void WarmUp()
        {
            EnsureWorker();
        }

        private void EnsureWorker()
        {
            // This is double-checked locking. The cheap volatile read skips the lock once running,
            // and the second check under _startLock stops two racing callers from each starting a
            // thread.
            if (_isRunning) return;

            lock (_startLock)
            {
                if (_isRunning) return;

                _isRunning = true;

                _thread = new Thread(WorkerLoop)
                {
                    Name = "LabelPrintQueue",
                    IsBackground = true, // 随程序退出，不阻塞进程结束
                    Priority = ThreadPriority.BelowNormal
                };
                // The apartment state must be set before Start; calling it afterwards throws, so
                // these two lines cannot be swapped.
                _thread.SetApartmentState(ApartmentState.STA);
                _thread.Start();
            }
        }

        private void WorkerLoop()
        {
            // 提前创建 BarTender 引擎，后续打印直接复用
            BarTenderEngineCache.Prewarm();

            try
            {
                // GetConsumingEnumerable blocks while the queue is empty. It ends only after
                // CompleteAdding has been called and every remaining job has been taken, so queued
                // jobs still print during shutdown.
                foreach (var job in _jobs.GetConsumingEnumerable())
                {
                    var success = false;
                    string error = null;
                    var sw = Stopwatch.StartNew();

                    try
                    {
                        job.Print();
                        success = true;
                    }
                    catch (Exception ex)
                    {
                        // The inner exception's message is preferred when one exists, so a wrapped
                        // failure reports the underlying cause in the callback text.
                        error = (ex.InnerException ?? ex).Message;
                        AppRuntime.Logger.Error("打印失败：" + job.Name, ex);
                    }
                    finally
                    {
                        sw.Stop();

                        // 输出到调试窗口
                        Debug.WriteLine(
                            $"[打印队列] {job.Name} {(success ? "成功" : "失败")}，" +
                            $"耗时 {sw.ElapsedMilliseconds}ms，剩余 {_jobs.Count} 条");

                        // Calling this from finally means Completed fires for every job,
                        // successful or not. On success the error text is null.
                        NotifyCompleted(job, success, error);
                    }
                }
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("打印队列线程异常退出", ex);
            }
            finally
            {
                // 线程退出（停止服务）时才关闭 BarTender
                BarTenderEngineCache.Reset();
            }
        }

        /// <summary>
        /// Results are posted with InvokeAsync, which does not wait, so a slow UI callback never
        /// holds up the next print. Exceptions thrown by the callback are caught and logged on the
        /// UI thread. A failure to post at all is logged here on the worker thread.
        /// </summary>
        private static void NotifyCompleted(PrintJob job, bool success, string error)
        {
            if (job.Completed == null) return;

            try
            {
                ClientRuntime.MainThread.InvokeAsync(() =>
                {
                    try
                    {
                        job.Completed(success, error);
                    }
                    catch (Exception ex)
                    {
                        AppRuntime.Logger.Error("打印结果回调处理失败：" + job.Name, ex);
                    }
                });
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("打印结果无法回调到界面：" + job.Name, ex);
            }
        }

        /// <summary>
        /// 停止队列（程序退出时调用）
        /// </summary>
        /// <param name="timeout">等待队列内作业完成的最长时间</param>
        public bool Shutdown(TimeSpan timeout)
        {
            // Calling Shutdown when the worker was never started, or again after a previous call,
            // returns true without touching the collection.
            if (!_isRunning) return true;

            _isRunning = false;

            // The IsAddingCompleted guard keeps this step from running twice when Shutdown follows
            // Dispose, or the reverse.
            if (!_jobs.IsAddingCompleted)
                _jobs.CompleteAdding();   // 不再接收新任务，消费线程可排空后退出

            // Join returns false when the worker is still printing or draining after the timeout.
            // The thread is a background thread, so an unfinished worker does not keep the process
            // alive.
            return _thread == null || _thread.Join(timeout);
        }

        public void Dispose()
        {
            // Unlike Shutdown, Dispose does not join the worker. The thread finishes draining on
            // its own.
            _isRunning = false;
            if (!_jobs.IsAddingCompleted)
                _jobs.CompleteAdding();
        }
    }

    /// <summary>
    /// Declares the print detail view: its authorization type, the three commands, and the field
    /// groups shown in the detail form.
    /// </summary>
    public class PrintViewModelViewConfig : WPFViewConfig<PrintViewModel>
    {
        protected override void ConfigView()
        {
            this.View.AssignAuthorize(typeof(PrintViewModel));

            this.View.UseCommands(typeof(CollectRestartCommand), typeof(ChangeWorkOrderCommand), typeof(PrintStartJobCommand));
            this.View.UseDetail(6);
            using (this.View.OrderProperties(1))
            {
                using (this.View.DeclareGroup(string.Empty))
                {
                    // Tips and Error sit in the unnamed group ahead of the work-order fields, and
                    // both use dedicated editors.
                    this.View.Property(p => p.Tips).UseEditor("TipsEditor").ShowInDetail(0, 6, null, true);
                    this.View.Property(p => p.Error).UseEditor("ErrorEditor").ShowInDetail(0, 6, null, true);
                }

                using (this.View.DeclareGroup("工单信息".L10N(), null, true))
                {
                    // Every work-order field is read-only here. Only the work order number has a
                    // custom editor.
                    this.View.Property(p => p.WorkOrder.No).HasLabel("工单号").UseEditor("WorkOrderEditor").ShowInDetail(null, 2).Readonly();
                    this.View.Property(p => p.WorkOrder.Product.Name).HasLabel("产品名称").ShowInDetail(null, 2).Readonly();
                    this.View.Property(p => p.WorkOrder.PlanQty).HasLabel("计划数量").ShowInDetail(null, 2).Readonly();
                    this.View.Property(p => p.WorkOrder.Product.Code).HasLabel("产品编码").ShowInDetail(null, 2).Readonly();
                    this.View.Property(p => p.WorkOrder.Product.SpecificationModel).HasLabel("产品型号").ShowInDetail(null, 2).Readonly();
                }

                using (this.View.DeclareGroup("打印信息".L10N(), null, false))
                {
                    this.View.Property(p => p.IsMedicalDevice).ShowInDetail(null, 1).Show(ShowInWhere.All);
                    this.View.Property(p => p.PrintTemplate).ShowInDetail(null, 1).Show(ShowInWhere.All).UseDataSource((Domain.Entity o, PagingInfo c, string e) =>
                    {
                        // The template lookup passes the paging info and the string argument
                        // straight through to GetSnPrintTemplates, with an empty first argument.
                        return AppRuntime.Service.Resolve<EvtatroPrintTemplateController>().GetSnPrintTemplates(string.Empty, c, e);
                    });
                    this.View.Property(p => p.NumberRule).ShowInDetail(null, 1).Show(ShowInWhere.All).UseDataSource((Domain.Entity o, PagingInfo c, string e) =>
                    {
                        // The number-rule list is limited to RuleType.PackageBox rules and loads
                        // their view properties eagerly.
                        return AppRuntime.Service.Resolve<NumberRuleExtController>().GetByType(RuleType.PackageBox, c, e, new EagerLoadOptions().LoadWithViewProperty());
                    });
                    this.View.Property(p => p.ProductBatch).ShowInDetail(null, 2).Show(ShowInWhere.All);

                    // OnTaskReportClickHandle is shown as a button labelled 报工 rather than as a
                    // data field.
                    this.View.Property(p => p.OnTaskReportClickHandle).UseButtonEditor(t => { t.Text = "报工"; }).Show(ShowInWhere.All);
                    this.View.Property(p => p.PrintQueueTips).HasLabel("打印队列").ShowInDetail(null, 1).Readonly();
                    this.View.Property(p => p.PrintAfterConfirm).HasLabel("确定后再打印").ShowInDetail(null, 1).Show(ShowInWhere.All).UseCheckEditor();
                    this.View.Property(p => p.ValidateLoadItem).HasLabel("校验上料").ShowInDetail(null, 1).Show(ShowInWhere.All).UseCheckEditor();
                }


            }

        }
    }

    /// <summary>
    /// 开始作业命令
    /// </summary>
    [Command(ImageName = "Play", Label = "开始作业", ToolTip = "开始作业", GroupType = CommandGroupType.Business)]
    public class PrintStartJobCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            var viewModel = ((LogicalView)view).Current as PrintViewModel;
            // The command is enabled only when the current item is a PrintViewModel whose
            // DispatchTask exists and has status Executing. A null task or any other status
            // disables it.
            return base.CanExecute(view) && viewModel != null && viewModel.DispatchTask != null && viewModel.DispatchTask.TaskStatus == DispatchTaskStatus.Executing;
        }

        public override void Execute(DetailLogicalView view)
        {
            // The login parameter names this command's label and the PrintViewModel type and model
            // label, so the check is made against this screen and command.
            var parameter = new InitLoginModel()
            {
                ParentType = "",
                CommandName = this.Label,
                FullName = typeof(PrintViewModel).FullName,
                ModelName = CommonModel.Entities.Find(typeof(PrintViewModel)).Label,
                ModelType = typeof(PrintViewModel).FullName,
                Platform = 1,
            };

            var login = new LoginViewModel(parameter);
            // When the login check does not pass, the method returns before touching the view
            // model, so no job starts.
            if (!login.IsPass) return;

            var current = ((LogicalView)view).Current as PrintViewModel;

            // The LoginViewModel that passed the check is handed to StartJob along with the
            // current view model.
            current.StartJob(login);
        }
    }
}

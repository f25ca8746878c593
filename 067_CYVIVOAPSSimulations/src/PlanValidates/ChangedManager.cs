/*
 * Coordinates the strategies registered on it when plan data changes. A call to
 * AutoProcessDataChanged with a command and the exception data stores both and captures the
 * caller's SynchronizationContext. It then hands the work to AsyncHelper.Invoke, where each
 * strategy's AutoProcessDataChanged result is recorded under the strategy's type. Back on the
 * captured context, each strategy that has a recorded result gets ProcessDataChangedCompleted with
 * that flag. Failures are passed to Error on the same context, Completed is raised on both paths,
 * and then IsRunning and CurrentCommand are reset so the next run can start.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.EventMessages;
using CYVIVO.Threading;


namespace CYVIVO.APS.Simulations.PlanValidates {
    /// <summary>
    /// 计划数据变动通知Strategy
    /// </summary>
    public class ChangedManager {
        #region 属性定义

        /// <summary>
        /// 是否运行中
        /// </summary>
        protected bool IsRunning = false;


        /// <summary>
        /// 数据变更时通知的策略列表
        /// </summary>
        protected List<SuperStrategy> ChangedStrategyList { get; set; }

        /// <summary>
        /// 通知各个策略数据处理的结果
        /// </summary>
        /// <remarks>
        /// 键表示策略对象的类型
        /// </remarks>
        protected Dictionary<Type, bool> DicProcessResult { get; set; }

        /// <summary>
        /// 当前需要处理的计划异常信息
        /// </summary>
        /// <remarks>
        /// 保存维护好的计划异常信息
        /// </remarks>
        protected List<TaskExceptionViewModel> ProcessDataList { get; set; }
		
        /// <summary>
        /// 处理过程中出现异常时触发。
        /// </summary>
        /// <remarks>
        /// <para>事件处理器接受两个参数：</para>
        /// <list type="number">
        /// <item><term><see cref="SchedulingCommand"/></term><description>出现异常时正在处理的排程命令。</description></item>
        /// <item><term><see cref="Exception"/></term><description>出现的异常。</description></item>
        /// </list>
        /// </remarks>
        public Action<SchedulingCommand, Exception> Error { get; set; }

        /// <summary>
        /// 处理过程结束时触发。
        /// </summary>
        public Action<SchedulingCommand> Completed { get; set; }

        /// <summary>
        /// 计划通知的排程命令
        /// </summary>
        /// <remarks>
        /// 保存通知计划更改时对应的排程命令信息
        /// </remarks>
		private SchedulingCommand CurrentCommand { get; set; }
        #endregion

        #region methods

        /// <summary>
        /// ProcessDataList stays null until the first run assigns it.
        /// </summary>
        public ChangedManager() {
            ChangedStrategyList = new List<SuperStrategy>();
            DicProcessResult = new Dictionary<Type, bool>();
        }

        /// <summary>
        /// 增加计划通知
        /// </summary>
        /// <param name="newStrategy">策略对象</param>
        public void AddStrategy(SuperStrategy newStrategy) {
            // The Contains check keeps each strategy in the list at most once, so it is notified
            // only once per run.
            if (!ChangedStrategyList.Contains(newStrategy)) {
                ChangedStrategyList.Add(newStrategy);
            }
        }

        /// <summary>
        /// 移除计划通知
        /// </summary>
        /// <param name="newStrategy">策略对象</param>
        public void RemoveStrategy(SuperStrategy newStrategy) {
            if (ChangedStrategyList.Contains(newStrategy)) {
                ChangedStrategyList.Remove(newStrategy);
            }
        }

        #region 数据量变动自动处理

        /// <summary>
        /// 数据量变动自动处理
        /// </summary>
        /// <param name="cmd">排程命令</param>
        /// <param name="processDataList">处理的数据集合</param>
        public virtual void AutoProcessDataChanged(SchedulingCommand cmd,List<TaskExceptionViewModel> processDataList) {
            // A call that arrives while a run is still in progress is ignored: nothing is queued
            // and no Error or Completed callback is raised for it.
            if (IsRunning == false) {
                // The context is captured on the calling thread before the work moves off it, so
                // the completion and error callbacks can later be marshalled back to that thread.
                var uiContext = SynchronizationContext.Current;
                IsRunning = true;
                ProcessDataList = processDataList;
                CurrentCommand = cmd;

                // The snapshots are read once here, so both the processing phase and the
                // completion phase work on the same collection.
                var snapshots = cmd.Snapshots;
                AsyncHelper.Invoke(() => {
                    try {
                        try {

                            //执行业务逻辑操作的方法
                            AutoProcessDataChanged(snapshots);

                            // Send blocks the worker until completion has run on the captured
                            // context. An exception there is reported through UIError inside the
                            // lambda, so it does not reach the outer catch.
                            uiContext.Send((obj) => {
                                try {
                                    ProcessDataChangedCompleted(snapshots);
                                }
                                catch (Exception ex) {
                                    UIError(ex);
                                }
                            }, null);
                         }
                        catch (Exception ex) {
                            // The error is reported first and then rethrown. The finally block
                            // still runs, so Completed is raised after Error. Because UIError
                            // clears CurrentCommand, Completed receives null on this path.
                            uiContext.Send(UIError, ex);
                            throw;
                        }
                    }
                    finally {
                        //完成架构处理
                        try {
                            // Completed is raised on the captured context on both the success and
                            // the failure paths.
                            uiContext.Send(UICompleted, null);
                        }
                        finally {
							// The reset sits in an inner finally, so a Completed handler that
							// throws still leaves the manager able to start another run.
							IsRunning = false;
                            CurrentCommand = null;
                        }
                    }
                });

            }
        }


        /// <summary>
        /// 数据量变动自动处理
        /// </summary>
        /// <param name="snapshots">排程快照集合</param>
        protected virtual void AutoProcessDataChanged(SchedulingSnapshotCollection snapshots) {
            //循环通知策略数据变动
            foreach (var strategy in ChangedStrategyList) {
                //通知策略数据变化
                DicProcessResult[strategy.GetType()] = strategy.AutoProcessDataChanged(snapshots, ProcessDataList);
            }
        }

        /// <summary>
        /// 数据处理完成后的逻辑处理
        /// </summary>
        /// <param name="snapshots">排程快照集合</param>
        protected virtual void ProcessDataChangedCompleted(SchedulingSnapshotCollection snapshots) {
            // Strategies run in registration order here, in the same order used during processing.
            foreach (var strategy in ChangedStrategyList) {
                var success = false;
                var type = strategy.GetType();
                // Only strategies with a recorded result are notified. Results are keyed by type
                // and the dictionary is never cleared, so two strategies of the same type share
                // one entry, and an entry from an earlier run is reused.
                if (DicProcessResult.TryGetValue(type, out success)) {
                    strategy.ProcessDataChangedCompleted(snapshots, ProcessDataList, success);
                }
            }
        }

        #endregion
        #region UI error

        /// <summary>
        /// 将数据操作过程中发生的异常抛给数据操作的发起者
        /// </summary>
        /// <param name="ex">异常对象</param>
        void UIError(object ex) {
            // A value that is not an Exception arrives as null. Clearing CurrentCommand here means
            // later callbacks in this run see no command.
            Error?.Invoke(CurrentCommand, ex as Exception);
            CurrentCommand = null;
        }

        void UICompleted(object ex) {
            // The parameter is unused; only the current command is passed on.
            Completed?.Invoke(CurrentCommand);
        }
        #endregion
        #endregion
    }
}

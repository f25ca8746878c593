/*
 * Checks and then applies splits of planned tasks onto MES work orders, in two stages. TaskSplit
 * is the check before the split: it reports each detail's online-but-unfinished quantity and its
 * finished quantity. TaskSplited then lowers each work order's planned quantity and closes any
 * work order whose new plan is already covered by finished plus scrapped output. Both stages first
 * log the raw request in a separate transaction. For each plan task they run the same main check,
 * which resolves the task union and its details, and the same detail check, which matches a detail
 * to its work order and judges its state and dispatch tasks. Failures are collected into one
 * SplitPlanResult per plan task instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CYVIVO.Core.DispatchTasks;
using CYVIVO.Core.Logs;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.EventMessages.Release;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using Newtonsoft.Json;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.Interfaces.ApsTasks
{
    /// <summary>
    /// The private helpers mark a shared SplitPlanResult as failed in place, so each caller checks
    /// IsSuccess after a step rather than catching exceptions.
    /// </summary>
    public class TaskSplitController : DomainController, IPlanTaskSplit
    {
        /// <summary>
        /// 执行拆分前事务
        /// </summary>
        public IReadOnlyList<SplitPlanResult> TaskSplit(IReadOnlyList<SplitPlanData> splitPlanDatas)
        {
            var splitResults = new List<SplitPlanResult>();

            // A null input gives an empty list; otherwise one result is returned per input plan
            // task, in input order.
            if (splitPlanDatas == null)
            {
                return splitResults;
            }

            //拆分前将请求的数据保存到日志,方便排查问题
            SaveTaskSplitLog(splitPlanDatas);

            var okMsg = "拆分前执行成功!".L10N();
            // Each plan task is handled on its own: a failure or exception in one sets only that
            // task's result, and the loop goes on to the next.
            foreach (var splitPlanSubData in splitPlanDatas)
            {
                SplitPlanResult curSplitResult = new SplitPlanResult();
                try
                {
                    //验证计划数据, 如果有异常信息，说明不能继续执行
                    var taskUnionDetails = ValidataSplitPlanData(splitPlanSubData, curSplitResult);
                    // Validation only ever sets IsSuccess to false, never to true, so this tests
                    // whether any main or detail check failed. The continue still runs the finally
                    // block, so a failed result is returned too.
                    if (curSplitResult.IsSuccess == false)
                    {
                        continue;
                    }

                    //所有工单检验都通过了
                    foreach (var detail in splitPlanSubData.Details)
                    {
                        // Validation has already matched each submitted detail to an entry with a
                        // non-null work order, which is why neither value is null-checked here.
                        var curTaskUnionDetail = taskUnionDetails.FirstOrDefault(x => x.DetailId == detail.DetailId);
                        var curWorkOrder = curTaskUnionDetail.WorkOrder;

                        //计算出新的原上线数量及已完工数量
                        var onlineAmount = curWorkOrder.OnlineQty - curWorkOrder.FinishQty;
                        var finishedAmount = curWorkOrder.FinishQty;

                        var splitDetailResult = CreateSplitDetailResult(detail.DetailId, detail.ProcessTechOrderCode, onlineAmount, finishedAmount, okMsg);
                        curSplitResult.Details.Add(splitDetailResult);
                    }

                    //检验全部都能通过时，设置返回结果
                    if (curSplitResult.IsSuccess)
                    {
                        // Success is set only here, after every detail is reported, so the main
                        // message is the success text only when no check failed.
                        SetSplitPlanMainResult(curSplitResult, true, okMsg, splitPlanSubData.PlanTaskId);
                    }
                }
                catch (Exception ex)
                {
                    //异常时，设置返回结果
                    var exMsg = "拆分前执行异常: {0}".L10nFormat(ex.Message);
                    // An exception, including one thrown during validation, marks only this plan
                    // task failed and appends its text to any message already on the result;
                    // detail entries that were already added stay.
                    SetSplitPlanMainResult(curSplitResult, false, exMsg, splitPlanSubData.PlanTaskId);
                }
                finally
                {
                    // This runs on the success, continue and exception paths alike, so each input
                    // item produces exactly one result.
                    splitResults.Add(curSplitResult);
                }
            }

            return splitResults;
        }

        /// <summary>
        /// 将拆分前的数据保存到日志表
        /// </summary>
        private void SaveTaskSplitLog(IReadOnlyList<SplitPlanData> splitPlanDatas)
        {
            //使用独立事务写入日志, 不影响后续事务的提交与回滚
            using (var scope = DbAccesserFactory.AutonomousTransactionScope("MES", IsolationLevel.Unspecified))
            {
                // The whole request is stored in one log row before any validation, so rejected
                // input is recorded as well.
                var strData = JsonConvert.SerializeObject(splitPlanDatas);
                var logString = "拆分前数据列表:{0}".L10nFormat(strData);
                var interfaceLog = new InterfaceLog() { Name = "IPlanTaskSplit", Method = "TaskSplit", ControllerName = "TaskSplitController", InputValue = logString };
                RepositoryFactory.Save(interfaceLog);
                // The call to this method sits outside the per-task try block, so an exception
                // while serialising or saving the log escapes TaskSplit itself.
                scope.Complete();
            }
        }

        /// <summary>
        /// 验证拆分前提交的数据
        /// </summary>
        private EntityList<TaskUnionDetail> ValidataSplitPlanData(SplitPlanData splitPlanData, SplitPlanResult splitPlanResult)
        {
            //检验计划任务数据
            var taskUnionDetails = ValidataSplitPlanDataMain(splitPlanData, splitPlanResult);

            //检验计划任务明细
            ValidataSplitPlanDataDetails(splitPlanData.Details, splitPlanResult, taskUnionDetails, splitPlanData.PlanTaskId);

            // The detail check runs even when the main check has already failed, and it gets the
            // same list that the caller later uses to find each detail's work order.
            return taskUnionDetails;
        }

        /// <summary>
        /// 拆分前-验证计划任务数据
        /// </summary>
        private EntityList<TaskUnionDetail> ValidataSplitPlanDataMain(SplitPlanData splitPlanData, SplitPlanResult splitPlanResult)
        {
            // Main-level failures go on the plan task's own Message, while detail failures become
            // separate detail entries.
            var (sbMessage, taskUnionDetails) = ValidataSplitPlanDataMainBase(splitPlanData.PlanTaskId);

            if (sbMessage.Length > 0)
            {
                SetSplitPlanMainResult(splitPlanResult, false, sbMessage.ToString(), splitPlanData.PlanTaskId);
            }

            return taskUnionDetails;
        }

        /// <summary>
        /// 拆分前-验证计划任务子数据
        /// </summary>
        private void ValidataSplitPlanDataDetails(List<SplitPlanDetail> splitDetails, SplitPlanResult splitPlanResult, EntityList<TaskUnionDetail> taskUnionDetails, string planTaskId)
        {
            //获取派工列表
            var workOrderIds = taskUnionDetails.Where(p => p.WorkOrder != null).Select(p => p.WorkOrderId).Distinct().ToList();
            // Dispatch tasks for all distinct non-null work orders are fetched in one call and
            // grouped by work order id, so each detail needs only a dictionary lookup. A work
            // order with no tasks has no key.
            var workOrderInfos = CreateWorkOrderInfoList(workOrderIds);
            var dispatchTaskInfos = AppRuntime.Service.Resolve<IWorkOrderTask>().WorkOrderTask(workOrderInfos);
            var dicTaskInfos = dispatchTaskInfos.GroupBy(p => p.WorkOrderId).ToDictionary(p => p.Key, p => p.ToList());

            //循环验证
            foreach (var detail in splitDetails)
            {
                // Every detail is checked, not just up to the first failure, so all failing
                // details are reported in one response.
                ValidataSplitPlanDataDetail(detail, splitPlanResult, taskUnionDetails, planTaskId, dicTaskInfos);
            }
        }

        /// <summary>
        /// Wraps each id in a WorkOrderInfo that has only WorkOrderId set, keeping input order; an
        /// empty list gives an empty list.
        /// </summary>
        private List<WorkOrderInfo> CreateWorkOrderInfoList(List<double> workOrderIds)
        {
            var workOrderInfos = new List<WorkOrderInfo>();
            workOrderIds.ForEach(p =>
            {
                var woInfo = new WorkOrderInfo() { WorkOrderId = p };
                workOrderInfos.Add(woInfo);
            });
            return workOrderInfos;

        }

        private void ValidataSplitPlanDataDetail(SplitPlanDetail detail, SplitPlanResult splitPlanResult, EntityList<TaskUnionDetail> taskUnionDetails, string planTaskId, Dictionary<double, List<DispatchTaskInfo>> dicTaskInfos)
        {
            var (sbMessage, curWorkOrder) = ValidataSplitDataDetailBase(detail.DetailId, detail.ProcessTechOrderCode, taskUnionDetails, dicTaskInfos);
            if (sbMessage.Length > 0)
            {
                var splitDetailResult = CreateSplitDetailResult(detail.DetailId, detail.ProcessTechOrderCode, 0, 0, sbMessage.ToString());
                splitPlanResult.Details.Add(splitDetailResult);
                // The empty message means only IsSuccess and PlanTaskId change; the reason stays
                // in the detail entry.
                SetSplitPlanMainResult(splitPlanResult, false, string.Empty, planTaskId);
            }
        }

        /// <summary>
        /// 执行拆分事务
        /// </summary>
        public IReadOnlyList<SplitPlanResult> TaskSplited(IReadOnlyList<SplitedPlanData> splitedPlanDatas)
        {
            var splitResults = new List<SplitPlanResult>();

            if (splitedPlanDatas == null)
            {
                return splitResults;
            }

            //拆分前将请求的数据保存到日志,方便排查问题
            SaveTaskSplitedLog(splitedPlanDatas);

            var okMsg = "拆分执行成功!".L10N();
            foreach (var splitedPlanSubData in splitedPlanDatas)
            {
                SplitPlanResult curSplitResult = new SplitPlanResult();
                try
                {
                    //验证计划数据, 如果有异常信息，说明不能继续执行
                    var taskUnionDetails = ValidataSplitedPlanData(splitedPlanSubData, curSplitResult);
                    // As in TaskSplit, no work order of this plan task is touched if any of its
                    // details failed validation.
                    if (curSplitResult.IsSuccess == false)
                    {
                        continue;
                    }

                    //验证通过时, 进行工单更新
                    using (var scope = DbAccesserFactory.AutonomousTransactionScope("MES", IsolationLevel.Unspecified))
                    {
                        //循环处理所有拆分后的计划明细
                        foreach (var curSplitedDetail in splitedPlanSubData.Details)
                        {
                            //开始进行明细的拆分处理
                            //找到当前的更新工单
                            var curTaskUnionDetail = taskUnionDetails.FirstOrDefault(x => x.DetailId == curSplitedDetail.DetailId);
                            // Validation ensured this lookup finds an entry with a non-null work
                            // order.
                            var curWorkOrder = curTaskUnionDetail.WorkOrder;

                            //进行工单的更新, 并增加日志
                            SplitUpdateWrorkOrder(curWorkOrder, curSplitResult, curSplitedDetail, splitedPlanSubData.PlanTaskId);
                            // SplitUpdateWrorkOrder reports a failed save by marking the result
                            // rather than throwing. This check stops the loop, and the remaining
                            // details of this plan task are not processed.
                            if (!curSplitResult.IsSuccess)
                            {
                                break;
                            }

                            // The split stage reports zero quantities; only the check before the
                            // split fills them.
                            var splitDetailResult = CreateSplitDetailResult(curSplitedDetail.DetailId, curSplitedDetail.ProcessTechOrderCode, 0, 0, okMsg);
                            curSplitResult.Details.Add(splitDetailResult);
                        }

                        //检验全部都能通过时，设置返回结果
                        if (curSplitResult.IsSuccess)
                        {
                            //最后提交保存事务
                            scope.Complete();
                            // Complete is reached only when every detail was saved. On break or
                            // exception the scope is disposed without it, and each plan task uses
                            // its own scope.
                            SetSplitPlanMainResult(curSplitResult, true, okMsg, splitedPlanSubData.PlanTaskId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    //异常时，设置返回结果
                    var exMsg = "拆分执行异常: {0}".L10nFormat(ex.Message);
                    // An exception from inside the scope leaves through the using block first, so
                    // Complete has not been called when this result is set.
                    SetSplitPlanMainResult(curSplitResult, false, exMsg, splitedPlanSubData.PlanTaskId);
                }
                finally
                {
                    splitResults.Add(curSplitResult);
                }
            }

            return splitResults;
        }

        /// <summary>
        /// 将拆分后的数据保存到日志表
        /// </summary>
        private void SaveTaskSplitedLog(IReadOnlyList<SplitedPlanData> splitedPlanDatas)
        {
            //使用独立事务写入日志, 不影响后续事务的提交与回滚
            using (var scope = DbAccesserFactory.AutonomousTransactionScope("MES", IsolationLevel.Unspecified))
            {
                // As with the first log, the full request is stored before validation and outside
                // the per-task try block, so a failure here escapes TaskSplited.
                var strData = JsonConvert.SerializeObject(splitedPlanDatas);
                var logString = "拆分后数据列表:{0}".L10nFormat(strData);
                var interfaceLog = new InterfaceLog() { Name = "IPlanTaskSplit", Method = "TaskSplited", ControllerName = "TaskSplitController", InputValue = logString };
                RepositoryFactory.Save(interfaceLog);
                scope.Complete();
            }
        }

        /// <summary>
        /// 验证拆分后提交的数据
        /// </summary>
        private EntityList<TaskUnionDetail> ValidataSplitedPlanData(SplitedPlanData splitedPlanData, SplitPlanResult splitPlanResult)
        {
            //检验计划任务数据
            var taskUnionDetails = ValidataSplitedDataMain(splitedPlanData, splitPlanResult);

            //检验计划任务明细
            ValidataSplitedDataDetails(splitedPlanData.Details, splitPlanResult, taskUnionDetails, splitedPlanData.PlanTaskId);

            return taskUnionDetails;
        }

        /// <summary>
        /// 拆分后-验证计划任务数据
        /// </summary>
        private EntityList<TaskUnionDetail> ValidataSplitedDataMain(SplitedPlanData splitedPlanData, SplitPlanResult splitPlanResult)
        {
            // This is the same main check as the first stage, so both stages accept and reject
            // plan tasks by the same rules.
            var (sbMessage, taskUnionDetails) = ValidataSplitPlanDataMainBase(splitedPlanData.PlanTaskId);
            if (sbMessage.Length > 0)
            {
                SetSplitPlanMainResult(splitPlanResult, false, sbMessage.ToString(), splitedPlanData.PlanTaskId);
            }
            return taskUnionDetails;
        }

        /// <summary>
        /// 拆分后-验证计划任务子数据
        /// </summary>
        private void ValidataSplitedDataDetails(List<SplitedPlanDetail> splitedDetails, SplitPlanResult splitPlanResult, EntityList<TaskUnionDetail> taskUnionDetails, string planTaskId)
        {
            //获取派工列表
            var workOrderIds = taskUnionDetails.Where(p => p.WorkOrder != null).Select(p => p.WorkOrderId).Distinct().ToList();
            var workOrderInfos = CreateWorkOrderInfoList(workOrderIds);
            var dispatchTaskInfos = AppRuntime.Service.Resolve<IWorkOrderTask>().WorkOrderTask(workOrderInfos);
            var dicTaskInfos = dispatchTaskInfos.GroupBy(p => p.WorkOrderId).ToDictionary(p => p.Key, p => p.ToList());
            //循环验证
            foreach (var detail in splitedDetails)
            {
                ValidataSplitedDataDetail(detail, splitPlanResult, taskUnionDetails, planTaskId, dicTaskInfos);
            }
        }

        /// <summary>
        /// Adds a quantity check on top of the shared detail check; both messages can end up in one
        /// detail entry.
        /// </summary>
        private void ValidataSplitedDataDetail(SplitedPlanDetail detail, SplitPlanResult splitPlanResult, EntityList<TaskUnionDetail> taskUnionDetails, string planTaskId, Dictionary<double, List<DispatchTaskInfo>> dicTaskInfos)
        {
            var (sbMessage, curWorkOrder) = ValidataSplitDataDetailBase(detail.DetailId, detail.ProcessTechOrderCode, taskUnionDetails, dicTaskInfos);

            // curWorkOrder can be non-null even when the shared check failed, for example on a
            // rejected state, so the quantity message may be appended to that message.
            if (curWorkOrder != null)
            {
                //检验拆分后的数据
                if ((decimal)detail.PlanAmount > curWorkOrder.PlanQty || (decimal)detail.PlanAmount < curWorkOrder.OnlineQty)
                {
                    // Worked example: PlanQty 100 and OnlineQty 60 accept a new PlanAmount from 60
                    // to 100 and reject 50 or 120. The plan may only shrink, and never below what
                    // is already online.
                    sbMessage.Append("明细ID[{0}]对应的工单[{1}]的新计划数量必须<=原计划数量, 且新计划必须>=原上线数量!".L10nFormat(detail.DetailId, curWorkOrder.No));
                }
            }

            if (sbMessage.Length > 0)
            {
                var splitDetailResult = CreateSplitDetailResult(detail.DetailId, detail.ProcessTechOrderCode, 0, 0, sbMessage.ToString());
                splitPlanResult.Details.Add(splitDetailResult);
                SetSplitPlanMainResult(splitPlanResult, false, string.Empty, planTaskId);
            }
        }

        /// <summary>
        /// 更新工单数据
        /// </summary>
        private void SplitUpdateWrorkOrder(WorkOrder curWorkOrder,
                                           SplitPlanResult splitPlanResult,
                                           SplitedPlanDetail splitedPlanDetail,
                                           string planTaskId)
        {
            // This runs inside the caller's per-task scope. Any exception becomes a failed detail
            // entry here, so TaskSplited sees it through IsSuccess.
            try
            {
                // The split log is written before the quantity changes, and the edit event is
                // published only after the save returns.
                AppRuntime.Service.Resolve<WorkOrderController>().SaveWorkOrderLog(curWorkOrder.Id, WorkOrderLogType.Split, "APS拆分");

                //数据检验通过后，计划数量进行更新
                SplitWorkOrderProcess(curWorkOrder, (decimal)splitedPlanDetail.PlanAmount);

                // Because this save comes after SplitWorkOrderProcess, it stores the new PlanQty
                // and, when triggered, the closed state and finish date together.
                RepositoryFactory.Save(curWorkOrder);

                AppRuntime.EventBus.Publish(new WorkOrderEditEvent() { WorkOrder = curWorkOrder });
            }
            catch (Exception ex)
            {
                string ErrorMsg = "计划拆分保存工单失败: {0} ".L10nFormat(ex.Message);
                var splitDetailResult = CreateSplitDetailResult(splitedPlanDetail.DetailId, splitedPlanDetail.ProcessTechOrderCode, 0, 0, ErrorMsg);
                splitPlanResult.Details.Add(splitDetailResult);
                SetSplitPlanMainResult(splitPlanResult, false, string.Empty, planTaskId);
            }
        }

        /// <summary>
        /// 工单拆分处理
        /// </summary>
        /// <param name="wo">工单</param>
        /// <param name="planQty">计划数量</param>
        private void SplitWorkOrderProcess(WorkOrder wo, decimal planQty)
        {
            // PlanQty is set without further checks; the range against the old PlanQty and
            // OnlineQty was enforced during validation.
            wo.PlanQty = planQty;

            //已生产的总数 = 已完工 + 已报废
            if (wo.PlanQty <= (wo.FinishQty + wo.ScrapQty))
            {
                // Worked example: a new PlanQty of 80 with FinishQty 70 and ScrapQty 10 gives 80
                // <= 80, so the work order is closed; with ScrapQty 5 it stays open. The finish
                // date uses database time.
                var DbTime = RepositoryFactory.Find<WorkOrder>().GetDbTime();
                // OldState has to be copied before State is overwritten, or it would hold Closed.
                wo.OldState = wo.State;
                wo.State = WorkOrderState.Closed;
                wo.ActuFinishDate = DbTime;
                AppRuntime.Service.Resolve<WorkOrderController>().SaveWorkOrderLog(wo.Id, WorkOrderLogType.Finish, "APS拆分完工");
                AppRuntime.EventBus.Publish(new WorkOrderFinishedEvent() { WorkOrder = wo });
            }
        }

        /// <summary>
        /// 拆分-验证计划任务
        /// </summary>
        private (StringBuilder, EntityList<TaskUnionDetail>) ValidataSplitPlanDataMainBase(string planTaskId)
        {
            EntityList<TaskUnionDetail> taskUnionDetails = null;
            // Messages build up in one StringBuilder. A blank id is reported, but the lookup still
            // runs, so one id can collect two messages.
            var message = new StringBuilder();

            //1. 验证计划任务ID
            if (string.IsNullOrWhiteSpace(planTaskId))
            {
                message.Append("计划任务ID不能为空!".L10N());
            }

            //2. 验证计划任务数据
            var taskUnion = AppRuntime.Service.Resolve<ApsMesTaskController>().GetTaskUnion(planTaskId);
            // When no task union is found, the details stay null and the method returns at once,
            // handing that null list to the caller.
            if (taskUnion == null)
            {
                message.Append("计划任务ID[{0}]未找到计划任务关联!".L10nFormat(planTaskId));
                return (message, taskUnionDetails);
            }

            //3. 验证计划任务明细数据
            taskUnionDetails = taskUnion?.DetailList;
            // An empty detail list is reported as an error, but the list is still returned.
            if (taskUnionDetails == null || !taskUnionDetails.Any())
            {
                message.Append("计划任务ID[{0}]未找到计划任务明细!".L10nFormat(planTaskId));
            }

            return (message, taskUnionDetails);
        }

        /// <summary>
        /// 拆分-验证计划任务子数据
        /// </summary>
        private (StringBuilder, WorkOrder) ValidataSplitDataDetailBase(string detailId, string processTechOrderCode, EntityList<TaskUnionDetail> taskUnionDetails, Dictionary<double, List<DispatchTaskInfo>> dicTaskInfos)
        {
            // Required-field messages are collected first and do not stop the checks that follow.
            var message = new StringBuilder();
            WorkOrder curWorkOrder = null;

            //验证明细数据必填项
            if (string.IsNullOrWhiteSpace(detailId))
            {
                message.Append("明细ID不能为空!".L10N());
            }
            if (string.IsNullOrWhiteSpace(processTechOrderCode))
            {
                message.Append("工艺单编号不能为空!".L10N());
            }

            //验证数据库中是否有对应的明细-工单数据
            if (taskUnionDetails == null || !taskUnionDetails.Any())
            {
                // With no details the method returns with only the required-field messages, since
                // the main check has already reported the missing details.
                return (message, curWorkOrder);
            }

            //验证数据存在性
            var curTaskUnionDetail = taskUnionDetails.FirstOrDefault(x => x.DetailId == detailId && x.ProcessTechOrderCode == processTechOrderCode);
            // A detail must match on both DetailId and ProcessTechOrderCode, and the first such
            // entry is used.
            if (curTaskUnionDetail == null)
            {
                message.Append("明细ID[{0}]未找到计划任务明细实体!".L10nFormat(detailId));
                return (message, curWorkOrder);
            }

            //验证工单存在性
            curWorkOrder = curTaskUnionDetail.WorkOrder;
            if (curWorkOrder == null)
            {
                message.Append("明细ID[{0}]未找到关联的工单实体!".L10nFormat(detailId));
                return (message, curWorkOrder);
            }
            else if (!(curWorkOrder.State != WorkOrderState.Abort && curWorkOrder.State != WorkOrderState.Closed) || curWorkOrder.State == WorkOrderState.Finish)
            {
                // The condition above reduces to this: Abort, Closed or Finish rejects the split.
                // The work order is still returned, so callers can add further checks.
                message.Append("明细ID[{0}]对应的工单[{1}]状态为[{2}],不能拆分!".L10nFormat(detailId, curWorkOrder.No, curWorkOrder.State));
                return (message, curWorkOrder);
            }


            //状态为生产中且存在任务单时不允许拆分
            if (curWorkOrder.State == WorkOrderState.Producing)
            {
                // A producing work order is rejected if it has any dispatch task at all. With none
                // it passes, and the Released check below is skipped.
                if (dicTaskInfos.TryGetValue(curWorkOrder.Id, out var taskInfos) && taskInfos.Any())
                {
                    message.Append("明细ID[{0}]对应的工单[{1}]存在生产中的任务单,不能拆分!".L10nFormat(detailId, curWorkOrder.No));
                }
                return (message, curWorkOrder);
            }

            if (curWorkOrder.State == WorkOrderState.Released)
            {
                //为发放时, 只有存在已合并的情况下不允许拆分
                if (dicTaskInfos.TryGetValue(curWorkOrder.Id, out var taskInfos) && taskInfos.Any(p => p.MergedStatus == 2))
                {
                    // A released work order is rejected only for dispatch tasks whose MergedStatus
                    // is 2, and their distinct numbers are listed. Other states, and released
                    // orders without such tasks, pass with no dispatch check.
                    var taskNos = taskInfos.Where(p => p.MergedStatus == 2).Select(p => p.No).Distinct().Concat(";");
                    message.Append("明细ID[{0}]对应的工单[{1}]关联的任务单:[{2}]存在合并关系，请先在派工管理解除合并关系再执行,不能拆分!".L10nFormat(detailId, curWorkOrder.No, taskNos));
                }
            }

            return (message, curWorkOrder);
        }

        /// <summary>
        /// 创建明细结果
        /// </summary>
        private SplitDetailResult CreateSplitDetailResult(string detailId, string processTechOrderCode, decimal onlineAmount, decimal finishedAmount, string message)
        {
            // Only the check before the split passes real quantities here; all other callers pass
            // zero.
            var curSplitResult = new SplitDetailResult();
            curSplitResult.DetailId = detailId;
            curSplitResult.ProcessTechOrderCode = processTechOrderCode;
            curSplitResult.Message = message;
            curSplitResult.OnlineAmount = onlineAmount;
            curSplitResult.FinishedAmount = finishedAmount;
            return curSplitResult;
        }

        /// <summary>
        /// 设置拆分主数据结果
        /// </summary>
        private void SetSplitPlanMainResult(SplitPlanResult splitPlanResult, bool resultFlg, string message, string planTaskId)
        {
            // IsSuccess and PlanTaskId are overwritten on every call, so callers pass true only
            // after checking that nothing has failed.
            splitPlanResult.IsSuccess = resultFlg;
            if (!string.IsNullOrWhiteSpace(message))
            {
                // Messages are appended with no separator, so several failures on one plan task
                // run together; blank text leaves Message unchanged.
                splitPlanResult.Message += message;
            }
            splitPlanResult.PlanTaskId = planTaskId;
        }
    }
}

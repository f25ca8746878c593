/*
 * Cancels earlier plan releases. For each plan task it checks the stored task union, its details
 * and their work orders, then closes every linked work order, marks the union and its details
 * deleted, and reports per-detail results. Failures are written into the shared ReleasePlanResult
 * through SetReleasePlanMainResult instead of being thrown, and callers test IsSuccess after each
 * step. All plans run in one autonomous scope that is completed only when every plan succeeded.
 * The input and the results are each logged in their own scope.
 */
using Newtonsoft.Json;
using CYVIVO.Core.DispatchTasks;
using MergedStatus = CYVIVO.MES.TaskManagement.Dispatchs.MergedStatus;
using CYVIVO.Core.Logs;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.EventMessages.Release;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CYVIVO.MES.Interfaces.ApsTasks
{
    /// <summary>
    /// 任务下达--控制器
    /// </summary>
    public partial class TaskReleaseController
    {
        /// <summary>
        /// 任务取消下达
        /// </summary>
        /// <param name="cancelReleasePlanDatas">取消下达传入数据</param>
        /// <returns>取消下达传出数据</returns>
        public IReadOnlyList<ReleasePlanResult> TaskCancelRelease(IReadOnlyList<CancelReleasePlanData> cancelReleasePlanDatas)
        {
            using (DataAuths.LoadAll())
            {
                // The input is logged before any work, in a separate scope, so it survives even
                // when the cancellation scope below is not completed.
                this.SaveTaskCancelReleaseLog(cancelReleasePlanDatas); //记录接口日志

                List<ReleasePlanResult> results;
                bool isAutonomousFinish = true;
                // One scope covers all plans in the request, so a single failed plan leaves every
                // plan uncommitted, even those whose results report success.
                using (var scope = DbAccesserFactory.AutonomousTransactionScope())
                {
                    results = this.TaskCancelReleasePlanResult(cancelReleasePlanDatas);

                    foreach (var result in results)
                    {
                        if (!result.IsSuccess)
                        {
                            isAutonomousFinish = false;
                            break;
                        }
                    }

                    // isAutonomousFinish stays true only when no result has IsSuccess false, which
                    // includes the case of an empty request.
                    if (isAutonomousFinish) scope.Complete();
                }

                // The results are logged after the outer scope has been disposed, in a new scope,
                // so the log is written whether or not the cancellation was committed.
                this.SaveTaskCancelReleasePlanResult(results); //保存日志
                return results;
            }
        }

        /// <summary>
        /// 写取消下达结果日志
        /// </summary>
        /// <param name="cancelReleasePlanResults">取消下达结果</param>
        private void SaveTaskCancelReleasePlanResult(IReadOnlyList<ReleasePlanResult> cancelReleasePlanResults)
        {
            using (var scope = DbAccesserFactory.AutonomousTransactionScope())
            {
                // This log uses the same Name, Method and text prefix as the input log, so the two
                // entries differ only in their serialized content.
                string resultContent = JsonConvert.SerializeObject(cancelReleasePlanResults);

                string inputValue = StringExtension.L10nFormat("取消下达计划任务数据:{0}", resultContent);

                InterfaceLog log = new InterfaceLog
                {
                    Name = I_PLAN_TASK_RELEASE,
                    Method = "TaskCancelRelease",
                    ControllerName = TASK_RELEASE_CONTROLLER,
                    InputValue = inputValue,
                };

                RepositoryFactory.Save(log);
                scope.Complete();
            }
        }

        /// <summary>
        /// 保存取消下达日志
        /// </summary>
        /// <param name="cancelReleasePlanDatas">取消下达数据</param>
        private void SaveTaskCancelReleaseLog(IReadOnlyList<CancelReleasePlanData> cancelReleasePlanDatas)
        {
            using (var scope = DbAccesserFactory.AutonomousTransactionScope())
            {
                string taskContent = JsonConvert.SerializeObject(cancelReleasePlanDatas);
                string inputValue = StringExtension.L10nFormat("取消下达计划任务数据:{0}", taskContent);

                InterfaceLog log = new InterfaceLog
                {
                    Name = I_PLAN_TASK_RELEASE,
                    Method = "TaskCancelRelease",
                    ControllerName = TASK_RELEASE_CONTROLLER,
                    InputValue = inputValue,
                };

                RepositoryFactory.Save(log);
                scope.Complete();
            }
        }

        /// <summary>
        /// 任务取消下达得到下达结果
        /// </summary>
        /// <param name="cancelReleasePlanDatas">取消下达传入数据</param>
        /// <returns>取消下达传出数据</returns>
        private List<ReleasePlanResult> TaskCancelReleasePlanResult(IReadOnlyList<CancelReleasePlanData> cancelReleasePlanDatas)
        {
            var releasePlanResults = new List<ReleasePlanResult>();
            string successMessage = StringExtension.L10N("取消下达成功!");
            foreach (var cancelReleaseData in cancelReleasePlanDatas)
            {
                // Each plan gets its own result object, so one plan's failure does not change the
                // outcome of another.
                var curReleasePlanResult = new ReleasePlanResult();
                var taskPlanId = cancelReleaseData.PlanTaskId;
                try
                {
                    //数据验证
                    TaskUnion taskUnion = this.ValidataCancelReleasePlanData(cancelReleaseData, curReleasePlanResult);
                    // A failed validation has already filled in the messages. The continue still
                    // runs the finally block, so the result is added.
                    if (!curReleasePlanResult.IsSuccess)
                    {
                        continue;
                    }

                    //标记删除关联表
                    taskUnion.PersistenceStatus = PersistenceStatus.Deleted;
                    if (!curReleasePlanResult.IsSuccess)
                    {
                        continue;
                    }

                    // The details come from the union loaded during validation, which was checked
                    // to be non-empty.
                    var taskUnionDetails = taskUnion.DetailList;
                    foreach (var taskUnionDetail in taskUnionDetails)
                    {
                        // Marking a detail deleted only changes its in-memory status; nothing is
                        // written until the save after the loop, and only if every detail
                        // succeeded.
                        taskUnionDetail.PersistenceStatus = PersistenceStatus.Deleted;
                        if (!curReleasePlanResult.IsSuccess)
                        {
                            break;
                        }

                        //取消下达工单
                        this.CancelReleaseWrorkOrder(taskUnionDetail, curReleasePlanResult, taskPlanId);
                        // Closing the order failed, so the remaining details are not processed;
                        // the details already handled keep their success rows.
                        if (!curReleasePlanResult.IsSuccess)
                        {
                            break;
                        }

                        // A success row is added for each detail whose work order was closed.
                        var curReleasePlanDetailResult = this.CreateReleaseDetailResult(taskUnionDetail.DetailId, taskUnionDetail.ProcessTechOrderCode, successMessage, taskUnionDetail.WorkOrder.No);
                        curReleasePlanResult.Details.Add(curReleasePlanDetailResult);
                    }

                    if (curReleasePlanResult.IsSuccess)
                    {
                        // Details are saved before the union that owns them, and both are saved
                        // only after every linked work order has been closed.
                        RepositoryFactory.Save(taskUnionDetails); //保存明细
                        RepositoryFactory.Save(taskUnion);
                        this.SetReleasePlanMainResult(curReleasePlanResult, true, successMessage, taskPlanId); //下达成功
                    }
                }
                catch (Exception ex)
                {
                    // An unexpected exception fails the whole plan, and its text is appended to
                    // the plan message.
                    string sError = StringExtension.L10nFormat("取消下达异常: {0}", ex.Message);
                    this.SetReleasePlanMainResult(curReleasePlanResult, false, sError, taskPlanId); //下达失败
                }
                finally
                {
                    // The finally block adds the result on every path: success, failure, continue
                    // and exception.
                    releasePlanResults.Add(curReleasePlanResult);
                }

            }

            return releasePlanResults;
        }

        /// <summary>
        /// 取消下达数据验证
        /// </summary>
        /// <param name="cancelReleaseData">取消下达全数据</param>
        /// <param name="releasePlanResult">验证结果数据</param>
        /// <returns>计划任务关联</returns>
        private TaskUnion ValidataCancelReleasePlanData(CancelReleasePlanData cancelReleaseData, ReleasePlanResult releasePlanResult)
        {
            // Plan-level problems are collected into one message and reported together instead of
            // stopping at the first one.
            StringBuilder stringBuffer = new StringBuilder();

            var taskPlanId = cancelReleaseData.PlanTaskId;

            //检查PlanTaskId是否为空
            if (string.IsNullOrWhiteSpace(taskPlanId))
            {
                stringBuffer.Append(StringExtension.L10N("计划任务ID不能为空"));
            }

            //验证Task是否存在
            TaskUnion taskUnion = AppRuntime.Service.Resolve<ApsMesTaskController>().GetTaskUnion(taskPlanId);
            // A missing union always adds a message, so the plan fails and the caller never
            // continues with the null union that is returned.
            if (taskUnion == null)
            {
                stringBuffer.Append(StringExtension.L10nFormat("根据计划任务ID[{0}]未找到计划任务关联实体!", taskPlanId));
            }
            else
            {
                //验证TaskUnionDetail是否存在
                var taskUnionDetails = taskUnion.DetailList;
                // A union with no details cannot be cancelled and is reported as a plan-level
                // error.
                if (taskUnionDetails.Count == 0)
                {
                    stringBuffer.Append(StringExtension.L10nFormat("根据计划任务ID[{0}]未找到计划任务明细!", taskPlanId));
                }
                else
                {
                    //明细数据验证
                    this.ValidataCancelReleaseDetails(taskUnionDetails, releasePlanResult, taskPlanId);
                }
            }

            //判断验证过程中是否出现错误
            if (stringBuffer.Length > 0)
            {
                // Only plan-level messages reach the plan result here; detail errors are written
                // as detail rows by ValidataCancelReleaseDetails, which sets the failure flag
                // without adding text.
                this.SetReleasePlanMainResult(releasePlanResult, false, stringBuffer.ToString(), taskPlanId); //下达失败
            }

            return taskUnion;
        }

        /// <summary>
        /// 验证明细数据
        /// </summary>
        /// <param name="taskUnionDetails">取消下达明细数据</param>
        /// <param name="releasePlanResult">验证结果数据</param>
        /// <param name="planTaskId">当前操作的计划ID</param>
        private void ValidataCancelReleaseDetails(EntityList<TaskUnionDetail> taskUnionDetails, ReleasePlanResult releasePlanResult, string planTaskId)
        {

            var stringBuffer = new StringBuilder();
            // Only details whose work order is loaded contribute an id, and Distinct avoids asking
            // twice for an order shared by several details.
            var woIds = taskUnionDetails.Where(p => p.WorkOrder != null).Select(p => p.WorkOrderId).Distinct().ToList();//工单Id
            //检查工单任务是否有未完成工序,任务单合并状态
            var woInfos = woIds.Select(p => new WorkOrderInfo() { WorkOrderId = p }).ToList();

            // Dispatch tasks for all orders are fetched in one call and then grouped by work order
            // id, so each detail's lookup below is a dictionary hit.
            IReadOnlyList<DispatchTaskInfo> dispatchtasks = AppRuntime.Service.Resolve<IWorkOrderTask>()
                .WorkOrderTask(woInfos);
            var woId_dispatchtasks = dispatchtasks
                .GroupBy(p => p.WorkOrderId).ToDictionary(p => p.Key, p => p.ToList()); //同一个工单关联的派工单

            foreach (var detail in taskUnionDetails)
            {
                // The buffer is reused, so it is cleared for each detail to keep one detail's
                // errors from leaking into the next row.
                stringBuffer.Clear();
                //判断工单是否存在
                var workOrder = detail.WorkOrder;
                if (workOrder == null)
                {
                    stringBuffer.Append(StringExtension.L10nFormat("明细ID[{0}]对应的工单实体不存在!", detail.DetailId));
                }

                //判断工单是否已经生产(0.发放状态 1冻结 2执行中 3完成 4关闭 5预发放)
                if (workOrder != null && workOrder.State != WorkOrderState.Release)
                {
                    stringBuffer.Append(StringExtension.L10nFormat("明细ID[{0}]对应的工单状态[{1}]不是发放, 不允许进行取消下达!"
                        , detail.DetailId
                        , workOrder.State.EnumToLabel()));
                }
                else if (workOrder != null && workOrder.OnlineQty > 0)
                {
                    // Because of the else-if, an order that is not in Release reports only its
                    // state; the online-quantity check applies only to Release orders.
                    stringBuffer.Append(StringExtension.L10nFormat("明细ID[{0}]对应的工单已在生产, 不允许进行取消下达!", detail.DetailId));
                }

                //客户化的取消下达校验
                if (workOrder != null)
                {
                    // An extension check that may add its own message; the detail id is passed so
                    // the message can name the detail.
                    string errorMessage = AppRuntime.Service.Resolve<TaskReleaseExtensionController>().CheckWorkOrderUplineState(workOrder, detail.DetailId);
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        stringBuffer.Append(errorMessage);
                    }

                    //判断工单是否已经派工,按工单获取派工单,同一个工单可能存在拆分派工(都是已派工状态,没有判断存不存在的必要) 
                    if (woId_dispatchtasks.TryGetValue(workOrder.Id, out var tasks) && tasks.Count > 0)
                    {
                        //判断任务单和任务单工序是否存在合并派工
                        if (tasks.Any(p => p.MergedStatus == (int)MergedStatus.Merged))
                        {
                            // Each merged dispatch task number appears once in the message.
                            var dispatchcodes = tasks.Where(p => p.MergedStatus == (int)MergedStatus.Merged).Select(p => p.No).Distinct().Concat(";");
                            stringBuffer.Append(StringExtension.L10nFormat("明细ID[{0}]对应的工单[{1}]关联的任务单:[{2}]存在合并关系，请先在派工管理解除合并关系再执行,不允许进行取消下达!", detail.DetailId, workOrder.No, dispatchcodes));
                        }
                    }
                }

                //判断验证过程中是否出现错误
                if (stringBuffer.Length > 0)
                {
                    // Each failing detail gets its own row carrying all of its messages, and the
                    // plan is marked failed with no added plan-level text.
                    var curReleasePlanDetailResult = this.CreateReleaseDetailResult(detail.DetailId, detail.ProcessTechOrderCode, stringBuffer.ToString(), detail?.WorkOrder?.No);
                    releasePlanResult.Details.Add(curReleasePlanDetailResult);
                    this.SetReleasePlanMainResult(releasePlanResult, false, string.Empty, planTaskId); //下达失败
                }
            }
        }

        /// <summary>
        /// 取消下达工单
        /// </summary>
        /// <param name="taskUnionDetail">取消下达明细数据</param>
        /// <param name="releasePlanResult">取消下达结果</param>
        /// <param name="planTaskId">当前操作的计划ID</param>
        private void CancelReleaseWrorkOrder(TaskUnionDetail taskUnionDetail, ReleasePlanResult releasePlanResult, string planTaskId)
        {
            try
            {
                //取消工单,返回
                var workOrder = taskUnionDetail.WorkOrder;
                // The current state is kept in OldState before the order is set to Closeed.
                workOrder.OldState = workOrder.State;
                workOrder.State = WorkOrderState.Closeed;
                RepositoryFactory.Save(workOrder);
                //保存工单日志
                AppRuntime.Service.Resolve<WorkOrderController>().SaveWorkOrderLog(workOrder.Id, WorkOrderLogType.CancelRelease, "APS取消发放");

                // The dispatch-task delete event is published only after the order is saved and
                // its log is written, and is not reached if either step throws.
                AppRuntime.EventBus.Publish(new DispatchTaskDeleteEvent() { WorkOrder = workOrder });   //删除派工单
            }
            catch (Exception ex)
            {
                // A failure while closing is reported as a detail row and fails the plan; the
                // caller sees IsSuccess false and stops processing the remaining details.
                string errorMeassage = StringExtension.L10nFormat("取消下达保存工单异常: {0} ", ex.Message);
                var curReleasePlanDetailResult = this.CreateReleaseDetailResult(taskUnionDetail.DetailId, taskUnionDetail.ProcessTechOrderCode, errorMeassage, taskUnionDetail.WorkOrder.No);
                releasePlanResult.Details.Add(curReleasePlanDetailResult);
                this.SetReleasePlanMainResult(releasePlanResult, false, string.Empty, planTaskId); //下达失败
            }
        }
    }
}

/*
 * Checks and applies changes to the planned start, planned end and resource of work orders that
 * have already been released. CheckModifyWoRelease only runs the validation, while ModifyWoRelease
 * logs the request, validates every entry and writes changes only when all entries pass.
 * ValidateModifyWoData loads the named work orders and their dispatch tasks once up front. It then
 * gives each input entry exactly one ModifyWoResult, in input order, whose IsSuccess is "Y" or
 * "N". Updates are saved inside a single autonomous transaction scope that is completed after the
 * last save.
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
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.Interfaces.ApsTasks
{
    /// <summary>
    /// 任务下达--控制器
    /// </summary>
    public partial class TaskReleaseController
    {
        /// <summary>
        /// 修改工单检查
        /// </summary>
        /// <param name="modifyWoDatas">修改工单数据</param>
        /// <returns>处理结果</returns>
        public IReadOnlyList<ModifyWoResult> CheckModifyWoRelease(IReadOnlyList<ModifyWoData> modifyWoDatas)
        {
            using (DataAuths.LoadAll())
            {
                // Nothing is written here, so a caller can preview the per-entry results that
                // ModifyWoRelease would return for the same data.
                return this.ValidateModifyWoData(modifyWoDatas);//检验工单是否满足修改申请条件
            }
        }

        /// <summary>
        /// 修改工单
        /// </summary>
        /// <param name="modifyWoDatas">完整修改工单</param>
        /// <returns>修改工单结果</returns>
        public IReadOnlyList<ModifyWoResult> ModifyWoRelease(IReadOnlyList<ModifyWoData> modifyWoDatas)
        {
            // The raw request is logged first, in its own autonomous scope, so it is recorded even
            // when validation rejects it or the update below throws.
            using (DataAuths.LoadAll())
            {
                //保存日志
                this.SaveModifyWoReleaseLog(modifyWoDatas);

                // Every entry is checked before anything is changed, so a rejected batch leaves
                // all work orders untouched.
                List<ModifyWoResult> modifyWoReleaseResults = this.ValidateModifyWoData(modifyWoDatas);//检验工单是否满足修改申请条件

                // One "N" result stops the whole batch. With an empty list, All returns true and
                // the loop below has nothing to apply.
                if (modifyWoDatas != null && modifyWoReleaseResults.All(p => p.IsSuccess == "Y"))
                {
                    // Distinct keeps the lookup to one row per number even when several entries
                    // name the same work order.
                    var woNos = modifyWoDatas.Select(x => x.WorkOrder).Distinct().ToList();

                    // The orders are loaded with their view properties eager-loaded; SplitContains
                    // receives the numbers and a query that takes a list of codes.
                    var woList = woNos.SplitContains(tempCodes => this.Query<WorkOrder>().Where(p => tempCodes.Contains(p.No)).ToList(loadOptions: new EagerLoadOptions().LoadWithViewProperty()));

                    using (var scope = DbAccesserFactory.AutonomousTransactionScope())
                    {
                        // Entries are applied in input order, so if two entries name the same work
                        // order, each one is saved in turn and the later entry's values are the
                        // ones left.
                        foreach (var dtl in modifyWoDatas)
                        {
                            WorkOrder wo = woList.FirstOrDefault(x => x.No == dtl.WorkOrder);
                            // Validation already required each number to exist, so a miss here
                            // skips the entry silently instead of failing it.
                            if (wo != null)
                            {
                                //修改工单信息
                                wo.PlanBeginDate = dtl.PlanStartTime;
                                wo.PlanEndDate = dtl.PlanEndTime;
                                wo.ResourceId = dtl.ResourceId;
                                // The hook runs after the dates and resource are assigned and
                                // before the save, so an override sees the new values and its own
                                // changes are saved with them.
                                this.SetWorkorderExt(wo);
                                RepositoryFactory.Save(wo);
                            }
                        }
                        // Complete is reached only after every save has returned; an exception
                        // from any save skips it.
                        scope.Complete();
                    }
                }

                // The same result list is returned whether or not the update ran, so a "Y" on
                // every entry is what tells the caller the changes were applied.
                return modifyWoReleaseResults;
            }
        }

        /// <summary>
        /// 设置工单扩展属性
        /// </summary>
        /// <param name="wo">工单对象</param>
        public virtual void SetWorkorderExt(WorkOrder wo)//赋值工单扩展属性
        { 
        }

        /// <summary>
        /// 写修改工单日志
        /// </summary>
        /// <param name="modifyWoDatas">修改工单数据</param>
        private void SaveModifyWoReleaseLog(IReadOnlyList<ModifyWoData> modifyWoDatas)
        {
            using (var scope = DbAccesserFactory.AutonomousTransactionScope())
            {
                // The whole request list is serialized as JSON into InputValue.
                string taskContent = JsonConvert.SerializeObject(modifyWoDatas);
                string inputValue = StringExtension.L10nFormat("修改工单数据:{0}", taskContent);

                InterfaceLog log = new InterfaceLog
                {
                    Name = I_PLAN_TASK_RELEASE,
                    Method = "ModifyWoRelease",
                    ControllerName = TASK_RELEASE_CONTROLLER,
                    InputValue = inputValue,
                };

                RepositoryFactory.Save(log);
                scope.Complete();
            }
        }

        /// <summary>
        /// 检验工单是否满足修改申请条件
        /// </summary>
        /// <param name="modifyWoDatas">接收数据</param>
        /// <returns>所有被修改工单信息集合</returns>
        private List<ModifyWoResult> ValidateModifyWoData(IReadOnlyList<ModifyWoData> modifyWoDatas)
        {
            List<ModifyWoResult> modifyWoReleaseResults = new List<ModifyWoResult>();    //完整的修改工单结果集
            // The numbers are kept in input order, including empty and repeated ones; an empty
            // number simply matches no order.
            List<string> woNos = modifyWoDatas.Select(p => p.WorkOrder).ToList();        //获取所有工单编号
            EntityList<WorkOrder> workOrders = new EntityList<WorkOrder>();
            // Work order numbers are queried in chunks of 1000, and each chunk's orders are added
            // to workOrders.
            for (int i = 0; i < Math.Ceiling(woNos.Count / 1000.0); i++)
            {
                // For 2,500 numbers, Math.Ceiling(2.5) gives 3 passes covering positions 0–999,
                // 1000–1999 and 2000–2499. For an empty list, no query runs.
                this.Query<WorkOrder>().Where(p => woNos.Skip(i * 1000).Take(1000).Contains(p.No)).ToList().ForEach(p => workOrders.Add(p));     //获取所有工单对象
            }

            var workOrderInfos = new List<WorkOrderInfo>();
            // Dispatch tasks are fetched in one call for every order that was found, and are then
            // filtered per entry below.
            workOrders.ForEach(p => { workOrderInfos.Add(new WorkOrderInfo() { WorkOrderId = p.Id }); });
            IReadOnlyList<DispatchTaskInfo> dispatchtasks = AppRuntime.Service.Resolve<IWorkOrderTask>()
                .WorkOrderTask(workOrderInfos);
            ModifyWoResult modifyWoReleaseResult;
            foreach (var data in modifyWoDatas)
            {
                // The result starts as "N" and is added to the list before any check runs, so
                // every exit path below leaves exactly one result per entry.
                modifyWoReleaseResult = new ModifyWoResult();
                modifyWoReleaseResult.TaskPlanID = data.TaskPlanID;
                modifyWoReleaseResult.IsSuccess = "N";   //默认是错误
                modifyWoReleaseResult.WorkOrder = data.WorkOrder;
                modifyWoReleaseResults.Add(modifyWoReleaseResult);
                //工单号为空
                if (StringExtension.IsNullOrEmpty(data.WorkOrder))
                {
                    modifyWoReleaseResult.Message = StringExtension.L10N("工单号不能为空");
                    continue;
                }
                // The checks run in a fixed order, and only the first failing check's message is
                // kept, because each failure continues to the next entry.
                var workOrder = workOrders.FirstOrDefault(p => p.No == data.WorkOrder);  //获取当前工单
                //工单不存在
                if (workOrder == null)
                {
                    modifyWoReleaseResult.Message = StringExtension.L10nFormat("工单号[{0}]不存在", data.WorkOrder);
                    continue;
                }
                //工单已经生产
                if (workOrder.State != WorkOrderState.Release)
                {
                    // Only orders still in Release state may be changed; any other state is
                    // rejected and reported with its label.
                    modifyWoReleaseResult.Message = StringExtension.L10nFormat("工单[{0}]的状态[{1}]不是发放, 不允许修改", workOrder.No, workOrder.State.EnumToLabel());
                    continue;
                }

                //工段调用获取上线状态,目前不允许修改上过线的工单,
                if (!string.IsNullOrEmpty(AppRuntime.Service.Resolve<TaskReleaseExtensionController>().CheckWorkOrderUplineState(workOrder, "")))
                {
                    // Any non-empty text from CheckWorkOrderUplineState rejects the entry; an
                    // empty detail id is passed because there is no plan detail in this flow.
                    modifyWoReleaseResult.Message = StringExtension.L10nFormat("工单[{0}]的上线状态不为空, 不允许修改", workOrder.No);
                    continue;
                }

                //检查派工单是否存在合并派工
                try
                {
                    // An order with no dispatch tasks skips the merge check and passes.
                    var tasks = dispatchtasks.Where(p => p.WorkOrderId == workOrder.Id).ToList();
                    if (tasks.Count > 0)
                    {
                        if (tasks.Any(p => p.MergedStatus == (int)MergedStatus.Merged))
                        {
                            // The message lists each merged dispatch task number once.
                            var mergedcodes = tasks.Where(p => p.MergedStatus == (int)MergedStatus.Merged).Select(p => p.No).Distinct().Concat(";");
                            modifyWoReleaseResult.Message = StringExtension.L10nFormat("工单[{0}]关联的任务单:[{1}]存在合并关系，请先在派工管理解除合并关系再修改", workOrder.No, mergedcodes);
                            continue;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception raised while checking dispatch tasks fails only this entry; its
                    // text becomes the message and the loop goes on.
                    modifyWoReleaseResult.Message = ex.Message;
                    continue;
                }

                //验证通过
                modifyWoReleaseResult.IsSuccess = "Y";  //成功
            }

            return modifyWoReleaseResults;
        }
    }
}

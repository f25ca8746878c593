/*
 * Builds and maintains the dispatch tasks of a work order, and looks up the AssociatedTask links
 * that tie a main material's process tasks to common-mode tasks. A work-order create or change
 * enters through WorkOrderGenerateDispathTask, which may delete the existing tasks. It then calls
 * GenerateWorkOrderDispatchTasks, which decides whether synced (IsSyntype) reporting applies. That
 * method builds the work order's own tasks with GenerateDispathTasks and any common-mode tasks
 * with GenerateCommonModeDispatchTasks, then links them with AssociatedTasks. It saves all three
 * lists in one "MES" transaction. GenerateDispathTasks picks a split by process, fixed quantity,
 * specification or a single task from the product-family config, then adds virtual-part tasks and
 * marks start and end tasks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Release;
using CYVIVO.Items;
using CYVIVO.MES.TaskManagement.Configs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.TaskManagement.TaskConfigs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using WorkOrderType = CYVIVO.Core.WorkOrders.WorkOrderType;

using WorkOrderState = CYVIVO.Core.WorkOrders.WorkOrderState;
namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 派工控制器
    /// </summary>
    public partial class DispatchController : DomainController, IDispatch
    {
        #region 待报工任务单信息

        /// <summary>
        /// 通过任务单ID获取任务单附属信息列表
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public virtual EntityList<AssociatedTask> GetAssociatedTaskListByTaskId(double taskId)
        {
            // Matches on the TaskId side of the link and eager-loads view properties; an unknown
            // id yields an empty list.
            return Query<AssociatedTask>().Where(p => p.TaskId == taskId).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过任务单信息获取任务相关信息
        /// </summary>
        /// <param name="dispatchTaskIds"></param>
        /// <returns></returns>
        public virtual EntityList<AssociatedTask> GetAssociatedTaskListByTask(List<double> dispatchTaskIds)
        {
            // The Contains over the id list filters all given TaskIds in one query; only the
            // DispatchTask reference is eager-loaded here, not view properties.
            return Query<AssociatedTask>().Where(p => dispatchTaskIds.Contains(p.TaskId)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(AssociatedTask.DispatchTaskProperty));
        }


        /// <summary>
        /// 查询指定任务单信息
        /// </summary>
        /// <param name="taskId">任务单Id</param>
        /// <returns></returns>
        public virtual AssociatedTask GetAssociatedTaskByMergeTaskId(double taskId)
        {
            // Returns null when no link exists; with several links for the task, which one comes
            // back is not fixed because no order is applied.
            return Query<AssociatedTask>().Where(p => p.TaskId == taskId).FirstOrDefault();
        }

        /// <summary>
        /// 通过关联任务单信息
        /// </summary>
        /// <param name="dispatchTaskId"></param>
        /// <returns></returns>
        public virtual EntityList<AssociatedTask> GetAssociatedDispatchTaskList(double dispatchTaskId)
        {
            // Filters on DispatchTaskId, the opposite side from GetAssociatedTaskListByTaskId, so
            // it finds the tasks linked under one dispatch task.
            return Query<AssociatedTask>().Where(p => p.DispatchTaskId == dispatchTaskId).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过合并任务单信息，查找合并的任务关联的任务单
        /// </summary>
        /// <param name="dispatchTaskIds"></param>
        /// <returns></returns>
        public virtual EntityList<AssociatedTask> GetAssociatedTasksOfMergedTask(List<double> dispatchTaskIds)
        {
            // The lambda runs GetAssociatedDispatchTaskList for each id that SplitContains hands
            // it, and SplitContains returns the matches as one list.
            return dispatchTaskIds.SplitContains((model) => GetAssociatedDispatchTaskList(model));
        }
        #endregion

        /// <summary>
        /// Entry point after a work order is added (isNew) or changed; it clears and rebuilds the
        /// order's dispatch tasks according to the dispatch-task config.
        /// </summary>
        public virtual void WorkOrderGenerateDispathTask(double workOrderId, bool isNew = false)
        {
            try
            {
                var config = GetDispatchTaskConfig();

                // With generation switched off in config nothing is created or deleted, whether
                // the work order is new or not.
                if (!config.IsGenerate)
                {
                    return;
                }

                // A new work order only gets tasks in Auto mode; in any other mode tasks are
                // created some other way.
                if (isNew && config.GenerateMode != ReportMode.Auto)
                {
                    return;
                }

                var deleted = false;

                // For a changed work order the existing tasks are marked deleted and saved before
                // regeneration starts, so the rebuilt set replaces them instead of adding to them.
                if (!isNew)
                {
                    var emptyDispatchTasks = GetDispatchTasks(workOrderId);

                    if (emptyDispatchTasks.Count > 0)
                    {
                        emptyDispatchTasks.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);

                        RepositoryFactory.Save(emptyDispatchTasks);

                        deleted = true;
                    }
                }

                // Regenerates in Auto mode, or in another mode when old tasks were just removed.
                // Example: in Manual mode a changed order that had 3 tasks gets rebuilt, while one
                // with none stays without tasks.
                if (config.GenerateMode == ReportMode.Auto || deleted)
                {
                    // isAccordConfig is passed as true, so the report rule's IsSyntype setting
                    // stays in force for common-mode main material.
                    GenerateWorkOrderDispatchTasks(workOrderId, true, config);
                }
            }
            catch
            {
                // Failures while changing a work order propagate to the caller; failures for a new
                // order are only logged, so adding the work order still succeeds.
                if (!isNew)
                {
                    throw;
                }
                AppRuntime.Logger.Error("{0}工单[{1}]生成任务单失败".FormatArgs(isNew ? "新增" : "修改", workOrderId));
            }
        }

        /// <summary>
        /// Pushes work-order changes onto tasks that already exist instead of regenerating them, so
        /// task ids and their links stay as they are.
        /// </summary>
        public virtual void WorkOrderUpdateDispathTask(WorkOrder workOrder, bool processBomDirty = false)
        {
            DispatchTaskConfigValue taskConfig = GetDispatchTaskConfig();
            if (!taskConfig.IsGenerate) return;
            EntityList<DispatchTask> taskList = GetDispatchTasks(workOrder.Id);
            if (taskList.Any())
            {
                taskList.ForEach(p =>
                {
                    // Workshop, resource and planned times are copied onto every task, including
                    // virtual-part tasks.
                    p.WorkShopId = workOrder.WorkShopId;
                    p.ResourceId = workOrder.ResourceId;
                    p.PlanBeginTime = workOrder.PlanBeginDate;
                    p.PlanEndTime = workOrder.PlanEndDate;
                    if (processBomDirty)
                    {
                        // Task BOM lines are rebuilt from scratch from the work order's process
                        // BOM, only when the caller reports that BOM as changed.
                        p.Boms.Clear();
                        // The condition is true whenever ProcessId has a value (the second test
                        // adds nothing), so a process task takes only the BOM lines of its own
                        // process.
                        if (p.ProcessId.HasValue || p.ProcessId > 0)
                        {
                            workOrder.ProcessBomList
                                .Where(f => f.ProcessId == p.ProcessId)
                                .ForEach(f =>
                                {
                                    var item = new TaskProcessBom();
                                    item.ItemId = f.ItemId;
                                    // Qty takes the per-unit SingleQty of the BOM line, not a
                                    // total.
                                    item.Qty = f.SingleQty;
                                    item.ProcessId = f.ProcessId.Value;
                                    p.Boms.Add(item);
                                });
                        }
                        else
                        {
                            // A task without a process receives every BOM line that belongs to any
                            // process; lines with no process are left out.
                            workOrder.ProcessBomList
                                .Where(f => f.ProcessId.HasValue)
                                .ForEach(f =>
                                {
                                    var item = new TaskProcessBom();
                                    item.ItemId = f.ItemId;
                                    item.Qty = f.SingleQty;
                                    item.ProcessId = f.ProcessId.Value;
                                    p.Boms.Add(item);
                                });
                        }
                    }
                });
                // Saved on its own, without the transaction scope that generation uses.
                RepositoryFactory.Save(taskList);
            }
        }

        #region 生成派工单
        /// <summary>
        /// Builds every dispatch task for one work order and saves them; isAccordConfig false turns
        /// off synced reporting for a common-mode main material even when its rule enables it.
        /// </summary>
        public virtual void GenerateWorkOrderDispatchTasks(double workOrderId, bool isAccordConfig, DispatchTaskConfigValue taskConfig)
        {
            // The number rule is checked first because task numbers are drawn from it when tasks
            // are initialised.
            if (taskConfig.NumberRule == null)
                throw new ValidationException("没有配置生成任务单单号规则".L10N());
            // Product, routing processes and view properties are eager-loaded because the checks
            // and generation below read them.
            var workOrder = RF.GetById<WorkOrder>(workOrderId, new EagerLoadOptions().LoadWith(WorkOrder.ProductProperty).LoadWith(WorkOrder.RoutingProcessListProperty).LoadWithViewProperty());

            if (workOrder == null)
                throw new ValidationException("工单为空".L10N());

            // Sample work orders quietly get no tasks, and no error is raised.
            if (workOrder.Type == WorkOrderType.Sample)
                return;//样板工单不生成生产任务

            if (!workOrder.Product.ProductFamilyId.HasValue)
                throw new ValidationException("产品[{0}]未维护产品族，请维护产品族及对应报工规则".L10nFormat(workOrder.ProductCode));

            var reportController = Resolve<ReportController>();

            var isSyntypeReport = false;

            // The report rule is looked up by the product family, which is why a missing family is
            // rejected just above.
            var taskConfigSync = reportController.GetReportRuleConfig(workOrder.Product.ProductFamilyId.GetValueOrDefault());
            if (taskConfigSync == null)
            {
                throw new ValidationException("未找到产品[{0}]报工规则配置，请在产品族中维护".L10nFormat(workOrder.ProductCode));
            }
            isSyntypeReport = taskConfigSync.IsSyntype;

            if (workOrder.IsCommonMode)
            {
                // A common-mode secondary material also follows the main material's rule. If the
                // main product's rule is synced, reporting becomes synced; a non-synced main rule
                // never turns it off.
                if (!workOrder.IsMainMaterial)
                {
                    //辅料配置共模比报工的案例，也需要同步主料的报工规则
                    var mainWorkorder = Resolve<WorkOrderController>().GetMainWorkOrder(workOrder.PlanNo);
                    var commonModeTaskConfig = reportController.GetReportRuleConfig(mainWorkorder.Product.ProductFamilyId.GetValueOrDefault());
                    if (commonModeTaskConfig == null)
                    {
                        throw new ValidationException("共模辅料的工单未找到共模主料产品[{0}]报工规则配置，请在产品族中维护".L10nFormat(mainWorkorder.ProductCode));
                    }
                    if (commonModeTaskConfig.IsSyntype)
                        isSyntypeReport = commonModeTaskConfig.IsSyntype;

                }
                else
                {
                    //如果生产操作设置了共模比报工，一个产品族只有共模主料的那一个，那就生成共模比报工方式
                    if (taskConfigSync.IsSyntype && !isAccordConfig)
                        isSyntypeReport = isAccordConfig;
                }
            }

            // Only the main material of a common-mode work order generates in common-mode fashion;
            // the same flag drives the generation of its secondary orders.
            var isCommonGenerate = workOrder.IsCommonMode && workOrder.IsMainMaterial;

            #region 生成当前工单派工单

            EntityList<DispatchTask> tasks = GenerateDispathTasks(workOrder, taskConfig, isCommonGenerate, isSyntypeReport);

            #endregion

            #region 生成共模工单派工单

            EntityList<DispatchTask> commonModeTasks = GenerateCommonModeDispatchTasks(workOrder, taskConfig, isCommonGenerate, isSyntypeReport);

            #endregion

            #region 生成共模比派工类型为工序时，主副料关联的任务单关系类型

            // Links are built only when synced reporting applies and common-mode tasks exist;
            // otherwise this list is empty.
            EntityList<AssociatedTask> associatedTaskList = AssociatedTasks(isSyntypeReport, tasks, commonModeTasks);

            #endregion

            // The three saves and the optional auto-dispatch share one transaction, so a failure
            // in any of them keeps all of them from being stored.
            using (var ts = DbAccesserFactory.TransactionScope("MES", IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(tasks);
                RepositoryFactory.Save(commonModeTasks);
                // Links refer to both main and common-mode tasks, so they are saved after both
                // task lists.
                RepositoryFactory.Save(associatedTaskList);
                if (taskConfig.IsAutoDispatch)
                {
                    // Only this work order's own tasks flagged IsAutoDispatch are dispatched;
                    // common-mode tasks are never auto-dispatched here.
                    var taskIds = tasks.Where(s => s.IsAutoDispatch).Select(s => s.Id).ToList();
                    this.DispatchTasks(taskIds);
                }
                // Without Complete the scope ends without committing, and none of the saves are
                // kept.
                ts.Complete();
            }
        }

        /// <summary>
        /// Links each main process task to the common-mode tasks on the same process and records
        /// their work-order numbers on the main task.
        /// </summary>
        private EntityList<AssociatedTask> AssociatedTasks(bool isSyntype, EntityList<DispatchTask> mainTasks, EntityList<DispatchTask> commonModeTasks)
        {
            var associatedTasks = new EntityList<AssociatedTask>();
            #region 生成共模比派工类型为工序时，主副料关联的任务单关系类型

            // No link is needed without synced reporting or without common-mode tasks, so an empty
            // list is returned with no checks.
            if (commonModeTasks.Count <= 0 || !isSyntype) return associatedTasks;


            //判断任务单是否能拆分
            if (mainTasks.All(p => !p.ProcessId.HasValue))
                throw new ValidationException("任务按共模比报工时，只能按工序任务拆分。请确认主料工单与辅料工单的工艺路线至少有设置一个相同的任务工序！".L10N());


            // Tasks without a process, such as virtual-part tasks or tasks of an unsplit order,
            // are skipped.
            mainTasks.Where(p => p.ProcessId.HasValue).ForEach(mainTask =>
            {
                var commonModeSameProcessTasks = commonModeTasks.Where(p => p.ProcessId == mainTask.ProcessId);

                commonModeSameProcessTasks.ForEach(task =>
                {
                    associatedTasks.Add(new AssociatedTask
                    {
                        DispatchTask = mainTask,
                        Task = task
                    });
                });
                // Numbers already in AssociatedWorkOrder go after the new ones and duplicates are
                // dropped. Example: tasks from A and B plus stored "A" give "A;B".
                var list = commonModeSameProcessTasks.Select(p => p.WorkOrder.No).ToList();
                if (!mainTask.AssociatedWorkOrder.IsNullOrEmpty())
                    list.Add(mainTask.AssociatedWorkOrder);
                mainTask.AssociatedWorkOrder = string.Join(";", list.Distinct());
            });
            #endregion
            // When processes exist but none matches a common-mode task, generation is refused
            // instead of saving unlinked tasks.
            if (!associatedTasks.Any())
                throw new ValidationException("任务按共模比报工时，只能按工序任务拆分。请确认主料工单与辅料工单的工艺路线至少有设置一个相同的任务工序！".L10N());
            return associatedTasks;
        }

        /// <summary>
        /// Generates tasks for the other work orders under the same plan number, only for a
        /// common-mode main material with synced reporting.
        /// </summary>
        private EntityList<DispatchTask> GenerateCommonModeDispatchTasks(WorkOrder workOrder, DispatchTaskConfigValue taskConfig, bool isCommonGenerate, bool isSyntypeReport)
        {
            var tasks = new EntityList<DispatchTask>();
            #region 生成共模工单派工单

            if (workOrder.IsCommonMode && workOrder.IsMainMaterial && isSyntypeReport)
            {
                var workOrders = Resolve<WorkOrderController>().GetCommonModeWorkOrders(workOrder.PlanNo);

                // Despite its name, this list holds the orders that are not in Released state; any
                // such order stops generation for the whole plan.
                var releasedWorkOrders = workOrders.Where(p => p.State != WorkOrderState.Released).ToList();

                if (releasedWorkOrders.Count > 0)
                    throw new ValidationException("计划单号[{0}]相关联的工单[{1}]非发放状态".L10nFormat(workOrder?.PlanNo, string.Join(",", releasedWorkOrders.Select(p => p.No))));
                var waitGenerateWos = new EntityList<WorkOrder>();
                workOrders.ForEach(wo =>
                {
                    // Orders that already have dispatch tasks are skipped, so running generation
                    // again does not duplicate their tasks.
                    if (!IsExistDispatchTask(p => p.WorkOrderId == wo.Id))
                        waitGenerateWos.Add(wo);
                });
                waitGenerateWos.ForEach(p =>
                {
                    // The secondary orders are generated with the main order's flags, not their
                    // own, so they share its reporting mode.
                    var waitAdd = GenerateDispathTasks(p, taskConfig, isCommonGenerate, isSyntypeReport);
                    tasks.AddRange(waitAdd);
                });
            }
            #endregion
            return tasks;
        }

        /// <summary>
        /// 生成派工任务单
        /// </summary>
        /// <param name="workOrder"></param>
        /// <param name="taskConfig"></param>
        /// <param name="isCommonGenerate"></param>
        /// <param name="isSyntypeReport"></param>
        /// <returns></returns>
        private EntityList<DispatchTask> GenerateDispathTasks(WorkOrder workOrder, DispatchTaskConfigValue taskConfig, bool isCommonGenerate, bool isSyntypeReport)
        {
            #region 根据产品族生成对应的派工单

            var taskList = new EntityList<DispatchTask>();
            // A null result means the work order is not to be split, and an empty list goes back;
            // otherwise Item1 is the family's task config and Item2 its report sync config.
            var validationResult = ValidationWorkOrder(workOrder, isCommonGenerate, isSyntypeReport);
            if (validationResult == null)
            {
                return taskList;
            }
            var familyConfig = validationResult.Item1;
            var taskSyncConfig = validationResult.Item2;

            var reportMode = taskSyncConfig.ReportMode;

            // Starts empty so that the start/end marking below finds nothing when the family does
            // not split by process.
            var processes = new EntityList<WorkOrderRoutingProcess>();
            if (reportMode == ReportMode.UnSet)
            {
                throw new ValidationException("请在产品族中配置报工方式".L10N());
            }

            EntityList<ProductSpecificationDetail> specificationDetail = null;

            if (familyConfig.BySpecification)
            {
                //查找工艺路线与产品是否有指定已发布的规格
                specificationDetail = Resolve<ProductSpecificationController>().GetProductSpecification(workOrder.ProductId)?.Details;
            }
            // Split priority: process first, then fixed quantity, then specification (only when
            // published details exist), else a single task; process splitting nests the other two
            // inside each process.
            if (familyConfig.ByProcess)
            {
                // Processes not flagged IsGenerateTask, repair processes and ArticlePart processes
                // get no task; ordering by Index makes the first and last entries the start and
                // end processes.
                processes = workOrder.RoutingProcessList.Where(p => p.IsGenerateTask && p.Process.Type != ProcessType.Repair && p.Process.Type != ProcessType.ArticlePart).OrderBy(p => p.Index).AsEntityList(); //维修工序不生成派工单，不良品修补工序不生成派工单
                GenerateByProcess(processes, workOrder, taskConfig, reportMode, familyConfig, specificationDetail, taskList, isSyntypeReport);
            }
            else if (familyConfig.ByQty)
            {
                GenerateByQty(workOrder, taskConfig, reportMode, familyConfig, specificationDetail, taskList, isSyntypeReport);
            }
            else if (familyConfig.BySpecification && specificationDetail != null && specificationDetail.Count > 0)
            {
                GenerateBySpecification(workOrder, taskConfig, reportMode, familyConfig, specificationDetail, taskList, workOrder.PlanQty, isSyntypeReport);
            }
            else
            {
                // ByProcess is always false on this path, and the single task carries the whole
                // planned quantity.
                var newTask = InitDispatchTask(workOrder, taskConfig, reportMode, isSyntypeReport, isProcess: familyConfig.ByProcess);
                newTask.DispatchQty = workOrder.PlanQty;

                taskList.Add(newTask);
            }

            //虚拟物料的派工单
            if (familyConfig.ByVirtualPart)
            {
                // Each virtual BOM line gets its own task in Manual report mode, whatever mode the
                // family sets, for the line's required quantity.
                workOrder.BomList.Where(f => f.IsVritualItem).ForEach(f =>
                {
                    var newTask = InitDispatchTask(workOrder, taskConfig, ReportMode.Manual, isSyntypeReport);
                    newTask.DispatchQty = f.RequireQty;
                    newTask.SingleQty = f.SingleQty;
                    newTask.IsVirtualPart = true;
                    newTask.VirtualPartCode = f.Item.Code;
                    newTask.VirtualPartName = f.Item.Name;
                    taskList.Add(newTask);
                });
            }
            #endregion

            #region 设置派工单的开始与完成任务
            // With only one process, the same tasks get both StartProcess and EndProcess; without
            // process splitting no task is marked.
            var startProcess = processes.FirstOrDefault();
            var endProcess = processes.LastOrDefault();
            if (startProcess != null)
            {
                var startTasks = taskList.Where(p => p.ProcessId == startProcess.ProcessId);
                startTasks.ForEach(p =>
                {
                    p.StartProcess = true;
                });
            }
            if (endProcess != null)
            {
                var endTasks = taskList.Where(p => p.ProcessId == endProcess.ProcessId);
                endTasks.ForEach(p =>
                {
                    p.EndProcess = true;
                });
            }
            #endregion

            return taskList;
        }

        public virtual bool IsExistsDispatchTask(double workOrderId)
        {
            // True when at least one task of any kind exists for the work order.
            return Query<DispatchTask>().Where(p => p.WorkOrderId == workOrderId).Count() > 0;
        }

        #region 通过不同方式生成派工任务单

        private void GenerateByProcess(EntityList<WorkOrderRoutingProcess> processList, WorkOrder workOrder, DispatchTaskConfigValue taskConfig, ReportMode reportMode, TaskConfig familyConfig, EntityList<ProductSpecificationDetail> specificationDetail, EntityList<DispatchTask> taskList,
            bool isSyntypeReport)
        {
            // Runs in routing order, so tasks are added to taskList process by process.
            processList.ForEach(routingProcess =>
            {
                DispatchTask newTask;
                if (familyConfig.BySpecification && specificationDetail != null && specificationDetail.Count > 0)
                {
                    // Specification splitting takes precedence inside a process and receives the
                    // process id, sequence and task BOM so each spec task carries them.
                    GenerateBySpecification(workOrder, taskConfig, reportMode, familyConfig, specificationDetail, taskList, workOrder.PlanQty, isSyntypeReport, routingProcess.ProcessId, routingProcess.Index, routingProcess.TaskBomList);
                }
                else if (familyConfig.ByQty)
                {
                    GenerateByQty(workOrder, taskConfig, reportMode, familyConfig, specificationDetail, taskList, isSyntypeReport, routingProcess.ProcessId, routingProcess.Index, routingProcess.TaskBomList);
                }
                else
                {
                    newTask = InitDispatchTask(workOrder, taskConfig, reportMode, isSyntypeReport, familyConfig.ByProcess);
                    newTask.ProcessId = routingProcess.ProcessId;
                    newTask.Seq = routingProcess.Index;
                    newTask.DispatchQty = workOrder.PlanQty;
                    // The routing's task BOM lines are cloned so each task owns separate BOM
                    // entities.
                    newTask.Boms.AddRange(routingProcess.TaskBomList.AsEntityList().Clone(CloneActions.AddModify));

                    taskList.Add(newTask);
                }
            });
        }

        /// <summary>
        /// 根据固定数量生成任务单
        /// </summary>
        /// <param name="workOrder"></param>
        /// <param name="taskConfig"></param>
        /// <param name="reportMode"></param>
        /// <param name="familyConfig"></param>
        /// <param name="specificationDetail"></param>
        /// <param name="taskList"></param>
        /// <param name="isSyntypeReport"></param>
        /// <param name="processId"></param>
        /// <param name="index"></param>
        /// <param name="taskBomList"></param>
        private void GenerateByQty(WorkOrder workOrder, DispatchTaskConfigValue taskConfig, ReportMode reportMode, TaskConfig familyConfig, EntityList<ProductSpecificationDetail> specificationDetail, EntityList<DispatchTask> taskList, bool isSyntypeReport, double? processId = 0, int index = 0,
            EntityList<TaskProcessBom> taskBomList = null)
        {
            // Splits the given work order's planned quantity into tasks of the family's fixed
            // quantity, optionally per process and per specification.
            var planQty = workOrder.PlanQty;
            var qty = familyConfig.Qty;

            if (qty <= 0)
            {
                throw new ValidationException("产品族配置项固定数量必须大于0".L10N());
            }
            //生成派工任务数量
            var taskNum = (int)Math.Ceiling(planQty / qty);
            List<string> taskNos = null;

            for (var i = 1; i <= taskNum; i++)
            {
                if (i == taskNum)//最后一张派工单，为了保证派工任务总数量=工单数量
                {
                    // The last task takes what is left so the totals match the plan. Example: 250
                    // - 2*100 = 50; with plan 300 the last is 300 - 200 = 100.
                    qty = planQty - (taskNum - 1) * qty;
                }

                if (familyConfig.BySpecification && specificationDetail != null && specificationDetail.Count > 0)
                {
                    // With specification splitting, each quantity chunk is split further by
                    // specification, which then produces those tasks itself.
                    GenerateBySpecification(workOrder, taskConfig, reportMode, familyConfig, specificationDetail, taskList, qty, isSyntypeReport, processId, index, taskBomList);
                }
                else
                {
                    // All task numbers are fetched in one batch of taskNum on first use, and the
                    // i-th task takes entry i-1.
                    if (taskNos == null) taskNos = GetTaskNo(taskConfig, taskNum);
                    var newTask = InitDispatchTask(workOrder, taskConfig, reportMode, isSyntypeReport, familyConfig.ByProcess, taskNos[i - 1]);
                    // Process data is set only when splitting by process; otherwise the default
                    // processId of 0 is never used.
                    if (familyConfig.ByProcess)
                    {
                        newTask.ProcessId = processId;
                        newTask.Seq = index;
                        if (taskBomList != null)
                        {
                            var taskBoms = new EntityList<TaskProcessBom>();
                            // The BOM lines are cloned for each task, so tasks of the same process
                            // do not share entities.
                            taskBoms.Clone(taskBomList, new CloneOptions(CloneActions.AddModify));
                            newTask.Boms.AddRange(taskBoms);
                        }
                    }
                    newTask.DispatchQty = qty;
                    taskList.Add(newTask);
                }
            }
        }
        #endregion
        #endregion
    }
}

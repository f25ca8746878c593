/*
 * Reads dispatch tasks and the records around them: by id, work order, expression, status,
 * assignee or a three-day date window, plus report records, repair tasks and process step
 * durations. Assignee lookups turn an employee, employee group, work group or user id into tasks
 * by matching the task's detail rows against employees, then merge group-level and member-level
 * matches without duplicates. CreateTaskDetailViewModels builds on that lookup: it batch-loads
 * work orders, items, processes, resources and specifications into dictionaries keyed by Id, then
 * fills one flat view model per task. Other controllers are resolved through ServiceResolver on
 * each call, and no state is kept between calls.
 */
using CYVIVO.EventMessages.Release;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WorkOrders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.MES.TaskManagement.Dispatchs.ViewModels;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.MES.TaskManagement.Repairs;
using CYVIVO.MES.TaskManagement.ShowBoards.ViewModels;
using CYVIVO.Domain.Validation;
using CYVIVO;
using Newtonsoft.Json;

using TaskStatus = CYVIVO.MES.TaskManagement.Dispatchs.DispatchTaskStatus;
namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 调度服务
    /// </summary>
    public partial class DispatchController : DomainController, IDispatch
    {

        #region Query

        /// <summary>
        /// 通过id获得调度任务
        /// </summary>
        /// <param name="dispatchTaskId"></param>
        /// <returns></returns>
        public virtual DispatchTask GetDispatchTask(double dispatchTaskId)
        {
            // The id is compared as a double; the first matching task is returned, and no ordering
            // is applied.
            return this.Query<DispatchTask>().Where(p => p.Id == dispatchTaskId).FirstOrDefault();
        }

        /// <summary>
        /// 通过工单ids 获取调度任务
        /// </summary>
        /// <param name="WorkOrderIds"></param>
        /// <returns></returns>
        public virtual EntityList<DispatchTask> GetDispatchTaskByWOId(List<double?> WorkOrderIds)
        {
            // SplitContains hands the lambda a list of ids (OrderIds), and the query filters on
            // it. The ids are nullable, so they match the nullable WorkOrderId column directly.
            return WorkOrderIds.SplitContains(OrderIds => this.Query<DispatchTask>()
                 .Where(p => OrderIds.Contains(p.WorkOrderId))
                 .ToList());
        }


        /// <summary>
        /// 获取调度任务的报工记录
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public virtual EntityList<Reports.ReportRecord> GetDispatchTaskReportRecord(double taskId)
        {
            // Report records are returned newest first by ReportTime.
            return this.Query<Reports.ReportRecord>().Where(p => p.DispatchTaskId == taskId).OrderByDescending(p => p.ReportTime).ToList();
        }

        /// <summary>
        /// 通过表达式获得调度任务
        /// </summary>
        /// <param name="exp">表达式</param>
        /// <returns></returns>
        public virtual EntityList<DispatchTask> GetDispatchTasksByExpression(System.Linq.Expressions.Expression<Func<DispatchTask, bool>> exp, PagingInfo pagingInfo = null)
        {
            IEntityQueryer<DispatchTask> queryer = this.Query<DispatchTask>();

            // A null expression leaves the query unfiltered, so every task is returned, limited
            // only by pagingInfo when it is given.
            if (exp != null)
                queryer.Where(exp);

            // A null pagingInfo is passed through as is. LoadWithViewProperty asks for view
            // properties to be loaded together with the tasks.
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过表达式获得调度任务
        /// </summary>
        /// <param name="exp">表达式</param>
        /// <returns></returns>
        public virtual DispatchTask GetDispatchTaskByExpression(System.Linq.Expressions.Expression<Func<DispatchTask, bool>> exp, System.Linq.Expressions.Expression<Func<DispatchTask, object>> ascExp = null, System.Linq.Expressions.Expression<Func<DispatchTask, object>> descExp = null)
        {
            // Each argument is optional: a null exp returns the first task of the whole table, and
            // a null ordering expression is skipped.
            IEntityQueryer<DispatchTask> queryer = this.Query<DispatchTask>();

            if (exp != null)
                queryer.Where(exp);

            // When both ascExp and descExp are given, both are applied, ascending first and
            // descending second.
            if (ascExp != null)
                queryer.OrderBy(ascExp);

            if (descExp != null)
                queryer.OrderByDescending(descExp);

            // Only the first task after filtering and ordering is returned.
            return queryer.FirstOrDefault();
        }
        /// <summary>
        /// 获取已分配的WIP数量
        /// </summary>
        /// <param name="adoIds"></param>
        /// <returns></returns>
        private Dictionary<double, int> GetGroupSendQtys(List<double> adoIds, AdoType adoType)
        {
            // Maps each assignee id to the number of distinct tasks it has, found through the
            // single-id GetDispatchTasksByAdoType.
            Dictionary<double, int> result = new Dictionary<double, int>();
            foreach (double adoId in adoIds)
            {
                // The lookup runs for every entry, including repeated ids; the ContainsKey check
                // below only stops a repeated id from being added twice.
                var tasks = GetDispatchTasksByAdoType(adoId, adoType);
                // Without this check, Dictionary.Add would throw on a duplicate adoId in the input
                // list.
                if (!result.ContainsKey(adoId))
                    result.Add(adoId, tasks.Distinct().Count());
            }
            return result;
        }

        /// <summary>
        /// 通过ado获取调度任务
        /// </summary>
        /// <param name="adoIds"></param>
        /// <param name="adoType"></param>
        /// <returns></returns>
        private EntityList<DispatchTask> GetDispatchTasksByAdoType(List<double> adoIds, AdoType adoType)
        {
            // Employees 是由指派明细算出的属性，不能译成 SQL：按明细及其指派的员工（员工、员工组成员、班组成员）以子查询匹配
            return adoIds.SplitContains(tempAdoIds => adoType == AdoType.User
                                                                    ? this.Query<DispatchTask>().Where(p => p.UserId.HasValue && tempAdoIds.Contains((double)p.UserId)).ToList()
                                                                    : this.Query<DispatchTask>().Exists<DispatchTaskDetail>((p, d) => d.Where(x => x.DispatchTaskId == p.Id)
                                                                        .Exists<Employee>((x, o) => o.Where(e => ((x.AdoType == AdoType.Employee && e.Id == x.AdoId) || (x.AdoType == AdoType.EmployeeGroup && e.EmployeeGroupId == x.AdoId) || (x.AdoType == AdoType.WorkGroup && e.WorkGroupId == x.AdoId)) &&
                                                                            ((adoType == AdoType.Employee && tempAdoIds.Contains(e.Id)) ||
                                                                            (adoType == AdoType.WorkGroup && tempAdoIds.Contains((double)e.WorkGroupId)) ||
                                                                            (adoType == AdoType.EmployeeGroup && tempAdoIds.Contains((double)e.EmployeeGroupId))))))
                                                                    .ToList()
                              );
        }

        /// <summary>
        /// 通过ado获取调度任务
        /// </summary>
        /// <param name="adoId"></param>
        /// <param name="adoType"></param>
        /// <returns></returns>
        private EntityList<DispatchTask> GetDispatchTasksByAdoType(double adoId, AdoType adoType)
        {
            // A task found both through the group and through one of the group's employees is
            // added only once.
            EntityList<DispatchTask> taskList = new EntityList<DispatchTask>();

            // EmployeeController is needed to expand a work group or employee group into its
            // member employees.
            var employeeController = ServiceResolver.Resolve<EmployeeController>();
            // For a work group, tasks are gathered two ways: through the group itself and through
            // each member employee. For example, if group 5 has employees 11 and 12, the group
            // query returns tasks A and B, and the employee query returns B and C, the result is
            // A, B, C.
            if (adoType == AdoType.WorkGroup)
            {
                // The controller takes a list of nullable ids, so the single group id is wrapped
                // in a one-element list.
                var employees = employeeController.GetEmployeeListByWorkGroup(new List<double?>() { adoId });
                // Distinct stops an employee listed twice from being queried twice.
                var employeeIds = employees.Select(p => p.Id).Distinct().ToList();
                taskList.AddRange(GetDispatchTasksByAdoType(new List<double>() { adoId }, adoType));
                // The Any check compares each task by Id against everything collected so far, so a
                // task already found through the group is skipped. This costs a linear scan per
                // task.
                foreach (var task in GetDispatchTasksByAdoType(employeeIds, AdoType.Employee))
                    if (!taskList.Any(t => t.Id == task.Id))
                        taskList.Add(task);
            }
            else if (adoType == AdoType.EmployeeGroup)
            {
                // The employee-group branch follows the same two-step merge as the work-group
                // branch, but expands the group through GetEmployeeListByEmployeeGroup.
                var employees = employeeController.GetEmployeeListByEmployeeGroup(new List<double?>() { adoId });
                var employeeIds = employees.Select(p => p.Id).Distinct().ToList();
                taskList.AddRange(GetDispatchTasksByAdoType(new List<double>() { adoId }, adoType));
                // Member tasks are added only when no task with the same Id is already in the
                // list.
                foreach (var task in GetDispatchTasksByAdoType(employeeIds, AdoType.Employee))
                    if (!taskList.Any(t => t.Id == task.Id))
                        taskList.Add(task);
            }
            else
            {
                // Every other assignee type, such as Employee or User, runs one query directly on
                // the single id, with no expansion to members.
                taskList.AddRange(GetDispatchTasksByAdoType(new List<double>() { adoId }, adoType));
            }

            return taskList;
        }

        #endregion

        #region 报工相关
        /// <summary>
        /// 获取已调度工时任务
        /// </summary>
        /// <param name="reportMode">报工方式</param>
        /// <returns></returns>
        public virtual EntityList<DispatchTask> GetDispatchedTasks(ReportMode reportMode = ReportMode.Manual)
        {
            // Only tasks in Dispatched status are returned, and only for the given report mode,
            // which defaults to Manual.
            var queryer = this.Query<DispatchTask>()
                           .Where(p => p.ReportMode == reportMode && p.TaskStatus == TaskStatus.Dispatched);
            // The list is not paged, and view properties are loaded with the tasks.
            var result = queryer.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            return result;
        }
        #endregion 

        /// <summary>
        /// 生成任务显示视图对象
        /// </summary>
        /// <param name="adoId"></param>
        /// <param name="adoType"></param>
        /// <returns></returns>
        public virtual EntityList<TaskDetailViewModel> CreateTaskDetailViewModels(double adoId, AdoType adoType)
        {
            // One view model is produced per task, in the order the tasks are returned.
            var details = new EntityList<TaskDetailViewModel>();
            // This is the same lookup as GetGroupSendQtys, so group assignees include tasks of
            // their member employees.
            var tasks = GetDispatchTasksByAdoType(adoId, adoType);

            // Ids are taken only from tasks whose related object is non-null. They are made
            // distinct so each related record is fetched once for the whole batch.
            var woIds = tasks.Where(p => p.WorkOrder != null).Select(p => (double)p.WorkOrderId).ToList().Distinct().ToList();
            var productIds = tasks.Where(p => p.Product != null).Select(p => p.ProductId).ToList().Distinct().ToList();
            var processIds = tasks.Where(p => p.Process != null).Select(p => (double)p.ProcessId).ToList().Distinct().ToList();
            var resourceIds = tasks.Where(p => p.Resource != null).Select(p => (double)p.ResourceId).ToList().Distinct().ToList();
            var specificationIds = tasks.Where(p => p.Specification != null).Select(p => (double)p.SpecificationId).ToList().Distinct().ToList();

            // Each related type is fetched in one batch call and then indexed by Id. ToDictionary
            // throws if a returned list holds two records with the same Id.
            var workOrders = ServiceResolver.Resolve<WorkOrderController>().GetWorkOrdersByWoIds(woIds);
            var dicWorkOrders = workOrders.ToDictionary(p => p.Id);
            var products = ServiceResolver.Resolve<ItemController>().GetItemList(productIds);
            var dicProducts = products.ToDictionary(p => p.Id);
            var processes = ServiceResolver.Resolve<ProcessController>().GetProcessByIds(processIds);
            var dicProcesss = processes.ToDictionary(p => p.Id);
            var resourcess = ServiceResolver.Resolve<WipResourceController>().GetResourceList(resourceIds);
            var dicResources = resourcess.ToDictionary(p => p.Id);
            var specifications = ServiceResolver.Resolve<ProductSpecificationController>().GetSpecifications(specificationIds);
            var dicSpecifications = specifications.ToDictionary(p => p.Id);


            // Each task first gets its copied fields and empty name fields, then the names are
            // filled in from the dictionaries.
            foreach (var task in tasks)
            {
                TaskDetailViewModel taskDetailVM = GetTaskDetailVM(task);

                SetTaskDetailVM(dicWorkOrders, dicProducts, dicProcesss, dicResources, dicSpecifications, task, taskDetailVM);
                details.Add(taskDetailVM);
            }

            return details;
        }

        /// <summary>
        /// Fills the display names from the preloaded dictionaries. When an id is null or missing
        /// from its dictionary, the field keeps the empty string set by GetTaskDetailVM.
        /// </summary>
        private void SetTaskDetailVM(Dictionary<double, WorkOrder> dicWorkOrders, Dictionary<double, Items.Item> dicProducts, Dictionary<double, Process> dicProcesss, Dictionary<double, WipResource> dicResources, Dictionary<double, Specification> dicSpecifications, DispatchTask task, TaskDetailViewModel taskDetailVM)
        {
            WorkOrder wo;
            // Nullable ids are checked before the cast to double, so a task with no work order,
            // process, resource or specification is skipped without an exception.
            if (task.WorkOrderId != null && dicWorkOrders.TryGetValue((double)task.WorkOrderId, out wo))
                taskDetailVM.WorkOrderNo = wo.No;

            Items.Item product;
            // ProductId is used without a null check, because the code uses it directly as a
            // double key.
            if (dicProducts.TryGetValue(task.ProductId, out product))
                taskDetailVM.ProductCode = product.Code;

            Process process;
            if (task.ProcessId != null && dicProcesss.TryGetValue((double)task.ProcessId, out process))
                taskDetailVM.ProcessName = process.Name;

            WipResource wipResource;
            if (task.ResourceId != null && dicResources.TryGetValue((double)task.ResourceId, out wipResource))
                taskDetailVM.ResourceName = wipResource.Name;

            Specification specification;
            if (task.SpecificationId != null && dicSpecifications.TryGetValue((double)task.SpecificationId, out specification))
            {
                // A matched specification fills both its code and its name.
                taskDetailVM.SpecificationCode = specification.Code;
                taskDetailVM.SpecificationName = specification.Name;
            }

        }

        /// <summary>
        /// Copies the task's own fields into a new view model. All name fields start as
        /// string.Empty, so a failed lookup in SetTaskDetailVM shows a blank rather than null.
        /// </summary>
        private TaskDetailViewModel GetTaskDetailVM(DispatchTask task)
        {
            TaskDetailViewModel taskDetailVM = new TaskDetailViewModel()
            {
                No = task.No,
                DispatchQty = task.DispatchQty,
                WorkOrderNo = string.Empty,
                ProductCode = string.Empty,
                Priority = task.Priority,
                ProcessName = string.Empty,
                ResourceName = string.Empty,
                ReportQty = task.ReportQty,
                TaskStatus = task.TaskStatus,
                SpecificationCode = string.Empty,
                SpecificationName = string.Empty,
                ReportMode = task.ReportMode,
                BeginTime = task.BeginTime,
                EndTime = task.EndTime,
                PlanBeginTime = task.PlanBeginTime,
                PlanEndTime = task.PlanEndTime
            };

            return taskDetailVM;
        }

        /// <summary>
        /// 获取工单的任务报工模式
        /// </summary>
        /// <param name="workOrderId">工单Id</param>
        /// <returns></returns>
        public virtual ReportMode? GetTaskReportModel(double workOrderId)
        {
            // The mode comes from whichever task of the work order the query returns first, with
            // no ordering applied. The method gives null when the work order has no tasks.
            var DispatchTask = this.Query<DispatchTask>().Where(p => p.WorkOrderId == workOrderId).FirstOrDefault();
            return DispatchTask?.ReportMode;
        }

        /// <summary>
        /// 是否存在调度任务
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        public virtual bool IsExistDispatchTask(System.Linq.Expressions.Expression<Func<DispatchTask, bool>> exp)
        {
            // A null expression counts all tasks, so the method then reports whether any task
            // exists at all.
            var queryer = this.Query<DispatchTask>();
            if (exp != null)
                queryer.Where(exp);
            // The result is true as soon as the count is at least one.
            return queryer.Count() > 0;
        }

        /// <summary>
        /// 工单是否可以合并报工
        /// </summary>
        /// <param name="wo"></param>
        /// <returns>合并报工，true/false，生成调度任务失败信息</returns>
        public virtual RstTaskBillInfo IsCanSyntypeReport(WorkOrder wo)
        {
            // The defaults mean no merged reporting and no error; they stay as they are unless the
            // work order is in common mode and is main material.
            RstTaskBillInfo result = new RstTaskBillInfo();
            result.ErrMsg = string.Empty;
            result.IsSyntype = false;
            result.OrgIsSyntype = false;
            //common mode需要判断物料想是否为主材，配套物料不能合并报工
            if (wo.IsCommonMode && wo.IsMainMaterial)
            {
                try
                {
                    // A product with no family id is looked up with family id 0 by
                    // GetValueOrDefault.
                    ReportRuleConfig ruleconfig = ServiceResolver.Resolve<ReportController>().GetReportRuleConfig(wo.Product.ProductFamilyId.GetValueOrDefault());
                    // A missing rule config is raised as a ValidationException. It is caught
                    // below, so it reaches the caller only as ErrMsg.
                    if (ruleconfig == null)
                        throw new ValidationException("未找到产品[{0}]报工规则配置，请在产品族中维护".L10nFormat(wo.ProductCode));

                    // OrgIsSyntype keeps what the rule config allows. IsSyntype can still be
                    // cleared in the next step.
                    if (ruleconfig.IsSyntype)
                    {
                        result.IsSyntype = true;
                        result.OrgIsSyntype = true;
                        // When IsExistDispatchTask reports a task for the work order's PlanNo,
                        // IsSyntype is turned off while OrgIsSyntype stays true.
                        if (IsExistDispatchTask(wo.PlanNo))
                            result.IsSyntype = false;
                    }
                }
                catch (Exception exp)
                {
                    // Any exception is turned into ErrMsg instead of being thrown, and the flags
                    // keep the values they had at that point.
                    result.ErrMsg = exp.Message;
                }
            }

            return result;
        }

        /// <summary>
        /// 通过ids获取调度任务
        /// </summary>
        /// <param name="dispatchTaskIds"></param>
        /// <returns></returns>
        public virtual EntityList<DispatchTask> GetDispatchTaskList(List<double> dispatchTaskIds)
        {
            // The query runs inside the DataAuths.LoadAll scope, which is disposed when the result
            // is returned.
            using (DataAuths.LoadAll())
            {
                // The ids are handed to the query through SplitContains. The work order, details
                // and view properties are loaded along with the tasks.
                return dispatchTaskIds.SplitContains(tempTaskIds => this.Query<DispatchTask>()
                                                                       .Where(p => tempTaskIds.Contains(p.Id))
                                                                       .ToList(null,
                                                                                new EagerLoadOptions().LoadWith(DispatchTask.WorkOrderProperty)
                                                                                                      .LoadWith(DispatchTask.DetailsProperty)
                                                                                                      .LoadWithViewProperty())
                                       );
            }
        }
        /// <summary>
        /// 通过ids获取调度任务
        /// </summary>
        /// <param name="dispatchTaskIds"></param>
        /// <returns></returns>
        public virtual EntityList<DispatchTask> GetDispatchTasks(List<double> dispatchTaskIds)
        {
            // Unlike GetDispatchTaskList, all ids go into a single Contains filter, and only view
            // properties are loaded.
            return this.Query<DispatchTask>().Where(p => dispatchTaskIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获得工单工序调度任务
        /// </summary>
        /// <param name="workOrderId">工单Id</param>
        /// <param name="pagingInfo">分页信息</param>
        /// <param name="sortInfo">排序条件</param>
        /// <returns></returns>
        public virtual EntityList<DispatchTask> GetDispatchTasks(double workOrderId, PagingInfo pagingInfo = null, IList<OrderInfo> sortInfo = null)
        {
            // Caller-supplied sort info takes precedence. Without it, tasks are ordered by No.
            var queryer = this.Query<DispatchTask>().Where(p => p.WorkOrderId == workOrderId);

            if (sortInfo != null && sortInfo.Count != 0)
                queryer.OrderBy(sortInfo);
            else
                queryer.OrderBy(p => p.No);

            // Paging is applied after ordering, so the repair quantities below cover only the
            // tasks on the current page.
            var dispatchTasks = queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            // A task with no process contributes process id 0 to the repair lookup.
            var processIds = dispatchTasks.Select(p => p.ProcessId.GetValueOrDefault()).ToList();

            var repairRecords = ServiceResolver.Resolve<EvtatroRepairController>().GetRepairManagements(workOrderId, processIds);

            foreach (var repairRocord in repairRecords)
            {
                // Only the first task with the record's ProcessId gets the quantity. If several
                // records share a process, the later record's RepairQty replaces the earlier one.
                DispatchTask dispatchTask = dispatchTasks.Where(p=>p.ProcessId==repairRocord.ProcessId).FirstOrDefault();
                if (dispatchTask != null)
                {
                    dispatchTask.RepairQty = repairRocord.RepairQty;
                }
            }
            // MarkSaved is called after the RepairQty assignments, so the returned list is left in
            // a saved state.
            dispatchTasks.MarkSaved();
            return dispatchTasks;
        }

        /// <summary>
        /// 获得调度任务工序前面工序时长步骤列表
        /// </summary>
        /// <param name="task">调度任务</param>
        /// <returns></returns>
        public virtual EntityList<ProcessStepDuration> GetDispatchFontProcessStepDurations(DispatchTask task)
        {
            // Collects the processes of every task in the same work order whose Seq is at or below
            // this task's Seq, including the task itself.
            var processIds = this.Query<DispatchTask>().Where(p => p.WorkOrderId == task.WorkOrderId && p.Seq <= task.Seq).Select(p => p.ProcessId).ToList<double>(null).ToList();

            // Without a product model there are no step durations to match, so an empty list is
            // returned. The process query above has already run by then.
            var productModelId = task.WorkOrder?.Product?.ModelId;
            if (productModelId == null)
                return new EntityList<ProcessStepDuration>();

            // Step durations are filtered by the product model and the collected processes, then
            // ordered by Index.
            return this.Query<ProcessStepDuration>().Where(p => p.ProductModelId == productModelId && processIds.Contains(p.ProcessId)).OrderBy(p => p.Index).ToList();
        }



        /// <summary>
        /// 获得调度任务工序步骤列表
        /// </summary>
        /// <param name="wo">工单</param>
        /// <returns></returns>
        public virtual EntityList<ProcessStepDuration> GetWoProcessStepDurations(WorkOrder wo)
        {
            // Uses every task of the work order rather than only the steps up to one task.
            var processIds = this.Query<DispatchTask>().Where(p => p.WorkOrderId == wo.Id).Select(p => p.ProcessId).ToList<double>(null).ToList();

            var productModelId = wo?.Product?.ModelId;
            if (productModelId == null)
                return new EntityList<ProcessStepDuration>();

            return this.Query<ProcessStepDuration>().Where(p => p.ProductModelId == productModelId && processIds.Contains(p.ProcessId)).OrderBy(p => p.Index).ToList();
        }


        /// <summary>
        /// 获取返修调度
        /// </summary>
        /// <param name="woId">工单ID</param>
        /// <param name="processId">工序ID</param>
        /// <returns></returns>
        public virtual EntityList<DispatchRepairTask> GetDispatchRepairTasks(double woId, double processId)
        {
            // Both the work order and the process must match exactly.
            return this.Query<DispatchRepairTask>().Where(p => p.WorkOrderId == woId && p.ProcessId == processId).ToList();
        }

        /// <summary>
        /// 获得调度任务
        /// </summary>
        /// <param name="workShopId">车间ID</param>
        /// <param name="resourceId">资源ID</param>
        /// <returns></returns>
        public virtual EntityList<DispatchTask> GetDispatchTasksByDate(double workShopId, double? resourceId)
        {
            // Time comes from the database, not the application server's clock.
            var dbTime = Domain.RepositoryFactory.Find<DispatchTask>().GetDbTime();
            var startDate = new DateTime(dbTime.Year, dbTime.Month, dbTime.Day);
            // The window covers three whole days. For example, a database time of 10:30 on day D
            // gives D 00:00:00 through D+2 23:59:59.
            var endDate = startDate.AddDays(3).AddSeconds(-1);

            // A task is included when its planned span overlaps the window, it is a main task and
            // it is not stopped. Passing a resource id adds one more filter.
            if (resourceId != null)
                return this.Query<DispatchTask>().Where(p => p.TaskStatus != TaskStatus.Stop && p.IsMainTask && p.WorkShopId == workShopId && p.ResourceId == resourceId
                                                             && p.PlanBeginTime <= endDate && p.PlanEndTime >= startDate)
                                                 .ToList(null, new EagerLoadOptions().LoadWith(DispatchTask.WorkOrderProperty));
            else
                return this.Query<DispatchTask>().Where(p => p.TaskStatus != TaskStatus.Stop && p.IsMainTask && p.WorkShopId == workShopId 
                                                             && p.PlanBeginTime <= endDate && p.PlanEndTime >= startDate)
                                                 .ToList(null, new EagerLoadOptions().LoadWith(DispatchTask.WorkOrderProperty));
        }

        /// <summary>
        /// 获得调度任务
        /// </summary>
        /// <param name="workShopId">车间ID</param>
        /// <param name="resourceId">资源ID</param>
        /// <returns></returns>
        public virtual List<PlanTaskInfo> GetDispatchTasksOf3Day(double workShopId, double? resourceId)
        {
            var planinfos = new List<PlanTaskInfo>();
            // The window is built the same way as in GetDispatchTasksByDate: from midnight of the
            // database day through the end of the third day.
            var dbTime = Domain.RepositoryFactory.Find<DispatchTask>().GetDbTime();
            var startDate = new DateTime(dbTime.Year, dbTime.Month, dbTime.Day);
            var endDate = startDate.AddDays(3).AddSeconds(-1);

            IList<PlanTaskInfo> dispatchtasks = null;
            IList<PlanTaskInfo> mergalltasks = null;

            // The two kinds of task rows come from different helpers, and whether resourceId is
            // given decides which pair of helpers is called.
            if (resourceId != null)
                dispatchtasks = GetNormalTasksByResource(workShopId, (double)resourceId, startDate, endDate);
            else
                dispatchtasks = GetNormalTasks(workShopId, startDate, endDate);

            // Normal task rows are added first, then merge-row tasks, so the list keeps that
            // order.
            if (dispatchtasks.Count > 0)
                planinfos.AddRange(dispatchtasks);

            if (resourceId != null)
                mergalltasks = GetMergeRowTasksByResource(workShopId, (double)resourceId, startDate, endDate);
            else
                mergalltasks = GetMergeRowTasks(workShopId, startDate, endDate);

            // Merge-row results are added only when there are any.
            if (mergalltasks.Any())
                planinfos.AddRange(mergalltasks);

            return planinfos;
        }

    }
}

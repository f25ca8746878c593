/*
 * Supports dispatching by resolving links between dispatch tasks, checking that a task can be
 * dispatched, and building board rows. GetAssociatedDispatchTaskInfo gathers the tasks linked to a
 * selection into an AssociatedDispatchTaskInfo. DealTaskAssociatedTasks later uses it to carry a
 * dispatch over to those tasks. GetMergedTasks maps merged tasks to their source tasks; the
 * process and skill lookups use that map so a merged task is checked against its sources'
 * processes. All board queries go through GetPlanTaskInfos, which differ only in time predicate,
 * resource filter and row kind. Large id lists are queried through SplitContains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MES.TaskManagement.Configs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.TaskManagement.ShowBoards.ViewModels;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Skills;
using CYVIVO.Tech.Processs;
using WorkOrderState = CYVIVO.Core.WorkOrders.WorkOrderState;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 调度服务：关联任务、派工校验、报工记录与看板任务查询
    /// </summary>
    public partial class DispatchController
    {
        #region 生成任务单

        /// <summary>
        /// 计划号下是否已有任务单
        /// </summary>
        public virtual bool IsExistDispatchTask(string planNo)
        {
            // A null or empty plan number returns false without querying.
            if (string.IsNullOrEmpty(planNo)) return false;
            return Query<DispatchTask>().Where(p => p.WorkOrder.PlanNo == planNo).Count() > 0;
        }

        /// <summary>
        /// 生成工单任务单；isAutoDispatch 为 false 时本次不自动派工（配置不变）
        /// </summary>
        public virtual void GenerateWorkOrderDispatchTasks(double workOrderId, bool isAccordConfig, DispatchTaskConfigValue taskConfig, bool isAutoDispatch)
        {
            // The config is passed through unchanged when the caller allows auto-dispatch, gives
            // no config, or the config already has auto-dispatch off. Only a suppressed call on an
            // auto-dispatch config gets a clone with the flag cleared, so the caller's object
            // keeps its value.
            if (isAutoDispatch || taskConfig == null || !taskConfig.IsAutoDispatch)
            {
                GenerateWorkOrderDispatchTasks(workOrderId, isAccordConfig, taskConfig);
                return;
            }
            var config = new DispatchTaskConfigValue();
            config.Clone(taskConfig, new CloneOptions(CloneActions.All));
            config.IsAutoDispatch = false;
            GenerateWorkOrderDispatchTasks(workOrderId, isAccordConfig, config);
        }

        #endregion

        #region 关联任务

        /// <summary>
        /// 按关联任务Id集合取关联任务（合并任务单的来源任务）
        /// </summary>
        public virtual EntityList<AssociatedTask> GetAssociatedDispatchTaskList(List<double> dispatchTaskIds)
        {
            // Matches on DispatchTaskId, so the given ids are the main side of each returned link;
            // view properties are eager-loaded.
            return Query<AssociatedTask>().Where(p => dispatchTaskIds.Contains(p.DispatchTaskId)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 取所选任务单关联出的任务单信息
        /// </summary>
        public virtual AssociatedDispatchTaskInfo GetAssociatedDispatchTaskInfo(List<double> dispatchTaskIds)
        {
            var info = new AssociatedDispatchTaskInfo();
            // Null or empty input returns the info with all four dictionaries empty.
            if (dispatchTaskIds == null || dispatchTaskIds.Count == 0) return info;
            // Removing duplicate ids means a task selected twice is queried and grouped once.
            var ids = dispatchTaskIds.Distinct().ToList();

            // 所选任务单直接关联的任务单
            var links = ids.SplitContains(tempIds => Query<AssociatedTask>().Where(p => tempIds.Contains(p.DispatchTaskId)).ToList());
            var linkedIds = links.Select(p => p.TaskId).Distinct().ToList();
            var dicLinked = GetDispatchTaskList(linkedIds).ToDictionary(p => p.Id);

            // Collects each syntype task once by id, even when several selected tasks link to it,
            // so the main-task lookup below runs over unique ids.
            var syntypeTasks = new Dictionary<double, DispatchTask>();
            foreach (var group in links.GroupBy(p => p.DispatchTaskId))
            {
                var notSyntype = new List<DispatchTask>();
                var syntype = new List<DispatchTask>();
                foreach (var link in group)
                {
                    DispatchTask task;
                    // A link whose task could not be loaded is skipped.
                    if (!dicLinked.TryGetValue(link.TaskId, out task)) continue;
                    // Syntype tasks go to one list; None, Split and Merge tasks all go to the
                    // non-syntype list.
                    if (task.Associated == Associated.Syntype)
                    {
                        syntype.Add(task);
                        syntypeTasks[task.Id] = task;
                    }
                    else notSyntype.Add(task);
                }
                // Only non-empty lists are stored, so a missing key means the selected task has no
                // links of that kind.
                if (notSyntype.Count > 0) info.DicNotSyntypeDispatchTasks[group.Key] = notSyntype;
                if (syntype.Count > 0) info.DicSyntypeDispatchTasks[group.Key] = syntype;
            }

            if (syntypeTasks.Count > 0)
            {
                // 组合任务单再关联出的主任务单
                var syntypeIds = syntypeTasks.Keys.ToList();
                // Backward lookup on TaskId finds every task linked to a syntype task. Example: if
                // S is linked from A and B and only A is selected, the map entry for S is still
                // [A, B].
                var mainLinks = syntypeIds.SplitContains(tempIds => Query<AssociatedTask>().Where(p => tempIds.Contains(p.TaskId)).ToList());
                var dicMain = GetDispatchTaskList(mainLinks.Select(p => p.DispatchTaskId).Distinct().ToList()).ToDictionary(p => p.Id);
                foreach (var group in mainLinks.GroupBy(p => p.TaskId))
                {
                    var mains = group.Select(p => dicMain.TryGetValue(p.DispatchTaskId, out var t) ? t : null).Where(p => p != null).ToList();
                    if (mains.Count > 0) info.DicSyntypeMainDispatchTasks[group.Key] = mains;
                }
                // Replaces the dictionary with the syntype tasks' own details, grouped by their
                // DispatchTaskId.
                info.DicSyntypeDispatchTaskDetails = GetDispatchTaskDetails(syntypeIds)
                    .GroupBy(p => p.DispatchTaskId).ToDictionary(p => p.Key, p => p.ToList());
            }
            return info;
        }

        /// <summary>
        /// 合并任务单Id → 合并进来的来源任务单
        /// </summary>
        private Dictionary<double, List<DispatchTask>> GetMergedTasks(List<double> dispatchTaskIds)
        {
            var result = new Dictionary<double, List<DispatchTask>>();
            var links = GetAssociatedTaskList(dispatchTaskIds);
            if (links.Count == 0) return result;
            // Only tasks whose MergedStatus is Merged count as sources. A merged task whose
            // sources all fail this filter gets no entry.
            var dicSource = GetMergedDispatchTasks(links.Select(p => p.TaskId).Distinct().ToList())
                .Where(p => p.MergedStatus == MergedStatus.Merged).ToDictionary(p => p.Id);
            foreach (var group in links.GroupBy(p => p.DispatchTaskId))
            {
                var sources = group.Select(p => dicSource.TryGetValue(p.TaskId, out var t) ? t : null).Where(p => p != null).ToList();
                if (sources.Count > 0) result[group.Key] = sources;
            }
            return result;
        }

        /// <summary>
        /// 按Id取被合并的来源任务单
        /// </summary>
        private EntityList<DispatchTask> GetMergedDispatchTasks(List<double> dispatchTaskIds)
        {
            // An empty or null list returns an empty list without querying.
            if (dispatchTaskIds == null || dispatchTaskIds.Count == 0) return new EntityList<DispatchTask>();
            return dispatchTaskIds.SplitContains(tempIds => Query<DispatchTask>().Where(p => tempIds.Contains(p.Id)).ToList());
        }

        /// <summary>
        /// 关系中保存的主任务单换成本次修改后的任务单
        /// </summary>
        private void SetMainDispatchTasks(Dictionary<double, DispatchTask> dicOrgDispatchTasks, List<DispatchTask> mainDispatchTasks)
        {
            // Replaces loaded main tasks with the in-memory copies being dispatched now. The check
            // that follows then sees their new status, not the status they had when loaded. Mains
            // outside the selection stay as loaded.
            for (int i = 0; i < mainDispatchTasks.Count; i++)
            {
                DispatchTask task;
                if (dicOrgDispatchTasks.TryGetValue(mainDispatchTasks[i].Id, out task))
                    mainDispatchTasks[i] = task;
            }
        }

        /// <summary>
        /// 派工后同步关联任务单：直接关联的任务单随所选任务单派工；组合任务单在其主任务单都已派工时派工
        /// </summary>
        private void DealTaskAssociatedTasks(EntityList<DispatchTask> dispatchTasks, AssociatedDispatchTaskInfo taskInfo, Dictionary<double, List<DispatchTaskDetail>> dicTaskDetails)
        {
            // The loop works on a snapshot, because linked tasks are appended to dispatchTasks
            // inside it.
            var selected = dispatchTasks.ToList();
            var dicSelected = selected.ToDictionary(p => p.Id);
            // Ids already in dispatchTasks; a task linked from several selected tasks, or itself
            // selected, is appended only once.
            var added = new HashSet<double>(dicSelected.Keys);
            foreach (var task in selected)
            {
                List<DispatchTask> notSyntypeTasks;
                if (taskInfo.DicNotSyntypeDispatchTasks.TryGetValue(task.Id, out notSyntypeTasks))
                {
                    foreach (var p in notSyntypeTasks)
                    {
                        // A directly linked task takes the selected task's status and performer,
                        // and its full DispatchQty as SendQty. Marking it Modified lets it be
                        // saved with the rest of the batch.
                        p.TaskStatus = task.TaskStatus;
                        p.SendQty = p.DispatchQty;
                        p.TaskPerformer = task.TaskPerformer;
                        p.PersistenceStatus = PersistenceStatus.Modified;
                        if (added.Add(p.Id)) dispatchTasks.Add(p);
                    }
                }

                List<DispatchTask> syntypeTasks;
                if (!taskInfo.DicSyntypeDispatchTasks.TryGetValue(task.Id, out syntypeTasks)) continue;
                foreach (var s in syntypeTasks)
                {
                    List<DispatchTask> mains;
                    taskInfo.DicSyntypeMainDispatchTasks.TryGetValue(s.Id, out mains);
                    if (mains != null) SetMainDispatchTasks(dicSelected, mains);
                    // 所有主任务单都已派工，组合任务单才派工
                    if (mains != null && mains.Any(m => m.TaskStatus != task.TaskStatus)) continue;
                    s.TaskStatus = task.TaskStatus;
                    s.SendQty = s.DispatchQty;
                    List<DispatchTaskDetail> details;
                    // The performer is built from the distinct AdoName values of the selected
                    // task's details. If that task has no details entry, S keeps its existing
                    // performer.
                    if (dicTaskDetails.TryGetValue(task.Id, out details) && details != null)
                        s.TaskPerformer = details.Select(p => p.AdoName).Distinct().Concat(";");
                    s.PersistenceStatus = PersistenceStatus.Modified;
                    if (added.Add(s.Id)) dispatchTasks.Add(s);
                }
            }
        }

        #endregion

        #region 派工校验

        /// <summary>
        /// 任务单是否已选执行人（所选任务单中任一已有指派明细）
        /// </summary>
        private bool IsSelectedTaskPerformer(DispatchTask dispatchTask, List<double> dispatchTaskIds)
        {
            // Works on a copy, so adding the task's own id never changes the caller's list; null
            // counts as empty.
            var ids = (dispatchTaskIds ?? new List<double>()).ToList();
            if (!ids.Contains(dispatchTask.Id)) ids.Add(dispatchTask.Id);
            return GetDispatchTaskDetails(ids).Count > 0;
        }

        /// <summary>
        /// 员工组（按名称）的员工
        /// </summary>
        private EntityList<Employee> GetEmployeesByEmployeeGroup(string employeeGroupName)
        {
            // Matching is by name, so every group sharing the name adds its employees. Ids become
            // nullable to fit the employee controller's parameter.
            var groupIds = Query<CYVIVO.Common.Employees.EmployeeGroup>().Where(p => p.Name == employeeGroupName).ToList()
                .Select(p => (double?)p.Id).ToList();
            return AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeListByEmployeeGroup(groupIds);
        }

        /// <summary>
        /// 班组（按名称）的员工
        /// </summary>
        private EntityList<Employee> GetEmployeesByWorkGroup(string workGroupName)
        {
            var groupIds = Query<WorkGroup>().Where(p => p.Name == workGroupName).ToList()
                .Select(p => (double?)p.Id).ToList();
            return AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeListByWorkGroup(groupIds);
        }

        /// <summary>
        /// 按执行对象取指派明细
        /// </summary>
        private EntityList<DispatchTaskDetail> GetDispatchTaskDetailsByAdoType(List<double> adoIds, AdoType adoType)
        {
            // Empty or null ids return an empty list without querying.
            if (adoIds == null || adoIds.Count == 0) return new EntityList<DispatchTaskDetail>();
            return adoIds.SplitContains(tempIds => Query<DispatchTaskDetail>().Where(p => p.AdoType == adoType && tempIds.Contains(p.AdoId)).ToList());
        }

        /// <summary>
        /// 指派明细涉及的员工（员工、员工组员工、班组员工），去重
        /// </summary>
        private List<Employee> GetEmployees(EntityList<DispatchTaskDetail> dispatchTaskDetails)
        {
            // Keying by employee id removes duplicates when one employee is reached directly and
            // through groups. The last write for an id wins.
            var employeeController = AppRuntime.Service.Resolve<EmployeeController>();
            var result = new Dictionary<double, Employee>();
            var employeeIds = dispatchTaskDetails.Where(p => p.AdoType == AdoType.Employee).Select(p => p.AdoId).Distinct().ToList();
            if (employeeIds.Count > 0)
                employeeIds.SplitContains(tempIds => Query<Employee>().Where(p => tempIds.Contains(p.Id)).ToList()).ForEach(p => result[p.Id] = p);
            var employeeGroupIds = dispatchTaskDetails.Where(p => p.AdoType == AdoType.EmployeeGroup).Select(p => (double?)p.AdoId).Distinct().ToList();
            if (employeeGroupIds.Count > 0)
                employeeController.GetEmployeeListByEmployeeGroup(employeeGroupIds).ForEach(p => result[p.Id] = p);
            var workGroupIds = dispatchTaskDetails.Where(p => p.AdoType == AdoType.WorkGroup).Select(p => (double?)p.AdoId).Distinct().ToList();
            if (workGroupIds.Count > 0)
                employeeController.GetEmployeeListByWorkGroup(workGroupIds).ForEach(p => result[p.Id] = p);
            return result.Values.ToList();
        }

        /// <summary>
        /// 任务单的工序：合并任务单取其来源任务单的工序
        /// </summary>
        private Dictionary<double, List<Process>> GetProcessListOfTask(EntityList<DispatchTask> dispatchTasks, Dictionary<double, List<DispatchTask>> mergedTasks)
        {
            var dicProcessIds = GetProcessIdsOfTask(dispatchTasks, mergedTasks);
            var allIds = dicProcessIds.Values.SelectMany(p => p).Distinct().ToList();
            // When no task has a process id, the query is skipped.
            var dicProcess = allIds.Count == 0 ? new Dictionary<double, Process>()
                : allIds.SplitContains(tempIds => Query<Process>().Where(p => tempIds.Contains(p.Id)).ToList()).ToDictionary(p => p.Id);
            // Process ids with no loaded Process are dropped. Every task still gets an entry,
            // which may be an empty list.
            return dicProcessIds.ToDictionary(p => p.Key,
                p => p.Value.Select(id => dicProcess.TryGetValue(id, out var process) ? process : null).Where(x => x != null).ToList());
        }

        /// <summary>
        /// 任务单工序要求的技能
        /// </summary>
        private Dictionary<double, List<Skill>> GetSkillListOfTask(EntityList<DispatchTask> dispatchTasks, Dictionary<double, List<DispatchTask>> mergedTasks)
        {
            var dicProcessIds = GetProcessIdsOfTask(dispatchTasks, mergedTasks);
            var allIds = dicProcessIds.Values.SelectMany(p => p).Distinct().ToList();
            var processSkills = allIds.Count == 0 ? new EntityList<ProcessSkill>()
                : allIds.SplitContains(tempIds => Query<ProcessSkill>().Where(p => tempIds.Contains(p.ProcessId)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(ProcessSkill.SkillProperty)));
            // Skill links whose Skill did not load are dropped.
            var dicSkills = processSkills.GroupBy(p => p.ProcessId).ToDictionary(p => p.Key, p => p.Select(s => s.Skill).Where(s => s != null).ToList());
            // Skills from all of a task's processes are merged and deduplicated by id. Example: P1
            // needs {S1, S2} and P2 needs {S2}, giving [S1, S2].
            return dicProcessIds.ToDictionary(p => p.Key,
                p => p.Value.SelectMany(id => dicSkills.TryGetValue(id, out var skills) ? skills : new List<Skill>())
                    .GroupBy(s => s.Id).Select(g => g.First()).ToList());
        }

        /// <summary>
        /// A task found in mergedTasks uses its sources' process ids in place of its own; other
        /// tasks use their own. A null ProcessId adds nothing.
        /// </summary>
        private Dictionary<double, List<double>> GetProcessIdsOfTask(EntityList<DispatchTask> dispatchTasks, Dictionary<double, List<DispatchTask>> mergedTasks)
        {
            var result = new Dictionary<double, List<double>>();
            foreach (var task in dispatchTasks)
            {
                List<DispatchTask> sources;
                var tasks = mergedTasks != null && mergedTasks.TryGetValue(task.Id, out sources) ? sources : new List<DispatchTask> { task };
                result[task.Id] = tasks.Where(p => p.ProcessId.HasValue).Select(p => p.ProcessId.Value).Distinct().ToList();
            }
            return result;
        }

        /// <summary>
        /// 校验任务单能否派工，返回错误信息（空串为通过）
        /// </summary>
        private string ValidateDispatchTask(DispatchTask task, List<DispatchTaskDetail> taskDetails, Dictionary<double, List<DispatchTask>> mergedTasks,
            DispatchConfigValue configInfo, List<Employee> employees, EntityList<ProcessEmployee> processEmployees, EntityList<EmployeeResource> employeeResources,
            EntityList<EmployeeSkill> employeeSkills, List<Process> processes, List<Skill> skills)
        {
            // Failing first on missing details means a task with no performer is rejected even
            // when both checks are off.
            if (taskDetails == null || taskDetails.Count == 0)
                return string.Format("任务单[{0}]未选择执行人,派工失败！\n".L10N(), task.No);
            // With both checks off, the task passes without resolving employees.
            if (!configInfo.IsCheckPersonnelPermission && !configInfo.IsCheckEmployeeSkill) return string.Empty;

            var employeesOfTaskDetail = new List<Employee>();
            // Fills employeesOfTaskDetail for the checks below; any non-empty message ends
            // validation with that message.
            string message = CreateTaskEmployees(task, taskDetails, employees, employeesOfTaskDetail);
            if (message.Length > 0) return message;

            // The permission check runs before the skill check. The skill check runs only if
            // permissions pass, and its message is returned as is.
            if (configInfo.IsCheckPersonnelPermission)
            {
                message = ValidatePersonnelPermission(task, processEmployees, employeeResources, employeesOfTaskDetail, processes ?? new List<Process>());
                if (message.Length > 0) return message;
            }
            if (configInfo.IsCheckEmployeeSkill)
                message = ValidateEmployeeSkill(task, employeeSkills, employeesOfTaskDetail, skills ?? new List<Skill>());
            return message;
        }

        #endregion

        #region 报工记录

        /// <summary>
        /// The principal is eager-loaded with each record.
        /// </summary>
        private static EagerLoadOptions ReportRecordLoadOptions()
        {
            return new EagerLoadOptions().LoadWith(ReportRecord.PrincipalProperty);
        }

        /// <summary>
        /// 班组成员的报工记录
        /// </summary>
        private EntityList<ReportRecord> GetReportRecordsByWorkGroupIds(List<double> workGroupIds)
        {
            // Work group ids are made nullable for the employee controller; repeated employee ids
            // are removed by the method this calls.
            var employeeIds = AppRuntime.Service.Resolve<EmployeeController>()
                .GetEmployeeListByWorkGroup(workGroupIds.Select(p => (double?)p).ToList()).Select(p => p.Id).ToList();
            return GetReportRecordsByEmployeeIds(employeeIds);
        }

        /// <summary>
        /// 员工组成员的报工记录
        /// </summary>
        private EntityList<ReportRecord> GetReportRecordsByEmployeeGroupIds(List<double> employeeGroupIds)
        {
            var employeeIds = AppRuntime.Service.Resolve<EmployeeController>()
                .GetEmployeeListByEmployeeGroup(employeeGroupIds.Select(p => (double?)p).ToList()).Select(p => p.Id).ToList();
            return GetReportRecordsByEmployeeIds(employeeIds);
        }

        /// <summary>
        /// 员工的报工记录
        /// </summary>
        private EntityList<ReportRecord> GetReportRecordsByEmployeeIds(List<double> employeeIds)
        {
            // An empty or null list returns an empty list without querying; repeated ids are
            // removed first.
            if (employeeIds == null || employeeIds.Count == 0) return new EntityList<ReportRecord>();
            return employeeIds.Distinct().ToList().SplitContains(tempIds =>
                Query<ReportRecord>().Where(p => tempIds.Contains(p.PrincipalId)).ToList(eagerLoadOptions: ReportRecordLoadOptions()));
        }

        #endregion

        #region 看板任务

        // 月任务：计划与时间段有交集
        private IList<PlanTaskInfo> GetNormalTasksByResource(double workShopId, double resourceId, DateTime startDate, DateTime endDate)
        {
            // Half-open overlap with the range. Example: range [10, 20); a task planned 15–25 is
            // included, one ending exactly at 10 is included, one starting at 20 is not.
            return GetPlanTaskInfos(workShopId, resourceId, p => p.PlanBeginTime < endDate && p.PlanEndTime >= startDate, false);
        }

        private IList<PlanTaskInfo> GetNormalTasks(double workShopId, DateTime startDate, DateTime endDate)
        {
            return GetPlanTaskInfos(workShopId, null, p => p.PlanBeginTime < endDate && p.PlanEndTime >= startDate, false);
        }

        private IList<PlanTaskInfo> GetMergeRowTasksByResource(double workShopId, double resourceId, DateTime startDate, DateTime endDate)
        {
            return GetPlanTaskInfos(workShopId, resourceId, p => p.PlanBeginTime < endDate && p.PlanEndTime >= startDate, true);
        }

        private IList<PlanTaskInfo> GetMergeRowTasks(double workShopId, DateTime startDate, DateTime endDate)
        {
            return GetPlanTaskInfos(workShopId, null, p => p.PlanBeginTime < endDate && p.PlanEndTime >= startDate, true);
        }

        // 异常任务：计划结束时间已过
        private IList<PlanTaskInfo> GetNormalTasks(double workShopId, DateTime now)
        {
            // Includes every task ending at or before now, whatever its status, including finished
            // ones.
            return GetPlanTaskInfos(workShopId, null, p => p.PlanEndTime <= now, false);
        }

        private IList<PlanTaskInfo> GetMergeRowTasksByResource(double workShopId, double resourceId, DateTime now)
        {
            return GetPlanTaskInfos(workShopId, resourceId, p => p.PlanEndTime <= now, true);
        }

        private IList<PlanTaskInfo> GetMergeRowTasks(double workShopId, DateTime now)
        {
            return GetPlanTaskInfos(workShopId, null, p => p.PlanEndTime <= now, true);
        }

        // 当天任务：逾期未完成，或计划与当天有交集
        private IList<PlanTaskInfo> GetNormalTasksByResource(double workShopId, double resourceId, DateTime now, DateTime sToday, DateTime eToday)
        {
            // Includes tasks past their end and not Finished, plus tasks overlapping the day with
            // both day bounds inclusive.
            return GetPlanTaskInfos(workShopId, resourceId, p => (p.PlanEndTime < now && p.TaskStatus != DispatchTaskStatus.Finished) || (p.PlanBeginTime <= eToday && p.PlanEndTime >= sToday), false);
        }

        private IList<PlanTaskInfo> GetNormalTasks(double workShopId, DateTime now, DateTime sToday, DateTime eToday)
        {
            return GetPlanTaskInfos(workShopId, null, p => (p.PlanEndTime < now && p.TaskStatus != DispatchTaskStatus.Finished) || (p.PlanBeginTime <= eToday && p.PlanEndTime >= sToday), false);
        }

        private IList<PlanTaskInfo> GetMergeRowTasksByResource(double workShopId, double resourceId, DateTime now, DateTime sToday, DateTime eToday)
        {
            return GetPlanTaskInfos(workShopId, resourceId, p => (p.PlanEndTime < now && p.TaskStatus != DispatchTaskStatus.Finished) || (p.PlanBeginTime <= eToday && p.PlanEndTime >= sToday), true);
        }

        private IList<PlanTaskInfo> GetMergeRowTasks(double workShopId, DateTime now, DateTime sToday, DateTime eToday)
        {
            return GetPlanTaskInfos(workShopId, null, p => (p.PlanEndTime < now && p.TaskStatus != DispatchTaskStatus.Finished) || (p.PlanBeginTime <= eToday && p.PlanEndTime >= sToday), true);
        }

        /// <summary>
        /// 看板任务行：每个任务单按其指派明细各出一行。普通任务为主任务且非合并行；
        /// 合并行子任务为被合并的任务单，其指派明细取所在合并行任务单的明细。工单已完工/关闭的不列出。
        /// </summary>
        private IList<PlanTaskInfo> GetPlanTaskInfos(double workShopId, double? resourceId, Expression<Func<DispatchTask, bool>> timeFilter, bool mergeRowChild)
        {
            // Initial tasks never appear; the optional resource, the caller's time predicate and
            // the row kind are added to this base filter.
            var queryer = Query<DispatchTask>().Where(p => p.WorkShopId == workShopId && p.TaskStatus != DispatchTaskStatus.Initial);
            if (resourceId != null) queryer = queryer.Where(p => p.ResourceId == resourceId);
            queryer = queryer.Where(timeFilter);
            // Child mode keeps tasks merged into a merge row. Normal mode keeps main tasks and
            // leaves out the merge-row tasks themselves.
            if (mergeRowChild) queryer = queryer.Where(p => p.MergedStatus == MergedStatus.Merged);
            else queryer = queryer.Where(p => p.IsMainTask && p.MergedStatus != MergedStatus.MergeRows);
            // Applied in memory to the eager-loaded work orders. Tasks with no work order, or with
            // a finished or closed work order, are dropped.
            var tasks = queryer.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(DispatchTask.WorkOrderProperty).LoadWith(DispatchTask.ProductProperty))
                .Where(p => p.WorkOrder != null && p.WorkOrder.State != WorkOrderState.Finish && p.WorkOrder.State != WorkOrderState.Close)
                .ToList();
            var result = new List<PlanTaskInfo>();
            if (tasks.Count == 0) return result;

            // 任务单Id → 指派明细所在的任务单Id
            var detailOwners = new Dictionary<double, List<double>>();
            // A merged child has no details of its own, so its owners come from backward links:
            // rows whose TaskId is the child give the merge-row ids in DispatchTaskId.
            if (mergeRowChild)
            {
                var childIds = tasks.Select(p => p.Id).ToList();
                var links = childIds.SplitContains(tempIds => Query<AssociatedTask>().Where(p => tempIds.Contains(p.TaskId)).ToList());
                foreach (var group in links.GroupBy(p => p.TaskId))
                    detailOwners[group.Key] = group.Select(p => p.DispatchTaskId).Distinct().ToList();
            }
            else tasks.ForEach(p => detailOwners[p.Id] = new List<double> { p.Id });

            // All owners' details are loaded in one grouped query rather than per task.
            var ownerIds = detailOwners.Values.SelectMany(p => p).Distinct().ToList();
            var dicDetails = GetDispatchTaskDetails(ownerIds).GroupBy(p => p.DispatchTaskId).ToDictionary(p => p.Key, p => p.ToList());
            foreach (var task in tasks)
            {
                List<double> owners;
                // A child with no link row, or an owner with no details, produces no rows.
                if (!detailOwners.TryGetValue(task.Id, out owners)) continue;
                foreach (var ownerId in owners)
                {
                    List<DispatchTaskDetail> details;
                    if (!dicDetails.TryGetValue(ownerId, out details)) continue;
                    foreach (var detail in details)
                    {
                        // One row per task, owner and detail. Example: child C linked from merge
                        // row M, which has three details, gives three rows carrying C's task data
                        // and M's performers.
                        result.Add(new PlanTaskInfo
                        {
                            DispatchTaskId = task.Id,
                            DispatchTaskNo = task.No,
                            PlanBeginTime = task.PlanBeginTime,
                            PlanEndTime = task.PlanEndTime,
                            DispatchQty = task.DispatchQty,
                            ReportQty = task.ReportQty,
                            TaskStatus = task.TaskStatus,
                            ProductName = task.Product?.Name,
                            WorkOrderNo = task.WorkOrder.No,
                            WorkOrderType = task.WorkOrder.Type,
                            AdoId = detail.AdoId,
                            AdoType = detail.AdoType,
                            AdoGroup = detail.AdoGroup,
                        });
                    }
                }
            }
            return result;
        }

        #endregion
    }
}

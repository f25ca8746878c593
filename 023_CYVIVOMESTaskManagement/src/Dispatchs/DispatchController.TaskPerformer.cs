/*
 * Assigns performers (work groups, employee groups or employees) to dispatch tasks and carries out
 * the final dispatch step. GetSelectedAdoInfoList turns a task's stored DispatchTaskDetail rows
 * into AdoInfo view rows, and gives each row a count of report records for that performer.
 * SaveTaskPerformer adds or deletes one detail row for each selected task inside an "MES"
 * transaction scope. It moves each task between Created and Dispatched, then pushes the new status
 * to associated tasks and to combined main tasks. DispatchTasks validates the chosen tasks against
 * configuration-driven checks, marks the ones that pass as Completed, saves them and publishes a
 * DispatchTaskDispatched event. Both public save paths return failure as a message string, which
 * is empty on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Release;
using CYVIVO.MES.TaskManagement.Configs;
using CYVIVO.MES.TaskManagement.Dispatchs.ViewModels;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;
using CYVIVO.Utils;
using CYVIVO.Services;
using CYVIVO.Resources.Skills;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 派工单控制器
    /// </summary>
    public partial class DispatchController : DomainController, IDispatch
    {
        #region 派工单指派员工

        /// <summary>
        /// 从弹出框页面获取选择的员工信息
        /// </summary>
        /// <param name="dispatchTask"></param>
        /// <returns></returns>
        private List<AdoInfo> GetSelectedAdoInfoList(DispatchTask dispatchTask)
        {
            // The result gets one AdoInfo for each stored detail row whose AdoType is one of the
            // three handled below. A task with no details returns an empty list.
            List<AdoInfo> selectedAdoInfos = new List<AdoInfo>();

            // 每次先查询已分配的指派，为了界面展示，已分配的转换成选中状态，其余皆为未选中状态
            EntityList<DispatchTaskDetail> dispatchTaskDetails = GetDispatchTaskDetails(dispatchTask.Id);
            // 以AdoType为key进行分组
            Dictionary<AdoType, List<DispatchTaskDetail>> dicDispatchTaskDetails = dispatchTaskDetails.GroupBy(p => p.AdoType).ToDictionary(p => p.Key, p => p.ToList());

            // Each performer type is handled on its own because its report records are fetched by
            // a different kind of id and counted by a different key of the record's Principal.
            foreach (KeyValuePair<AdoType, List<DispatchTaskDetail>> kvDispatchTaskDetails in dicDispatchTaskDetails)
            {
                List<DispatchTaskDetail> taskDetails = kvDispatchTaskDetails.Value;
                // Distinct ids keep the report query small when the same performer appears in
                // several detail rows of the task.
                List<double> adoIds = taskDetails.Select(p => p.AdoId).Distinct().ToList();

                if (kvDispatchTaskDetails.Key == AdoType.WorkGroup)
                {
                    EntityList<ReportRecord> reportRecords = GetReportRecordsByWorkGroupIds(adoIds);
                    // Records whose principal has no WorkGroup are filtered out before
                    // WorkGroupId.Value is read. The rest are counted per work group id, e.g.
                    // three records by members of group 7 give SendQty 3 under key 7.
                    Dictionary<double, WorkEmployeeGroup> dicReportRecordByAdos = reportRecords
                        .Where(p => p.Principal.WorkGroup != null)
                        .GroupBy(p => p.Principal.WorkGroupId.Value)
                        .Select(p => new WorkEmployeeGroup { WorkEmployeeId = p.Key, SendQty = p.Count() })
                        .ToDictionary(p => p.WorkEmployeeId);

                    // The label passed here becomes AdoInfo.AdoType, and SaveTaskPerformer
                    // compares against the same label when the row comes back from the view.
                    selectedAdoInfos.AddRange(GetSelectedAdoInfos("班组", dispatchTask, taskDetails, dicReportRecordByAdos));
                }
                else if (kvDispatchTaskDetails.Key == AdoType.EmployeeGroup)
                {
                    EntityList<ReportRecord> reportRecords = GetReportRecordsByEmployeeGroupIds(adoIds);
                    // Same counting as for work groups, keyed by the principal's EmployeeGroupId
                    // after dropping principals without an employee group.
                    Dictionary<double, WorkEmployeeGroup> dicReportRecordByAdos = reportRecords
                        .Where(p => p.Principal.EmployeeGroup != null)
                        .GroupBy(p => p.Principal.EmployeeGroupId.Value)
                        .Select(p => new WorkEmployeeGroup { WorkEmployeeId = p.Key, SendQty = p.Count() })
                        .ToDictionary(p => p.WorkEmployeeId);

                    selectedAdoInfos.AddRange(GetSelectedAdoInfos("员工组", dispatchTask, taskDetails, dicReportRecordByAdos));
                }
                else if (kvDispatchTaskDetails.Key == AdoType.Employee)
                {
                    EntityList<ReportRecord> reportRecords = GetReportRecordsByEmployeeIds(adoIds);

                    // Employees need no null filter, because each record is keyed directly by its
                    // principal's own Id.
                    Dictionary<double, WorkEmployeeGroup> dicReportRecordByAdos = reportRecords
                        .GroupBy(p => p.Principal.Id)
                        .Select(p => new WorkEmployeeGroup { WorkEmployeeId = p.Key, SendQty = p.Count() })
                        .ToDictionary(p => p.WorkEmployeeId);

                    selectedAdoInfos.AddRange(GetSelectedAdoInfos("员工", dispatchTask, taskDetails, dicReportRecordByAdos));
                }
            }

            return selectedAdoInfos;
        }

        /// <summary>
        /// 获取选择的记录集
        /// </summary>
        /// <param name="adoType"></param>
        /// <param name="dispatchTask"></param>
        /// <param name="taskDetails"></param>
        /// <param name="dicReportRecordByAdos"></param>
        /// <returns></returns>
        private List<AdoInfo> GetSelectedAdoInfos(string adoType, DispatchTask dispatchTask, List<DispatchTaskDetail> taskDetails, Dictionary<double, WorkEmployeeGroup> dicReportRecordByAdos)
        {
            List<AdoInfo> selectedAdoInfos = new List<AdoInfo>();
            // Each detail row produces exactly one AdoInfo, so a performer stored in two rows
            // appears twice.
            taskDetails.ForEach(p =>
            {
                AdoInfo adoInfo = CreateAdoInfo(dispatchTask, p.AdoId, p.AdoName, adoType, p.AdoGroup);
                WorkEmployeeGroup workEmployeeGroup = null;
                // A performer with no matching report records keeps the SendQty of 0 set by
                // CreateAdoInfo.
                if (dicReportRecordByAdos.TryGetValue(p.AdoId, out workEmployeeGroup))
                {
                    adoInfo.SendQty = workEmployeeGroup.SendQty;
                }
                selectedAdoInfos.Add(adoInfo);
            });
            return selectedAdoInfos;
        }

        /// <summary>
        /// 创建AdoInfo
        /// </summary>
        /// <param name="dispatchTask"></param>
        /// <param name="adoId"></param>
        /// <param name="adoName"></param>
        /// <param name="adoType"></param>
        /// <param name="adoGroup"></param>
        /// <returns></returns>
        private AdoInfo CreateAdoInfo(DispatchTask dispatchTask, double adoId, string adoName, string adoType, AdoGroup? adoGroup = null)
        {
            // TaskStatus is copied from the task so the view can show it. SendQty starts at 0 and
            // is filled in by the caller when report records exist.
            AdoInfo adoInfo = new AdoInfo
            {
                DispatchTaskId = dispatchTask.Id,
                TaskStatus = dispatchTask.TaskStatus,
                AdoId = adoId,
                AdoName = adoName,
                AdoType = adoType,
                AdoGroup = null,
                SendQty = 0
            };
            // AdoGroup stays null when no group is given. Otherwise the enum is turned into its
            // display label, which CreateDispatchTaskDetail later maps back by comparing it
            // against fixed labels.
            if (adoGroup.HasValue)
            {
                adoInfo.AdoGroup = EnumViewModel.EnumToLabel(adoGroup.Value);
            }

            return adoInfo;
        }

        /// <summary>
        /// 根据班组Id集获取报工记录，包含员工关系信息
        /// </summary>
        /// <param name="workGroupIds"></param>
        /// <returns></returns>
        private List<ReportRecordData> GetReportRecordDatasByWorkGroupIds(List<double> workGroupIds)
        {
            // Joins each report record to the employee who is its principal and keeps records
            // whose employee's WorkGroupId, cast to double, is in the list. Only the Principal is
            // projected into ReportRecordData.
            return Query<ReportRecord>()
                .Join<Employee>((x, y) => y.Id == x.PrincipalId && workGroupIds.Contains((double)y.WorkGroupId))
                .Select(p => new ReportRecordData() { Principal = p.Principal })
                .ToList<ReportRecordData>() as List<ReportRecordData>;
        }

        /// <summary>
        /// 根据派工单获取派工单明细
        /// </summary>
        /// <param name="dispatchTaskId">派工单ID</param>
        /// <returns></returns>
        public virtual EntityList<DispatchTaskDetail> GetDispatchTaskDetails(double dispatchTaskId)
        {
            // Returns every detail row of one task, or an empty list if it has none.
            return Query<DispatchTaskDetail>().Where(p => p.DispatchTaskId == dispatchTaskId).ToList();
        }

        /// <summary>
        /// 根据派工单Id集合获取派工单明细集
        /// </summary>
        /// <param name="dispatchTaskIds"></param>
        /// <returns></returns>
        public virtual EntityList<DispatchTaskDetail> GetDispatchTaskDetails(List<double> dispatchTaskIds)
        {
            // The query runs through SplitContains, which supplies the ids as tempTaskIds to the
            // Contains filter, and the rows it yields are returned.
            return dispatchTaskIds.SplitContains(tempTaskIds =>
            {
                return Query<DispatchTaskDetail>().Where(p => tempTaskIds.Contains(p.DispatchTaskId)).ToList();
            });
        }

        /// <summary>
        /// 保存任务执行人
        /// </summary>
        /// <param name="adoInfo"></param>
        /// <returns></returns>
        public virtual string SaveTaskPerformer(AdoInfo adoInfo)
        {
            // An empty string means success. The message of any exception thrown below replaces
            // it.
            string errorInfo = string.Empty;

            try
            {
                // The tasks, their associations and their existing detail rows are all read before
                // the transaction scope opens.
                EntityList<DispatchTask> selectedDispatchTaskList = GetDispatchTaskList(adoInfo.SelectedTaskIds);

                AssociatedDispatchTaskInfo associatedDispatchTaskInfo = GetAssociatedDispatchTaskInfo(adoInfo.SelectedTaskIds);
                // 获取选择的派工单的临时维护的指派明细
                EntityList<DispatchTaskDetail> allDispatchTaskDetails = GetDispatchTaskDetails(adoInfo.SelectedTaskIds);

                // Tasks without details get no entry here, so the lookup below leaves
                // dispatchTaskDetails null for them.
                Dictionary<double, List<DispatchTaskDetail>> dicDispatchTaskIdWithDetails = allDispatchTaskDetails.GroupBy(p => p.DispatchTaskId).ToDictionary(p => p.Key, p => p.ToList());

                // Saves of details, selected tasks and associated tasks share this one scope, and
                // Complete is reached only if none of them throws.
                using (var scope = DbAccesserFactory.TransactionScope("MES"))
                {
                    // 保存派工单的指派信息list
                    foreach (DispatchTask dispatchTask in selectedDispatchTaskList)
                    {
                        List<DispatchTaskDetail> dispatchTaskDetails = null;
                        dicDispatchTaskIdWithDetails.TryGetValue(dispatchTask.Id, out dispatchTaskDetails);
                        // This call can change dispatchTask.TaskStatus. The loop below reads those
                        // changed statuses through the same objects, so this loop must run first.
                        SaveTaskPerformer(dispatchTask, adoInfo, dispatchTaskDetails);

                    }

                    // 处理已选择的派工单关联出的派工单以及主派工单的状态
                    EntityList<DispatchTask> updateDispatchTaskList = new EntityList<DispatchTask>();

                    // 以被选中的派工单Id为key，以被选中的派工单为value
                    Dictionary<double, DispatchTask> dicOrgDispatchTasks = selectedDispatchTaskList.ToDictionary(p => p.Id);

                    // dicOrgDispatchTasks holds the same objects edited in the first loop.
                    // ToDictionary throws on duplicate ids, and that would surface as the returned
                    // message.
                    foreach (DispatchTask orgDispatchTask in selectedDispatchTaskList)
                    {
                        List<DispatchTask> notSyntypeDispatchTaskList = null;
                        // Non-combined associated tasks simply take the selected task's new status
                        // and are queued for update.
                        if (associatedDispatchTaskInfo.DicNotSyntypeDispatchTasks.TryGetValue(orgDispatchTask.Id, out notSyntypeDispatchTaskList) && notSyntypeDispatchTaskList.Any())
                        {
                            // 更新非组合派工单关联的派工单状态，非组合派工单就更新第一次查询出来的派工单关联出来的派工单状态即可
                            notSyntypeDispatchTaskList.ForEach(p =>
                            {
                                p.TaskStatus = orgDispatchTask.TaskStatus;
                                p.PersistenceStatus = PersistenceStatus.Update;
                            });
                            updateDispatchTaskList.AddRange(notSyntypeDispatchTaskList);
                        }

                        // 关联出的组合主派工单集合
                        List<DispatchTask> syntypeMainDispatchTaskList = null;
                        // A selected task with no combined main tasks needs no further work.
                        if (!associatedDispatchTaskInfo.DicSyntypeDispatchTasks.TryGetValue(orgDispatchTask.Id, out syntypeMainDispatchTaskList))
                        {
                            continue;
                        }

                        foreach (DispatchTask mainDispatchTask in syntypeMainDispatchTaskList)
                        {
                            // 通过组合派工单再关联出的组合派工单集合
                            List<DispatchTask> assemblyDispatchTaskList = null;
                            // A main task with no component list is left unchanged and not saved.
                            if (!associatedDispatchTaskInfo.DicSyntypeMainDispatchTasks.TryGetValue(mainDispatchTask.Id, out assemblyDispatchTaskList))
                            {
                                continue;
                            }

                            // 更新assemblyDispatchTaskList的状态
                            assemblyDispatchTaskList.ForEach(p =>
                             {
                                 // Components that are also among the selected tasks take that
                                 // task's current status, so the main task is judged on the edited
                                 // values.
                                 if (dicOrgDispatchTasks.TryGetValue(p.Id, out DispatchTask orgSelectedDispatchTask))
                                 {
                                     p.TaskStatus = orgSelectedDispatchTask.TaskStatus;
                                 }
                                 
                             });

                            // 非已完工和已转派的状态下才进行状态刷新
                            if (assemblyDispatchTaskList.Any(p => p.TaskStatus == DispatchTaskStatus.Completed || p.TaskStatus == DispatchTaskStatus.Transfered))
                            {
                                // If any component is Completed or Transfered, the main task keeps
                                // its stored status and is not queued.
                                continue;
                            }

                            // 待派工状态的派工单
                            if (assemblyDispatchTaskList.All(p => p.TaskStatus == DispatchTaskStatus.Created))
                            {
                                // Example: components Created and Created make the main task
                                // Created.
                                mainDispatchTask.TaskStatus = DispatchTaskStatus.Created;
                            }
                            else // 已派工状态
                            {
                                // Example: components Created and Dispatched make the main task
                                // Dispatched.
                                mainDispatchTask.TaskStatus = DispatchTaskStatus.Dispatched;
                            }
                            mainDispatchTask.PersistenceStatus = PersistenceStatus.Update;
                            updateDispatchTaskList.Add(mainDispatchTask);
                        }
                    }
                    // Only associated and main tasks are saved here. The selected tasks and their
                    // details were saved one by one in the first loop.
                    RepositoryFactory.Save(updateDispatchTaskList);
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept. Complete is skipped, and the caller sees a non-empty
                // string.
                errorInfo = ex.Message;
            }

            return errorInfo;
        }

        /// <summary>
        /// 保存任务指派人
        /// </summary>
        /// <param name="dispatchTask"></param>
        /// <param name="adoInfo"></param>
        /// <param name="taskDetails"></param>
        /// <returns></returns>
        private void SaveTaskPerformer(DispatchTask dispatchTask, AdoInfo adoInfo, List<DispatchTaskDetail> taskDetails)
        {
            DispatchTaskDetail dispatchTaskDetail = null;
            // AdoInfo.AdoType carries the display label set by GetSelectedAdoInfos. Any label
            // other than these three leaves the detail null, and nothing is saved.
            if (adoInfo.AdoType == "班组")
            {
                dispatchTaskDetail = GetDispatchTaskDetail(dispatchTask, adoInfo, AdoType.WorkGroup);
            }
            else if (adoInfo.AdoType == "员工组")
            {
                dispatchTaskDetail = GetDispatchTaskDetail(dispatchTask, adoInfo, AdoType.EmployeeGroup);
            }
            else if (adoInfo.AdoType == "员工")
            {
                dispatchTaskDetail = GetDispatchTaskDetail(dispatchTask, adoInfo, AdoType.Employee);
            }

            // The detail is also null when a row marked as assigned has no stored detail to
            // delete.
            if (dispatchTaskDetail == null)
            {
                return;
            }

            // Removing the task's last detail sends the task back to Created, e.g. deleting A from
            // {A}. Because the Delete check comes first, taskDetails is read only for rows loaded
            // from the store, never for New rows.
            if (dispatchTaskDetail.PersistenceStatus == PersistenceStatus.Delete && !taskDetails.Any(p => p.Id != dispatchTaskDetail.Id))
            {
                dispatchTask.TaskStatus = DispatchTaskStatus.Created;
                dispatchTask.PersistenceStatus = PersistenceStatus.Update;
            }
            else if (dispatchTaskDetail.PersistenceStatus == PersistenceStatus.New || taskDetails.Any(p => p.Id != dispatchTaskDetail.Id))
            {
                // Adding a row, or deleting one while another remains, makes the task Dispatched,
                // e.g. deleting A from {A, B}.
                dispatchTask.TaskStatus = DispatchTaskStatus.Dispatched;
                dispatchTask.PersistenceStatus = PersistenceStatus.Update;
            }

            // The task is saved before its detail row. When neither branch applied, its
            // persistence status is left as loaded.
            RepositoryFactory.Save(dispatchTask);
            RepositoryFactory.Save(dispatchTaskDetail);
        }

        /// <summary>
        /// 获取派工单指派详情
        /// </summary>
        /// <param name="dispatchTask"></param>
        /// <param name="adoInfo"></param>
        /// <param name="adoType"></param>
        /// <returns></returns>
        private DispatchTaskDetail GetDispatchTaskDetail(DispatchTask dispatchTask, AdoInfo adoInfo, AdoType adoType)
        {
            DispatchTaskDetail dispatchTaskDetail;
            // Status true means the performer is already assigned, so this request removes it.
            // False means the performer is being added.
            if (adoInfo.Status)
            {
                dispatchTaskDetail = GetDispatchTaskDetail(dispatchTask.Id, adoInfo.AdoId, adoType);
                if (dispatchTaskDetail != null)
                {
                    // Marking Delete makes the later Save remove the row and lets
                    // SaveTaskPerformer treat it as a removal.
                    dispatchTaskDetail.PersistenceStatus = PersistenceStatus.Delete;
                }
            }
            else
            {
                dispatchTaskDetail = CreateDispatchTaskDetail(dispatchTask, adoInfo, adoType);
            }
            return dispatchTaskDetail;
        }

        /// <summary>
        /// 创建派工任务明细
        /// </summary>
        /// <param name="dispatchTask"></param>
        /// <param name="adoInfo"></param>
        /// <param name="adoType"></param>
        /// <returns></returns>
        private DispatchTaskDetail CreateDispatchTaskDetail(DispatchTask dispatchTask, AdoInfo adoInfo, AdoType adoType)
        {
            // ProcessMatchDegree comes from the view's MatchDegree. The row is marked New, so
            // SaveTaskPerformer counts it as an addition.
            DispatchTaskDetail dispatchTaskDetail = new DispatchTaskDetail
            {
                DispatchTaskId = dispatchTask.Id,
                AdoId = adoInfo.AdoId,
                AdoName = adoInfo.AdoName,
                AdoType = adoType,
                AdoGroup = null,
                ProcessMatchDegree = adoInfo.MatchDegree,
                PersistenceStatus = PersistenceStatus.New,
            };
            // Only these two group labels map back to an enum. Any other label leaves AdoGroup
            // null.
            if (adoInfo.AdoGroup == "班组")
            {
                dispatchTaskDetail.AdoGroup = AdoGroup.WorkGroup;
            }
            else if (adoInfo.AdoGroup == "员工组")
            {
                dispatchTaskDetail.AdoGroup = AdoGroup.EmployeeGroup;
            }
            // The id is assigned here, before the row is saved.
            dispatchTaskDetail.GenerateId();
            return dispatchTaskDetail;
        }

        /// <summary>
        /// 根据获取派工单以及指派类型获取派工单指派详情
        /// </summary>
        /// <param name="dispatchTaskId">派工单ID</param>
        /// <param name="adoId">分配业务Id</param>
        /// <param name="adoType">分配类型</param>
        /// <returns></returns>
        public virtual DispatchTaskDetail GetDispatchTaskDetail(double dispatchTaskId, double adoId, AdoType adoType)
        {
            // Returns the first matching row, or null. A null result makes the caller skip the
            // save.
            return Query<DispatchTaskDetail>()
                .Where(p => p.DispatchTaskId == dispatchTaskId && p.AdoId == adoId && p.AdoType == adoType)
                .FirstOrDefault();
        }

        #endregion 派工单指派员工

        #region 派工

        /// <summary>
        ///派工
        /// </summary>
        /// <param name="dispatchTaskIds"></param>
        /// <returns></returns>
        public virtual string DispatchTasks(List<double> dispatchTaskIds)
        {
            // Validation messages of rejected tasks accumulate here. An empty result means every
            // task was dispatched.
            StringBuilder errors = new StringBuilder();

            // The services are resolved up front but queried only when the matching check is
            // enabled in the configuration.
            var ProcessService = AppRuntime.Service.Resolve<CYVIVO.Tech.Processs.ProcessController>();
            var EmployeeService = AppRuntime.Service.Resolve<CYVIVO.Resources.Employees.EmployeeController>();
            var EmployeeSkillService = AppRuntime.Service.Resolve<CYVIVO.Resources.Skills.SkillController>();
            List<double> employeeIds = new List<double>();

            EntityList<DispatchTask> dispatchTasks = new EntityList<DispatchTask>();          // 派工单操作成功的集合，用于保存到数据库
            List<Employee> employeeList = new List<Employee>();
            EntityList<ProcessEmployee> processEmployeesList = new EntityList<ProcessEmployee>();
            EntityList<EmployeeResource> employeeResourceList = new EntityList<EmployeeResource>();
            EntityList<EmployeeSkill> employeeSkillList = new EntityList<EmployeeSkill>();
            // These lookups stay empty when their check is off, so the TryGetValue calls below
            // pass null to validation.
            Dictionary<double, List<Skill>> skillOfTask = new Dictionary<double, List<Skill>>();
            Dictionary<double, List<Process>> processesOfTask = new Dictionary<double, List<Process>>();
            try
            {
                DispatchConfigValue configInfo = GetDispatchConfig();

                EntityList<DispatchTask> existDispatchTasks = GetDispatchTaskList(dispatchTaskIds);
                foreach (DispatchTask task in existDispatchTasks)
                {
                    // One task outside Created or Dispatched aborts the whole call. The thrown
                    // exception is caught below and no task is saved.
                    if (task.TaskStatus != DispatchTaskStatus.Created && task.TaskStatus != DispatchTaskStatus.Dispatched)
                        throw new ValidationException("派工单[{0}]状态为[{1}]，不允许操作派工！".L10nFormat(task.No, task.TaskStatus.ToLabel()));
                }
                AssociatedDispatchTaskInfo taskInfo = GetAssociatedDispatchTaskInfo(dispatchTaskIds);
                // mergedTasks is passed to the process and skill lookups and to each task's
                // validation.
                Dictionary<double, List<DispatchTask>> mergedTasks = GetMergedTasks(dispatchTaskIds);

                // 一次从数据库取业务数据
                EntityList<DispatchTaskDetail> dispatchTaskDetailsList = GetDispatchTaskDetails(dispatchTaskIds);
                // 检查员工技能及人员资质都是复用员工数据集，所有一起取
                if (configInfo.IsCheckEmployeeSkill || configInfo.IsCheckPersonnelPermission)
                {
                    // Employees are fetched once and shared by both checks. employeeIds is what
                    // the resource, process-employee and skill queries filter on.
                    employeeList.AddRange(GetEmployees(dispatchTaskDetailsList));
                    employeeIds.AddRange(employeeList.Select(p => p.Id).Distinct());

                }
                // 检查人员，一起取人员技能必须数据
                if (configInfo.IsCheckPersonnelPermission)
                {
                    // 获取选择的派工单的工序
                    processesOfTask = GetProcessListOfTask(existDispatchTasks, mergedTasks);

                    // 从数据库取出工序指派员工数据
                    employeeResourceList.AddRange(EmployeeService.GetEmployeeResources(employeeIds));
                    // Resources and process assignments are loaded for all employees at once, not
                    // per task.
                    processEmployeesList.AddRange(ProcessService.GetProcessEmployees(employeeIds));
                }
                if (configInfo.IsCheckEmployeeSkill)
                {
                    skillOfTask = GetSkillListOfTask(existDispatchTasks, mergedTasks);

                    // Employee skills are loaded only when the skill check is on, in the same
                    // batch style.
                    employeeSkillList.AddRange(EmployeeSkillService.GetEmployeeSkills(employeeIds));
                }

                // 开始进行业务验证
                Dictionary<double, List<DispatchTaskDetail>> dicTaskDetailsList = dispatchTaskDetailsList.GroupBy(p => p.DispatchTaskId).ToDictionary(p => p.Key, p => p.ToList());
                // Tasks are validated one by one. A failing task is skipped while the others can
                // still be dispatched, so the call can partly succeed.
                foreach (DispatchTask task in existDispatchTasks)
                {
                    List<DispatchTaskDetail> taskDetails = null;
                    dicTaskDetailsList.TryGetValue(task.Id, out taskDetails);

                    List<Process> processes = null;
                    processesOfTask.TryGetValue(task.Id, out processes);

                    List<Skill> skills = null;
                    skillOfTask.TryGetValue(task.Id, out skills);

                    // Details, processes and skills may be null here when the task has no entry in
                    // the matching dictionary.
                    string taskError = ValidateDispatchTask(task, taskDetails, mergedTasks, configInfo, employeeList, processEmployeesList, employeeResourceList, employeeSkillList, processes, skills);
                    if (taskError.Length > 0)
                    {
                        errors.Append(taskError);
                        continue;
                    }

                    // 加入派工单集合
                    if (taskDetails != null)
                    {
                        // TaskPerformer becomes the distinct performer names combined with a ";"
                        // separator. A task without details keeps its existing value.
                        task.TaskPerformer = taskDetails.Select(p => p.AdoName).Distinct().Concat(";");
                    }

                    // Tasks that pass become Completed and report their whole DispatchQty as sent.
                    task.TaskStatus = DispatchTaskStatus.Completed;
                    task.SendQty = task.DispatchQty;
                    task.PersistenceStatus = PersistenceStatus.Update;
                    dispatchTasks.Add(task);
                }

                // 派工操作成功
                if (dispatchTasks.Count > 0)
                {
                    // 处理已选择的派工单关联出的派工单以及主派工单的状态
                    DealTaskAssociatedTasks(dispatchTasks, taskInfo, dicTaskDetailsList);

                    // DealTaskAssociatedTasks has already adjusted related tasks using the grouped
                    // details. The accepted tasks are then saved together.
                    RepositoryFactory.Save(dispatchTasks);

                    #region 事件触发

                    // 通过派工产生的事件
                    DispatchTaskDispatched dispatchTaskDispatched = new DispatchTaskDispatched(dispatchTasks);

                    // The event is published only when at least one task was accepted, and it
                    // carries exactly those tasks.
                    AppRuntime.EventBus.Publish(dispatchTaskDispatched);

                    #endregion
                }
            }
            catch (Exception ex)
            {
                // An exception discards the validation messages collected so far, and only its own
                // message is returned.
                errors.Clear();
                errors.Append(ex.Message);
            }
            return errors.ToString();
        }

        #endregion 派工
    }
}

/*
 * Carries out three changes to dispatch tasks, each returning a message string that is empty on
 * success: cancelling a dispatch, splitting one task in two, and undoing a merge. Cancelling
 * resets each dispatched task to Prepared, then uses the association info loaded up front to reset
 * linked non-merged tasks and, where none of their main tasks is still Dispatched or Finished,
 * linked merged tasks. Splitting and merge cancellation run inside an "MES" transaction scope, and
 * errors reach the caller as exception messages. The private staffing helpers expand a task's
 * detail rows into employees and check their process, resource and skill rights.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Text;
using System.Transactions;
using Newtonsoft;
using Newtonsoft.Json;

using CYVIVO;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.DataSync;
using CYVIVO.Data.Transaction;
using CYVIVO.MES;
using CYVIVO.MES.TaskManagement.Dispatchs.ViewModels;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Utils;
using CYVIVO.Util;
using CYVIVO.Warehouses;
using CYVIVO.Resources;
using CYVIVO.Tech;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Skills;
using CYVIVO.Tech.Processs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.Defects;
using CYVIVO.EventMessages.Release;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 调度任务基类
    /// </summary>
    public partial class DispatchController : DomainController, IDispatch
    {
        #region 派工

        /// <summary>
        /// 任务单派工
        /// </summary>
        /// <param name="dispatchTask"></param>
        /// <param name="dispatchTaskDetails"></param>
        /// <param name="employees"></param>
        /// <param name="employeesOfTaskDetail"></param>
        /// <returns></returns>
        private string CreateTaskEmployees(DispatchTask dispatchTask, List<DispatchTaskDetail> dispatchTaskDetails, List<Employee> employees, List<Employee> employeesOfTaskDetail)
        {
            // An empty return means every detail row was resolved; employees found are appended to
            // the caller's employeesOfTaskDetail, which is the method's real output.
            string message = string.Empty;
            // Only employees whose EmployeeGroup object is set are grouped, keyed by
            // EmployeeGroupId; an employee with no group never appears here.
            Dictionary<double, List<Employee>> empGroupDic =
                employees.Where(p => p.EmployeeGroup != null).GroupBy(p => p.EmployeeGroupId.Value).ToDictionary(p => p.Key, p => p.ToList());
            Dictionary<double, List<Employee>> workGroupDic =
                employees.Where(p => p.WorkGroup != null).GroupBy(p => p.WorkGroupId.Value).ToDictionary(p => p.Key, p => p.ToList());

            // ToDictionary throws if two employees in the list share an Id.
            Dictionary<double, Employee> empDic = employees.ToDictionary(p => p.Id);

            // The first group or work group with no employees stops the loop and returns its
            // message, but employees added by earlier rows stay in employeesOfTaskDetail.
            foreach (var item in dispatchTaskDetails)
            {
                // An employee listed both directly and through a group is added once for each row,
                // so the output can hold duplicates.
                if (item.AdoType == AdoType.Employee)
                {
                    Employee employee = null;
                    // An individual employee not found in the list is skipped with no message,
                    // unlike an empty group, which fails the dispatch.
                    if (empDic.TryGetValue(item.AdoId, out employee))
                    {
                        employeesOfTaskDetail.Add(employee);
                    }
                }
                else if (item.AdoType == AdoType.EmployeeGroup)
                {
                    List<Employee> empGroupLst = null;
                    if (empGroupDic.TryGetValue(item.AdoId, out empGroupLst))
                    {
                        employeesOfTaskDetail.AddRange(empGroupLst);
                    }
                    else
                    {
                        return string.Format(StringExtension.L10N("任务单[{0}]已选员工组[{1}]员工数据为空,派工失败！\n"), dispatchTask.No, item.AdoName);
                    }
                }
                else
                {
                    // Any AdoType that is neither Employee nor EmployeeGroup is treated as a work
                    // group.
                    List<Employee> workGroupLst = null;
                    if (workGroupDic.TryGetValue(item.AdoId, out workGroupLst))
                    {
                        employeesOfTaskDetail.AddRange(workGroupLst);
                    }
                    else
                    {
                        return string.Format(StringExtension.L10N("任务单[{0}]已选班组[{1}]员工数据为空,派工失败！\n"), dispatchTask.No, item.AdoName);
                    }
                }
            }
            return message;
        }

        /// <summary>
        /// 验证已选员工是否有该工序和产线权限
        /// </summary>
        /// <param name="dispatchTask"></param>
        /// <param name="processEmployees"></param>
        /// <param name="employeeResources"></param>
        /// <param name="employeesOfTaskDetail"></param>
        /// <param name="processList"></param>
        /// <returns></returns>
        private string ValidatePersonnelPermission(DispatchTask dispatchTask, EntityList<ProcessEmployee> processEmployees, EntityList<EmployeeResource> employeeResources, List<Employee> employeesOfTaskDetail, List<Process> processList)
        {
            // Returns the message for the first missing right it finds, or an empty string when
            // every employee holds every listed process and the task's resource.
            string message = string.Empty;
            // Rights are grouped per employee so each lookup is a dictionary hit rather than a
            // scan of the full lists.
            Dictionary<double, List<ProcessEmployee>> dicEmp_Process = processEmployees.GroupBy(p => p.EmployeeId.Value)
                .ToDictionary(p => p.Key, p => p.ToList());
            Dictionary<double, List<EmployeeResource>> dicEmp_Resource = employeeResources.GroupBy(p => p.EmployeeId)
                .ToDictionary(p => p.Key, p => p.ToList());
            foreach (var item in employeesOfTaskDetail)
            {
                // With an empty processList only the resource right is checked.
                foreach (var process in processList)
                {
                    List<ProcessEmployee> procssEmpList = null;
                    // An employee with no process rows at all fails on the first process, naming
                    // that process in the message.
                    if (!dicEmp_Process.TryGetValue(item.Id, out procssEmpList))
                    {
                        return string.Format(StringExtension.L10N("任务单[{0}]的已选员工[{1}]没有[{2}]工序权限,派工失败！\n"), dispatchTask.No, item.Name, process.Name);
                    }

                    var procList = procssEmpList.Select(p => p.ProcessId.Value).Distinct();
                    if (!procList.Contains(process.Id))
                    {
                        return string.Format(StringExtension.L10N("任务单[{0}]的已选员工[{1}]没有[{2}]工序权限,派工失败！\n"), dispatchTask.No, item.Name, process.Name);
                    }
                }
                List<EmployeeResource> empResLst = null;
                // The resource check runs once per employee after all processes pass; an employee
                // with no resource rows fails here.
                if (!dicEmp_Resource.TryGetValue(item.Id, out empResLst))
                {
                    return string.Format(StringExtension.L10N("任务单[{0}]的已选员工[{1}]没有[{2}]资源权限,派工失败！\n"), dispatchTask.No, item.Name, dispatchTask.Resource.Name);
                }

                var empResLstIds = empResLst.Select(p => p.ResourceId).Distinct();
                // Example: an employee holding resources 5 and 8 passes for a task on resource 8
                // and fails for one on resource 9.
                if (!empResLstIds.Contains(dispatchTask.ResourceId.Value))
                {
                    return string.Format(StringExtension.L10N("任务单[{0}]的已选员工[{1}]没有[{2}]资源权限,派工失败！\n"), dispatchTask.No, item.Name, dispatchTask.Resource.Name);
                }
            }
            return message;
        }

        /// <summary>
        /// 验证已选员工是否有该任务单工序的技能
        /// </summary>
        /// <param name="dispatchTask"></param>
        /// <param name="employeeSkills"></param>
        /// <param name="employeesOfTaskDetail"></param>
        /// <param name="skillList"></param>
        /// <returns></returns>
        private string ValidateEmployeeSkill(DispatchTask dispatchTask, EntityList<EmployeeSkill> employeeSkills, List<Employee> employeesOfTaskDetail, List<Skill> skillList)
        {
            // Each employee must hold every skill in skillList; an empty skillList or an empty
            // employee list returns the empty message.
            string message = string.Empty;
            Dictionary<double, List<EmployeeSkill>> dicEmp_Skill =
                employeeSkills.GroupBy(p => p.EmployeeId).ToDictionary(p => p.Key, p => p.ToList());
            foreach (var item in employeesOfTaskDetail)
            {
                foreach (var skill in skillList)
                {
                    List<EmployeeSkill> empSkillLst = null;
                    // Both a missing skill and an employee with no skill rows at all give the same
                    // message.
                    if (dicEmp_Skill.TryGetValue(item.Id, out empSkillLst))
                    {
                        var skillIds = empSkillLst.Select(p => p.SkillId).Distinct();
                        if (!skillIds.Contains(skill.Id))
                        {
                            return string.Format(StringExtension.L10N("任务单[{0}]的已选员工[{1}]没有[{2}]工序技能要求,派工失败！\n"), dispatchTask.No, item.Name, skill.Name);
                        }
                    }
                    else
                    {
                        return string.Format(StringExtension.L10N("任务单[{0}]的已选员工[{1}]没有[{2}]工序技能要求,派工失败！\n"), dispatchTask.No, item.Name, skill.Name);
                    }
                }
            }
            return message;
        }
        #endregion

        #region 撤销派工

        /// <summary>
        /// 取消派工
        /// </summary>
        /// <param name="dispatchTaskIds"></param>
        /// <returns></returns>
        public virtual string CancelDispatchTasks(List<double> dispatchTaskIds)
        {
            // Collects one line per task that could not be cancelled; tasks that pass are still
            // cancelled, so a non-empty result does not by itself mean nothing was saved.
            StringBuilder sbAlert = new StringBuilder();
            EntityList<DispatchTask> toBeCancelDispatchTasks = new EntityList<DispatchTask>();
            try
            {
                EntityList<DispatchTask> dispatchTaskList = GetDispatchTaskList(dispatchTaskIds);
                // Association info is loaded before any task is changed, so the linked tasks it
                // holds reflect the state before cancellation.
                var associatedDispatchTaskInfo = GetAssociatedDispatchTaskInfo(dispatchTaskIds);

                foreach (var item in dispatchTaskList)
                {
                    // Only tasks in Dispatched status can be cancelled; any other status adds a
                    // line and skips the task.
                    var message = ValidateCancelDispatchTask(item);
                    if (message.Length > 0)
                    {
                        sbAlert.Append(message);
                        continue;
                    }

                    // Cancelling returns the task to Prepared, clears the sent quantity and the
                    // performer, and marks it for update.
                    item.TaskStatus = DispatchTaskStatus.Prepared;
                    item.SendQty = 0;
                    item.TaskPerformer = string.Empty;
                    item.PersistenceStatus = PersistenceStatus.Modified;
                    toBeCancelDispatchTasks.Add(item);
                }

                // When no task passed validation nothing is saved and only the collected messages
                // are returned.
                if (toBeCancelDispatchTasks.Count <= 0)
                    return sbAlert.ToString();

                // Linked tasks are appended to toBeCancelDispatchTasks, so the single Save below
                // writes the selected tasks and their linked tasks together.
                CancelAssociatedDispatchTasks(toBeCancelDispatchTasks, associatedDispatchTaskInfo);

                RepositoryFactory.Save(toBeCancelDispatchTasks);
            }
            catch (Exception ex)
            {
                // On an exception the validation lines are dropped and only the exception message
                // is returned.
                sbAlert.Clear();
                sbAlert.Append(ex.Message);
            }
            return sbAlert.ToString();
        }

        /// <summary>
        /// 取消已关联的任务单
        /// </summary>
        /// <param name="toBeCancelDispatchTasks"></param>
        /// <param name="associatedDispatchTaskInfo"></param>
        private void CancelAssociatedDispatchTasks(EntityList<DispatchTask> toBeCancelDispatchTasks, AssociatedDispatchTaskInfo associatedDispatchTaskInfo)
        {
            //当前传入的需要取消的任务
            var cancelDispatchTasks = DeepCopy.Clone(toBeCancelDispatchTasks.ToList());
            // Maps each selected task by Id so the merged-task path can look up the reset state of
            // main tasks.
            Dictionary<double, DispatchTask> dicOriginalDispatchTasks = cancelDispatchTasks.ToDictionary(p => p.Id);

            //遍历传入的任务列表
            foreach (var item in cancelDispatchTasks)
            {
                // The loop runs over the list built from the input, not over
                // toBeCancelDispatchTasks, so appending to the latter inside the loop does not
                // change what is iterated.
                List<DispatchTask> notSyntypeDispatchTasks = null;
                //如果遍历出的任务是不是合批任务，那么处理非合批任务
                if (associatedDispatchTaskInfo.DicNotSyntypeDispatchTasks.TryGetValue(item.Id, out notSyntypeDispatchTasks))
                {
                    // Non-merged tasks linked to this task are reset and take this task's
                    // performer.
                    toBeCancelDispatchTasks.AddRange(CancelUnSyntypeDispatchTasks(item, notSyntypeDispatchTasks));
                }

                List<DispatchTask> syntypeDispatchTasks = null;
                //如果遍历出的任务是合批任务，那么处理合批任务
                if (associatedDispatchTaskInfo.DicSyntypeDispatchTasks.TryGetValue(item.Id, out syntypeDispatchTasks))
                {
                    // Merged tasks linked to this task are reset only if none of their main tasks
                    // is still active; see UpdateCancelSyntypeDispatchTask.
                    toBeCancelDispatchTasks.AddRange(CancelSyntypeDispatchTasks(associatedDispatchTaskInfo, dicOriginalDispatchTasks, syntypeDispatchTasks));
                }
            }
        }

        /// <summary>
        /// 取消合批任务单
        /// </summary>
        /// <param name="associatedDispatchTaskInfo"></param>
        /// <param name="dicOrgDispatchTasks"></param>
        /// <param name="syntypeDispatchTasks"></param>
        private EntityList<DispatchTask> CancelSyntypeDispatchTasks(AssociatedDispatchTaskInfo associatedDispatchTaskInfo, Dictionary<double, DispatchTask> dicOrgDispatchTasks, List<DispatchTask> syntypeDispatchTasks)
        {
            // Builds a fresh list of merged tasks to reset; merged tasks left unchanged are not
            // included.
            EntityList<DispatchTask> toBeCancelDispatchTasks = new EntityList<DispatchTask>();

            foreach (var syntypeTask in syntypeDispatchTasks)
            {
                List<DispatchTaskDetail> syntypeDispatchTaskDetails = null;
                // The lookup result is not checked; a merged task without detail rows just keeps
                // an empty performer string.
                associatedDispatchTaskInfo.DicSyntypeDispatchTaskDetails.TryGetValue(syntypeTask.Id, out syntypeDispatchTaskDetails);
                string strTaskPerfomer = string.Empty;
                if (syntypeDispatchTaskDetails != null)
                    strTaskPerfomer = syntypeDispatchTaskDetails.Select(p => p.AdoName).Distinct().Concat(";");

                List<DispatchTask> syntypeMainDispatchTasks = null;
                // A merged task with no entry for main tasks is skipped and not reset.
                if (associatedDispatchTaskInfo.DicSyntypeMainDispatchTasks.TryGetValue(syntypeTask.Id, out syntypeMainDispatchTasks))
                {
                    //之前任务关系中保存的是原始任务，这里更新为修改之后的任务
                    SetMainDispatchTasks(dicOrgDispatchTasks, syntypeMainDispatchTasks);
                    toBeCancelDispatchTasks.AddRange(UpdateCancelSyntypeDispatchTask(syntypeTask, strTaskPerfomer, syntypeMainDispatchTasks));
                }
            }
            return toBeCancelDispatchTasks;
        }
        /// <summary>
        /// 更新合批任务
        /// </summary>
        /// <param name="syntypeDispatchTask"></param>
        /// <param name="strTaskPerfomer"></param>
        /// <param name="syntypeMainDispatchTasks"></param>
        private EntityList<DispatchTask> UpdateCancelSyntypeDispatchTask(DispatchTask syntypeDispatchTask, string strTaskPerfomer, List<DispatchTask> syntypeMainDispatchTasks)
        {
            // Returns either the reset merged task alone or an empty list.
            EntityList<DispatchTask> toBeCancelDispatchTasks = new EntityList<DispatchTask>();
            //是否包含已完工状态
            bool bAnyFinished = syntypeMainDispatchTasks.Any(p => p.TaskStatus == DispatchTaskStatus.Finished || p.TaskStatus == DispatchTaskStatus.Dispatched);
            // Example: a merged task with three main tasks, two cancelled now and one still
            // Dispatched, is left as it is; once all three are no longer Dispatched or Finished it
            // is reset.
            if (!bAnyFinished)
            {
                syntypeDispatchTask.TaskStatus = DispatchTaskStatus.Prepared;
                syntypeDispatchTask.SendQty = 0;
                // Unlike the directly cancelled tasks, the merged task keeps a performer built
                // from its own detail rows instead of an empty string.
                syntypeDispatchTask.TaskPerformer = strTaskPerfomer;
                syntypeDispatchTask.PersistenceStatus = PersistenceStatus.Modified;
                toBeCancelDispatchTasks.Add(syntypeDispatchTask);
            }
            return toBeCancelDispatchTasks;
        }
        /// <summary>
        /// 取消普通任务单
        /// </summary>
        /// <param name="orgDispatchTask"></param>
        /// <param name="notSyntypeDispatchTasks"></param>
        private EntityList<DispatchTask> CancelUnSyntypeDispatchTasks(DispatchTask orgDispatchTask, List<DispatchTask> notSyntypeDispatchTasks)
        {
            // Returns an empty list when there are no linked tasks, so AddRange in the caller does
            // nothing.
            EntityList<DispatchTask> toBeCancelDispatchTasks = new EntityList<DispatchTask>();
            if (notSyntypeDispatchTasks.Any())
            {
                // Each linked task is changed in place and then returned for saving by the caller.
                notSyntypeDispatchTasks.ForEach(p =>
                {
                    p.TaskStatus = DispatchTaskStatus.Prepared;
                    // The performer is copied from the task in the iterated list, the one this
                    // linked task belongs to.
                    p.TaskPerformer = orgDispatchTask.TaskPerformer;
                    p.SendQty = 0;
                    p.PersistenceStatus = PersistenceStatus.Modified;
                });
                toBeCancelDispatchTasks.AddRange(notSyntypeDispatchTasks);
            }
            return toBeCancelDispatchTasks;
        }
        /// <summary>
        /// Returns an empty string when the task is Dispatched and otherwise a message naming its
        /// current status label.
        /// </summary>
        private string ValidateCancelDispatchTask(DispatchTask dispatchTask)
        {
            string message = string.Empty;
            if (dispatchTask.TaskStatus != DispatchTaskStatus.Dispatched)
                return string.Format(StringExtension.L10N("任务单[{0}]的状态为：{1},撤销派工失败！\n"), dispatchTask.No, EnumViewModel.EnumToLabel(dispatchTask.TaskStatus));

            return message;
        }
        #endregion

        #region 拆分

        /// <summary>
        /// 拆分任务单
        /// </summary>
        /// <param name="splitTaskVM"></param>
        /// <returns></returns>
        public virtual string SplitDispatchTask(SplitTaskViewModel splitTaskVM)
        {
            // A null view model returns the empty string, the same result as a successful split.
            string message = string.Empty;
            if (splitTaskVM == null)
                return message;

            try
            {
                SplitDispatchTask(splitTaskVM.DispatchTaskId, splitTaskVM.Qty);
            }
            catch (Exception ex)
            {
                // Validation and save failures from the private overload reach the caller only as
                // this message.
                message = ex.Message;
            }
            return message;
        }

        /// <summary>
        /// Moves splitQty from the task into a new task and links the two, all inside one "MES"
        /// transaction scope.
        /// </summary>
        private void SplitDispatchTask(double dispatchTaskId, decimal splitQty)
        {
            var lstDispatchTaskId = new List<double>();
            EntityList<AssociatedTask> associatedTaskCollection = new EntityList<AssociatedTask>();

            // The load, checks and all three saves share this scope, and it is completed only
            // after every save succeeds.
            using (var trans = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                lstDispatchTaskId.Add(dispatchTaskId);
                DispatchTask dispatchTask = GetDispatchTaskList(lstDispatchTaskId).FirstOrDefault();
                // The split must leave both tasks with a positive quantity: for a DispatchQty of
                // 100, splits from above 0 up to below 100 are accepted, while 0 or 100 is
                // rejected.
                if (splitQty <= 0 || splitQty >= dispatchTask.DispatchQty)
                {
                    throw new ValidationException(StringExtension.L10N("拆分数量必须大于0且小于任务单派工数量"));
                }
                // The new task takes its report mode from the report rule for the product, so a
                // missing rule stops the split before anything is changed.
                var toReportConfig = AppRuntime.Service.Resolve<ReportController>().GetReportRuleConfigByProduct(dispatchTask.ProductId);
                if (toReportConfig == null)
                {
                    throw new ValidationException(StringExtension.L10N("未找到报工配置规则，请检查规则配置"));
                }

                EntityList<AssociatedTask> associatedTaskList = GetAssociatedTaskList(lstDispatchTaskId);

                // The new task copies the planning, product, process, resource and work order
                // fields from the source, but starts with zero sent, reported, good and defect
                // quantities, no performer, Waitting status, Normal priority, no merge, and
                // Associated set to Split.
                DispatchTask newTask = new DispatchTask()
                {
                    No = GetDispatchTaskNo(),
                    DispatchQty = splitQty,
                    SendQty = 0,
                    ReportQty = 0,
                    OkQty = 0,
                    NgQty = 0,
                    TaskPerformer = string.Empty,
                    PlanBeginTime = dispatchTask.PlanBeginTime,
                    PlanEndTime = dispatchTask.PlanEndTime,
                    AssociatedWorkOrder = dispatchTask.AssociatedWorkOrder,
                    IsVirtualPart = dispatchTask.IsVirtualPart,
                    VirtualPartCode = dispatchTask.VirtualPartCode,
                    VirtualPartName = dispatchTask.VirtualPartName,
                    IsSyntype = dispatchTask.IsSyntype,
                    TechNo = dispatchTask.TechNo,
                    Proportion = dispatchTask.Proportion,
                    Associated = Associated.Split,
                    ReportMode = toReportConfig.ReportMode,
                    Priority = DispatchTaskPriority.Normal,
                    IsMainTask = true,
                    MergedStatus = MergedStatus.None,
                    TaskStatus = DispatchTaskStatus.Waitting,
                    ProcessId = dispatchTask.ProcessId,
                    ProductId = dispatchTask.ProductId,
                    SpecificationId = dispatchTask.SpecificationId,
                    ResourceId = dispatchTask.ResourceId,
                    WorkShopId = dispatchTask.WorkShopId,
                    WorkOrderId = dispatchTask.WorkOrderId,
                    Seq = dispatchTask.Seq,
                    StartProcess = dispatchTask.StartProcess,
                    EndProcess = dispatchTask.EndProcess,
                    PersistenceStatus = PersistenceStatus.New
                };
                // The Id is generated here because the association rows below need newTask.Id
                // before anything is saved.
                newTask.GenerateId();

                // Each association row of the source task is repeated for the new task with the
                // same TaskId, so the new task stays linked to the same records as the source.
                foreach (var item in associatedTaskList)
                {
                    AssociatedTask associatedTask = new AssociatedTask
                    {
                        DispatchTaskId = newTask.Id,
                        TaskId = item.TaskId,
                        PersistenceStatus = PersistenceStatus.New,
                    };
                    associatedTaskCollection.Add(associatedTask);
                }

                // One more row links the source task to the new task by storing the new task's Id
                // as TaskId.
                AssociatedTask associatedTaskD = new AssociatedTask
                {
                    DispatchTaskId = dispatchTask.Id,
                    TaskId = newTask.Id,
                    PersistenceStatus = PersistenceStatus.New,
                };
                associatedTaskCollection.Add(associatedTaskD);

                // Example: splitting 30 from a task of 100 leaves 70 on the source and 30 on the
                // new task, so the total is unchanged.
                dispatchTask.DispatchQty = dispatchTask.DispatchQty - splitQty;
                dispatchTask.PersistenceStatus = PersistenceStatus.Modified;

                RepositoryFactory.Save(dispatchTask);
                RepositoryFactory.Save(newTask);
                RepositoryFactory.Save(associatedTaskCollection);

                trans.Complete();
            }

        }

        #endregion

        #region 取消合并

        /// <summary>
        /// 取消合并任务单
        /// </summary>
        /// <param name="dispatchTaskIds"></param>
        /// <returns></returns>
        public virtual string CancelMergeDispatchTasks(List<double> dispatchTaskIds)
        {
            // Any validation or save error is returned as its message; an empty string means the
            // merge was undone.
            string message = string.Empty;
            try
            {
                var dispatchTasks = GetDispatchTaskList(dispatchTaskIds);
                // Validation throws before any change, so a list with one bad task undoes none of
                // the merges.
                ValidateCancelMergeDispatchTasks(dispatchTasks);
                CancelMergeDispatchTask(dispatchTasks);
            }
            catch (System.Exception ex)
            {
                message = ex.Message;
            }
            return message;
        }

        /// <summary>
        /// 验证取消合并任务单
        /// </summary>
        /// <param name="dispatchTasks"></param>
        private void ValidateCancelMergeDispatchTasks(EntityList<DispatchTask> dispatchTasks)
        {
            // Every task must be Waitting or Prepared; an empty list passes both checks.
            if (dispatchTasks.Any(p => p.TaskStatus != DispatchTaskStatus.Waitting && p.TaskStatus != DispatchTaskStatus.Prepared))
                throw new ValidationException(StringExtension.L10N("取消合并失败，存在非待派工/派工中状态的任务单!"));

            // Every task must be in Merged status, so mixing merged and ordinary tasks fails the
            // whole request.
            if (dispatchTasks.Any(p => p.MergedStatus != MergedStatus.Merged))
                throw new ValidationException(StringExtension.L10N("取消合并失败，存在非合并关系的任务单!"));
        }

        /// <summary>
        /// 取消合并任务单
        /// </summary>
        /// <param name="dispatchTasks"></param>
        private void CancelMergeDispatchTask(EntityList<DispatchTask> dispatchTasks)
        {
            // Deletes the merged tasks with their details, associations and process BOMs, and
            // restores the source tasks, all in one "MES" transaction scope.
            using (var trans = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                // The merged tasks themselves are only marked here and are written by the last
                // Save.
                dispatchTasks.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                var dispatchTaskIds = dispatchTasks.Select(p=>p.Id).Distinct().ToList();

                var dispatchTaskDetails = GetDispatchTaskDetails(dispatchTaskIds);
                dispatchTaskDetails.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);

                var associatedTasks = GetAssociatedTaskList(dispatchTaskIds);
                // The source task Ids are read from the association rows before those rows are
                // marked deleted below.
                var dispatchSourceIds = associatedTasks.Select(p => p.TaskId).Distinct().ToList();
                var dispatchSourceTasks = GetMergedDispatchTasks(dispatchSourceIds);
                // Each source task becomes a main task again, leaves the merge, and gets back the
                // Associated value saved in OldAssociated, which is then cleared.
                dispatchSourceTasks.ForEach(p =>
                {
                    p.IsMainTask = true;
                    p.MergedStatus = MergedStatus.None;
                    p.Associated = p.OldAssociated;
                    p.OldAssociated = null;
                    p.PersistenceStatus = PersistenceStatus.Modified;
                });
                associatedTasks.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);

                var taskProcessBoms = GetTaskProcessBomList(dispatchTaskIds);
                taskProcessBoms.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);

                // Merge records are removed for each restored source task inside the same scope.
                dispatchSourceTasks.ForEach(task =>
                    DeleteTaskMergeRecord(task.Id)
                );

                // The merged tasks are saved last, after their details, the restored sources, the
                // associations and the BOM rows.
                RepositoryFactory.Save(dispatchTaskDetails);
                RepositoryFactory.Save(dispatchSourceTasks);
                RepositoryFactory.Save(associatedTasks);
                RepositoryFactory.Save(taskProcessBoms);
                RepositoryFactory.Save(dispatchTasks);
                trans.Complete();
            }

        }
        #endregion
    }

}

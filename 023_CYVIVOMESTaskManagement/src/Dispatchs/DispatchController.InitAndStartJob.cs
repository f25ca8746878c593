/*
 * Validates a planned work order and loads its task-generation and report rules, builds dispatch
 * task entities from it, and expands them into one task per specification detail. It also supports
 * starting work: it checks the previous process's reported quantity, keeps start-job records per
 * task and station, and pushes flow-card sync messages through DataSyncPushController. Finally it
 * builds the performer picker for a task. The picker holds the already selected assignees plus
 * candidate work groups, employee groups or employees, each with a count of tasks already sent to
 * it.
 */
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Core.Items;
using CYVIVO.Core.Processs;
using CYVIVO.Core.WorkOrders;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.ProdFlowCards;
using CYVIVO.EventMessages.Release;
using CYVIVO.Items;
using CYVIVO.MES.TaskManagement.Configs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.TaskManagement.TaskConfigs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Tech;
using CYVIVO.Tech.Processs;
using CYVIVO.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;
namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 调度控制器
    /// </summary>
    public partial class DispatchController : DomainController, IDispatch
    {
        /// <summary>
        /// Appends one new task to taskList for each specification detail. Each task's DispatchQty
        /// is the plan quantity times the detail's per-unit quantity, so planQty 100 with e.Qty 2
        /// gives SingleQty 2 and DispatchQty 200. When the family config is by process,
        /// InitDispatchTask skips copying work-order BOM lines, and taskBomList supplies them
        /// instead.
        /// </summary>
        private void GenerateBySpecification(WorkOrder workOrder, DispatchTaskConfigValue taskConfig, ReportMode reportMode
            , TaskConfig familyConfig, EntityList<ProductSpecificationDetail> specificationDetail
            , EntityList<DispatchTask> taskList, decimal planQty, bool isSyntypeReport, double? processId = 0, int index = 0
            , EntityList<TaskProcessBom> taskBomList = null)
        {
            specificationDetail.ForEach(e =>
            {
                // taskNo is left empty here, so every iteration draws a fresh number from
                // GetTaskNo(taskConfig) and no two generated tasks share a number.
                var disTask = this.InitDispatchTask(workOrder, taskConfig, reportMode, isSyntypeReport, familyConfig.ByProcess);
                // processId defaults to 0, so the process, sequence and BOM assignment only happen
                // when a caller passes a real process id for a by-process family.
                if (familyConfig.ByProcess && processId != 0)
                {
                    disTask.ProcessId = processId;
                    disTask.Seq = index;
                    if (taskBomList != null)
                    {
                        EntityList<TaskProcessBom> processBoms = new EntityList<TaskProcessBom>();
                        // The BOM rows are cloned into a new list for each task, so the list
                        // attached to a task is a separate list from taskBomList itself.
                        processBoms.Clone(taskBomList, new CloneOptions(CloneActions.All));
                        disTask.Boms.AddRange(processBoms);
                    }
                }
                disTask.SingleQty = e.Qty;
                disTask.SpecificationId = e.SpecificationId;
                disTask.DispatchQty = planQty * e.Qty;
                taskList.Add(disTask);
            });
        }

        /// <summary>
        /// 验证工单
        /// </summary>
        /// <param name="workOrder"></param>
        /// <param name="isCommonGenerate"></param>
        /// <param name="isSyntypeReport"></param>
        public virtual Tuple<TaskConfig, ReportRuleConfig> ValidationWorkOrder(WorkOrder workOrder, bool isCommonGenerate, bool isSyntypeReport)
        {
            // A null work order fails the same way as a non-planned one: both reach the final else
            // and throw the not-released error.
            if (workOrder != null && workOrder.State == WorkOrderState.Planned)
            {
                // A common-mode auxiliary-material order under syntype reporting can only get
                // tasks when isCommonGenerate is set; a manual call with the flag false is
                // rejected.
                if (workOrder.IsCommonMode && !workOrder.IsMainMaterial && isSyntypeReport && !isCommonGenerate)
                {
                    throw new ValidationException("共模比报工的共模辅料工单不允许手动生成任务单".L10N());
                }
                //产品族信息
                var productFamilyId = workOrder.Product.ProductFamilyId;
                // ProductFamilyId is nullable, and both rule lookups below are keyed by it, so a
                // product without a family cannot proceed.
                if (productFamilyId == null)
                {
                    throw new ValidationException("产品[{0}]未维护产品族".L10nFormat(workOrder.Product.Code));
                }
                //任务单生成规则
                TaskConfig config = AppRuntime.Service.Resolve<TaskConfigController>().GetTaskConfig(productFamilyId.Value);
                if (config == null)
                {
                    throw new ValidationException("产品[{0}]关联产品族未配置任务单生成规则".L10nFormat(workOrder.Product.Code));
                }
                //报工规则
                ReportRuleConfig reportRuleConfig = AppRuntime.Service.Resolve<ReportController>().GetReportRuleConfig(productFamilyId.Value);
                if (reportRuleConfig == null) throw new ValidationException("产品[{0}]关联产品族未配置报工规则".L10nFormat(workOrder.Product.Code));
                // For common-mode orders the flags are changed on the TaskConfig instance that
                // GetTaskConfig returned, before it is handed back to the caller.
                if (workOrder.IsCommonMode)
                {
                    config.ByVirtualPart = false;
                    config.BySpecification = false;
                    // ByQty is cleared only when all three hold: the order is not main material,
                    // reporting is syntype, and generation is common. For example, an auxiliary
                    // order with isSyntypeReport true and isCommonGenerate true gets ByQty false;
                    // the same order with isCommonGenerate false keeps its configured value.
                    config.ByQty = workOrder.IsMainMaterial || !isSyntypeReport || !isCommonGenerate ? config.ByQty : false;
                }
                return new Tuple<TaskConfig, ReportRuleConfig>(config, reportRuleConfig);
            }
            else
            {
                throw new ValidationException("工单非发放状态".L10N());
            }
        }

        /// <summary>
        /// 初始化派工任务单
        /// </summary>
        /// <param name="workOrder">工单信息</param>
        /// <param name="taskConfig">任务单生成规则</param>
        /// <param name="reportMode">报工方式</param>
        /// <param name="isSyntypeReport">是否共模比报工</param>
        /// <param name="isProcess">是否工艺路线</param>
        /// <returns></returns>
        public virtual DispatchTask InitDispatchTask(WorkOrder workOrder, DispatchTaskConfigValue taskConfig, ReportMode reportMode, bool isSyntypeReport, bool isProcess = false, string taskNo = "")
        {
            // A null or empty taskNo means a new number is generated; otherwise the given number
            // is reused as is.
            var no = taskNo.IsNullOrEmpty() ? this.GetTaskNo(taskConfig) : taskNo;
            // Every new task starts with zero sent, reported, OK and NG quantities, unassigned and
            // unmerged, and it copies plan dates, product, resource and workshop from the work
            // order.
            DispatchTask task = new DispatchTask()
            {
                No = no,
                SendQty = decimal.Zero,
                ReportQty = decimal.Zero,
                OkQty = decimal.Zero,
                NgQty = decimal.Zero,
                PlanBeginTime = workOrder.PlanBeginDate,
                PlanEndTime = workOrder.PlanEndDate,
                AssociatedWorkOrder = workOrder.No,
                IsVirtualPart = false,
                IsSyntype = workOrder.IsCommonMode,
                TechNo = workOrder.ProcessTechOrderCode,
                Proportion = workOrder.Proportion,
                ReportMode = reportMode,
                Priority = DispatchTaskPriority.Normal,
                TaskStatus = DispatchTaskStatus.UnAssign,
                ProductId = workOrder.ProductId,
                WorkOrderId = workOrder.Id,
                WorkOrder = workOrder,
                ResourceId = workOrder.ResourceId,
                WorkShopId = workOrder.WorkShopId,
                MergedStatus = MergedStatus.UnMerged,
                IsMainTask = true,
                IsSyntypeReport = workOrder.IsCommonMode && isSyntypeReport
            };
            if (workOrder.IsCommonMode)
            {
                task.Associated = Associated.Syntype;
                // In common mode a task stays a main task unless it belongs to an
                // auxiliary-material order reported by syntype. For example, IsMainMaterial false
                // with isSyntypeReport true gives IsMainTask false.
                task.IsMainTask = !isSyntypeReport || workOrder.IsMainMaterial;
            }
            // The id must exist before the BOM lines are built, because each line stores task.Id
            // as its DispatchTaskId.
            task.GenerateId();
            if (!isProcess)
            {
                // Only process BOM rows that carry a ProcessId are copied. The row's SingleQty
                // becomes the line Qty and UseQty starts at zero.
                workOrder.ProcessBomList.Where(p => (p.ProcessId.HasValue)).ForEach(f =>
                {
                    var taskBom = new TaskProcessBom()
                    {
                        DispatchTaskId = task.Id,
                        ItemId = f.ItemId,
                        Qty = f.SingleQty,
                        UseQty = decimal.Zero,
                        ProcessId = f.ProcessId.Value
                    };
                    task.Boms.Add(taskBom);
                });
            }
            return task;
        }

        /// <summary>
        /// Tasks marked as start process (a null StartProcess counts as false) and tasks in the
        /// literal "预装段" segment skip this check. Otherwise the task with the next lower Seq in the
        /// same work order is the reference. If there is none the check passes. If this task's
        /// ReportQty already equals or exceeds the reference's, it throws. For example, reference
        /// 50 and current 50 throws, while current 40 passes.
        /// </summary>
        public virtual void ValidateTaskQty(DispatchTask task)
        {
            if (!(task.StartProcess ?? false) && task.Process?.Segment?.Name != "预装段")
            {
                CYVIVO.MES.TaskManagement.Dispatchs.DispatchTask lastDispatchTask = this.GetLastDispatchTask(task);
                if (lastDispatchTask == null) return;
                if (task.ReportQty >= lastDispatchTask.ReportQty) throw new ValidationException("前工序存在已作业未报工，不允许开始作业".L10N());
            }
        }

        /// <summary>
        /// 触发重工复判程序信息同步
        /// </summary>
        /// <param name="task"></param>
        public virtual void SendReCheckProcessProdFlowCardSync(CYVIVO.MES.TaskManagement.Dispatchs.DispatchTask task, double employeeId)
        {
            // Work orders whose product has no model id send nothing. The query only checks
            // whether any step-duration row for that model names the task's process as its recheck
            // process; the collected ids are not put into the message.
            if (task?.WorkOrder?.Product?.ModelId != null)
            {
                var processIds = this.Query<ProcessStepDuration>().Where(p => p.ProductModelId == task.WorkOrder.Product.ModelId && p.ReCheckProcessId == task.ProcessId).Select(p => p.ProcessId).ToList<double>();
                if (processIds.Count() <= 0) return;
                // Exactly one review message is pushed per call, whatever number of matching rows
                // was found.
                ProdFlowCardReviewMsg msg = new ProdFlowCardReviewMsg() { DispatchTaskId = task.Id, EmployeeId = employeeId, WorkOrderId = task.WorkOrderId, IsYZD = false };
                AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(msg);
            }
        }

        /// <summary>
        /// 获取任务单并在作业准备状态时开始作业
        /// </summary>
        /// <param name="processId"></param>
        /// <param name="woNo"></param>
        public virtual void GetAndSendProdFlowCardReviewSync(double processId, string woNo, double employeeId)
        {
            // The work order match uses Contains, so any task whose AssociatedWorkOrder includes
            // woNo as a substring qualifies, and only the first match is looked at.
            var doTask = this.Query<DispatchTask>().Where(p => p.AssociatedWorkOrder.Contains(woNo) && p.ProcessId == processId).FirstOrDefault();
            // Work is started only from the WorkPrepare status; a missing task or any other status
            // leaves everything unchanged.
            if (doTask != null && doTask.TaskStatus == DispatchTaskStatus.WorkPrepare) AppRuntime.Service.Resolve<ReportController>().StartWork(doTask);
        }

        /// <summary>
        /// Returns the task with the largest Seq below the given task's within the same work order,
        /// with Process eagerly loaded. For sequences 1, 2 and 3, a task at 3 yields the task at 2,
        /// and a task at 1 yields null.
        /// </summary>
        public virtual DispatchTask GetLastDispatchTask(DispatchTask task)
        {
            var lastDispatchTask = Query<DispatchTask>()
                .Where(p => p.WorkOrderId == task.WorkOrderId && p.Seq < task.Seq).OrderByDescending(p => p.Seq)
                .FirstOrDefault(new EagerLoadOptions().LoadWith(DispatchTask.ProcessProperty));
            return lastDispatchTask;
        }

        /// <summary>
        /// Returns null when the work order has no tasks; otherwise returns the task with the
        /// highest Seq.
        /// </summary>
        public virtual DispatchTask GetWoLastDispatchTask(double woId)
        {
            return Query<DispatchTask>().Where(p => p.WorkOrderId == woId).OrderByDescending(p => p.Seq).FirstOrDefault();
        }

        /// <summary>
        /// 创建开工记录
        /// </summary>
        /// <param name="task"></param>
        /// <param name="stationId"></param>
        /// <param name="operateBy"></param>
        public virtual void CreateStartJobRecord(DispatchTask task, double? stationId, double operateBy)
        {
            // The outstanding quantity is captured when the record is created. For example,
            // DispatchQty 100 with ReportQty 30 stores NotReportQty 70, and IsReport starts as No.
            var startJobRecord = new StartJobRecord()
            {
                DispatchTaskId = task.Id,
                StationId = stationId,
                OperateById = operateBy,
                NotReportQty = task.DispatchQty - task.ReportQty,
                IsReport = YesNo.No
            };
            RepositoryFactory.Save(startJobRecord);
        }

        /// <summary>
        /// 判断工单里指定工序开工汇报时是否存在首工序进行了报工操作并存在报工量
        /// </summary>
        /// <param name="woId">工单Id</param>
        public virtual bool ValidateWoHasStartJobRecord(double woId, double processId)
        {
            // Only the first task for that work order and process is examined. The result is true
            // only if it exists and has reported more than zero.
            var firstTask = Query<DispatchTask>().Where(p => p.WorkOrderId == woId && p.ProcessId == processId).FirstOrDefault();
            if (firstTask == null || firstTask.ReportQty <= 0) return false;
            return true;
        }

        public virtual List<double> GetWoDispatchTaskProcessIds(double woId)
        {
            // Duplicate process ids are kept, one per task row.
            return Query<DispatchTask>().Where(p => p.WorkOrderId == woId).Select(p => p.ProcessId).ToList<double>().ToList();
        }

        public virtual DispatchTask GetWoDispatchTaskByProcessId(double woId, double processId)
        {
            var task = Query<DispatchTask>()
                .Where(p => p.WorkOrderId == woId && p.ProcessId == processId)
                .FirstOrDefault();
            return task;
        }

        public virtual StartJobRecord GetStartJobRecord(DispatchTask task, double stationId, YesNo yesNo)
        {
            // Finds the first record for the task and station with the given report flag. It
            // returns null when none exists.
            var startJobRecord = Query<StartJobRecord>()
                .Where(p => p.DispatchTaskId == task.Id && p.StationId == stationId && p.IsReport == yesNo).FirstOrDefault();
            return startJobRecord;
        }

        /// <summary>
        /// 删除开工记录
        /// </summary>
        /// <param name="task"></param>
        /// <param name="stationId"></param>
        public virtual void DeleteStartJobRecord(DispatchTask task, double stationId)
        {
            // Deletes every start-job record for the task and station, whatever its IsReport value
            // is.
            DB.Delete<StartJobRecord>().Where(p => p.DispatchTaskId == task.Id && p.StationId == stationId).Execute();
        }

        /// <summary>
        /// 触发下料解绑程序信息同步
        /// </summary>
        /// <param name="woId"></param>
        /// <param name="employeeId"></param>
        [ApiService]
        public virtual void ToStorageSendDataTrace(double woId, double employeeId)
        {
            // The message carries InStock true together with the work order and the employee as
            // principal.
            ProdFlowCardMsg msg = new ProdFlowCardMsg() { PrincipalId = employeeId, WorkOrderId = woId, InStock = true};
            AppRuntime.Service.Resolve<DataSyncPushController>().SendDataSyncPushMsg(msg);
        }
        /// <summary>
        /// 获取任务单操作人信息
        /// </summary>
        /// <param name="dispatchTaskIds"></param>
        /// <param name="dispatchTaskId"></param>
        /// <param name="adoType"></param>
        /// <param name="adoName"></param>
        /// <returns></returns>
        public virtual TaskPerformerInfo GetTaskPerformerInfo(List<double> dispatchTaskIds, double dispatchTaskId, string adoType, string adoName)
        {
            // A task id that no longer resolves raises the cancelled-task error before any
            // performer data is built.
            DispatchTask dispatchTask = GetDispatchTask(dispatchTaskId);
            if (dispatchTask == null) throw new ValidationException("当前任务单已被取消，请重新查询数据后再操作！".L10N());
            TaskPerformerInfo taskPerformerInfo = new TaskPerformerInfo();
            taskPerformerInfo.IsSelectedTaskPerformer = IsSelectedTaskPerformer(dispatchTask, dispatchTaskIds);
            List<AdoInfo> selectedAdoInfos = GetSelectedAdoInfoList(dispatchTask);
            taskPerformerInfo.SelectedAdoInfos.AddRange(selectedAdoInfos);
            // The selected assignees are grouped by AdoType so that each helper can look up its
            // own already-chosen entries and leave them out of the candidate list.
            Dictionary<string, List<AdoInfo>> dicAdoInfos = selectedAdoInfos.GroupBy(p => p.AdoType).ToDictionary(p => p.Key, p => p.ToList());
            // adoName is read through Length, so callers pass an empty string, not null, to ask
            // for the group list instead of a group's members. Any other adoType returns only the
            // selection data filled in above.
            if (adoType == "班组")
            {
                if (adoName.Length == 0)
                {
                    GetWorkGroupInfos(dispatchTask, adoType, taskPerformerInfo, dicAdoInfos);
                }
                else
                {
                    GetEmployeeInfosOfWorkGroup(dispatchTask, adoName, AdoGroup.WorkGroup, taskPerformerInfo, dicAdoInfos);
                }
            }
            else if (adoType == "员工组")
            {
                if (adoName.Length == 0) GetEmployeeGroupInfos(dispatchTask, adoType, taskPerformerInfo, dicAdoInfos);
                else GetEmployeesInfosOfEmployeeGroup(dispatchTask, adoName, AdoGroup.EmployeeGroup, taskPerformerInfo, dicAdoInfos);
            }
            return taskPerformerInfo;
        }

        /// <summary>
        /// Loads the members of the named employee group and builds employee candidates tagged with
        /// the employee-group marker.
        /// </summary>
        private void GetEmployeesInfosOfEmployeeGroup(DispatchTask dispatchTask, string adoName, AdoGroup adoGroup, TaskPerformerInfo taskPerformerInfo, Dictionary<string, List<AdoInfo>> dicAdoInfos)
        {
            var employees = GetEmployeesByEmployeeGroup(adoName);
            GetEmployeeInfos(dispatchTask, adoGroup, taskPerformerInfo, dicAdoInfos, employees);
        }

        /// <summary>
        /// Already selected employee groups are keyed by AdoId. ToDictionary would throw if the
        /// selection held the same AdoId twice.
        /// </summary>
        private void GetEmployeeGroupInfos(DispatchTask dispatchTask, string adoType, TaskPerformerInfo taskPerformerInfo, Dictionary<string, List<AdoInfo>> dicAdoInfos)
        {
            List<AdoInfo> adoInfos = null;
            dicAdoInfos.TryGetValue(adoType, out adoInfos);
            if (adoInfos == null) adoInfos = new List<AdoInfo>();
            var dicSelectedAdoInfos = adoInfos.ToDictionary(p => p.AdoId);
            var employeeGroups = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeGroupList();
            var groupIds = employeeGroups.Select(p => p.Id).Distinct().ToList();
            var dicGroupSendQtys = GetGroupSendQtys(groupIds, AdoType.EmployeeGroup);
            // The blank option is added only when at least one group exists, so the shift list is
            // either empty or starts with a blank entry.
            if (employeeGroups.Count > 0)
                taskPerformerInfo.ShiftEmployeeInfos.Add(new ShiftEmployeeInfo() { AdoName = "", AdoValue = "" });
            employeeGroups.ForEach(p =>
            {
                taskPerformerInfo.ShiftEmployeeInfos.Add(CreateShiftEmployeeInfo(p.Name));
            });
            foreach (var employee in employeeGroups)
            {
                if (dicSelectedAdoInfos.ContainsKey(employee.Id)) continue;
                var adoInfo = CreateAdoInfo(dispatchTask, employee.Id, employee.Name, adoType);
                int sendQty;
                // Groups missing from the send-count map keep whatever SendQty CreateAdoInfo set.
                if (dicGroupSendQtys.TryGetValue(employee.Id, out sendQty)) adoInfo.SendQty = sendQty;
                taskPerformerInfo.AdoInfos.Add(adoInfo);
            }
        }

        /// <summary>
        /// Loads the members of the named work group and builds employee candidates tagged with the
        /// work-group marker.
        /// </summary>
        private void GetEmployeeInfosOfWorkGroup(DispatchTask dispatchTask, string adoName, AdoGroup adoGroup, TaskPerformerInfo taskPerformerInfo, Dictionary<string, List<AdoInfo>> dicAdoInfos)
        {
            var employees = GetEmployeesByWorkGroup(adoName);
            GetEmployeeInfos(dispatchTask, adoGroup, taskPerformerInfo, dicAdoInfos, employees);
        }

        /// <summary>
        /// Employees already selected under the "员工" type are left out of the candidates. Each
        /// remaining employee's SendQty is the number of distinct tasks among its dispatch details.
        /// For example, details pointing at tasks 5, 5 and 7 give SendQty 2.
        /// </summary>
        private void GetEmployeeInfos(DispatchTask dispatchTask, AdoGroup adoGroup, TaskPerformerInfo taskPerformerInfo, Dictionary<string, List<AdoInfo>> dicAdoInfos, EntityList<Employee> employees)
        {
            List<AdoInfo> adoInfos = null;
            dicAdoInfos.TryGetValue("员工", out adoInfos);
            if (adoInfos == null) adoInfos = new List<AdoInfo>();
            var dicSelectedAdoInfos = adoInfos.ToDictionary(p => p.AdoId);

            var employeeIds = employees.Select(p => p.Id).Distinct().ToList();
            var dispatchTaskDetails = GetDispatchTaskDetailsByAdoType(employeeIds, AdoType.Employee);
            var groupByDispatchTaskDetails = dispatchTaskDetails.GroupBy(p => p.AdoId).ToDictionary(p => p.Key, p => p.ToList());
            if (employees.Count > 0)
                taskPerformerInfo.ShiftEmployeeInfos.Add(new ShiftEmployeeInfo() { AdoName = "", AdoValue = "" });
            employees.ForEach(p =>
            {
                taskPerformerInfo.ShiftEmployeeInfos.Add(CreateShiftEmployeeInfo(p.Name));
            });
            foreach (Employee employee in employees)
            {
                if (dicSelectedAdoInfos.ContainsKey(employee.Id)) continue;
                var adoInfo = CreateAdoInfo(dispatchTask, employee.Id, employee.Name, "员工", adoGroup);

                List<DispatchTaskDetail> dispatchTaskDetailList;
                if (groupByDispatchTaskDetails.TryGetValue(employee.Id, out dispatchTaskDetailList))
                    adoInfo.SendQty = dispatchTaskDetailList.Select(p => p.DispatchTaskId).Distinct().Count();
                taskPerformerInfo.AdoInfos.Add(adoInfo);
            }
        }

        /// <summary>
        /// Builds work-group candidates with the same steps as the employee-group list: a blank
        /// option, one shift entry per name, then the unselected groups with their send counts from
        /// GetGroupSendQtys.
        /// </summary>
        private void GetWorkGroupInfos(DispatchTask dispatchTask, string adoType, TaskPerformerInfo taskPerformerInfo, Dictionary<string, List<AdoInfo>> dicAdoInfos)
        {
            List<AdoInfo> adoInfos = null;
            dicAdoInfos.TryGetValue(adoType, out adoInfos);
            if (adoInfos == null) adoInfos = new List<AdoInfo>();
            var dicSelectedAdoInfos = adoInfos.ToDictionary(p => p.AdoId);

            var workGroups = AppRuntime.Service.Resolve<EmployeeController>().GetWorkGroupsList();
            var groupIds = workGroups.Select(p => p.Id).Distinct().ToList();
            var dicGroupSendQtys = GetGroupSendQtys(groupIds, AdoType.WorkGroup);
            if (workGroups.Count > 0)
                taskPerformerInfo.ShiftEmployeeInfos.Add(new ShiftEmployeeInfo() { AdoName = "", AdoValue = "" });
            workGroups.ForEach(p =>
            {
                taskPerformerInfo.ShiftEmployeeInfos.Add(CreateShiftEmployeeInfo(p.Name));
            });
            foreach (var workGroup in workGroups)
            {
                if (dicSelectedAdoInfos.ContainsKey(workGroup.Id)) continue;
                var adoInfo = CreateAdoInfo(dispatchTask, workGroup.Id, workGroup.Name, adoType);
                int sendQty;
                if (dicGroupSendQtys.TryGetValue(workGroup.Id, out sendQty)) adoInfo.SendQty = sendQty;
                taskPerformerInfo.AdoInfos.Add(adoInfo);
            }
        }

        /// <summary>
        /// The name serves as both the display text and the value of the shift option.
        /// </summary>
        private ShiftEmployeeInfo CreateShiftEmployeeInfo(string name)
        {
            return new ShiftEmployeeInfo() { AdoName = name, AdoValue = name };
        }
    }
}

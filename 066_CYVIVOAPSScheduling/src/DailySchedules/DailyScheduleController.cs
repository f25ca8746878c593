/*
 * Turns per-date, per-shift completion reports for plan task details into DailySchedule bookings,
 * then recomputes each affected plan task's status and saves both in one transaction.
 * UpdateDailyScheduleList loads tech orders, plan tasks, details, resources, shifts and stored
 * bookings into dictionaries, and validates every report. It then walks the reports in ascending
 * finished date. Each report fills the reported detail's remaining gap first and spills any
 * surplus onto other details of the same tech order, earliest promised delivery first. A single
 * EntityList<DailySchedule>, seeded with the stored bookings, is shared by every step, and changes
 * are marked through PersistenceStatus so that only non-Unchanged entries are saved. The other
 * public methods query bookings, shifts and resources, save bookings with or without the same
 * status recount, and change a task's status directly.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Scheduling.DailySchedules.ViewModels;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.Release;
using CYVIVO.Resources.ShiftTypes;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CYVIVO.APS.Scheduling.DailySchedules
{
    /// <summary>
    /// 每日排程控制器
    /// </summary>
    public class DailyScheduleController : DomainController, IPlanTaskDailySchedule
    {
        #region MES发送过来接口
        /// <inheritdoc/>
        public virtual void UpdateDailyScheduleList(IReadOnlyList<DailySchedulePlanData> dailySchedulePlanDatas)
        {
            try
            {
                // A null or empty list does nothing: nothing is loaded, validated or saved.
                if (dailySchedulePlanDatas != null && dailySchedulePlanDatas.Count > 0)
                {
                    //--------------处理参数--------------
                    List<DailySchedulePlanData> apsOrderDailySchedulePlanDatas = DeepCopy.Clone<DailySchedulePlanData>(dailySchedulePlanDatas);

                    //获取工艺订单
                    var tempTechOrderCodes = apsOrderDailySchedulePlanDatas.Select(p => p.ProcessTechOrderCode).Distinct().ToList();
                    // Reports name tech orders only by code, so tech orders are fetched by the
                    // distinct codes and keyed by Code. Each report's code is later looked up in
                    // this dictionary.
                    var techOrderList = AppRuntime.Service.Resolve<ProcessTechOrderController>()
                        .GetTechOrderList(tempTechOrderCodes);
                    // ToDictionary throws if two returned tech orders share a code; that exception
                    // ends the whole update through the catch below.
                    Dictionary<string, ProcessTechOrder> techOrdersDictionary = techOrderList.ToDictionary(p => p.Code);

                    //获取任务
                    var tempTechOrderIds = techOrderList.Select(p => p.Id).Distinct().ToList();
                    // Plan tasks are loaded through the ids of the reported tech orders. A
                    // report's PlanTaskId passes the checks only when it is among the tasks
                    // returned here.
                    var planTaskOfOtherList = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanTaskListByTechOrderIds(tempTechOrderIds);
                    Dictionary<string, PlanTask> planTaskDictionary = planTaskOfOtherList.ToDictionary(p => p.Id);

                    //获取任务明细
                    var planTaskIds = planTaskOfOtherList.Select(p => p.Id).Distinct().ToList();
                    // The details of every loaded task are fetched once and then viewed in three
                    // ways below, so that later steps never query again per report.
                    var taskListOfTask = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanTaskDetailList(planTaskIds);
                    // Keyed by detail Id, used only to check each report's DetailId.
                    Dictionary<string, PlanTaskDetail> taskDetailsDictionary = taskListOfTask.ToDictionary(p => p.Id);
                    // Grouped by the code of the detail's ProcessTechTask. This is how a report's
                    // surplus finds details of the same tech order under other tasks.
                    Dictionary<string, List<PlanTaskDetail>> taskDetailsOfTechOrderDictionary = taskListOfTask.GroupBy(p => p.ProcessTechTask.Code).ToDictionary(p => p.Key, p => p.ToList());
                    // Grouped by owning task, used after booking to count how many of a task's
                    // details have reached their planned amount.
                    Dictionary<string, List<PlanTaskDetail>> taskDetailsOfTaskDictionary = taskListOfTask.GroupBy(p => p.PlanTaskId).ToDictionary(p => p.Key, p => p.ToList());

                    //资源
                    var tempResourceIds = apsOrderDailySchedulePlanDatas.Select(p => p.WipResourceId).Distinct().ToList();
                    // Only the resources returned by GetEnableWipResourceList land in the
                    // dictionary. A reported id missing from that result fails validation with the
                    // does-not-exist message.
                    var wipResources = AppRuntime.Service.Resolve<WipResourceController>()
                        .GetEnableWipResourceList(tempResourceIds);
                    Dictionary<double, WipResource> wipResourceDictionary = wipResources.ToDictionary(p => p.Id);

                    //班次
                    var tempShiftIds = apsOrderDailySchedulePlanDatas.Select(p => p.ShiftId).Distinct().ToList();
                    // Shifts are keyed by their numeric Id and matched against each report's
                    // ShiftId during validation.
                    var shifts = AppRuntime.Service.Resolve<ShiftTypeController>().GetShifts(tempShiftIds);
                    Dictionary<double, Shift> shiftDictionary = shifts.ToDictionary(p => p.Id);

                    //每日排程
                    var dailyScheduleList = GetDailyScheduleList(planTaskIds);

                    //-------------------------------
                    //先按生产日期排序
                    //防止生产日期有晚的在前，导致计算数量错误------------
                    //------------------------------------
                    var dailySchedulePlanDatasDictionary = apsOrderDailySchedulePlanDatas
                        .OrderBy(p => p.FinishedDate).GroupBy(p => p.FinishedDate).ToDictionary(p => p.Key, p => p.ToList());
                    // Every report is checked before anything is booked, so one bad report stops
                    // the whole batch with nothing saved.
                    CheckDailySchedulePlanDataList(apsOrderDailySchedulePlanDatas, planTaskDictionary, taskDetailsDictionary, techOrdersDictionary,wipResourceDictionary, shiftDictionary);
                    // The working list starts with the stored bookings. This lets gap calculations
                    // count quantities already recorded and lets a report merge with, or replace,
                    // a booking on the same date and shift.
                    EntityList<DailySchedule> resultDailyScheduleList = new EntityList<DailySchedule>();
                    resultDailyScheduleList.AddRange(dailyScheduleList);
                    // Date groups are enumerated in the order their keys were inserted, which is
                    // ascending FinishedDate. Each step re-reads the working list, so a report
                    // sees what earlier-dated reports booked, and a gap is filled by the earliest
                    // date first.
                    CaculateDailyScheduleList(dailySchedulePlanDatasDictionary, taskDetailsOfTechOrderDictionary, planTaskDictionary, resultDailyScheduleList);
                    // Statuses are recomputed only after every report has been booked, and all
                    // changes are written in one transaction. The returned list of changed tasks
                    // is not used here.
                    UpdatePlanTaskList(resultDailyScheduleList, planTaskOfOtherList, taskDetailsOfTaskDictionary);
                }
            }
            catch (Exception ex)
            {
                // Every exception from the block surfaces as a new ValidationException built from
                // the message text alone. This includes the combined validation messages,
                // duplicate-key errors from the ToDictionary calls, and failures while saving.
                throw new ValidationException(ex.Message.L10N());
            }
        }

        /// <summary>
        /// 每日排程计划检验
        /// </summary>
        /// <param name="dailySchedulePlanDataList">计划数据列表</param>
        /// <param name="planTaskDictionary">计划任务</param>
        /// <param name="taskDetailsDictionary">计划任务明细</param>
        /// <param name="techOrdersDictionary">制程工艺单</param>
        /// <param name="wipResourceDictionary">资源</param>
        /// <param name="shiftDictionary">班次</param>
        private void CheckDailySchedulePlanDataList(List<DailySchedulePlanData> dailySchedulePlanDataList,
            Dictionary<string, PlanTask> planTaskDictionary, Dictionary<string, PlanTaskDetail> taskDetailsDictionary,
            Dictionary<string, ProcessTechOrder> techOrdersDictionary, Dictionary<double, WipResource> wipResourceDictionary,
            Dictionary<double, Shift> shiftDictionary)
        {
            // Messages from all reports are collected into one builder, so the caller sees every
            // problem in one exception rather than only the first.
            StringBuilder sb = new StringBuilder();
            foreach (var item in dailySchedulePlanDataList)
            {
                // String ids are tested for emptiness before lookup, because ContainsKey throws on
                // a null key. An empty id yields the empty message instead of the not-found one.
                if (item.PlanTaskId.IsNullOrEmpty())
                {
                    sb.Append("计划任务ID为空！");
                }
                else
                {
                    if (!planTaskDictionary.ContainsKey(item.PlanTaskId))
                        sb.Append("计划任务ID[{0}]对应的实体不存在！".L10nFormat(item.PlanTaskId));
                }
                if (item.DetailId.IsNullOrEmpty())
                {
                    sb.Append("计划任务明细ID为空！");
                }
                else
                {
                    if (!taskDetailsDictionary.ContainsKey(item.DetailId))
                        sb.Append("计划任务明细ID[{0}]对应的实体不存在！".L10nFormat(item.DetailId));
                }
                if (item.ProcessTechOrderCode.IsNullOrEmpty())
                {
                    sb.Append("制程工艺单编码为空！");
                }
                else
                {
                    if (!techOrdersDictionary.ContainsKey(item.ProcessTechOrderCode))
                        sb.Append("制程工艺单编码[{0}]对应的实体不存在！".L10nFormat(item.ProcessTechOrderCode));
                }
                // ShiftId and WipResourceId are doubles, so they have no empty case and are only
                // checked for presence in the loaded dictionaries.
                if (!shiftDictionary.ContainsKey(item.ShiftId))
                    sb.Append("班次ID[{0}]对应的实体不存在！".L10nFormat(item.ShiftId));
                if (!wipResourceDictionary.ContainsKey(item.WipResourceId))
                    sb.Append("生产资源ID[{0}]对应的实体不存在！".L10nFormat(item.WipResourceId));
                // Zero amounts and zero hours pass; only negative values are rejected.
                if (item.FinishedAmount < 0)
                    sb.Append("已完工数量[{0}]不合法！".L10nFormat(item.FinishedAmount));
                if (item.CostHour < 0)
                    sb.Append("消耗工时[{0}]不合法！".L10nFormat(item.CostHour));
                // Separates the messages of successive reports. It tests the whole builder, so
                // after the first failing report every later report also appends a break.
                if (sb.Length > 0)
                    sb.Append("\r\n");
            }
            // Throwing here aborts before any booking. UpdateDailyScheduleList rewraps this
            // exception with the same message.
            if (sb.Length > 0)
                throw new ValidationException(sb.ToString());
        }
    
        /// <summary>
        /// 计算每日排程
        /// </summary>
        /// <param name="dailySchedulePlanDatasDictionary">每日计划数据</param>
        /// <param name="taskDetailsOfTechOrderDictionary">制程工艺单明细</param>
        /// <param name="planTasksDictionary">计划任务</param>
        /// <param name="dailyScheduleList">每日排程</param>
        private void CaculateDailyScheduleList(Dictionary<DateTime, List<DailySchedulePlanData>> dailySchedulePlanDatasDictionary,
            Dictionary<string, List<PlanTaskDetail>> taskDetailsOfTechOrderDictionary, Dictionary<string, PlanTask> planTasksDictionary, EntityList<DailySchedule> dailyScheduleList)
        {
            // Outer order is ascending date, as inserted; within one date, reports keep their
            // input order.
            foreach (var item in dailySchedulePlanDatasDictionary)
            {
                var dailySchedulePlanDataList = item.Value;
                foreach (var dailySchedulePlanData in dailySchedulePlanDataList)
                {
                    List<PlanTaskDetail> taskDetailListOfTechOrder = null;
                    // Validation confirmed that the code names a loaded tech order, but not that
                    // any loaded detail uses that code. This throw covers a tech order with no
                    // such detail.
                    if (taskDetailsOfTechOrderDictionary.TryGetValue(dailySchedulePlanData.ProcessTechOrderCode, out taskDetailListOfTechOrder))
                    {
                        PlanTask task = null;
                        // The report's own task is needed because the reported detail is booked
                        // against it first.
                        if (planTasksDictionary.TryGetValue(dailySchedulePlanData.PlanTaskId, out task))
                        {
                            AssignDailySchedulePlanData(dailySchedulePlanData, task, dailyScheduleList, planTasksDictionary, taskDetailListOfTechOrder);
                        }
                        else
                        {
                            throw new ValidationException("不存在制程工艺单编号{0}的计划任务Id{1}".L10n().FormatArgs(dailySchedulePlanData.ProcessTechOrderCode, dailySchedulePlanData.PlanTaskId));
                        }
                    }
                    else
                    {
                        throw new ValidationException("不存在制程工艺单编号{0}的计划任务明细".L10n().FormatArgs(dailySchedulePlanData.ProcessTechOrderCode));
                    }
                }
            }
        }
        /// <summary>
        /// 分配每日排程计划数据
        /// </summary>
        /// <param name="dailySchedulePlanData">每日排程计划数据</param>
        /// <param name="task">计划任务</param>
        /// <param name="dailyScheduleList">每日计划</param>
        /// <param name="planTaskDictionary">计划任务</param>
        /// <param name="taskDetailListOfTechOrder">制程工艺单的任务明细</param>
        private void AssignDailySchedulePlanData(DailySchedulePlanData dailySchedulePlanData, PlanTask task,
            EntityList<DailySchedule> dailyScheduleList, Dictionary<string, PlanTask> planTaskDictionary,
            List<PlanTaskDetail> taskDetailListOfTechOrder)
        {
            //优先分配给制程工艺单列表中的指定的工艺单
            var taskDetail = taskDetailListOfTechOrder.FirstOrDefault(p => p.PlanTaskId == dailySchedulePlanData.PlanTaskId);
            // taskDetail is the first detail of this tech order that belongs to the reported task.
            // The report must have such a detail, since its Id is read for each other detail here.
            // The remaining details share the tech order and may sit under other tasks.
            var restTechOrderList = taskDetailListOfTechOrder.Where(p => p.Id != taskDetail.Id).ToList();
            // The other details are ordered so that surplus goes to the earliest promised delivery
            // first and, among equal dates, to the detail with the least already booked.
            var sortedTaskDetails = GetSortedTaskDetails(restTechOrderList, dailyScheduleList);

            // totalNum marks the last candidate. The reported detail is position 0 and the others
            // are 1..totalNum, and whichever call has num equal to totalNum keeps all remaining
            // amount. With no other details, position 0 is also last, so the reported detail
            // absorbs everything.
            int totalNum = sortedTaskDetails.Count;
            // Example: the reported detail is planned at 100 with 80 booked, the report has 50
            // pieces and 10 hours, and one other detail is planned at 50 with nothing booked. This
            // call books 20 pieces with 4 hours and leaves 30 pieces and 6 hours on the report.
            // The loop then books 30 pieces and 6 hours on the other detail and returns.
            CaculateDailySchedule(dailyScheduleList, dailySchedulePlanData, task, totalNum, 0, taskDetail);
            // The booking calls subtract from dailySchedulePlanData.FinishedAmount and CostHour as
            // they assign them, so this test and the one inside the loop see only what is still
            // unassigned.
            if (dailySchedulePlanData.FinishedAmount > 0)
            {
                int detailNo = 0;
                foreach (var otherTaskDetail in sortedTaskDetails)
                {
                    detailNo++;
                    PlanTask otherTask = null;
                    // Each other detail is booked against its own task, so the new booking carries
                    // that task's Id while keeping the report's resource, shift and date.
                    if (planTaskDictionary.TryGetValue(otherTaskDetail.PlanTaskId, out otherTask))
                    {
                        CaculateDailySchedule(dailyScheduleList, dailySchedulePlanData, otherTask, totalNum, detailNo, otherTaskDetail);
                        // Stops as soon as the amount is used up; the remaining details get
                        // nothing.
                        if (dailySchedulePlanData.FinishedAmount <= 0)
                            return;
                    }
                    else
                    {
                        throw new ValidationException("不存在制程工艺单编号{0}的计划任务Id{1}".L10n().FormatArgs(dailySchedulePlanData.ProcessTechOrderCode, otherTaskDetail.PlanTaskId));
                    }
                }
            }
        }
        /// <summary>
        /// 获取已排序的任务明细列表
        /// </summary>
        /// <param name="taskDetails">任务明细列表</param>
        /// <returns>已排序的任务明细列表</returns>
        private List<PlanTaskDetail> GetSortedTaskDetails(List<PlanTaskDetail> taskDetails, EntityList<DailySchedule> dailyScheduleList)
        {
            List<PlanTaskDetail> sortedTaskDetails = new List<PlanTaskDetail>();
            List<TaskDetailViewModel> tempSortedTaskDetails = new List<TaskDetailViewModel>();
            foreach (var item in taskDetails)
            {
                // Existing bookings for this detail's task and tech order, including ones added
                // earlier in this run. When there are none the result is null and FinishedQty
                // stays zero.
                var dailySchedules = GetDailySchedulesOfTechOrder(dailyScheduleList, item.PlanTaskId, item.ProcessTechTask.Code);
                var taskDetailViewModel = new TaskDetailViewModel()
                {
                    Id = item.Id,
                    PromiseDelivery = item?.ProcessTechTask?.ProductOrder?.PromiseDelivery,
                    FinishedQty = 0
                };
                if (dailySchedules != null)
                {
                    taskDetailViewModel.FinishedQty = dailySchedules.Sum(p => p.Qty);
                }
                tempSortedTaskDetails.Add(taskDetailViewModel);
            }
            // Nullable ordering puts details without a promise delivery date before all dated
            // ones. OrderBy is stable, so details equal on both keys keep their input order.
            var result = tempSortedTaskDetails.OrderBy(p => p.PromiseDelivery).ThenBy(p => p.FinishedQty);
            // The view models carry only the Id and the two sort keys, so the sorted Ids are
            // mapped back to the detail objects. ToDictionary requires the detail Ids to be
            // distinct.
            var taskDetailDictionary = taskDetails.ToDictionary(p => p.Id);
            foreach (var item in result)
            {
                PlanTaskDetail taskDetail = null;
                if (taskDetailDictionary.TryGetValue(item.Id, out taskDetail))
                {
                    sortedTaskDetails.Add(taskDetail);
                }

            }

            return sortedTaskDetails;
        }

        /// <summary>
        /// 计算日计划
        /// </summary>
        /// <param name="dailyScheduleList">每日计划</param>
        /// <param name="dailySchedulePlanData">每日排程计划数据</param>
        /// <param name="task">计划任务</param>
        /// <param name="totalNum">任务明细总数</param>
        /// <param name="num">任务明细的第几个</param>
        /// <param name="taskDetail">任务明细</param>
        private void CaculateDailySchedule(EntityList<DailySchedule> dailyScheduleList,
            DailySchedulePlanData dailySchedulePlanData, PlanTask task, int totalNum,
            int num, PlanTaskDetail taskDetail)
        {
            // The booked total is taken per task and tech order code. Two details of the same code
            // under one task therefore share one total.
            var dailySchedules = GetDailySchedulesOfTechOrder(dailyScheduleList, taskDetail.PlanTaskId, dailySchedulePlanData.ProcessTechOrderCode);
            decimal finishedQty = 0;
            Dictionary<DateTime, List<DailySchedule>> dailyScheduleOfDateDictionary = new Dictionary<DateTime, List<DailySchedule>>();
            if (dailySchedules != null)
            {
                finishedQty = dailySchedules.Sum(p => p.Qty);
                // Grouping by ProductionDate lets GetDailySchedule find a booking on the report's
                // FinishedDate.
                dailyScheduleOfDateDictionary = dailySchedules.GroupBy(p => p.ProductionDate).ToDictionary(p => p.Key, p => p.ToList());
            }
            // A detail still short of PlanAmount has its gap filled. A detail already at or over
            // PlanAmount takes the report only when it is the last candidate.
            if (finishedQty < taskDetail.PlanAmount)
            {
                CaculateDailySchedulesOfFinishedAmountLessPlanAmount(dailySchedulePlanData, task,
                    totalNum, num, taskDetail, finishedQty, dailyScheduleOfDateDictionary, dailyScheduleList);
            }
            else
            {
                CaculateDailySchedulesOfFinishedAmountThanPlanAmount(dailySchedulePlanData, task,
                    totalNum,
                    num, taskDetail, dailyScheduleOfDateDictionary, dailyScheduleList);
            }
        }
        /// <summary>
        /// 计划排程实际完成数量大于等于工艺单计划数量时，计算日计划
        /// </summary>
        /// <param name="dailySchedulePlanData">每日排程计划数据</param>
        /// <param name="task">计划任务</param>
        /// <param name="otherDetailsTotalCount">其他明细总个数</param>
        /// <param name="otherDetailCounts">其他明细个数</param>
        /// <param name="taskDetail">任务明细</param>
        /// <param name="dailyScheduleOfDateDictionary">该任务下的制程工艺单的日计划字典</param>
        /// <param name="dailyScheduleList">每日计划</param>
        private void CaculateDailySchedulesOfFinishedAmountThanPlanAmount(DailySchedulePlanData dailySchedulePlanData, PlanTask task, int otherDetailsTotalCount,
            int otherDetailCounts, PlanTaskDetail taskDetail, Dictionary<DateTime, List<DailySchedule>> dailyScheduleOfDateDictionary, EntityList<DailySchedule> dailyScheduleList)
        {
            // A full detail takes all remaining pieces and hours only as the last candidate, so
            // overflow always lands somewhere; otherwise the caller moves on. Example: with three
            // other details all full, the report passes untouched until the third one (3 == 3)
            // receives it.
            if (otherDetailCounts == otherDetailsTotalCount && dailySchedulePlanData.FinishedAmount > 0)
            {
                GetDailySchedule(dailySchedulePlanData, task, taskDetail, dailyScheduleOfDateDictionary, dailyScheduleList, dailySchedulePlanData.FinishedAmount, dailySchedulePlanData.CostHour);
                // Zeroing the amount makes AssignDailySchedulePlanData stop trying further
                // details.
                dailySchedulePlanData.FinishedAmount = 0;
            }
        }

        /// <summary>
        /// 计划排程已完成数量小于工艺单计划数量时，计算日计划
        /// </summary>
        /// <param name="dailySchedulePlanData">每日排程计划数据</param>
        /// <param name="task">计划任务</param>
        /// <param name="otherDetailTotalCount">其他明细总个数</param>
        /// <param name="otherDetailCount">其他明细个数</param>
        /// <param name="taskDetail">任务明细</param>
        /// <param name="finishedQty">已完成数量</param>
        /// <param name="dailyScheduleOfDateDictionary">该任务下的制程工艺单的日计划字典</param>
        /// <param name="dailyScheduleList">每日计划</param>
        private void CaculateDailySchedulesOfFinishedAmountLessPlanAmount(DailySchedulePlanData dailySchedulePlanData, PlanTask task, int otherDetailTotalCount,
            int otherDetailCount, PlanTaskDetail taskDetail, decimal finishedQty, Dictionary<DateTime, List<DailySchedule>> dailyScheduleOfDateDictionary, EntityList<DailySchedule> dailyScheduleList)
        {
            // gap is positive here, because this method is only called when finishedQty is below
            // PlanAmount.
            decimal gap = taskDetail.PlanAmount - finishedQty;
            // If the report covers the gap, this detail gets exactly gap pieces; otherwise it
            // takes the whole report in the else branch.
            if (dailySchedulePlanData.FinishedAmount >= gap)
            {
                decimal finishedAmount = dailySchedulePlanData.FinishedAmount;
                dailySchedulePlanData.FinishedAmount -= gap;
                // Hours are split in proportion to pieces. The report keeps the rounded share for
                // what is left, and this detail gets the difference. The divisor is at least gap,
                // so never zero. Decimal Math.Round rounds to whole hours, midpoints to even.
                // Example: 40 pieces, gap 10, 5 hours gives 30/40×5 = 3.75, so 4 hours stay on the
                // report and 1 goes here.
                decimal costHour = Math.Round(dailySchedulePlanData.FinishedAmount / finishedAmount * dailySchedulePlanData.CostHour);
                decimal otherCosHour = dailySchedulePlanData.CostHour - costHour;
                dailySchedulePlanData.CostHour = costHour;
                DailySchedule dailySchedule = GetDailySchedule(dailySchedulePlanData, task, taskDetail, dailyScheduleOfDateDictionary, dailyScheduleList, gap, otherCosHour);
                // As the last candidate, this detail also keeps the surplus beyond its gap, so the
                // whole report ends up on it.
                if (otherDetailCount == otherDetailTotalCount && dailySchedulePlanData.FinishedAmount > 0)
                {
                    // The overflow goes onto the schedule that was just returned. When that
                    // schedule was an existing non-MES one, the returned object is the new one
                    // that was added.
                    dailySchedule.Qty += dailySchedulePlanData.FinishedAmount;
                    dailySchedule.CostHour += dailySchedulePlanData.CostHour;
                    dailySchedulePlanData.FinishedAmount = 0;
                }
            }
            else
            {
                // A report smaller than the gap books all its pieces and hours here. This also
                // runs for a zero-amount report, which books 0 pieces carrying the report's hours.
                GetDailySchedule(dailySchedulePlanData, task, taskDetail, dailyScheduleOfDateDictionary, dailyScheduleList, dailySchedulePlanData.FinishedAmount, dailySchedulePlanData.CostHour);
                dailySchedulePlanData.FinishedAmount = 0;
            }
        }
        /// <summary>
        /// 获取日计划
        /// </summary>
        /// <param name="dailySchedulePlanData">每日排程计划数据</param>
        /// <param name="task">计划任务</param>
        /// <param name="taskDetail">任务明细</param>
        /// <param name="dailyScheduleOfDateDictionary">该任务下的制程工艺单的日计划字典</param>
        /// <param name="dailyScheduleList">每日计划</param>
        /// <param name="gap">缺口</param>
        /// <param name="costHour">工时</param>
        /// <returns></returns>
        private DailySchedule GetDailySchedule(DailySchedulePlanData dailySchedulePlanData, PlanTask task, PlanTaskDetail taskDetail,
            Dictionary<DateTime, List<DailySchedule>> dailyScheduleOfDateDictionary, EntityList<DailySchedule> dailyScheduleList,
            decimal gap, decimal costHour)
        {
            List<DailySchedule> dailySchedulesOfDate = null;
            DailySchedule dailySchedule = null;
            // A booking is matched only by the report's FinishedDate, compared as a full DateTime,
            // and its ShiftId; the resource is not part of the match.
            if (dailyScheduleOfDateDictionary.TryGetValue(dailySchedulePlanData.FinishedDate, out dailySchedulesOfDate))
            {
                // ToDictionary throws if two bookings of this task and tech order share the date
                // and shift, for example on two resources. That exception ends the whole update.
                var dailyScheduleDictionary = dailySchedulesOfDate.ToDictionary(p => p.ShiftId);
                if (dailyScheduleDictionary.TryGetValue(dailySchedulePlanData.ShiftId, out dailySchedule))
                {
                    // A matching MES booking accumulates the new pieces and hours. A booking from
                    // any other source is marked Removed and replaced by a fresh one holding only
                    // this amount, and the Removed one drops out of every later sum. The test
                    // compares with SourceType.MES, not with UpdateDataSource.
                    if (dailySchedule.DataSource == SourceType.MES)
                    {
                        dailySchedule.Qty += gap;
                        dailySchedule.CostHour += costHour;
                        dailySchedule.PersistenceStatus = PersistenceStatus.Updated;
                    }
                    else
                    {
                        dailySchedule.PersistenceStatus = PersistenceStatus.Removed;
                        DailySchedule newDailySchedule = CreateDailySchedule(dailySchedulePlanData, task, taskDetail, gap, costHour);
                        dailyScheduleList.Add(newDailySchedule);
                        dailySchedule = newDailySchedule;
                    }                 
                }
                else
                {
                    dailySchedule = CreateDailySchedule(dailySchedulePlanData, task, taskDetail, gap, costHour);
                    dailyScheduleList.Add(dailySchedule);
                }
            }
            else
            {
                dailySchedule = CreateDailySchedule(dailySchedulePlanData, task, taskDetail, gap, costHour);
                dailyScheduleList.Add(dailySchedule);
            }
            // Returns whichever booking now holds the amount; the overflow step in the caller
            // enlarges this object.
            return dailySchedule;
        }
        /// <summary>
        /// 创建每日排程
        /// </summary>
        /// <param name="dailySchedulePlanData">每日排程计划数据</param>
        /// <param name="task">计划任务</param>
        /// <param name="taskDetail">任务明细</param>
        /// <param name="gap">缺口</param>
        /// <param name="costHour">工时</param>
        /// <returns>每日排程</returns>
        private DailySchedule CreateDailySchedule(DailySchedulePlanData dailySchedulePlanData, PlanTask task, PlanTaskDetail taskDetail, decimal gap, decimal costHour)
        {
            // ProcessTechOrderId is taken from the detail's ProcessTechTaskId, the same key
            // UpdatePlanTaskList groups on. Resource, shift and date come from the report, while
            // the task may belong to another detail. DataSource is stamped from UpdateDataSource.
            return new DailySchedule()
            {
                PlanTaskId = task.Id,
                WipResourceId = dailySchedulePlanData.WipResourceId,
                ProcessTechOrderId = taskDetail.ProcessTechTaskId,
                ProcessTechOrder = taskDetail.ProcessTechTask,
                ProductionDate = dailySchedulePlanData.FinishedDate,
                Qty = gap,
                CostHour = costHour,
                ShiftId = dailySchedulePlanData.ShiftId,
                Sam = taskDetail.SAM,
                DataSource = UpdateDataSource,
                PersistenceStatus = PersistenceStatus.New
            };
        }

        /// <summary>
        /// 更新计划任务列表
        /// </summary>
        /// <param name="dailyScheduleList">每日计划</param>
        /// <param name="planTaskList">所有计划任务</param>
        /// <param name="taskDetailsOfTaskDictionary">任务字段字典</param>
        /// <returns>更新后的计划任务</returns>
        private EntityList<PlanTask> UpdatePlanTaskList(EntityList<DailySchedule> dailyScheduleList, EntityList<PlanTask> planTaskList, Dictionary<string, List<PlanTaskDetail>> taskDetailsOfTaskDictionary)
        {
            EntityList<PlanTask> finishedTasks = new EntityList<PlanTask>();
            EntityList<DailySchedule> resultDailyScheduleList = new EntityList<DailySchedule>();

            // Non-Removed bookings are nested by task and then by ProcessTechOrderId, so each
            // detail can find its own bookings for the completion count.
            var dailySchedulesOfTaskAndTechOrderDictionary = dailyScheduleList.Where(p=>p.PersistenceStatus != PersistenceStatus.Removed).GroupBy(p => p.PlanTaskId)
                .ToDictionary(p=>p.Key,p=>
                    p.GroupBy(x=>x.ProcessTechOrderId).ToDictionary(y=>y.Key,y=>y.ToList()));
            // Only tasks with loaded details are evaluated; a task with none keeps its status and
            // is not saved.
            foreach (PlanTask task in planTaskList)
            {
                List<PlanTaskDetail> taskDetailsOfTask = null;
                if (taskDetailsOfTaskDictionary.TryGetValue(task.Id, out taskDetailsOfTask))
                {
                    Dictionary<double, List<DailySchedule>> dailySchedulesOfTechOrderDictionary = null;
                    // A task without bookings leaves the inner dictionary null, which
                    // GetFinishedTasks treats as no detail reached.
                    dailySchedulesOfTaskAndTechOrderDictionary.TryGetValue(task.Id,out dailySchedulesOfTechOrderDictionary);
                    finishedTasks.AddRange(GetFinishedTasks(task, taskDetailsOfTask, dailySchedulesOfTechOrderDictionary));
                }
            }
            //计划任务状态需要更新状态为已完成
            var updateDailySchedules = dailyScheduleList.Where(p => p.PersistenceStatus != PersistenceStatus.Unchanged);
            // New, Updated and Removed bookings are saved together. Unchanged ones, including
            // stored bookings this run did not touch, are left out.
            resultDailyScheduleList.AddRange(updateDailySchedules);
            //需要确保每日排程包括创建日计划和更新计划任务状态同时成功
            using (var ts = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                //保存每日排程
                if (resultDailyScheduleList.Count > 0)
                    RepositoryFactory.Save(resultDailyScheduleList);
                //更新任务管理中的生产状态为已完成
                if (finishedTasks.Count > 0)
                    RepositoryFactory.Save(finishedTasks);
                // techOrderIdsOfFinished holds PlanTask Ids, both of tasks moved to Production and
                // of tasks moved back to Mps.
                var techOrderIdsOfFinished = finishedTasks.Select(p => p.Id).Distinct().ToList();
                //更新工艺单状态
                if (techOrderIdsOfFinished.Count > 0)
                    AppRuntime.Service.Resolve<PlanTaskController>().UpdateProcessTechOrderState(techOrderIdsOfFinished);
                // Complete is reached only after both saves and the state update return; an
                // exception before it leaves the scope uncompleted.
                ts.Complete();
            }
            // UpdateDailyScheduleList discards this result, while SaveDailyScheduleList returns it
            // to its caller.
            return finishedTasks;
        }

        /// <summary>
        /// 获取已完成任务
        /// </summary>
        /// <param name="task">计划任务</param>
        /// <param name="taskDetailsOfTask">计划任务的任务明细</param>
        /// <param name="dailySchedulesOfTechOrderDictionary">工艺单的日计划字典</param>
        /// <returns>已完成的计划任务</returns>
        private EntityList<PlanTask> GetFinishedTasks(PlanTask task, List<PlanTaskDetail> taskDetailsOfTask, Dictionary<double,List<DailySchedule>> dailySchedulesOfTechOrderDictionary)
        {
            EntityList<PlanTask> finishedTasks = new EntityList<PlanTask>();
            // Counts details whose booked quantity under this task meets or exceeds PlanAmount. A
            // detail with no bookings never counts, whatever its PlanAmount.
            int reachedDetailCount = 0;
            foreach (PlanTaskDetail taskDetail in taskDetailsOfTask)
            {
                List<DailySchedule> dailySchedules = null;
                //存在这样的录入方式：
                //任务1
                //      --订单号(工艺单)a 105
                //      --订单号(工艺单)b 5
                //任务2
                //      --订单号(工艺单)c 110
                //当操作人员选择这样的方式选择日计划时，会导致订单号b 没有日计划
                if (dailySchedulesOfTechOrderDictionary != null && dailySchedulesOfTechOrderDictionary.TryGetValue(taskDetail.ProcessTechTaskId, out dailySchedules))
                {
                    var qty = dailySchedules.Sum(p => p.Qty);
                    if (taskDetail.PlanAmount <= qty)
                        reachedDetailCount++;
                }
            }
            // The caller only passes tasks that have at least one detail, so this cannot match on
            // an empty list. A task that reaches Production is returned for saving even if it
            // already had that status. Example: with plans of 100 and 50 and bookings of 100 and
            // 40, only 1 of 2 details is reached, so the task is not set to Production.
            if (taskDetailsOfTask.Count == reachedDetailCount)
            {
                task.Status = TaskPlanStatus.Production;
                task.PersistenceStatus = PersistenceStatus.Updated;
                finishedTasks.Add(task);
            }
            else
            {
                // A task that was Production but no longer has every detail reached drops back to
                // Mps, for example after a booking was replaced by a smaller one. Any other status
                // is left alone, and such a task is not returned.
                if (task.Status == TaskPlanStatus.Production)
                {
                    task.Status = TaskPlanStatus.Mps;
                    task.PersistenceStatus = PersistenceStatus.Updated;
                    finishedTasks.Add(task);
                }
            }
            return finishedTasks;
        }

        /// <summary>
        /// 获取对应工艺单的日计划
        /// </summary>
        /// <param name="dailyScheduleList">每日排程</param>
        /// <param name="planTaskId">计划任务Id</param>
        /// <param name="techOrderCode">工艺单编码</param>
        /// <returns>对应工艺单的日计划</returns>
        private List<DailySchedule> GetDailySchedulesOfTechOrder(EntityList<DailySchedule> dailyScheduleList, string planTaskId, string techOrderCode)
        {
            // The grouping is rebuilt from the whole list on each call, so bookings added or
            // removed earlier in the same run are reflected. It reads ProcessTechOrder.Code on
            // every non-Removed booking. When the task or code has no bookings, the result is null
            // rather than an empty list.
            var dailySchedulesOfTaskAndTechOrderDictionary = dailyScheduleList.Where(p => p.PersistenceStatus != PersistenceStatus.Removed).GroupBy(p => p.PlanTaskId)
                .ToDictionary(p => p.Key, p =>
                p.GroupBy(x => x.ProcessTechOrder.Code).ToDictionary(y => y.Key, y => y.ToList()));
            List<DailySchedule> dailySchedules = null;
            Dictionary<string, List<DailySchedule>> dailySchedulesOfTechOrderDictionary = null;
            if (dailySchedulesOfTaskAndTechOrderDictionary.TryGetValue(planTaskId, out dailySchedulesOfTechOrderDictionary))
            {
                dailySchedulesOfTechOrderDictionary.TryGetValue(techOrderCode, out dailySchedules);
            }
            return dailySchedules;
        }
        #endregion

        #region 每日排程接口
        /// <inheritdoc/>
        public virtual EntityList<DailySchedule> GetDailyScheduleListByTaskId(string taskId)
        {
            var result = Query<DailySchedule>().Where(p=>p.PlanTaskId == taskId).ToList();
            return result;
        }

        /// <inheritdoc/>
        public virtual EntityList<DailySchedule> GetDailyScheduleList(List<string> planTaskIds)
        {
            // Loads every stored booking of the given tasks; UpdateDailyScheduleList uses this to
            // seed its working list. The Contains filter is built from the id list that
            // SplitContains passes to the callback.
            var result = planTaskIds.SplitContains(tempTaskIds=> {
                return Query<DailySchedule>().Where(p => tempTaskIds.Contains(p.PlanTaskId)).ToList();
            });
            return result;
        }

        /// <inheritdoc/>
        public virtual EntityList<DailySchedule> GetDailyScheduleList(string planTaskId, double techOrderId, PagingInfo pagingInfo, List<OrderInfo> sortInfo)
        {
            // View properties are eager-loaded for this paged result, which is filtered on the
            // task and the numeric tech order Id.
            EagerLoadOptions eagerOptions = new EagerLoadOptions();
            eagerOptions.LoadWithViewProperty();
            return Query<DailySchedule>().Where(p => p.PlanTaskId == planTaskId && p.ProcessTechOrderId == techOrderId)
                .OrderBy(sortInfo).ToList(pagingInfo, eagerOptions);
        }

        /// <inheritdoc/>
        public virtual Dictionary<double, Dictionary<string, List<DailySchedule>>> GetMatchingDailySchedules(List<double> processTechOrderIds, List<string> planTaskIds)
        {
            // Both filters must match. The result nests tech order Id and then plan task Id, and
            // tech order Ids with no bookings get no entry.
            var tempResult = Query<DailySchedule>()
                .Where(p => processTechOrderIds.Contains(p.ProcessTechOrderId) && planTaskIds.Contains(p.PlanTaskId)).ToList();
            Dictionary<double, List<DailySchedule>> techOrderResultDictionary = tempResult.GroupBy(p => p.ProcessTechOrderId).ToDictionary(p => p.Key, p => p.ToList());
            Dictionary<double, Dictionary<string, List<DailySchedule>>> result = new Dictionary<double, Dictionary<string, List<DailySchedule>>>();
            foreach (var item in techOrderResultDictionary)
            {
                Dictionary<string, List<DailySchedule>> valeDictionary = item.Value.GroupBy(p => p.PlanTaskId).ToDictionary(p => p.Key, p => p.ToList());
                result.Add(item.Key, valeDictionary);
            }
            return result;
        }

        /// <inheritdoc/>
        public virtual EntityList<PlanTask> SaveDailyScheduleList(string planTaskId, EntityList<DailySchedule> dailyScheduleList, bool isUpdateStatus)
        {
            List<string> planTaskIds = new List<string>();
            EntityList<DailySchedule> resultDailyScheduleList = new EntityList<DailySchedule>();
            planTaskIds.Add(planTaskId);
            var planTaskList = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanTaskList(planTaskIds);
            var taskDetailsOfTask = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanTaskDetailList(planTaskIds);
            var taskDetailsOfTaskDictionary = taskDetailsOfTask.GroupBy(p => p.PlanTaskId).ToDictionary(p => p.Key, p => p.ToList());
            EntityList<PlanTask> result = new EntityList<PlanTask>();
            // With isUpdateStatus, the caller's list goes through the same status recount and
            // transactional save as MES updates, using only this task's details. Otherwise only
            // changed bookings are saved, with no recount, and an empty task list is returned.
            if (isUpdateStatus)
            {
                // The recount sums only the non-Removed bookings in dailyScheduleList, so stored
                // bookings absent from the caller's list do not count toward completion.
                result = UpdatePlanTaskList(dailyScheduleList,planTaskList,taskDetailsOfTaskDictionary);
            }
            else
            {
                //除去未修改的，其他的全部保存；供接口使用
                var updateDailySchedules = dailyScheduleList.Where(p => p.PersistenceStatus != PersistenceStatus.Unchanged);
                resultDailyScheduleList.AddRange(updateDailySchedules);
                if (resultDailyScheduleList.Count > 0)
                    RepositoryFactory.Save(resultDailyScheduleList);
            }
            return result;
        }
        /// <summary>
        /// 生产日进度查询：按生产订单编码、生产日期（计划任务开始时间）、制程类型和资源过滤，
        /// 已填写的条件同时生效。
        /// </summary>
        public virtual EntityList<DailyScheduleViewModel> GetDailyScheduleVMList(DailyScheduleViewModelCriteria criteria)
        {
            var query = this.Query<DailyScheduleViewModel>();
            // The product order code matches by substring.
            if (criteria.ProductOrderCode.IsNotEmpty())
            {
                query.Where(p => p.ProductOrder.Code.Contains(criteria.ProductOrderCode));
            }
            if (criteria.ProductionDate != null)
            {
                // Both bounds are inclusive and each applies only when it is set. The range is
                // tested against the plan task's StartTime, not a booking date.
                query.WhereIf(criteria.ProductionDate.BeginValue.HasValue, p => p.PlanTask.StartTime >= criteria.ProductionDate.BeginValue)
                    .WhereIf(criteria.ProductionDate.EndValue.HasValue, p => p.PlanTask.StartTime <= criteria.ProductionDate.EndValue);
            }
            if (criteria.ProcessTechTypeId.HasValue)
            {
                query.Where(p => p.ProcessTech.ProcessTechTypeId == criteria.ProcessTechTypeId);
            }
            if (criteria.WipResourceId.HasValue)
            {
                query.Where(p => p.ResourceId == criteria.WipResourceId);
            }
            // Paged by the criteria's PagingInfo, with view properties eager-loaded.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取生产资源日历方案（没有时取默认方案）中各班制的班次
        /// </summary>
        public virtual List<Shift> GetShiftList(double resourceId)
        {
            var calendarCtrl = AppRuntime.Service.Resolve<CYVIVO.Resources.CalendarSchemes.CalendarSchemeController>();
            var schemeIds = AppRuntime.Service.Resolve<WipResourceController>().GetResourceSchemeInfos(new List<double> { resourceId })
                .Select(p => p.SchemeId).Distinct().ToList();
            // Only the resource's current schemes are used. If none exists the default scheme is
            // used instead, and if that is also null the result is empty.
            var schemes = calendarCtrl.GetCurrCalendarScheme(schemeIds).ToList();
            if (schemes.Count == 0)
            {
                var defaultScheme = calendarCtrl.GetDefaultCalendarScheme();
                if (defaultScheme != null) schemes.Add(defaultScheme);
            }
            // Shift types from all week entries of all chosen schemes are merged without
            // duplicates; their shifts are returned ordered by BeginTime.
            var shiftTypeIds = schemes.SelectMany(p => p.SchemeWeeks).Select(p => p.ShiftTypeId).Distinct().ToList();
            if (shiftTypeIds.Count == 0) return new List<Shift>();
            return Query<Shift>().Where(p => shiftTypeIds.Contains(p.ShiftTypeId)).OrderBy(p => p.BeginTime).ToList().ToList();
        }

        /// <inheritdoc/>
        public virtual EntityList<Shift> GetShiftListByShiftTpyeId(double shiftTpyeId, PagingInfo pagingInfo, string keyword)
        {
            EagerLoadOptions eagerOptions = new EagerLoadOptions();
            eagerOptions.LoadWithViewProperty();
            return Query<Shift>().Where(p => p.ShiftTypeId == shiftTpyeId).ToList(pagingInfo, eagerOptions);
        }
        /// <inheritdoc/>
        public virtual EntityList<WipResource> GetResources(PagingInfo pagingInfo, string keyword)
        {
            var query = Query<WipResource>();

            // The keyword matches code or name by substring; a null or empty keyword returns all
            // resources, paged.
            if (!keyword.IsNullOrEmpty())
            {
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }
            return query.ToList(pagingInfo);
        }
        /// <inheritdoc/>
        public virtual void ChangePlanTaskState(string planTaskId, TaskPlanStatus state)
        {
            // The status is saved first and the tech order state is refreshed afterwards. No
            // transaction scope wraps the two steps here, unlike in UpdatePlanTaskList.
            var task = Query<PlanTask>().Where(p => p.Id == planTaskId).FirstOrDefault();
            task.Status = state;
            RepositoryFactory.Save(task);
            AppRuntime.Service.Resolve<PlanTaskController>().UpdateProcessTechOrderState(new List<string> { planTaskId});
        }
        /// <inheritdoc/>
        public virtual DailySchedule IsExistDailySchedule(double orderId, double rourceId, double shiftId,string planTaskId, DateTime proDate)
        {
           // All five keys must match exactly, including the full DateTime of ProductionDate. The
           // first match is returned, or null when nothing matches.
           var result = Query<DailySchedule>().Where(p=>p.PlanTaskId == planTaskId && p.ProcessTechOrderId
           == orderId && p.ShiftId == shiftId && p.WipResourceId == rourceId && p.ProductionDate == proDate).FirstOrDefault();
            return result;
        }

        /// <summary>
        /// 被更新的数据源
        /// </summary>
        public virtual SourceType UpdateDataSource { get; set; } = SourceType.MES;
        #endregion
    }
}

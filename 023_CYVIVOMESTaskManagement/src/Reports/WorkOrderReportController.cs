/*
 * Records work-report detail rows (ReportingDetail) against dispatch tasks and keeps the totals
 * derived from them in step with those rows. SaveReportingDetails turns a batch of report events
 * into rows inside one transaction. It adds the hours of earlier CSC-CQ rows to CSC-BZ rows, adds
 * a one-off closing row with the loss quantity for CR and BJ tasks, and writes adhesive-layer
 * links back. The delete and inspection-change paths remove or change rows and then call
 * UpdateDispatchTasks, which rebuilds task totals from the rows that remain. DeleteReportingDetail
 * also rebuilds report, volume, note and equipment counters. Two methods call an external device
 * interface over HTTP and log each call through a ScadaInfDataLog row whose final result is saved
 * in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.ZENNOTIA.BaseData.Interfaces;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Core;
using CYVIVO.Core.Interfases;
using CYVIVO.Core.Interfases.Datas;
using CYVIVO.Core.Logs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.DispatchTasks;
using CYVIVO.Fixtures.InboundOrders;
using CYVIVO.MES.LawnWorkOrders.TuftingProdNotes;
using CYVIVO.MES.LawnWorkReports;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.MES.TaskManagement.WorkOrders;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.MES.ProductionSchedulings;
using CYVIVO.Equipments.DeviceControls;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.Services;
using CYVIVO.Equipments.DeviceControls.Configs;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Resources.WipResources;

using CYVIVO.MES.LawnWorkOrders;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.LawnWorkOrders.AdhesiveBackNotes;
using NoteType = CYVIVO.MES.ProductionNotes.Enum.ProdNoteType;

namespace CYVIVO.MES.TaskManagement.Reports
{
    /// <summary>
    /// 草坪报工报工工艺明细控制器
    /// </summary>
    public class WorkOrderReportController : DomainController, IReportingDetail
    {
        /// <summary>
        /// 保存工单报工明细
        /// </summary>
        /// <param name="woReportDetailEvent">工单报工信息</param>
        public void SaveReportingDetailFromEnergyRecord(WoReportDetailEvent woReportDetailEvent)
        {
            // A null event is rejected before any lookup. Only one row is written here, and task
            // totals are not recomputed afterwards.
            if (woReportDetailEvent == null) throw new ValidationException("没有生成工单报工明细的数据".L10N());
          
            double workOrderId = woReportDetailEvent.WorkOrderId;
            double processId = woReportDetailEvent.ProcessId;

            // The task is found by its work order and process pair. If several match, the first
            // one is taken, with view properties eager-loaded.
            var task = this.Query<DispatchTask>().Where(p => p.WorkOrderId == workOrderId && p.ProcessId == processId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            // The work order and process are loaded only to build a readable message. Either may
            // be missing, and the null-conditional access then puts an empty value in the message
            // instead of throwing.
            if (task == null)
            {
                var wo = RF.GetById<WorkOrder>(workOrderId);
                var process = RF.GetById<Tech.Processs.Process>(processId);
                throw new ValidationException("工单[{0}]的没工序[{1}]的派工任务".L10nFormat(wo?.No, process?.Name));
            }
            var dbTime = RepositoryFactory.Find<InboundOrder>().GetDbTime();
            Employee employee = RF.GetById<Employee>(AppRuntime.IdentityId);

            #region 生成报工明细以及相关处理

            // The new row is marked New and given a generated id so that Save inserts it. Unlike
            // SaveReportingDetails, the record time and work group come straight from the event,
            // with no cutoff check and no lookup of the logged-in user's group.
            var detail = new ReportingDetail();
            detail.PersistenceStatus = PersistenceStatus.New;
            detail.GenerateId();
            detail.DispatchTaskId = task.Id;
            detail.Electricity = woReportDetailEvent.Electricity;
            detail.ReportingQty = woReportDetailEvent.ReportingQty;
            detail.RecordTime = woReportDetailEvent.RecordTime;
            detail.WipResourceId = woReportDetailEvent.WipResourceId;
            detail.ItemLabelId = woReportDetailEvent.ItemLabelId;
            detail.ReportingStatus = ReportingStatus.Normal;
            // The "N" format gives the GUID as 32 hex digits with no hyphens.
            detail.WorkGuid = Guid.NewGuid().ToString("N");
            detail.WorkingHours = woReportDetailEvent.WorkingHours;
            detail.BreakTime = woReportDetailEvent.RestingTime;
            detail.MachineHours = woReportDetailEvent.MachineHours;
            detail.PersonQty = woReportDetailEvent.PersonQty;
            detail.ScrappedQty = woReportDetailEvent.ScrappedQty;
            detail.InspectionResult = woReportDetailEvent.InspectionResult;
            detail.WorkGroupId = woReportDetailEvent.WorkGroupId;
            detail.WorkShift = woReportDetailEvent.Shift;
            detail.UploadTag = false;
            detail.ProductionNoteId = woReportDetailEvent.ProductionNoteId;
            RepositoryFactory.Save(detail);
            #endregion
        }

        /// <summary>
        /// Saves a batch of events in one transaction. The process id is read only from the first
        /// event and used for every task lookup. An event for another process is therefore matched
        /// against a task of that first process, or fails with the no-task error.
        /// </summary>
        public void SaveReportingDetails(List<WoReportDetailEvent> woReportDetailEventList)
        {
            // A null or empty list throws before anything is queried.
            if (woReportDetailEventList == null || woReportDetailEventList.Count <= 0) throw new ValidationException("没有生成工单报工明细的数据".L10N());
            // noteVoulmeDict maps an AdhesiveWorkHour id to the ids of the new rows reported with
            // it, and is written back at the end. summaryList collects earlier CSC-CQ rows whose
            // hours were added to a new row, so that their changed flag can be saved.
            var noteVoulmeDict = new Dictionary<double, List<double>>();
            var summaryList = new EntityList<ReportingDetail>();
            // The distinct work order ids are copied into a List<double?> so that Contains can be
            // compared against the nullable DispatchTask.WorkOrderId inside the query.
            List<double> workOrderIdList = woReportDetailEventList.Select(p => p.WorkOrderId).Distinct().ToList();
            var woIdList = new List<double?>();
            foreach (var itemId in workOrderIdList)
            {
                woIdList.Add(itemId);
            }
            var dispatchTaskIdList = new List<double>();
            double processId = woReportDetailEventList[0].ProcessId;
            //派工任务集合
            var taskList = this.Query<DispatchTask>().Where(p => p.WorkOrderId != null && woIdList.Contains(p.WorkOrderId) && p.ProcessId == processId).ToList(new EagerLoadOptions().LoadWithViewProperty());
            //获取数据库时间
            var dbTime = RepositoryFactory.Find<InboundOrder>().GetDbTime();
            // The work group id comes from a second load of the same employee. It is stamped on
            // every new row, so rows carry the submitter's group and not the WorkGroupId on the
            // event.
            Employee employee = RF.GetById<Employee>(AppRuntime.IdentityId);//登录用户
            var employeeWorkGroupId = RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId;//登录用户工作组
            EntityList<ReportingDetail> workHourReportingDetail = new EntityList<ReportingDetail>();
            #region 生成报工明细以及相关处
            foreach (var item in woReportDetailEventList)
            {
                // The task is matched from the preloaded list by work order only, because the
                // query already filtered by the shared process.
                var task = taskList.Where(p => p.WorkOrderId == item.WorkOrderId).FirstOrDefault();
                if (task == null)
                {
                    // The lookups here serve only the error text; the whole batch fails on the
                    // first event without a task, before any row is saved.
                    string woNo = RF.GetById<WorkOrder>(item.WorkOrderId)?.No;
                    string processName = RF.GetById<Tech.Processs.Process>(processId)?.Name;
                    throw new ValidationException("工单[{0}]的没工序[{1}]的派工任务".L10nFormat(woNo,processName));
                }
                // Each row gets a generated id at build time. That id is later stored in
                // noteVoulmeDict, before the row is saved.
                var detail = new ReportingDetail();
                detail.LawnWorkReportDetailId = item.LawnWorkReportDetailId;
                detail.PersistenceStatus = PersistenceStatus.New;
                detail.GenerateId();
                detail.DispatchTaskId = task.Id;
                detail.ReportingQty = item.ReportingQty;
                // For supermarket-grass notes, the event's Remark fills both ColorMasterBatch and
                // Remark; for other notes both stay unset.
                if (item.IsSupermarketGrassNote)
                {
                    detail.ColorMasterBatch = item.Remark;
                    detail.Remark = item.Remark;
                }

                // Only CR and BJ tasks keep the event's RecordTime, and only when it is later than
                // the fixed cutoff in the condition; every other case takes the database time. For
                // example, a CR event after the cutoff keeps its own time, while a CSC-BZ event
                // with the same time gets dbTime.
                if ((task.Process.Code == "CR" || task.Process.Code == "BJ") && (item.RecordTime > Convert.ToDateTime("2024-04-26 00:00:00")))
                {
                    detail.RecordTime = item.RecordTime;
                }
                else
                {
                    detail.RecordTime = dbTime;
                }

                detail.WipResourceId = item.WipResourceId;
                detail.ItemLabelId = item.ItemLabelId;
                detail.ReportingStatus = ReportingStatus.Normal;
                detail.WorkGuid = Guid.NewGuid().ToString("N");
                detail.WorkShift = item.Shift;
                // A null WorkingHours counts as 0 so that the roll-up below can add to it.
                var workHour = item.WorkingHours ?? 0;
                #region 工时处理
                //拼控的切片工艺均不累计工时到报工
                if (task.Process.Code == "CSC-CQ")
                {
                    // CSC-CQ rows are flagged "否" so their hours stay pending until a later CSC-BZ
                    // report on the same production note adds them in.
                    detail.IsSummary = "否";
                }
                //拼控包装的工艺需要把切片累计到报工
                if (task.Process.Code == "CSC-BZ")
                {
                    // GetReportDetails returns every row still flagged "否" under the note's work
                    // orders; only those whose task process is CSC-CQ are added below.
                    var summaryReportList = this.GetReportDetails(item.ProductionNoteId);
                    //工时需要累计
                    foreach (var i in summaryReportList)
                    {
                        // The summaryList check stops a CSC-CQ row from being counted twice when
                        // two CSC-BZ events in one batch share a note, because the flag change is
                        // not yet saved and the second query still returns the row. Example:
                        // pending rows of 1.5 h and 2 h plus an event of 3 h give 6.5 h; a second
                        // event on the same note keeps only its own hours.
                        if (i.DispatchTask.Process.Code == "CSC-CQ" && i.IsSummary == "否" && !summaryList.Any(s => s.Id == i.Id))
                        {
                            decimal summaryWorkHour = i.WorkingHours ?? 0;
                            workHour = summaryWorkHour + workHour;
                            // The flag is changed only on the loaded entity. It reaches the
                            // database when summaryList is saved inside the transaction.
                            i.IsSummary = "是";
                            summaryList.Add(i);
                        }
                    }
                }

                detail.WorkingHours = workHour;
                #endregion
                detail.BreakTime = item.RestingTime;
                detail.MachineHours = item.MachineHours;
                detail.PersonQty = item.PersonQty;
                detail.ScrappedQty = item.ScrappedQty;
                detail.InspectionResult = item.InspectionResult;
                // The group is the logged-in user's, resolved once before the loop; it may be null
                // if the employee is not found.
                detail.WorkGroupId = employeeWorkGroupId;
                detail.ProductionNoteId = item.ProductionNoteId;
                workHourReportingDetail.Add(detail);
                dispatchTaskIdList.Add(task.Id);
                // Only events flagged as adhesive work hours with a positive AdhesiveWorkHourId
                // are grouped; several events may share one id and add to the same list.
                if (item.IsAdhesiveWorkHour && item.AdhesiveWorkHourId > 0)
                {
                    if (!noteVoulmeDict.ContainsKey(item.AdhesiveWorkHourId))
                    {
                        noteVoulmeDict.Add(item.AdhesiveWorkHourId, new List<double>() { detail.Id });
                    }
                    else
                    {
                        noteVoulmeDict[item.AdhesiveWorkHourId]?.Add(detail.Id);
                    }
                }
            }
            #endregion
            #region 数据库处理
            // All writes from here on run inside one "MES" transaction scope, and Complete is
            // called only after the last of them.
            using (var trans = DbAccesserFactory.TransactionScope("MES"))
            {
                // The CSC-CQ rows whose flag changed are saved before the new rows.
                if (summaryList != null && summaryList.Count() > 0)
                {
                    RepositoryFactory.Save(summaryList);
                }
                RepositoryFactory.Save(workHourReportingDetail);
                #region 更新派工任务
                // For every task loaded for the batch, including any task that received no new
                // row, ReportQty is set to the sum over all its rows, including earlier IsLast
                // rows.
                foreach (var task in taskList)
                {
                    //工单的派工任务下的工序报工明细
                    var reportList = this.Query<ReportingDetail>().Where(p => p.DispatchTaskId == task.Id).ToList();
                    if (reportList.Count > 0)
                    {
                        //更新派工任务的报工数量
                        decimal reportQty = reportList.Sum(p => p.ReportingQty);
                        this.Update<DispatchTask>().Set(p => p.ReportQty, reportQty).Where(p => p.Id == task.Id).Execute();

                        //更新工单报工数量
                        var workOrderProcess = this.Query<WorkOrderRoutingProcess>().Where(p => p.WorkOrderId == task.WorkOrderId && p.ProcessId != null)
                            .OrderByDescending(p => p.Index)
                            .FirstOrDefault();
                        if (workOrderProcess != null && workOrderProcess.ProcessId == task.ProcessId)
                        {
                            this.Update<WorkOrder>().Set(p => p.FinishQty, reportQty).Where(p => p.Id == task.WorkOrderId).Execute();
                        }
                    }
                }

                #endregion
                #region 更新派工任务的报工数量
                // Ids are made distinct because several events can map to one task.
                // UpdateDispatchTasks then overwrites ReportQty for these tasks with a sum that
                // leaves out IsLast rows, and also sets scrap, OK and NG.
                dispatchTaskIdList = dispatchTaskIdList.Distinct().ToList();
                UpdateDispatchTasks(dispatchTaskIdList);
                #endregion
                #region 按损耗数量补充最后一道报工
                // The tasks are reloaded after the recount so that the ReportQty used in the loss
                // check below is the recomputed value.
                var dispatchTaskList = this.Query<DispatchTask>().Where(p => dispatchTaskIdList.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
                var model = new
                {
                    WorkNos = dispatchTaskList.Select(p => p.WorkOrderNo).Distinct().ToList()
                };
                // The scheduling rows are limited to the batch's work order numbers and to rows
                // whose Process casts to 1; for each task, the first row with a matching order
                // number supplies DissipationQty.
                var schedulingBaseJhxr = this.Query<SchedulingBase>().Where(p => (int)p.Process == 1 && model.WorkNos.Contains(p.OrderNo)).ToList();
                foreach (var report in dispatchTaskList)
                {
                    // For CR tasks, a one-off closing row carries the loss quantity as its
                    // reported quantity.
                    if (report.ProcessCode == "CR")
                    {
                        var reportDetail = this.Query<ReportingDetail>().Where(p => p.DispatchTaskId == report.Id).ToList(new EagerLoadOptions().LoadWithViewProperty());
                        // An existing row flagged IsLast "是" means the closing row was already
                        // made, so at most one is added per task.
                        var reportItem = reportDetail.FirstOrDefault(p => p.IsLast == "是");//是否已经生成过出站
                        var item = woReportDetailEventList.FirstOrDefault(p => p.WorkOrderId == report.WorkOrderId);
                        var productStationData = schedulingBaseJhxr.FirstOrDefault(p => p.OrderNo == report.WorkOrderNo);
                        decimal dissipationQty = 0;//损耗数量
                        if (productStationData != null)
                        {
                            dissipationQty = productStationData.DissipationQty;
                        }

                        // A closing row needs four things: no closing row yet, an event for this
                        // work order in the batch, a positive loss, and reported plus loss
                        // reaching the dispatched quantity. Example: DispatchQty 100, ReportQty 96
                        // and loss 5 give 101, which is at least 100, so a row of 5 is added; with
                        // ReportQty 94 the total is 99 and nothing is added.
                        if (reportItem == null && item != null && dissipationQty > 0 && report.ReportQty + dissipationQty >= report.DispatchQty)
                        {
                            // The closing row takes its resource, shift, note and lawn-detail link
                            // from the first event for the work order. Hours, break, machine
                            // hours, person count and scrap are all zero, so it adds only
                            // quantity.
                            var singleCut = new ReportingDetail();
                            singleCut.LawnWorkReportDetailId = item.LawnWorkReportDetailId;
                            singleCut.PersistenceStatus = PersistenceStatus.New;
                            singleCut.GenerateId();
                            singleCut.DispatchTaskId = report.Id;
                            singleCut.ReportingQty = dissipationQty;//工序的报工数量为损耗数量
                            // The same cutoff applies as for normal rows; the process-code check
                            // is not needed because only CR tasks reach this branch.
                            if (item.RecordTime > Convert.ToDateTime("2024-04-26 00:00:00"))
                            {
                                singleCut.RecordTime = item.RecordTime;
                            }
                            else
                            {
                                singleCut.RecordTime = dbTime;
                            }
                            singleCut.WipResourceId = item.WipResourceId;
                            singleCut.ReportingStatus = ReportingStatus.Normal;
                            singleCut.WorkGuid = Guid.NewGuid().ToString("N");
                            singleCut.WorkShift = item.Shift;
                            singleCut.WorkingHours = 0;
                            singleCut.BreakTime = 0;
                            singleCut.MachineHours = 0;
                            singleCut.PersonQty = 0;
                            singleCut.ScrappedQty = 0;
                            singleCut.WorkGroupId = employeeWorkGroupId;
                            singleCut.ProductionNoteId = item.ProductionNoteId;
                            singleCut.IsLast = "是";
                            // It is saved inside the transaction. Because it is flagged IsLast,
                            // UpdateDispatchTasks leaves it out of the task totals.
                            RepositoryFactory.Save(singleCut);
                        }
                    }
                    // BJ tasks use the same trigger, but the loss goes to ScrappedQty while
                    // ReportingQty stays 0.
                    if (report.ProcessCode == "BJ")
                    {
                        var reportDetail = this.Query<ReportingDetail>().Where(p => p.DispatchTaskId == report.Id).ToList(new EagerLoadOptions().LoadWithViewProperty());
                        var reportItem = reportDetail.FirstOrDefault(p => p.IsLast == "是");//是否已经生成过出站
                        var item = woReportDetailEventList.FirstOrDefault(p => p.WorkOrderId == report.WorkOrderId);
                        var productStationData = schedulingBaseJhxr.FirstOrDefault(p => p.OrderNo == report.WorkOrderNo);
                        decimal dissipationQty = 0;//损耗数量
                        if (productStationData != null)
                        {
                            dissipationQty = productStationData.DissipationQty;
                        }
                        if (reportItem == null && item != null && dissipationQty > 0 && report.ReportQty + dissipationQty >= report.DispatchQty)
                        {
                            var singleCut = new ReportingDetail();
                            singleCut.LawnWorkReportDetailId = item.LawnWorkReportDetailId;
                            singleCut.PersistenceStatus = PersistenceStatus.New;
                            singleCut.GenerateId();
                            singleCut.DispatchTaskId = report.Id;
                            singleCut.ReportingQty = 0;//损耗记入报废数量
                            if (item.RecordTime > Convert.ToDateTime("2024-04-26 00:00:00"))
                            {
                                singleCut.RecordTime = item.RecordTime;
                            }
                            else
                            {
                                singleCut.RecordTime = dbTime;
                            }
                            singleCut.WipResourceId = item.WipResourceId;
                            singleCut.ReportingStatus = ReportingStatus.Normal;
                            singleCut.WorkGuid = Guid.NewGuid().ToString("N");
                            singleCut.WorkShift = item.Shift;
                            singleCut.WorkingHours = 0;
                            singleCut.BreakTime = 0;
                            singleCut.MachineHours = 0;
                            singleCut.PersonQty = 0;
                            singleCut.ScrappedQty = dissipationQty;
                            singleCut.WorkGroupId = employeeWorkGroupId;
                            singleCut.ProductionNoteId = item.ProductionNoteId;
                            singleCut.IsLast = "是";
                            RepositoryFactory.Save(singleCut);
                        }
                        // This runs for every BJ task in the list, whether or not a closing row
                        // was added. It sets the task's ScrappedQty from all its rows, including
                        // IsLast ones, replacing the value UpdateDispatchTasks just wrote.
                        // Example: rows with scrap 2 and 3 plus a closing row of 5 give 10.
                        var needReportingDetail = this.Query<ReportingDetail>().Where(p => p.DispatchTaskId == report.Id).ToList();
                        decimal checkDissipationQty = needReportingDetail.Sum(p => p.ScrappedQty) ?? 0;
                        this.Update<DispatchTask>().Set(p => p.ScrappedQty, checkDissipationQty).Where(p => p.Id == report.Id).Execute();
                    }

                }
                #endregion
                #region 将粘贴层顺带进行报工的回写
                // Each adhesive record gets the ids of its new rows joined by commas, for example
                // ids 101 and 102 become "101,102". This overwrites any value already stored.
                if (noteVoulmeDict.Count > 0)
                {
                    foreach (var item in noteVoulmeDict)
                    {
                        if (item.Value != null && item.Value.Count > 0)
                        {
                            string reoprtIds = string.Join<double>(",", item.Value);
                            this.Update<AdhesiveWorkHour>().Set(p => p.ReoprtIds, reoprtIds).Where(p => p.Id == item.Key).Execute();
                        }
                    }
                }
                #endregion

                // Complete is reached only if nothing above threw.
                trans.Complete();
            }
            #endregion
        }
        /// <summary>
        /// Finds the work orders linked to the production note through LawnWOProdNote and returns
        /// their rows still flagged "否". View properties are loaded so callers can read
        /// DispatchTask.Process; rows whose IsSummary is null are not matched.
        /// </summary>
        public virtual EntityList<ReportingDetail> GetReportDetails(double noteId)
        {
            var productionNote = this.Query<ProductionNote>().Where(p => p.Id == noteId).FirstOrDefault();
            //生产通知单对应的工单
            IList<double> workIds = this.Query<LawnWOProdNote>().Where(p => p.ProductionNoteId == noteId).Select(p => p.LawnWorkOrderId).ToList<double>();
            // The ids are copied into a nullable list so Contains can compare against the nullable
            // DispatchTask.WorkOrderId.
            List<double?> ids = new List<double?>();
            workIds.ForEach(p => ids.Add(p));
            var reportingDetails = this.Query<ReportingDetail>().Where(p => ids.Contains(p.DispatchTask.WorkOrderId) && p.IsSummary == "否").ToList(new EagerLoadOptions().LoadWithViewProperty());//未累计工时的报工记录
            return reportingDetails;
        }

        /// <summary>
        /// Loads the rows for all given tasks in one query, then groups them in memory per task id.
        /// A task id with no remaining rows still gets its totals written as zero.
        /// </summary>
        public virtual void UpdateDispatchTasks(List<double> dispatchTaskIdList)
        {
            // The explicit null test keeps rows with no IsLast value, which the inequality alone
            // would drop under SQL null comparison; rows flagged "是" are left out of all four
            // totals.
            var reportDetailList = this.Query<ReportingDetail>().Where(p => dispatchTaskIdList.Contains(p.DispatchTaskId) && (p.IsLast != "是" || p.IsLast == null)).ToList();
            foreach (double dispatchTaskId in dispatchTaskIdList)
            {
                var reportDetail = reportDetailList.Where(p => p.DispatchTaskId == dispatchTaskId).ToList();
                decimal reportingQty = 0;//报工数量
                decimal scrappedQty = 0;//报废数量
                decimal finishArea = 0;//合格数量
                decimal reworkArea = 0;//不合格数量
                foreach (var rd in reportDetail)
                {
                    // Example: rows of 10 (Finish), 5 (Rework, scrap 1) and 3 (no result) give a
                    // reported quantity of 18, scrap 1, OK 10 and NG 5.
                    reportingQty = reportingQty + rd.ReportingQty;
                    decimal scrap = rd.ScrappedQty ?? 0;
                    scrappedQty = scrappedQty + scrap;
                    if (rd.InspectionResult != null)
                    {
                        if (rd.InspectionResult == InspectionResult.Finish)
                        {
                            finishArea = finishArea + rd.ReportingQty;
                        }
                        else if (rd.InspectionResult == InspectionResult.Rework)
                        {
                            reworkArea = reworkArea + rd.ReportingQty;
                        }
                    }

                }
                // All four totals are overwritten from the remaining rows, not incremented, so
                // calling this again for the same tasks gives the same result, and a task with no
                // rows left gets 0. Rows with no inspection result count toward the reported
                // quantity but toward neither OK nor NG.
                this.Update<DispatchTask>().Set(p => p.ReportQty, reportingQty).Set(p => p.ScrappedQty, scrappedQty).Set(p => p.OkQty, finishArea).Set(p => p.NgQty, reworkArea).Where(p => p.Id == dispatchTaskId).Execute();
            }
        }



        /// <summary>
        /// 修改草平报工明细检验结果
        /// </summary>
        /// <param name="lawnWorkReportDetail">当前修改的记录记录</param>
        /// <param name="inspectionResult">检验结果</param>
        public virtual void UpdateWorkOrderReport(LawnWorkReportDetail lawnWorkReportDetail, InspectionResult inspectionResult)
        {
            // The new result is written to the lawn detail first so the recount below, which
            // re-queries the details, sees it.
            this.Update<LawnWorkReportDetail>().Set(p => p.InspectionResult, inspectionResult).Where(p => p.Id == lawnWorkReportDetail.Id).Execute();
            // If the parent report is not found, nothing after this point runs, so the linked
            // ReportingDetail rows and task totals keep their old inspection values.
            LawnWorkReport lawnWorkReport = this.Query<LawnWorkReport>().Where(p => p.Id == lawnWorkReportDetail.LawnWorkReportId).FirstOrDefault();
            if (lawnWorkReport != null)
            {
                //更新体积
                if (lawnWorkReport.ProductNoteVolumeId != null)
                {
                    double productNoteVolumeId = lawnWorkReport.ProductNoteVolumeId.Value;
                    var productNoteVolume = this.Query<ProductNoteVolume>().Where(p => p.Id == productNoteVolumeId).FirstOrDefault();
                    if (productNoteVolume != null)
                    {
                        // PassQty and NgQty on the volume are rebuilt from TheoryFinishArea over
                        // all details of the same report. Example: Finish details of 20 and 30 and
                        // one Rework detail of 5 give PassQty 50 and NgQty 5.
                        var reportList = this.Query<LawnWorkReportDetail>().Where(p => p.LawnWorkReportId == lawnWorkReportDetail.LawnWorkReportId).ToList();
                        decimal finishArea = 0;
                        decimal reworkArea = 0;
                        var finishItem = reportList.Where(p => p.InspectionResult != null && p.InspectionResult == InspectionResult.Finish).ToList();
                        var finishItemRework = reportList.Where(p => p.InspectionResult != null && p.InspectionResult == InspectionResult.Rework).ToList();
                        if (finishItem.Count > 0)
                        {
                            finishArea = finishItem.Sum(p => p.TheoryFinishArea);
                        }

                        if (finishItemRework.Count > 0)
                        {
                            reworkArea = finishItemRework.Sum(p => p.TheoryFinishArea);
                        }

                        this.Update<ProductNoteVolume>().Set(p => p.PassQty, finishArea).Set(p => p.NgQty, reworkArea).Where(p => p.Id == productNoteVolumeId).Execute();
                    }
                }

                // Further report-level updates for the same report id are passed to
                // AdhesiveBackNoteController, resolved from the service container.
                AdhesiveBackNoteController adhesiveBackNoteController = AppRuntime.Service.Resolve<AdhesiveBackNoteController>();
                adhesiveBackNoteController.UpdateLawnWorkReport(lawnWorkReportDetail.LawnWorkReportId);

                // The ReportingDetail rows linked to this lawn detail get the same result, and
                // then their tasks' OK and NG totals are rebuilt. If there are no linked rows,
                // only the lawn side changes.
                var reportingDetails = this.Query<ReportingDetail>().Where(p => p.LawnWorkReportDetailId == lawnWorkReportDetail.Id).ToList();
                var dispatchTaskIdList = reportingDetails.Select(p => p.DispatchTaskId).Distinct().ToList();
                if (dispatchTaskIdList != null && dispatchTaskIdList.Count > 0)
                {
                    this.Update<ReportingDetail>().Set(p => p.InspectionResult, inspectionResult).Where(p => p.LawnWorkReportDetailId == lawnWorkReportDetail.Id).Execute();
                    UpdateDispatchTasks(dispatchTaskIdList);
                }
            }
        }

        /// <summary>
        /// 删除报工明细
        /// </summary>
        /// <param name="reportingDetailIds">明细Id清单</param>
        public void DeleteReportingDtlFromCancelSumbitWorkHour(List<double> reportingDetailIds)
        {
            // Ids that match no row are ignored, and if none match the method returns without
            // error.
            var reportingDetails = this.Query<ReportingDetail>().Where(p => reportingDetailIds.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            if (reportingDetails.Count <= 0) return;
            // If any loaded row has UploadTag set, the whole call throws and none are deleted.
            // Task totals are not recomputed here.
            if (reportingDetails.Any(p => p.UploadTag == true)) throw new ValidationException("报工记录已上传SAP，请进行SAP冲销再执行取消提交！".L10N());
            //删除所有的关联数据
            this.Delete<ReportingDetail>().Where(p => reportingDetailIds.Contains(p.Id)).Execute();
        }

        /// <summary>
        /// 删除报工明细
        /// </summary>
        /// <param name="lawnDetailIds">明细Id清单</param>
        public virtual void DeleteReportingDetails(List<double> lawnDetailIds)
        {
            // Lawn details are loaded with view properties so that ProductionNoteIdView and
            // ProcessIdView can be used to find the work orders and process for the fallback match
            // below.
            var lawnWorkReportDetails = this.Query<LawnWorkReportDetail>().Where(p => lawnDetailIds.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            var noteIds = lawnWorkReportDetails.Select(p => p.ProductionNoteIdView).Distinct().ToList();
            var lawnWOProdNotes = this.Query<LawnWOProdNote>().Where(p => noteIds.Contains(p.ProductionNoteId)).ToList();
            // Rows linked directly through LawnWorkReportDetailId are fetched first by way of the
            // SplitContains extension.
            EntityList<ReportingDetail> reportingDetails = lawnDetailIds.SplitContains<ReportingDetail, double>(ids => this.Query<ReportingDetail>().Where(p => p.LawnWorkReportDetailId != null && ids.Contains((double)p.LawnWorkReportDetailId)).ToList());
            foreach (var lawnDetailId in lawnDetailIds)
            {
                // For a lawn detail with no linked row, the code looks for another match. The
                // match is the first row whose ReportingQty equals the detail's Area, under the
                // work order tied to its note and the same process, and not already chosen.
                // Example: Area 12.5 picks a row of 12.5 on that task.
                var reportingDetail = reportingDetails.Where(p => p.LawnWorkReportDetailId == lawnDetailId).FirstOrDefault();
                if (reportingDetail == null)
                {
                    var lawnWorkReportDetail = lawnWorkReportDetails.Where(p => p.Id == lawnDetailId).FirstOrDefault();
                    if (lawnWorkReportDetail != null)
                    {
                        var lawn = lawnWOProdNotes.Where(p => p.ProductionNoteId == lawnWorkReportDetail.ProductionNoteIdView).FirstOrDefault();
                        if (lawn != null)
                        {
                            // The chosen ids are rebuilt on each pass, so a row picked for one
                            // lawn detail is not picked again for another.
                            var ids = reportingDetails.Select(p => p.Id).ToList();
                            var item = this.Query<ReportingDetail>().Where(p => p.ReportingQty == lawnWorkReportDetail.Area && p.DispatchTask.WorkOrderId == lawn.LawnWorkOrderId && !ids.Contains(p.Id) && p.DispatchTask.ProcessId == lawnWorkReportDetail.ProcessIdView).FirstOrDefault();
                            if (item != null) reportingDetails.Add(item);
                        }
                    }
                }
            }
            var detailIds = reportingDetails.Select(p => p.Id).ToList();
            var dispatchTaskIds = reportingDetails.Select(p => p.DispatchTaskId).Distinct().ToList();
            using (var trans = DbAccesserFactory.TransactionScope("MES"))
            {
                // Only ReportingDetail rows are deleted here; the lawn details themselves stay.
                this.Delete<ReportingDetail>().Where(p => detailIds.Contains(p.Id)).Execute();
                // Task totals are recomputed from what remains after the delete, so a task whose
                // rows were all removed gets 0.
                UpdateDispatchTasks(dispatchTaskIds);

                trans.Complete();
            }
        }


        /// <summary>
        /// 删除报工明细
        /// </summary>
        /// <param name="lawnDetailId">明细Id</param>
        public virtual void DeleteReportingDetail(double lawnDetailId)
        {
            // Missing lawn details throw before anything is deleted.
            LawnWorkReportDetail NoteReportDetail = this.Query<LawnWorkReportDetail>().Where(p => p.Id == lawnDetailId).FirstOrDefault();
            if (NoteReportDetail == null)
            {
                throw new ValidationException("获取报工明细失败！".L10N());
            }
            //如果报工明细的条码集合不为空，则打印了标签,不可编辑
            if (NoteReportDetail.ItemLabelId != null && NoteReportDetail.ItemLabelId != 0)
            {
                throw new ValidationException("报工已打印过标签，不可删除！".L10N());
            }
            double NoteReportId = NoteReportDetail.LawnWorkReportId;
            // Only the first linked row is checked for UploadTag and used to find the task to
            // recompute, while the delete below removes every row linked to this lawn detail.
            ReportingDetail reportingDetail = this.Query<ReportingDetail>().Where(p => p.LawnWorkReportDetailId == lawnDetailId).FirstOrDefault();
            if (reportingDetail != null)
            {
                if (reportingDetail.UploadTag == true)
                {
                    throw new ValidationException("报工已上传SAP，不可删除！".L10N());
                }
            }
            using (var trans = DbAccesserFactory.TransactionScope("MES"))
            {
                // Both deletes run first so that every sum below is taken without the removed
                // detail.
                this.Delete<LawnWorkReportDetail>().Where(p => p.Id == lawnDetailId).Execute();
                this.Delete<ReportingDetail>().Where(p => p.LawnWorkReportDetailId == lawnDetailId).Execute();
                // The report is reloaded after the delete, so the sums over
                // LawnWorkReportDetailList come from the details that remain.
                LawnWorkReport NoteReport = this.Query<LawnWorkReport>().Where(p => p.Id == NoteReportId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                var productionNote = this.Query<ProductionNote>().Where(p => p.Id == NoteReport.ProductionNoteId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                var productNoteVolume = this.Query<ProductNoteVolume>().Where(p => p.Id == NoteReport.ProductNoteVolumeId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                // The deleted detail's meters and volume count are kept from its in-memory copy,
                // so they can be subtracted from the volume later.
                decimal meters = NoteReportDetail.ReportQty;
                decimal workQty = NoteReportDetail.ReportVolumeQty;

                // The report totals are overwritten with sums rather than decremented. Example:
                // remaining details with ReportQty 30 and 20 give 50.
                NoteReport.BoxQty = NoteReport.LawnWorkReportDetailList.Sum(p => p.BoxQty);
                NoteReport.ReportQty = NoteReport.LawnWorkReportDetailList.Sum(p => p.ReportQty);// 报工数量
                NoteReport.FailQty = NoteReport.LawnWorkReportDetailList.Sum(p => p.FailQty);// 报工不合格数量
                NoteReport.ActualReportArea = NoteReport.LawnWorkReportDetailList.Sum(p => p.Area);
                NoteReport.Area = NoteReport.LawnWorkReportDetailList.Sum(p => p.TheoryFinishArea);
                RepositoryFactory.Save(NoteReport);

                //更新派工任务的报工数量
                if (reportingDetail != null)
                {
                    double dispatchTaskId = reportingDetail.DispatchTaskId;
                    var dispatchTask = this.Query<DispatchTask>().Where(p => p.Id == dispatchTaskId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                    if (dispatchTask != null)
                    {
                        UpdateDispatchTasks(new List<double> { dispatchTask.Id });
                    }
                }

                // The note-level totals come from all lawn details of the production note, as
                // returned by TuftingProdNoteController.
                decimal theoryFinishTotalArea = 0;
                #region 用草皮生产通知单匹配页面的报工明细，将数据进行对应更新
                decimal finishQty = 0;
                EntityList<LawnWorkReportDetail> lawnWorkReportDetails = AppRuntime.Service.Resolve<TuftingProdNoteController>().GetLawnWorkReportDetails(productionNote.Id);
                if (lawnWorkReportDetails.Count > 0)
                {
                    finishQty = lawnWorkReportDetails.Sum(p => p.Area);
                    theoryFinishTotalArea = lawnWorkReportDetails.Sum(p => p.TheoryFinishArea);
                }
                #endregion

                #region 用提交体积匹配页面的报工明细
                decimal reportQty = 0;
                decimal checkPassQty = 0;
                decimal checkActualReportQty = 0;
                decimal okQty = 0;
                decimal ngQty = 0;
                // With no volume, an empty list is used, so these totals stay 0 and the volume
                // update below is skipped.
                EntityList<LawnWorkReportDetail> lawnWorkReportDetailsVolume = productNoteVolume == null ? new EntityList<LawnWorkReportDetail>() : AppRuntime.Service.Resolve<TuftingProdNoteController>().GetLawnWorkReportDetails(productionNote.Id, productNoteVolume.Id);
                if (lawnWorkReportDetailsVolume.Count > 0)
                {
                    reportQty = lawnWorkReportDetailsVolume.Sum(p => p.TheoryReportQty);
                    checkPassQty = lawnWorkReportDetailsVolume.Sum(p => p.TheoryFinishArea);
                    checkActualReportQty = lawnWorkReportDetailsVolume.Sum(p => p.Area);

                    var okList = lawnWorkReportDetailsVolume.Where(p => p.InspectionResult.HasValue && p.InspectionResult.Value == InspectionResult.Finish).ToList();
                    if (okList.Count > 0)
                    {
                        okQty = okList.Sum(p => p.TheoryFinishArea);
                    }

                    var ngList = lawnWorkReportDetailsVolume.Where(p => p.InspectionResult.HasValue && p.InspectionResult.Value == InspectionResult.Rework).ToList();
                    if (ngList.Count > 0)
                    {
                        ngQty = ngList.Sum(p => p.TheoryFinishArea);
                    }
                }

                #endregion

                // The meter and count fields are decremented by the deleted detail's values, while
                // the theory, actual, pass and NG fields are set from the recount. Example: a
                // TotalWorkMeter of 500 with a deleted ReportQty of 40 becomes 460.
                if (productNoteVolume != null)
                    this.Update<ProductNoteVolume>().Set(p => p.TotalWorkMeter, p => p.TotalWorkMeter - meters).Set(p => p.WorkQty, p => p.WorkQty - workQty).Set(p => p.TotalTheoryMeter, reportQty).Set(p => p.TotalTheoryArea, checkPassQty).Set(p => p.TotalActualArea, checkActualReportQty).Set(p => p.PassQty, okQty).Set(p => p.NgQty, ngQty).Where(p => p.Id == productNoteVolume.Id).Execute();

                // FinishBoxQty is the sum of WorkQty over all volumes of the note, read inside the
                // transaction after the decrement above.
                List<ProductNoteVolume> productNoteVolumes = this.Query<ProductNoteVolume>().Where(p => p.ProdNoteId == productionNote.Id).ToList();
                decimal qty = 0;
                if (productNoteVolumes.Count > 0)
                {
                    qty = productNoteVolumes.Sum(p => p.WorkQty);
                }
                this.Update<ProductionNote>().Set(p => p.FinishQty, finishQty).Set(p => p.TheoryFinishQty, theoryFinishTotalArea).Set(p => p.FinishBoxQty, qty).Where(p => p.Id == productionNote.Id).Execute();

                // Production notes of type Volumn that share this note's No get the theory area as
                // TuftingFinishQty and a rate of that area over their own Qty. Example: 800
                // against a Qty of 1000 gives 0.8.
                this.Update<ProductionNote>().Set(p => p.TuftingFinishQty, theoryFinishTotalArea).Set(p => p.TuftingFinishRate, p => theoryFinishTotalArea / p.Qty).Where(p => p.NoteType == NoteType.Volumn && p.No == productionNote.No).Execute();

                // The equipment is found by joining its account to an enterprise resource and then
                // to a WipResource with the same code. The enterprise id must equal the deleted
                // detail's TuftingMachineId, and only top-level accounts (TreePId null) count.
                var equipInfo = this.Query<EquipAccount>()
                              .Join<Resources.Enterprises.Enterprise>((x, y) => x.ResourceId == y.Id)
                              .Join<Resources.Enterprises.Enterprise, WipResource>((y, y1) => y.Code == y1.Code && y.Id == NoteReportDetail.TuftingMachineId)
                              .Where(p => p.TreePId == null).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
                if (equipInfo != null)
                {
                    equipInfo.PersistenceStatus = PersistenceStatus.Dirty;
                    // A null counter is treated as 0 before subtracting.
                    if (equipInfo.ProductSum == null)
                    {
                        equipInfo.ProductSum = 0;

                    }
                    // The counter drops by the volume's SingleRollArea times the deleted roll
                    // count. Example: 25 × 2 removes 50; with no volume, 0 is removed.
                    equipInfo.ProductSum = equipInfo.ProductSum - ((productNoteVolume?.SingleRollArea ?? 0) * NoteReportDetail.ReportVolumeQty);
                    RepositoryFactory.Save(equipInfo);
                }
                trans.Complete();
            }
        }
        /// <summary>
        /// 获取SCADA实时采集数值
        /// </summary>
        /// <param name="assetCode"></param>
        /// <param name="point"></param>
        public decimal GetScadarEaltimeInfo(string assetCode, string point, InfType infType, CallDirection callDirection)
        {
            // Returns 0 without error when the HTTP result is null or has an empty body; otherwise
            // it returns the parsed first tag value or throws.
            decimal value = 0;
            var dbTime = RepositoryFactory.Find<InterfaceLog>().GetDbTime();// 更新时间
            string message = string.Empty;
            string data = string.Empty;
            string errorMsg = string.Empty;
            SmdcApiConfigValue parameter = AppRuntime.Service
                .Resolve<DeviceControlController>()
                .GetSmdcApiUrl();
            // A missing API URL throws before any log row is created.
            if (parameter == null || parameter.ApiUrl.IsNullOrEmpty())
            {
                throw new ValidationException("请在[全局配置项]配置SMDC实时接口的Api地址.");
            }
            var url = parameter.ApiUrl;

            ScadaBaseReturn responseData = new ScadaBaseReturn();
            // The request body holds the asset code and a single tag id, serialized with Json.NET.
            ScadaData param = new ScadaData();
            param.AssetCode = assetCode;
            param.TagIDList.Add(point);
            data = JsonConvert.SerializeObject(param);

            InfDataLogController infDataLogController = AppRuntime.Service.Resolve<InfDataLogController>();
            // A log row is saved as Executing before the call, so the attempt is on record even
            // when a later step fails; its final state is saved in the finally block.
            ScadaInfDataLog infDataLog = infDataLogController.SaveScadaInfDataLog(infType, data, DateTime.Now, callDirection, CallResult.Executing, url, 1);
            try
            {
                var dbTimeTm = RepositoryFactory.Find<InterfaceLog>().GetDbTime();// 更新时间
                infDataLog.BeginDate = dbTimeTm;
                // The result exposes HasError, ErrorMessage and ResponseStr. The body in
                // ResponseStr is then deserialized again into ScadaBaseReturn.
                var result = HttpHelper.Post<ScadaBaseReturn>(url, data);
                infDataLog.ResponseContent = JsonConvert.SerializeObject(result);

                var dbTimeNew = RepositoryFactory.Find<InterfaceLog>().GetDbTime();// 更新时间
                infDataLog.EndDate = dbTimeNew;
                if (result != null)
                {
                    if (result.HasError) throw new ValidationException(result.ErrorMessage + "\r\n请检查SCADA接口连接是否畅通。".L10N());
                    if (!result.ResponseStr.IsNullOrEmpty())
                    {
                        infDataLog.ResponseContent = result.ResponseStr;
                        responseData = result.ResponseStr.ToDeserialize<ScadaBaseReturn>();
                        // A response with Status false throws here with the message from the
                        // interface.
                        if (responseData != null && !responseData.Status)
                        {
                            throw new ValidationException("SCADA实时数据接口返回信息:[{0}]".L10nFormat(responseData.Message));
                        }
                        // Only the first tag's value is used. It must be non-empty and parse as a
                        // decimal under the current culture, and the parse writes straight into
                        // value. Example: "12.5" gives 12.5, while "abc" throws.
                        if (!(responseData != null && responseData.TagList != null && responseData.TagList.Count > 0 && !responseData.TagList[0].Value.IsNullOrEmpty() && decimal.TryParse(responseData.TagList[0].Value, out value)))
                        {
                            infDataLog.ResponseContent = result.ResponseStr;
                            throw new ValidationException("SCADA实时数据接口返回采集数格式错误无法转换数值类型。".L10N());
                        }
                        if (!responseData.Status)
                        {

                            throw new ValidationException("SCADA实时数据接口返回失败信息[{0}]".L10nFormat(responseData.Message));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including the validation errors thrown above, ends here. Only
                // its message is kept, and it is rethrown after the log is saved, so callers see a
                // new ValidationException carrying that text.
                var dbTimeFw = RepositoryFactory.Find<InterfaceLog>().GetDbTime();// 更新时间
                infDataLog.EndDate = dbTimeFw;
                errorMsg = "{0}".L10nFormat(ex.Message);
            }
            finally
            {
                // The outcome is written to the log on every path, success or failure, before any
                // rethrow.
                if (!errorMsg.IsNullOrEmpty())
                {
                    infDataLog.ErrorMsg = errorMsg;
                    infDataLog.CallResult = CallResult.Failing;

                }
                else
                {
                    infDataLog.CallResult = CallResult.Success;
                }
                RepositoryFactory.Save(infDataLog);
            }
            if (!errorMsg.IsNullOrEmpty())
            {
                throw new ValidationException(errorMsg.L10N());
            }
            return value;
        }
        /// <summary>
        /// 重置计米器
        /// </summary>
        /// <param name="assetCode"></param>
        /// <param name="point"></param>
        public void ResetDeviceInfo(string assetCode, string point, InfType infType, CallDirection callDirection)
        {
            // Follows the same logging and error pattern as the real-time read but returns
            // nothing; a missing body or a missing false Status counts as success.
            var dbTime = RepositoryFactory.Find<InterfaceLog>().GetDbTime();// 更新时间
            string message = string.Empty;
            string data = string.Empty;
            string errorMsg = string.Empty;
            SmdcApiConfigValue parameter = AppRuntime.Service
                .Resolve<DeviceControlController>()
                .GetSmdcApiUrl();
            if (parameter == null || parameter.ResetDeviceApiUrl.IsNullOrEmpty())
            {
                throw new ValidationException("请在[全局配置项]配置SMDC重置计米器Api接口地址.");
            }
            var url = parameter.ResetDeviceApiUrl;

            ScadaResetDeviceReturn responseData = new ScadaResetDeviceReturn();
            // The body is a one-element JSON array of the asset code; for example, asset code A01
            // gives ["A01"].
            data = "[\"{0}\"]".L10nFormat(assetCode);
            InfDataLogController infDataLogController = AppRuntime.Service.Resolve<InfDataLogController>();
            ScadaInfDataLog infDataLog = infDataLogController.SaveScadaInfDataLog(infType, data, DateTime.Now, callDirection, CallResult.Executing, url, 1);
            try
            {
                var dbTimeBefore = RepositoryFactory.Find<InterfaceLog>().GetDbTime();// 更新时间
                infDataLog.BeginDate = dbTimeBefore;
                var result = HttpHelper.Post<string>(url, data);
                infDataLog.ResponseContent = JsonConvert.SerializeObject(result);

                var dbTimeAfter = RepositoryFactory.Find<InterfaceLog>().GetDbTime();// 更新时间
                infDataLog.EndDate = dbTimeAfter;
                if (result != null)
                {
                    if (result.HasError) throw new ValidationException(result.ErrorMessage + "\r\n请检查SCADA接口连接是否畅通。".L10N());
                    if (!result.ResponseStr.IsNullOrEmpty())
                    {
                        infDataLog.ResponseContent = result.ResponseStr;
                        // Square brackets are removed so that a one-element array response can be
                        // deserialized as a single object; for example, [{"Status":true}] becomes
                        // {"Status":true}.
                        string responseContent = result.ResponseStr.Replace("[", "").Replace("]", "");
                        responseData = responseContent.ToDeserialize<ScadaResetDeviceReturn>();
                        if (responseData != null && !responseData.Status)
                        {
                            // Any exception from this point goes through the catch below, so the
                            // caller gets only the message text after the log row is marked
                            // Failing.
                            throw new ValidationException("SCADA实时数据接口返回信息:[{0}]".L10nFormat(responseData.Message));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var dbTimeNew = RepositoryFactory.Find<InterfaceLog>().GetDbTime();// 更新时间
                infDataLog.EndDate = dbTimeNew;
                errorMsg = "{0}".L10nFormat(ex.Message);
            }
            finally
            {
                if (!errorMsg.IsNullOrEmpty())
                {
                    infDataLog.ErrorMsg = errorMsg;
                    infDataLog.CallResult = CallResult.Failing;

                }
                else
                {
                    infDataLog.CallResult = CallResult.Success;
                }
                RepositoryFactory.Save(infDataLog);
            }
            if (!errorMsg.IsNullOrEmpty())
            {
                throw new ValidationException(errorMsg.L10N());
            }
        }

        /// <summary>
        /// 保存报工工时
        /// </summary>
        /// <param name="reportingDtEvent"></param>
        public void SaveWorkhour(WoReportDetailEvent reportingDtEvent)
        {
            if (reportingDtEvent == null)
            {
                throw new ValidationException("[工时上传]传入参数为空".L10N());
            }
            // Only negative values are rejected, and zero passes. WorkingHours is nullable, as its
            // coalescing elsewhere shows, and a null compares as false here.
            if (reportingDtEvent.WorkingHours < 0) throw new ValidationException("工时(H)应该大于零。".L10N());
            if (reportingDtEvent.MachineHours < 0) throw new ValidationException("台时(H)应该大于零。".L10N());
            if (reportingDtEvent.Electricity < 0) throw new ValidationException("用电量(度)应该大于零。".L10N());
            if (reportingDtEvent.RestingTime < 0) throw new ValidationException("休息时间应该大于零。".L10N());
            if (reportingDtEvent.PersonQty < 0) throw new ValidationException("人数应该大于零。".L10N());

            //获取当前生产通知单的工艺
            var productionNote = AppRuntime.Service.Resolve<ProductionNoteController>().GetProductionNote(reportingDtEvent.ProductionNoteId);
            if (productionNote == null)
            {
                throw new ValidationException("找不到Id:[{0}]的生产通知单。".L10nFormat(reportingDtEvent.ProductionNoteId));
            }
            if (productionNote.ProcessId == null)
            {
                throw new ValidationException("生产通知单:[{0}]没有关联工序".L10nFormat(reportingDtEvent.ProductionNoteId));
            }
            var wo = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrder(reportingDtEvent.WorkOrderId);
            if (wo == null)
            {
                throw new ValidationException("找不到Id:[{0}]的工单。".L10nFormat(reportingDtEvent.WorkOrderId));
            }
            var processId = productionNote.ProcessId.Value;
            // The task is matched on the event's work order and the note's process, and the first
            // match is taken.
            var task = this.Query<DispatchTask>().Where(p => p.WorkOrderId == reportingDtEvent.WorkOrderId && p.ProcessId == processId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            if (task == null)
            {
                throw new ValidationException("没有找到工单[{0}]在工序[{1}]的任务。".L10nFormat(wo.No, productionNote.ProcessName));
            }

            var employeeWorkGroupId = RF.GetById<Employee>(AppRuntime.IdentityId)?.WorkGroupId;//登录用户工作组
            #region 生成报工明细以及相关处
            // This row records hours only: the quantity and scrap fields are zero, and the
            // resource is the note's MachineId, not the event's WipResourceId. Task totals are not
            // recomputed after the save.
            var detail = new ReportingDetail();
            detail.DispatchTaskId = task.Id;
            detail.RecordTime = reportingDtEvent.RecordTime;
            detail.WipResourceId = productionNote.MachineId;
            detail.WorkShift = reportingDtEvent.Shift;
            detail.WorkingHours = reportingDtEvent.WorkingHours;
            detail.MachineHours = reportingDtEvent.MachineHours;
            detail.Electricity = reportingDtEvent.Electricity;
            detail.BreakTime = reportingDtEvent.RestingTime;
            detail.ReportingQty = 0;
            detail.ScrappedQty = 0;
            detail.ReportingStatus = ReportingStatus.Normal;
            detail.PersonQty = reportingDtEvent.PersonQty;//人数
            detail.UploadTag = false;
            detail.WorkGuid = Guid.NewGuid().ToString("N");
            detail.WorkGroupId = employeeWorkGroupId;//报工人员所在工作组
            detail.ProductionNoteId = reportingDtEvent.ProductionNoteId;
            RepositoryFactory.Save(detail);
            #endregion
        }


    }

}

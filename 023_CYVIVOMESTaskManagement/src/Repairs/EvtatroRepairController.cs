/*
 * Handles repair of work orders: it lists repair records and processes, creates child repair work
 * orders from a dispatch task during production or from a work order's finished quantity, and
 * replaces barcode serial numbers. Both submit methods first check the requested quantity against
 * the counts still open for repair. Inside one MES transaction they then raise counters on the
 * source, clone the source work order into a repair order, and build its dispatch tasks and repair
 * station tasks through GenerateDispathTasks and GenerateDispathRepairTasks. They may
 * auto-dispatch, save a repair record with its details and serials, and rebind the barcodes to the
 * new order. A WorkOrderCreateEvent is published once the scope is completed. ReplaceBarcode
 * rewrites one serial across several tables, then flags and uploads the matching security rows.
 */
using CYVIVO.Barcodes;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.WorkOrder;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.TaskManagement.Configs;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Repairs.ViewModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.ProductIntfc.ProductStorages;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;
using System;
using System.Collections.Generic;
using System.Linq;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.MES.TaskManagement.Repairs
{
    /// <summary>
    /// 售后返修控制器
    /// </summary>
    public class EvtatroRepairController : DomainController
    {
        /// <summary>
        ///  返修记录查询
        /// </summary>
        public virtual EntityList<RepariRecord> GetRepariRecordsByWorkOrderId(double workOrderId, PagingInfo paging)
        {
            // Only finish-repair records are returned, matched on the original work order id, so
            // production repairs raised from dispatch tasks are not listed here; the result is
            // paged and view properties are eager-loaded.
            return this.Query<RepariRecord>().Where(p => p.WorkOrderId == workOrderId).Where(p => p.RepairType == RepairType.FinishRepair).ToList(paging, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        ///  生产返修
        /// </summary>
        public virtual RepariRecord SubmitProductRepairRecord(List<EvtatroRepairTaskViewModel> taskList, double? taskId, decimal qty, string reason, string category, double? responProcessId, EntityList<EvtatroRepairSnViewModel> snModels)
        {
            var task = RF.GetById<DispatchTask>(taskId);
            // Repairable quantity is what was dispatched, less what was reported and what is
            // already in repair, plus repairs already finished; e.g. 100 - 60 - 10 + 4 = 34, so
            // qty 35 throws.
            decimal dispatchQty = task.DispatchQty - task.ReportQty - task.RepairQty + task.RepairFinishQty;
            if (dispatchQty < qty) throw new ValidationException("报修数量[{0}]>可报修数[{1}]（任务数量[{2}]-已报工数量[{3}]-报修数量[{4}]+报修完工数[{5}]），请核查数据".L10nFormat(qty, dispatchQty, task.DispatchQty, task.ReportQty, task.RepairQty, task.RepairFinishQty));
            var processIds = taskList.Select(p => p.ProcessId).Distinct().ToList();
            // These tasks are the template for the repair order's route: same work order, a
            // process picked in taskList, and Seq at or before the reporting task, ordered by Seq.
            var currentTasks = this.Query<DispatchTask>().Where(p => processIds.Contains(p.ProcessId) && p.WorkOrderId == task.WorkOrderId && p.Seq <= task.Seq).OrderBy(p => p.Seq).ToList();
            // A null StartProcess counts as false. For any task after the first, the repair total
            // is capped by the report quantity of the task with the next lower Seq.
            if (!task.StartProcess.GetValueOrDefault())
            {
                var lastTask = this.Query<DispatchTask>().Where(p => p.WorkOrderId == task.WorkOrderId && p.Seq < task.Seq).OrderByDescending(p => p.Seq).FirstOrDefault();
                // E.g. previous ReportQty 50, task.RepairQty 45 and qty 6 give 51 > 50, which
                // throws.
                if (task.RepairQty + qty > lastTask.ReportQty) throw new ValidationException("当前报修数量[{0}]+任务单报修数量[{1}]不能大于上工序报工数量[{2}]，请核查数据".L10nFormat(qty, task.RepairQty, lastTask.ReportQty));
            }
            // The number for the new order uses the CreateRepairTime read here plus one, which
            // matches the value the update below writes.
            var wo = RF.GetById<WorkOrder>(task.WorkOrderId);
            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                // The increment is written as a column expression, so it is added to the stored
                // value rather than to the one loaded above.
                DB.Update<DispatchTask>().Set(p => p.RepairQty, s => s.RepairQty + qty).Where(p => p.Id == taskId).Execute();
                DB.Update<WorkOrder>().Set(p => p.CreateRepairTime, s => s.CreateRepairTime + 1).Where(p => p.Id == wo.Id).Execute();
                var newWorkOrder = new WorkOrder();
                // Clone copies the source order's values; GenerateId then gives the copy its own
                // Id before the counts and links below are reset.
                newWorkOrder.Clone(wo);
                newWorkOrder.GenerateId();
                // E.g. source No "A001" with CreateRepairTime 2 gives "WX3-A001".
                newWorkOrder.No = $"WX{wo.CreateRepairTime + 1}-{wo.No}";
                newWorkOrder.State = WorkOrderState.Initial;
                newWorkOrder.PlanQty = qty;
                newWorkOrder.ScrapQty = 0;
                newWorkOrder.FinishQty = 0;
                newWorkOrder.PrintedQty = 0;
                newWorkOrder.CreateRepairTime = 0;
                newWorkOrder.Type = WorkOrderType.Repair;
                // The repair order sits one Level below its parent, which ParentId records.
                newWorkOrder.Level++;
                newWorkOrder.ParentId = wo.Id;
                newWorkOrder.IsDeduct = true;
                newWorkOrder.SourceKey = "";
                newWorkOrder.ActuFinishDate = null;
                // Task scan mode and SourceDispatchTaskId mark this order as raised from a
                // dispatch task; the finish-repair path uses ProductInspection and sets no source
                // task.
                newWorkOrder.RepairScanMode = EvtatroRepairScanMode.Task;
                newWorkOrder.SourceDispatchTaskId = taskId;
                newWorkOrder.RepairQty = 0;
                newWorkOrder.RepairFinishQty = 0;
                RepositoryFactory.Save(newWorkOrder);
                // IsAutoDispatch in this config decides both whether work groups are attached in
                // GenerateDispathTasks and whether tasks are dispatched at once below.
                var config = AppRuntime.Service.Resolve<DispatchController>().GetDispatchTaskConfig();
                var newTaskList = GenerateDispathTasks(newWorkOrder, config, currentTasks, taskList);
                // Repair station tasks are built from the submitted rows one to one, not from the
                // dispatch tasks.
                var newRepairTaskList = GenerateDispathRepairTasks(newWorkOrder.Id, taskList);
                RepositoryFactory.Save(newTaskList);
                RepositoryFactory.Save(newRepairTaskList);

                // 直接派工
                if (config.IsAutoDispatch)
                {
                    // Only tasks that got at least one work group detail carry IsAutoDispatch, so
                    // only those are dispatched.
                    var taskIds = newTaskList.Where(s => s.IsAutoDispatch == true).Select(s => s.Id).ToList();
                    AppRuntime.Service.Resolve<DispatchController>().DispatchTasks(taskIds);
                }
                var repairRecord = new RepariRecord
                {
                    RepairWorkOrderId = newWorkOrder.Id,
                    WorkOrderId = wo.Id,
                    RepairQty = qty,
                    RepairCatagory = category,
                    Reason = reason,
                    ResponProcessId = responProcessId,
                    ProcessId = task.ProcessId.Value,
                    InitiateTime = DateTime.Now,
                    RepairType = RepairType.ProductRepair,
                    PromoterId = AppRuntime.IdentityId
                };
                // Each submitted row must carry both ProcessId and ProcessStepId, or Value throws.
                taskList.ForEach(t => { repairRecord.RepariRecordDetailList.Add(new RepariRecordDetail { Index = t.Index, ProcessId = t.ProcessId.Value, ProcessStepId = t.ProcessStepId.Value }); });
                snModels.ForEach(s => { repairRecord.RepariRecordSnList.Add(new RepariRecordSn { Sn = s.Sn }); });
                RepositoryFactory.Save(repairRecord);

                // 修改条码绑定的新工单
                var snList = snModels.Select(s => s.Sn).ToList();
                // Matching barcodes are moved from the source order to the repair order by serial
                // number.
                DB.Update<Barcode>().Set(p => p.WorkOrderId, newWorkOrder.Id).Where(p => snList.Contains(p.Sn)).Execute();
                // Complete is called before the event is built and published, so the event goes
                // out only if every step above ran without throwing.
                scope.Complete();
                // ResponProcess is read with ?. because responProcessId may be null; Process is
                // reached from the ProcessId set above.
                var record = new MaintenanceRecord
                {
                    RepairCategory = category,
                    RepairReason = reason,
                    ResponsibleProcess = repairRecord.ResponProcess?.Name,
                    InitiatingProcess = repairRecord.Process.Name,
                    RepairType = RepairType.ProductRepair.ToLabel()
                };
                // HandleType, the serial list and the maintenance record are sent only from the
                // production path; the finish path publishes just the order.
                AppRuntime.EventBus.Publish(new WorkOrderCreateEvent { WorkOrder = newWorkOrder, WorkOrderId = newWorkOrder.Id, HandleType = 1, SnList = snList, MaintenanceRecord = record });
                return repairRecord;
            }
        }

        /// <summary>
        /// 重新派产返修任务单
        /// </summary>
        private EntityList<DispatchTask> GenerateDispathTasks(WorkOrder workOrder, DispatchTaskConfigValue taskConfig, EntityList<DispatchTask> oldTasks, List<EvtatroRepairTaskViewModel> taskModels)
        {
            var ctl = AppRuntime.Service.Resolve<DispatchController>();
            var taskList = new EntityList<DispatchTask>();
            // A null validation result returns an empty list, leaving the repair order saved with
            // no dispatch tasks.
            var validationInfos = AppRuntime.Service.Resolve<DispatchController>().ValidationWorkOrder(workOrder, false, false);
            if (validationInfos == null) return taskList;

            // Item2 holds the report settings; ReportMode None throws, and since the caller never
            // reaches Complete, the transaction is not completed.
            var reportConfig = validationInfos.Item2;
            var reportMode = reportConfig.ReportMode;
            if (reportMode == ReportMode.None) throw new ValidationException("请在产品族中配置报工方式".L10N());
            // Seq is renumbered from 1 in the order of oldTasks, so gaps collapse; old Seq 3, 5, 8
            // become 1, 2, 3.
            var index = 1;
            oldTasks.ForEach(p =>
            {
                var task = ctl.InitDispatchTask(workOrder, taskConfig, reportMode, false, true, "");
                task.ProcessId = p.ProcessId;
                task.Seq = index;
                // Every new task is dispatched for the full plan quantity, which the callers set
                // to the repair quantity.
                task.DispatchQty = workOrder.PlanQty;
                task.UploadErpQty = 0;

                // Work groups are only looked up when auto dispatch is on and the new task has a
                // resource.
                if (taskConfig.IsAutoDispatch && task.Resource != null)
                {
                    var details = new EntityList<DispatchTaskDetail>();
                    var query = this.Query<WorkGroup>();
                    // The segment code of the old task's process decides which of the two
                    // work-group filters is built.
                    if (p.Process.Segment?.Code == "预装段") query.Where(s => s.DepartmentId == task.WorkShopId && s.ProcessSegmentId == p.Process.SegmentId && s.ProductLineId == null);
                    else query.Where(s => s.ProductLine.Code == task.Resource.Code && s.ProcessSegmentId == p.Process.SegmentId);
                    var workGroups = query.ToList();
                    // Each found work group becomes a WorkGroup detail with match degree 0; with
                    // none found the task stays undispatched.
                    if (workGroups.Count > 0)
                    {
                        foreach (var workGroup in workGroups)
                        {
                            var detail = new DispatchTaskDetail
                            {
                                AdoId = workGroup.Id,
                                AdoName = workGroup.Name,
                                AdoType = AdoType.WorkGroup,
                                ProcessMatchDegree = 0
                            };
                            details.Add(detail);
                        }
                        task.IsAutoDispatch = true;
                        task.Details.AddRange(details);
                    }
                }
                
                taskList.Add(task);
                index++;
            });
            // 设置开始工序和结束工序
            var startProcess = oldTasks.FirstOrDefault();
            var endProcess = oldTasks.LastOrDefault();
            if (startProcess != null)
            {
                taskList.Where(p => p.ProcessId == startProcess.ProcessId).ForEach(p => { p.StartProcess = true; });
            }
            if (endProcess != null)
            {
                taskList.Where(p => p.ProcessId == endProcess.ProcessId).ForEach(p => { p.EndProcess = true; });
            }
            return taskList;
        }

        /// <summary>
        /// 重新生成产品返修-维修任务工站列表
        /// </summary>
        public virtual EntityList<DispatchRepairTask> GenerateDispathRepairTasks(double woId, List<EvtatroRepairTaskViewModel> taskModels)
        {
            // One repair task per submitted row; duplicates are kept and an empty input gives an
            // empty list.
            var taskList = new EntityList<DispatchRepairTask>();
            foreach (var t in taskModels)
            {
                taskList.Add(new DispatchRepairTask { WorkOrderId = woId, ProcessId = t.ProcessId, ProcessStepId = t.ProcessStepId });
            }
            return taskList;
        }

        /// <summary>
        ///  完工返修
        /// </summary>
        public virtual RepariRecord SubmitFinishRepairRecord(List<EvtatroRepairTaskViewModel> taskList, double? woId, decimal qty, string reason, string category, double? responProcessId, EntityList<EvtatroRepairSnViewModel> snModels)
        {
            var wo = RF.GetById<WorkOrder>(woId);
            // E.g. FinishQty 80, RepairQty 20, RepairFinishQty 5 give 65 repairable.
            decimal finishQtyr = wo.FinishQty - wo.RepairQty + wo.RepairFinishQty;
            if (finishQtyr < qty) throw new ValidationException("报修数量[{0}]>可报修数[{1}]（完工数量[{2}]-报修数量[{3}]+报修完工数[{4}]），请核查数据".L10nFormat(qty, finishQtyr, wo.FinishQty, wo.RepairQty, wo.RepairFinishQty));

            // This check ignores finished repairs: with the numbers above qty 62 passes the first
            // check (62 ≤ 65) but fails here (82 > 80).
            if (qty + wo.RepairQty > wo.FinishQty) throw new ValidationException("当前报修数量[{0}]+工单报修数量[{1}]不能大于工单完工数量[{2}]，请核查数据".L10nFormat(qty, wo.RepairQty, wo.FinishQty));

            var processIds = taskList.Select(p => p.ProcessId).Distinct().ToList();

            // Unlike production repair, there is no Seq limit: every task of the order for the
            // picked processes is used.
            var currentTasks = this.Query<DispatchTask>().Where(p => processIds.Contains(p.ProcessId) && p.WorkOrderId == wo.Id).OrderBy(p => p.Seq).ToList();

            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                // Here both counters are raised on the work order itself, in one update, rather
                // than RepairQty on a dispatch task.
                DB.Update<WorkOrder>().Set(p => p.CreateRepairTime, s => s.CreateRepairTime + 1).Set(p => p.RepairQty, s => s.RepairQty + qty).Where(p => p.Id == wo.Id).Execute();
                var newWorkOrder = new WorkOrder();
                newWorkOrder.Clone(wo);
                newWorkOrder.GenerateId();
                newWorkOrder.No = $"WX{wo.CreateRepairTime + 1}-{wo.No}";
                newWorkOrder.State = WorkOrderState.Initial;
                newWorkOrder.PlanQty = qty;
                newWorkOrder.ScrapQty = 0;
                newWorkOrder.FinishQty = 0;
                newWorkOrder.PrintedQty = 0;
                newWorkOrder.CreateRepairTime = 0;
                newWorkOrder.Type = WorkOrderType.Repair;
                newWorkOrder.Level++;
                newWorkOrder.ParentId = wo.Id;
                newWorkOrder.IsDeduct = true;
                newWorkOrder.SourceKey = "";
                newWorkOrder.ActuFinishDate = null;
                newWorkOrder.RepairScanMode = EvtatroRepairScanMode.ProductInspection;
                newWorkOrder.RepairQty = 0;
                newWorkOrder.RepairFinishQty = 0;
                RepositoryFactory.Save(newWorkOrder);

                // 使用派工配置
                var config = AppRuntime.Service.Resolve<DispatchController>().GetDispatchTaskConfig();
                var newTaskList = GenerateDispathTasks(newWorkOrder, config, currentTasks, taskList);
                var newRepairTaskList = GenerateDispathRepairTasks(newWorkOrder.Id, taskList);
                RepositoryFactory.Save(newTaskList);
                RepositoryFactory.Save(newRepairTaskList);

                // 直接派工
                if (config.IsAutoDispatch)
                {
                    var taskIds = newTaskList.Where(s => s.IsAutoDispatch == true).Select(s => s.Id).ToList();
                    AppRuntime.Service.Resolve<DispatchController>().DispatchTasks(taskIds);
                }

                // No ProcessId is set, since finish repair is not raised from a process.
                var repairRecord = new RepariRecord
                {
                    RepairWorkOrderId = newWorkOrder.Id,
                    WorkOrderId = wo.Id,
                    RepairQty = qty,
                    RepairCatagory = category,
                    Reason = reason,
                    ResponProcessId = responProcessId,
                    InitiateTime = DateTime.Now,
                    RepairType = RepairType.FinishRepair,
                    PromoterId = AppRuntime.IdentityId
                };

                taskList.ForEach(t =>
                {
                    repairRecord.RepariRecordDetailList.Add(new RepariRecordDetail { Index = t.Index, ProcessId = t.ProcessId.Value, ProcessStepId = t.ProcessStepId.Value });
                });
                snModels.ForEach(s => { repairRecord.RepariRecordSnList.Add(new RepariRecordSn { Sn = s.Sn }); });
                RepositoryFactory.Save(repairRecord);

                // 修改条码绑定的新工单
                var snList = snModels.Select(s => s.Sn).ToList();
                DB.Update<Barcode>().Set(p => p.WorkOrderId, newWorkOrder.Id).Where(p => snList.Contains(p.Sn)).Execute();
                scope.Complete();

                // 发送送工单创建完成的事件
                AppRuntime.EventBus.Publish(new WorkOrderCreateEvent { WorkOrder = newWorkOrder, WorkOrderId = newWorkOrder.Id });

                return repairRecord;
            }
        }

        /// <summary>
        /// 查询售后返修工位
        /// </summary>
        public virtual EntityList<RepairManagement> GetRepairManagements(double woId, List<double> processIds)
        {
            // Rows must match the given work order and one of the process ids; an empty process
            // list gives no rows.
            return this.Query<RepairManagement>().Where(p => p.WorkOrderId == woId && processIds.Contains(p.ProcessId)).ToList();
        }

        /// <summary>
        /// 查询售后返修工位
        /// </summary>
        public virtual EntityList<RepairManagement> GetRepairManagements(List<double> woIds, List<double> processIds)
        {
            // Same filter for several work orders at once.
            return this.Query<RepairManagement>().Where(p => woIds.Contains(p.WorkOrderId) && processIds.Contains(p.ProcessId)).ToList();
        }

        /// <summary>
        /// 查询责任工序-查询工单中指定工序之前所走过的工序，指定工序本身不包含
        /// </summary>
        public virtual EntityList<Process> GetResponProcessList(double woId, double processId)
        {
            var workOrderProcess = new EntityList<Process>();
            // The first task of the work order on that process fixes the Seq limit; if the process
            // is not in the order the list is empty.
            var task = this.Query<DispatchTask>().Where(p => p.WorkOrderId == woId && p.ProcessId == processId).FirstOrDefault();
            if (task == null) return workOrderProcess;
            // The filter uses <=, so the process of the given task itself is included; a process
            // on several tasks appears once per task.
            return this.Query<Process>().Join<DispatchTask>((a, b) => a.Id == b.ProcessId).Where<DispatchTask>((a, b) => b.WorkOrderId == woId && b.Seq <= task.Seq).OrderBy<DispatchTask, int>((a, b) => b.Seq).ToList();
        }

        /// <summary>
        /// 查询工单中的所有工序
        /// </summary>
        public virtual EntityList<Process> GetResponProcessList(double woId)
        {
            // Processes come in task Seq order, one entry per task of the work order.
            return this.Query<Process>().Join<DispatchTask>((a, b) => a.Id == b.ProcessId).Where<DispatchTask>((a, b) => b.WorkOrderId == woId).OrderBy<DispatchTask, int>((a, b) => b.Seq).ToList();
        }

        /// <summary>
        /// 新号按码替换
        /// </summary>
        public virtual BarcodeReplaceRecord ReplaceBarcode(Barcode barcode, string newSn)
        {
            // The record keeps old and new serials; a barcode with no work order stores 0.
            var record = new BarcodeReplaceRecord
            {
                OldBarcode = barcode.Sn,
                NewBarcode = newSn,
                SnId = barcode.Id,
                ReplaceTime = DateTime.Now,
                OperatorId = AppRuntime.IdentityId,
                WorkOrderId = barcode.WorkOrderId.GetValueOrDefault()
            };
            EntityList<WOSecurity> woSecuritys;
            using (var scope = DbAccesserFactory.TransactionScope("MES", System.Data.IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(record);
                // Every table is matched on the old serial value, so all rows carrying it are
                // changed, not only this barcode's id.
                DB.Update<Barcode>().Set(p => p.Sn, newSn).Where(p => p.Sn == barcode.Sn).Execute();
                DB.Update<ToStorageBarcode>().Set(p => p.Barcode, newSn).Where(p => p.Barcode == barcode.Sn).Execute();
                DB.Update<WorkOrderInspectionSn>().Set(p => p.LabelNo, newSn).Where(p => p.LabelNo == barcode.Sn).Execute();
                // OldHostCode is set from the column's current value before HostCodeStr is
                // overwritten, keeping the replaced serial.
                DB.Update<WOSecurity>().Set(p => p.OldHostCode, s => s.HostCodeStr).Set(p => p.HostCodeStr, newSn).Where(p => p.HostCodeStr == barcode.Sn).Execute();
                scope.Complete();

                // The re-query by the new serial finds the security rows just updated; it runs
                // after Complete, inside the same using block.
                woSecuritys = this.Query<WOSecurity>().Where(p => p.HostCodeStr == newSn).ToList(new EagerLoadOptions().LoadWithViewProperty());
                if (woSecuritys.Count > 0)
                {
                    var woSecurityIds = woSecuritys.Select(p => p.Id).ToList();
                    try
                    {
                        // Rows are marked Success before the upload; if either step throws, they
                        // are set to Error and the exception is swallowed, so the record is still
                        // returned.
                        DB.Update<WOSecurity>().Set(p => p.RequestResult, RequestResult.Success).Where(p => woSecurityIds.Contains(p.Id)).Execute();
                        AppRuntime.Service.Resolve<ISecurityUpload>().AddSecutity(woSecuritys.ToList());
                    }
                    catch
                    {
                        DB.Update<WOSecurity>().Set(p => p.RequestResult, RequestResult.Error).Where(p => woSecurityIds.Contains(p.Id)).Execute();
                    }
                }
            }
            return record;
        }
    }
}

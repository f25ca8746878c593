/*
 * Drives station task reporting on top of DataCollectionViewModel. Loading workstation data or
 * changing the work order both end in LoadTask, which reloads the dispatch task for the current
 * work order and workcell process, along with its step list, report records and the work order's
 * defect records. StartWork, StartJob and TaskReport all act on the DispatchTask that LoadTask
 * left, and TaskReport reloads afterwards. Most actions catch exceptions and pass the message to
 * ShowError instead of rethrowing. CheckFailProcessRecord and CreateMarkSnView do not catch.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Models;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WIP;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 任务单报工：工位当前工单在当前工序的任务单，任务开工、开始作业、报工；
    /// 工步清单、报工记录与不良记录随任务单加载
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("任务单报工")]
    public class TaskReportViewModel : DataCollectionViewModel<WipController>
    {
        /// <summary>
        /// Nullable reference id. DispatchTaskProperty is registered on this id property, so the
        /// DispatchTask entity is resolved through it.
        /// </summary>
        [Label("任务单")]
        public static readonly IRefIdProperty DispatchTaskIdProperty = P<TaskReportViewModel>.RegisterRefId(e => e.DispatchTaskId, ReferenceType.Normal);
        public double? DispatchTaskId
        {
            get { return (double?)GetRefNullableId(DispatchTaskIdProperty); }
            set { SetRefNullableId(DispatchTaskIdProperty, value); }
        }

        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty = P<TaskReportViewModel>.RegisterRef(e => e.DispatchTask, DispatchTaskIdProperty);
        /// <summary>
        /// 当前任务单
        /// </summary>
        public DispatchTask DispatchTask
        {
            get { return GetRefEntity(DispatchTaskProperty); }
            set { SetRefEntity(DispatchTaskProperty, value); }
        }

        /// <summary>
        /// Each list's DataProvider returns a new empty EntityList, so a lazy read never queries.
        /// Contents appear only when code adds them, as LoadTask does.
        /// </summary>
        [Label("工步清单")]
        public static readonly ListProperty<EntityList<ProcessEquipParamViewModel>> EquipParamListProperty = P<TaskReportViewModel>.RegisterList(e => e.EquipParamList,
            new ListPropertyMeta { HasManyType = HasManyType.Composition, DataProvider = new ListLoaderProvider(e => new EntityList<ProcessEquipParamViewModel>()) });
        public EntityList<ProcessEquipParamViewModel> EquipParamList
        {
            get { return GetLazyList(EquipParamListProperty); }
        }

        [Label("报工记录")]
        public static readonly ListProperty<EntityList<ReportRecord>> ReportRecordListProperty = P<TaskReportViewModel>.RegisterList(e => e.ReportRecordList,
            new ListPropertyMeta { HasManyType = HasManyType.Composition, DataProvider = new ListLoaderProvider(e => new EntityList<ReportRecord>()) });
        public EntityList<ReportRecord> ReportRecordList
        {
            get { return GetLazyList(ReportRecordListProperty); }
        }

        [Label("不良记录")]
        public static readonly ListProperty<EntityList<FailProcessRecord>> FailProcessRecordListProperty = P<TaskReportViewModel>.RegisterList(e => e.FailProcessRecordList,
            new ListPropertyMeta { HasManyType = HasManyType.Composition, DataProvider = new ListLoaderProvider(e => new EntityList<FailProcessRecord>()) });
        public EntityList<FailProcessRecord> FailProcessRecordList
        {
            get { return GetLazyList(FailProcessRecordListProperty); }
        }

        /// <summary>
        /// RetrospectNo, ItemId, ItemLotNo and SubLotRecordSnList are the inputs that
        /// CreateSubLotRecord reads.
        /// </summary>
        [Label("追溯子批号")]
        public static readonly Property<string> RetrospectNoProperty = P<TaskReportViewModel>.Register(e => e.RetrospectNo);
        public string RetrospectNo
        {
            get { return GetProperty(RetrospectNoProperty); }
            set { SetProperty(RetrospectNoProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<TaskReportViewModel>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<TaskReportViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("物料批次")]
        public static readonly Property<string> ItemLotNoProperty = P<TaskReportViewModel>.Register(e => e.ItemLotNo);
        public string ItemLotNo
        {
            get { return GetProperty(ItemLotNoProperty); }
            set { SetProperty(ItemLotNoProperty, value); }
        }

        [Label("子批序列号")]
        public static readonly ListProperty<EntityList<SubLotRecordSn>> SubLotRecordSnListProperty = P<TaskReportViewModel>.RegisterList(e => e.SubLotRecordSnList,
            new ListPropertyMeta { HasManyType = HasManyType.Composition, DataProvider = new ListLoaderProvider(e => new EntityList<SubLotRecordSn>()) });
        public EntityList<SubLotRecordSn> SubLotRecordSnList
        {
            get { return GetLazyList(SubLotRecordSnListProperty); }
        }

        /// <summary>
        /// 当前工序（工位的工序）
        /// </summary>
        public CYVIVO.Tech.Processs.Process Process
        {
            // Not stored. It always reads through to the workstation's current process.
            get { return Workstation.Process; }
        }

        protected override void LoadWorkstationData()
        {
            // The base call runs first, so LoadTask sees whatever that call has loaded.
            base.LoadWorkstationData();
            LoadTask();
        }

        public override void ChangeWorkStationWorkOrder(Workcell workcell, double workOrderId)
        {
            // The base call switches the work order first, so LoadTask loads the task for the new
            // one.
            base.ChangeWorkStationWorkOrder(workcell, workOrderId);
            LoadTask();
        }

        /// <summary>
        /// 加载当前工单在当前工序的任务单，及其工步清单、报工记录与不良记录
        /// </summary>
        protected virtual void LoadTask()
        {
            // Clearing first means nothing from the previous work order survives when WorkOrder is
            // null or a later call fails.
            DispatchTask = null;
            EquipParamList.Clear();
            ReportRecordList.Clear();
            FailProcessRecordList.Clear();
            if (WorkOrder == null) return;
            try
            {
                var workcell = GetWorkcell();
                // The task is looked up by work order id and the workcell's process id, so each
                // process of one work order has its own task.
                DispatchTask = Resolve<DispatchController>().GetDispatchTaskByWorkOrderId(WorkOrder.Id, workcell.ProcessId, null);
                EquipParamList.AddRange(Resolve<ProcessEquipParamController>().GetProcessEquipParamViewModel(WorkOrder, workcell.ProcessId));
                ReportRecordList.AddRange(Resolve<DispatchController>().GetDispatchTaskReportRecord(DispatchTask.Id));
                // The criteria sets only the work order number. SelectMany flattens every returned
                // bill's RecordList into one list.
                var bills = Resolve<FailProcessBillController>().GetFailProcessBills(new FailProcessBillCriteria { WorkOrderNo = WorkOrder.No });
                FailProcessRecordList.AddRange(bills.SelectMany(b => b.RecordList));
            }
            catch (Exception ex)
            {
                // A failure partway leaves earlier steps in place. For example, if report records
                // fail, DispatchTask and EquipParamList are already filled.
                ShowError(ex.Message);
            }
        }

        /// <summary>
        /// 任务开工
        /// </summary>
        public virtual void StartWork()
        {
            try
            {
                Resolve<ReportController>().StartWork(DispatchTask);
                // Set locally only after the server call returns, so a failure leaves the shown
                // status unchanged.
                DispatchTask.TaskStatus = DispatchTaskStatus.Executing;
                ShowTips("任务单【{0}】开工成功!".L10nFormat(DispatchTask.No));
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        /// <summary>
        /// 开始作业（记录登录的员工开工）
        /// </summary>
        public virtual void StartJob(LoginViewModel loginViewModel)
        {
            try
            {
                var workcell = GetWorkcell();
                // Uses the logged-in user's employee id, falling back to AppRuntime.IdentityId
                // when there is no login user or no employee id.
                var identityId = loginViewModel.LoginUser?.EmployeeId ?? AppRuntime.IdentityId;
                var dispatchController = Resolve<DispatchController>();
                // Quantity validation runs before any start-job record is read or changed.
                dispatchController.ValidateTaskQty(DispatchTask);
                var startJobRecord = dispatchController.GetStartJobRecord(DispatchTask, workcell.StationId, YesNo.No);
                if (startJobRecord != null)
                {
                    // If the same operator has already started, this is a validation error. If a
                    // different operator has, their record is deleted and replaced by the current
                    // user's.
                    if (startJobRecord.OperateById == identityId)
                        throw new ValidationException("当前任务已经开始作业，请直接报工".L10N());
                    dispatchController.DeleteStartJobRecord(DispatchTask, workcell.StationId);
                }
                dispatchController.CreateStartJobRecord(DispatchTask, workcell.StationId, identityId);
                ShowTips("任务单【{0}】开始作业成功!".L10nFormat(DispatchTask.No));
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        /// <summary>
        /// 报工：扫描的条码报一个，工步有不良时报不良，否则报合格
        /// </summary>
        /// <param name="employeeId">报工的员工</param>
        public virtual void TaskReport(double? employeeId)
        {
            try
            {
                var workcell = GetWorkcell();
                // One scan reports exactly one unit. For example, three steps with one marked poor
                // give OkQty 0 and DefectQty 1.
                var isPoor = EquipParamList.Any(p => p.IsPoor);
                // PrincipalId falls back to the workcell's employee when no employee is passed. SN
                // is the scanned Barcode.
                Resolve<ReportController>().TaskReport(new ReportTaskInfo
                {
                    TaskId = DispatchTask.Id,
                    WorkOrderId = WorkOrder.Id,
                    ItemId = WorkOrder.ProductId,
                    ProcessId = workcell.ProcessId,
                    StationId = workcell.StationId,
                    PrincipalId = employeeId ?? workcell.EmployeeId,
                    SN = Barcode,
                    OkQty = isPoor ? 0 : 1,
                    DefectQty = isPoor ? 1 : 0,
                }, true, true, null, true);
                ShowTips("任务单【{0}】报工成功!".L10nFormat(DispatchTask.No));
                // Reloading rebuilds the report records and step list from the server after a
                // successful report.
                LoadTask();
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        /// <summary>
        /// 回写不良：工步清单中录入而未保存的不良（不良数大于0）生成工单的不良处置记录，之后清掉
        /// </summary>
        public virtual void CheckFailProcessRecord()
        {
            // PoorQty is nullable, and null entries fail the > 0 test. Entries of 2, 0, null and 3
            // select the step and sum to 5.
            var poorParams = EquipParamList.Where(p => p.FailList.Any(f => f.PoorQty > 0)).ToList();
            if (WorkOrder == null || poorParams.Count == 0) return;
            var poorQty = poorParams.SelectMany(p => p.FailList).Where(f => f.PoorQty > 0).Sum(f => f.PoorQty.Value);
            Resolve<FailProcessBillController>().CreateFailProcessBill(WorkOrder, poorQty, GetWorkcell().ProcessId, poorParams);
            // FailList is cleared only after the bill is created. If creation throws, the entries
            // stay and the exception reaches the caller.
            foreach (var param in poorParams) param.FailList.Clear();
        }

        /// <summary>
        /// 刻标采集：在对话框中为当前工单、工序采集刻标序列号
        /// </summary>
        public virtual void CreateMarkSnView()
        {
            var ui = new MarkSnUITemplate(typeof(MarkSnViewModel)).CreateUI();
            // WorkOrderId and ProcessId are set on the dialog's model before it is shown, so
            // collection starts scoped to this work order and process.
            var markSn = (MarkSnViewModel)ui.MainView.Data;
            markSn.WorkOrderId = WorkOrderId;
            markSn.ProcessId = Workstation.ProcessId;
            ClientRuntime.Workbench.ShowDialog(ui, w =>
            {
                w.Title = "刻标采集".L10N();
                w.Width = 1000;
                w.Height = 700;
            });
        }

        /// <summary>
        /// 创建追溯子批：当前任务单下，以录入的追溯子批号、物料、批次与序列号保存子批记录
        /// </summary>
        /// <param name="employeeId">登录的工程师</param>
        public virtual void CreateSubLotRecord(double? employeeId)
        {
            try
            {
                var record = new SubLotRecord { RetrospectNo = RetrospectNo, DispatchTaskId = DispatchTaskId, ItemId = ItemId, ItemLotNo = ItemLotNo, OperateById = employeeId };
                // New SubLotRecordSn rows are built with only Sn copied, instead of moving the
                // view model's own composition rows onto the record.
                foreach (var sn in SubLotRecordSnList) record.SubLotRecordSnList.Add(new SubLotRecordSn { Sn = sn.Sn });
                // The inputs are not cleared after saving.
                RF.Save(record);
                ShowTips("追溯子批【{0}】创建成功!".L10nFormat(RetrospectNo));
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        /// <summary>
        /// 重新开始：清空条码与信息，重新加载任务单
        /// </summary>
        public virtual void Reset(bool isClearEmployee)
        {
            Barcode = null;
            // Clears the barcode and infos, then reloads, so the screen returns to the current
            // work order's task.
            ClearInfos();
            LoadTask();
        }
    }
}

/*
 * Runs a repair data-collection screen where an operator scans codes to start repairs or to swap
 * serial numbers, and ScanMode picks which of three flows a scan enters. OnBarcodeChanged sends
 * each non-empty scan to ProductRepair, FinishRepair or BarcodeChange, shows any exception as an
 * error and then clears Barcode for the next scan. The two repair flows share IsFirstScan and
 * IsScanSn. The first scan, a work order number or a serial, decides whether later scans are read
 * as work orders or as serials. Each accepted serial adds its quantity to RepairQty and a row to
 * RepairSnList. After each successful repair scan the task list is rebuilt from process steps
 * returned by the dispatch controller, and Reset puts the screen back into the first-scan state.
 */
using CYVIVO.Barcodes;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;
using CYVIVO.MES;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.FailRecords;
using CYVIVO.MES.Marks;
using CYVIVO.MES.Marks.Controllers;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Repairs;
using CYVIVO.MES.TaskManagement.Repairs.ViewModels;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.Configs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.ProductIntfc.ProductStorages;
using CYVIVO.PQC.FinInspBills;
using CYVIVO.PQC.SamplingInspBills;
using CYVIVO.Tech.Processs;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.MES.WorkOrders;
using System;
using System.Linq;

namespace CYVIVO.Wpf.MES.WIP.Repairs
{
    /// <summary>
    /// Screen model tied through its base class to the workstation's work cell and current work
    /// order; its four child lists are compositions that start empty and are filled in memory by
    /// the scan handlers and public helpers.
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(DevicePortConfig))]
    [EntityWithConfig(typeof(SerialPortsConfig))]
    [EntityWithConfig(typeof(PanelBindingSnConfig))]
    [Label("维修采集")]
    public class EvtatroRepairViewModel : DataCollectionViewModel<CYVIVO.MES.WIP.Repairs.RepairController>
    {
        /// <summary>
        /// Becomes the parent of the fail-record dialog's main view in CreateFailView; nothing in
        /// this class assigns it, so it stays null unless set from outside.
        /// </summary>
        public DetailLogicalView view = null;
        /// <summary>
        /// 扫描方式
        /// </summary>
        [Label("扫描方式")]
        public static readonly Property<EvtatroRepairScanMode> ScanModeProperty =
            P<EvtatroRepairViewModel>.Register<EvtatroRepairScanMode>(e => e.ScanMode,
                new PropertyMetadata<EvtatroRepairScanMode>()
                {
                    PropertyChangedCallBack = (o, e) =>
                    {
                        (o as EvtatroRepairViewModel).FocuseBarcode();
                        (o as EvtatroRepairViewModel).Reset();
                    }
                });

        /// <summary>
        /// 任务单ID
        /// </summary>
        [Label("派工管理")]
        public static readonly IRefIdProperty DispatchTaskIdProperty =
        P<EvtatroRepairViewModel>.RegisterRefId<double>(e => e.DispatchTaskId, ReferenceType.Normal);

        /// <summary>
        /// Entity side of DispatchTaskId; only SetDispatchTask sets it, so only production repair
        /// binds a task, and Reset clears it.
        /// </summary>
        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty =
        P<EvtatroRepairViewModel>.RegisterRef<DispatchTask>(e => e.DispatchTask, DispatchTaskIdProperty);

        /// <summary>
        /// 工序ID
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty =
        P<EvtatroRepairViewModel>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);

        /// <summary>
        /// Process of the current work cell, filled by LoadWorkstationData.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty =
        P<EvtatroRepairViewModel>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// 报修类别
        /// </summary>        
        [Label("维修分类")]
        public static readonly Property<string> RepairCategoryProperty =
            P<EvtatroRepairViewModel>.Register<string>(e => e.RepairCategory);

        /// <summary>
        /// 报修数量
        /// </summary>        
        [Label("报修数量")]
        public static readonly Property<decimal> RepairQtyProperty =
            P<EvtatroRepairViewModel>.Register<decimal>(e => e.RepairQty);

         /// <summary>
         /// 报工数量
         /// </summary>
         [Label("报工数量")]
        public static readonly Property<Decimal?> ReportQtyProperty =
            P<EvtatroRepairViewModel>.Register<Decimal?>(e => e.ReportQty);

        /// <summary>
        /// 已报修数量
        /// </summary>
        [Label("已报修数量")]
        public static readonly Property<Decimal?> RepairingQtyProperty =
            P<EvtatroRepairViewModel>.Register<Decimal?>(e => e.RepairingQty);

        /// <summary>
        /// 完工报修模式
        /// </summary>
        [Label("来源")]
        public static readonly Property<EvtatroRepairSourceMode> EvtatroRepairSourceModeProperty =
        P<EvtatroRepairViewModel>.Register<EvtatroRepairSourceMode>(e => e.EvtatroRepairSourceMode);

        /// <summary>
        /// 抽检检验单
        /// </summary>
        [Label("过程检验单")]
        public static readonly IRefIdProperty SamplingInspBillIdProperty =
        P<EvtatroRepairViewModel>.RegisterRefId<double>(e => e.SamplingInspBillId, ReferenceType.Normal);

        /// <summary>
        /// Both inspection bill references, sampling and finished, are cleared together by
        /// OnPropertyChanged whenever the source mode changes.
        /// </summary>
        public static readonly RefEntityProperty<SamplingInspBill> SamplingInspBillProperty =
        P<EvtatroRepairViewModel>.RegisterRef<SamplingInspBill>(e => e.SamplingInspBill, SamplingInspBillIdProperty);

        /// <summary>
        /// 成品检验单
        /// </summary>
        [Label("成品检验单")]
        public static readonly IRefIdProperty FinInspBillIdProperty =
        P<EvtatroRepairViewModel>.RegisterRefId<double>(e => e.FinInspBillId, ReferenceType.Normal);

        public static readonly RefEntityProperty<FinInspBill> FinInspBillProperty =
        P<EvtatroRepairViewModel>.RegisterRef<FinInspBill>(e => e.FinInspBill, FinInspBillIdProperty);

        /// <summary>
        /// 是否扫码序列号
        /// </summary>
        [Label("是否扫描条码")]
        public static readonly Property<bool> IsScanSnProperty =
            P<EvtatroRepairViewModel>.Register<bool>(e => e.IsScanSn);

        /// <summary>
        /// 是否初次扫码
        /// </summary>
        [Label("是否初次扫描")]
        public static readonly Property<bool> IsFirstScanProperty =
            P<EvtatroRepairViewModel>.Register<bool>(e => e.IsFirstScan);

        /// <summary>
        /// 维修原因
        /// </summary>
        [Label("维修原因")]
        public static readonly Property<string> ReasonProperty =
            P<EvtatroRepairViewModel>.Register<string>(e => e.Reason);

        /// <summary>
        /// 责任工序
        /// </summary>
        [Label("责任工序")]
        public static readonly IRefIdProperty ResponProcessIdProperty =
        P<EvtatroRepairViewModel>.RegisterRefId<double>(e => e.ResponProcessId, ReferenceType.Normal);

        /// <summary>
        /// Responsible process picked by the operator; no method shown here sets or clears it.
        /// </summary>
        public static readonly RefEntityProperty<Process> ResponProcessProperty =
        P<EvtatroRepairViewModel>.RegisterRef<Process>(e => e.ResponProcess, ResponProcessIdProperty);

        /// <summary>
        /// 置换的条码
        /// </summary>
        [Label("置换条码")]
        public static readonly IRefIdProperty SnIdProperty =
        P<EvtatroRepairViewModel>.RegisterRefId<double>(e => e.SnId, ReferenceType.Normal);

        /// <summary>
        /// Serial chosen by the first scan in barcode-change mode; while it is null the next scan
        /// picks a serial, otherwise the next scan is treated as its replacement code.
        /// </summary>
        public static readonly RefEntityProperty<Barcode> SnProperty =
        P<EvtatroRepairViewModel>.RegisterRef<Barcode>(e => e.Sn, SnIdProperty);


        /// <summary>
        /// 维修任务
        /// </summary>
        [Label("维修任务")]
        public static readonly ListProperty<EntityList<EvtatroRepairTaskViewModel>> RepairTaskListProperty =
             P<EvtatroRepairViewModel>.RegisterList<EntityList<EvtatroRepairTaskViewModel>>(e => e.RepairTaskList,
            new ListPropertyMeta()
            {
                HasManyType = HasManyType.Composition,
                DataProvider = new ListLoaderProvider(e => (e as EvtatroRepairViewModel).LoadRepairTaskList()),
            });

        /// <summary>
        /// 维修序列号
        /// </summary>
        [Label("维修序列号")]
        public static readonly ListProperty<EntityList<EvtatroRepairSnViewModel>> RepairSnListProperty =
             P<EvtatroRepairViewModel>.RegisterList<EntityList<EvtatroRepairSnViewModel>>(e => e.RepairSnList,
            new ListPropertyMeta()
            {
                HasManyType = HasManyType.Composition,
                DataProvider = new ListLoaderProvider(e => (e as EvtatroRepairViewModel).LoadRepairSnList()),
            });

        /// <summary>
        /// 维修记录
        /// </summary>
        [Label("维修记录")]
        public static readonly ListProperty<EntityList<EvtatroRepairRecordViewModel>> RepairRecordListProperty =
             P<EvtatroRepairViewModel>.RegisterList<EntityList<EvtatroRepairRecordViewModel>>(e => e.RepairRecordList,
            new ListPropertyMeta()
            {
                HasManyType = HasManyType.Composition,
                DataProvider = new ListLoaderProvider(e => (e as EvtatroRepairViewModel).LoadRepairRecordList()),
            });

        /// <summary>
        /// 置换记录
        /// </summary>
        [Label("置换记录")]
        public static readonly ListProperty<EntityList<BarcodeReplaceRecordViewModel>> BarcodeReplaceRecordListProperty =
             P<EvtatroRepairViewModel>.RegisterList<EntityList<BarcodeReplaceRecordViewModel>>(e => e.BarcodeReplaceRecordList,
            new ListPropertyMeta()
            {
                HasManyType = HasManyType.Composition,
                DataProvider = new ListLoaderProvider(e => (e as EvtatroRepairViewModel).LoadBarcodeReplaceRecordList()),
            });

        /// <summary>
        /// 扫描方式
        /// </summary>
        public EvtatroRepairScanMode ScanMode
        {
            get { return GetProperty(ScanModeProperty); }
            // Changing the mode fires the registered callback, which focuses the barcode input and
            // calls Reset, so any half-finished scan sequence is dropped.
            set { SetProperty(ScanModeProperty, value); }
        }

        /// <summary>
        /// 任务单ID
        /// </summary>
        public double? DispatchTaskId
        {
            get { return (double?)GetRefNullableId(DispatchTaskIdProperty); }
            set { SetRefNullableId(DispatchTaskIdProperty, value); }
        }

        public DispatchTask DispatchTask
        {
            // Set from the dispatch task lookup in SetDispatchTask; a later work order scan in
            // production repair replaces it.
            get { return GetRefEntity(DispatchTaskProperty); }
            set { SetRefEntity(DispatchTaskProperty, value); }
        }

        /// <summary>
        /// 工序ID
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 报修类别
        /// </summary>        
        public string RepairCategory
        {
            get { return GetProperty(RepairCategoryProperty); }
            set { SetProperty(RepairCategoryProperty, value); }
        }

        /// <summary>
        /// 报修数量
        /// </summary>
        public decimal RepairQty
        {
            // Running total of scanned serial quantities: each accepted serial adds its Qty. For
            // example, serials with Qty 1 and 2 give 3. Reset sets it back to 0, and work order
            // scans leave it unchanged.
            get { return GetProperty(RepairQtyProperty); }
            set { SetProperty(RepairQtyProperty, value); }
        }

        /// <summary>
        /// 报工数量
        /// </summary>
        public decimal? ReportQty
        {
            // Filled from the dispatch task's ReportQty in production repair, or from the work
            // order's FinishQty in post-production repair.
            get { return GetProperty(ReportQtyProperty); }
            set { SetProperty(ReportQtyProperty, value); }
        }

        /// <summary>
        /// 已报修数量
        /// </summary>
        public decimal? RepairingQty
        {
            // Repairs still open: the RepairQty minus RepairFinishQty of the dispatch task in
            // production repair, or of the work order in post-production repair.
            get { return GetProperty(RepairingQtyProperty); }
            set { SetProperty(RepairingQtyProperty, value); }
        }

        /// <summary>
        /// 完工报修模式
        /// </summary>
        public EvtatroRepairSourceMode EvtatroRepairSourceMode
        {
            get { return GetProperty(EvtatroRepairSourceModeProperty); }
            set { SetProperty(EvtatroRepairSourceModeProperty, value); }
        }

        /// <summary>
        /// 抽检检验单
        /// </summary>
        public double? SamplingInspBillId
        {
            get { return (double?)GetRefId(SamplingInspBillIdProperty); }
            set { SetRefId(SamplingInspBillIdProperty, value); }
        }
        public SamplingInspBill SamplingInspBill
        {
            get { return GetRefEntity(SamplingInspBillProperty); }
            set { SetRefEntity(SamplingInspBillProperty, value); }
        }

        /// <summary>
        /// 成品检验单
        /// </summary>
        public double? FinInspBillId
        {
            get { return (double?)GetRefId(FinInspBillIdProperty); }
            set { SetRefId(FinInspBillIdProperty, value); }
        }
        public FinInspBill FinInspBill
        {
            get { return GetRefEntity(FinInspBillProperty); }
            set { SetRefEntity(FinInspBillProperty, value); }
        }

        /// <summary>
        /// 是否扫码序列号
        /// </summary>
        public bool IsScanSn
        {
            get { return GetProperty(IsScanSnProperty); }
            // Fixed by the first repair scan: false if that scan was a work order number, true if
            // it was a serial. Every later scan is read the same way.
            set { SetProperty(IsScanSnProperty, value); }
        }

        /// <summary>
        /// 是否初次扫码
        /// </summary>
        public bool IsFirstScan
        {
            get { return GetProperty(IsFirstScanProperty); }
            // True until a first repair scan completes without an error; Reset sets it back to
            // true.
            set { SetProperty(IsFirstScanProperty, value); }
        }

        /// <summary>
        /// 维修原因
        /// </summary>
        public string Reason
        {
            get { return GetProperty(ReasonProperty); }
            set { SetProperty(ReasonProperty, value); }
        }

        /// <summary>
        /// 责任工序
        /// </summary>
        public double? ResponProcessId
        {
            get { return (double?)GetRefId(ResponProcessIdProperty); }
            set { SetRefId(ResponProcessIdProperty, value); }
        }

        public Process ResponProcess
        {
            get { return GetRefEntity(ResponProcessProperty); }
            set { SetRefEntity(ResponProcessProperty, value); }
        }

        /// <summary>
        /// 置换的条码
        /// </summary>
        public double? SnId
        {
            get { return (double?)GetRefId(SnIdProperty); }
            set { SetRefId(SnIdProperty, value); }
        }

        public Barcode Sn
        {
            get { return GetRefEntity(SnProperty); }
            set { SetRefEntity(SnProperty, value); }
        }

        /// <summary>
        /// 维修任务
        /// </summary>
        public EntityList<EvtatroRepairTaskViewModel> RepairTaskList
        {
            // Lazy list built empty on first access, then rebuilt by SetRepairTaskList or
            // SetAllRepairTaskList after each repair scan.
            get { return GetLazyList(RepairTaskListProperty); }
        }

        /// <summary>
        /// The four loaders each return a new empty list, because rows come from scans and helper
        /// calls, not from stored data.
        /// </summary>
        private EntityList<EvtatroRepairTaskViewModel> LoadRepairTaskList()
        {
            return new EntityList<EvtatroRepairTaskViewModel>();
        }

        /// <summary>
        /// 维修序列号
        /// </summary>
        public EntityList<EvtatroRepairSnViewModel> RepairSnList
        {
            // Holds the serial text of every accepted serial; the repair handlers search it to
            // reject a serial that was already scanned.
            get { return GetLazyList(RepairSnListProperty); }
        }

        private EntityList<EvtatroRepairSnViewModel> LoadRepairSnList()
        {
            return new EntityList<EvtatroRepairSnViewModel>();
        }
        /// <summary>
        /// 维修记录
        /// </summary>
        public EntityList<EvtatroRepairRecordViewModel> RepairRecordList
        {
            // Filled only through SetRepairRecordList; Reset shown here does not clear it.
            get { return GetLazyList(RepairRecordListProperty); }
        }

        private EntityList<EvtatroRepairRecordViewModel> LoadRepairRecordList()
        {
            return new EntityList<EvtatroRepairRecordViewModel>();
        }

        /// <summary>
        /// 置换记录
        /// </summary>
        public EntityList<BarcodeReplaceRecordViewModel> BarcodeReplaceRecordList
        {
            // Gets one row per completed barcode replacement; Reset shown here does not clear it.
            get { return GetLazyList(BarcodeReplaceRecordListProperty); }
        }

        private EntityList<BarcodeReplaceRecordViewModel> LoadBarcodeReplaceRecordList()
        {
            return new EntityList<BarcodeReplaceRecordViewModel>();
        }
        #region 属性变化时


        /// <summary>
        /// A bill picked under one source mode is cleared when the mode switches, so it cannot stay
        /// attached under the other mode. The base handler runs after the clearing.
        /// </summary>
        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            if (e.Property == EvtatroRepairSourceModeProperty)
            {
                SamplingInspBillId = null;
                SamplingInspBill = null;
                FinInspBillId = null;
                FinInspBill = null;
            }

            base.OnPropertyChanged(e);
        }

        protected override void OnBarcodeChanged(ManagedPropertyChangedEventArgs e)
        {
            // Setting Barcode to null in the finally block raises this handler again, and this
            // empty check makes that second call return at once.
            if (Barcode.IsNullOrEmpty()) return;
            ClearInfos();
            try
            {
                // Any ScanMode value other than these three leaves the scan unhandled, but Barcode
                // is still cleared.
                if (ScanMode == EvtatroRepairScanMode.Product)
                {
                    ProductRepair(Barcode);
                }
                else if (ScanMode == EvtatroRepairScanMode.PostProduct)
                {
                    FinishRepair(Barcode);
                }
                else if (ScanMode == EvtatroRepairScanMode.BarcodeChange)
                {
                    BarcodeChange(Barcode);
                }
            }
            catch (Exception ex)
            {
                // Any exception, from validation or otherwise, is shown to the operator and not
                // rethrown, so the screen stays ready for another scan.
                ShowError(ex);
            }
            finally
            {
                // Runs after both success and failure, so each scan starts from an empty input.
                Barcode = null;
            }
        }

        private void BarcodeChange(string code)
        {
            // First step: the code must be an existing serial that belongs to the current
            // WorkOrderId. It becomes Sn, and the operator is asked for the new code.
            if (Sn == null)
            {
                var sn = AppRuntime.Service.Resolve<BarcodeController>().GetBarcode(code);
                if (sn == null) throw new ValidationException("扫描的序列号有误，请重新扫描".L10N());
                if (sn.WorkOrderId!= WorkOrderId) throw new ValidationException("当前工单不存在条码[{0}]，请重新扫描条码".L10nFormat(code));
                Sn = sn;
                ShowTips("请继续扫描新条码".L10N());
            }
            else
            {
                // Second step: the scanned code replaces Sn only after ValidNewSn finds it unused
                // anywhere.
                ValidNewSn(code);
                var result =AppRuntime.Service.Resolve<EvtatroRepairController>().ReplaceBarcode(Sn, code);
                // The replacement record and the trace call use the values returned by the
                // controller, not the scanned text.
                var vm = new BarcodeReplaceRecordViewModel()
                {
                    SnId = result.SnId,
                    OldBarcode = result.OldBarcode,
                    NewBarcode = result.NewBarcode,
                    ReplaceTime = result.ReplaceTime,
                    OperatorId = result.OperatorId
                };
                BarcodeReplaceRecordList.Add(vm);
                AppRuntime.Service.Resolve<IDataTraceWorkOrder>().BarcodeReplace(result.OldBarcode, result.NewBarcode, result.WorkOrderId);
                // Reset clears Sn, so the next scan again picks a serial to replace.
                Reset();
            }
        }

        /// <summary>
        /// Rejects the code if it already exists as a barcode, as a mark serial or as a packing
        /// label. The checks run in that order, and the first match throws.
        /// </summary>
        private void ValidNewSn(string code)
        {
            var sn = AppRuntime.Service.Resolve<BarcodeController>().GetBarcode(code);
            if (sn != null) throw new ValidationException("SN[{0}]已存在，请重新扫描".L10nFormat(code));
            var marksn = AppRuntime.Service.Resolve<MarkController>().GetMarkSnBySn(code);
            if(marksn != null) throw new ValidationException("刻标记录序列号[{0}]已存在，请重新扫描".L10nFormat(code));
            var packing = AppRuntime.Service.Resolve<CYVIVO.WMS.Interfaces.PackingLabelController>().GetPackingLabel(code);
            if (packing != null) throw new ValidationException("标签条码[{0}]已存在，请重新扫描".L10nFormat(code));
        }

        private void ProductRepair(string code)
        {
            // The work cell is checked before the code is read, so every production repair scan
            // fails until the work cell has a resource, a process and a station.
            var workcell = GetWorkcell();
            ValidateWorkCell(workcell);

            if (IsFirstScan)
            {
                // The code is first tried as a work order number and is treated as a serial only
                // if no work order matches.
                var wo = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrder(code);
                if (wo != null)
                {
                    // Binds this work order's dispatch task at the work cell's process. Setting
                    // IsScanSn to false makes later scans work order numbers as well.
                    SetDispatchTask(wo, workcell.ProcessId);
                    IsScanSn = false;
                    ShowTips("请继续录入信息".L10N());
                }
                else
                {
                    var sn = AppRuntime.Service.Resolve<BarcodeController>().GetBarcode(code);
                    if (sn == null) throw new ValidationException("扫描的工单号/序列号有误，请重新扫描".L10N());
                    // A serial already found in product storage counts as finished and has to go
                    // through post-production repair instead.
                    var barcode = AppRuntime.Service.Resolve<ProductStorageController>().GetStorageBarcode(sn.WorkOrderId.Value,sn.Sn);
                    if (barcode != null) throw new ValidationException("当前条码已完工，请使用完工报修发起维修流程".L10N());
                    IsScanSn = true;
                    // The dispatch task comes from the serial's own work order. Later serials must
                    // match that work order through WorkOrderId.
                    SetDispatchTask(RF.GetById<WorkOrder>(sn.WorkOrderId), workcell.ProcessId);
                    RepairQty += sn.Qty;
                    ShowTips("请继续录入信息".L10N());
                    AddEvtatroRepairSnViewModel(code);
                }
                // Reached only if the branch above did not throw, so after a failed first scan the
                // next scan is still treated as the first.
                IsFirstScan = false;
            }
            else
            {
                // Later scans keep the kind chosen by the first. In work order mode, each scan
                // rebinds WorkOrder and DispatchTask and adds no quantity.
                if (!IsScanSn)
                {
                    var wo = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrder(code);
                    if (wo == null) throw new ValidationException("扫描的工单号有误，请重新扫描".L10N());
                    SetDispatchTask(wo, workcell.ProcessId);
                    ShowTips("请继续录入信息".L10N());
                }
                else
                {
                    var sn= AppRuntime.Service.Resolve<BarcodeController>().GetBarcode(code);
                    if(sn == null) throw new ValidationException("扫描的序列号有误，请重新扫描".L10N());
                    // Later serials pass four checks in order: the serial exists, belongs to the
                    // bound work order, is not already in RepairSnList, and is not in product
                    // storage.
                    if(sn.WorkOrderId!=WorkOrderId) throw new ValidationException("扫描的序列号不属于当前工单，请重新扫描".L10N());
                    if (RepairSnList.Any(p => p.Sn == code)) throw new ValidationException("扫描的序列号已经存在，请重新扫描".L10N());
                    var barcode = AppRuntime.Service.Resolve<ProductStorageController>().GetStorageBarcode(sn.WorkOrderId.Value, sn.Sn);
                    if (barcode != null) throw new ValidationException("当前条码已完工，请使用完工报修发起维修流程".L10N());
                    RepairQty += sn.Qty;
                    AddEvtatroRepairSnViewModel(code);
                    ShowTips("请继续录入信息".L10N());
                }
            }
            // Runs after each successful production scan and lists the steps returned for the
            // current DispatchTask.
            SetRepairTaskList();
        }

        private DispatchTask ValidDispatchTask(WorkOrder wo, double processId)
        {
            // Looks up the task by work order id and the work cell's process id.
            var task = AppRuntime.Service.Resolve<DispatchController>().GetWoDispatchTaskByProcessId(wo.Id, processId);
            // The existence and status checks apply only in Product mode. This method is reached
            // only from ProductRepair through SetDispatchTask, so Product is the mode whenever it
            // runs.
            if (ScanMode == EvtatroRepairScanMode.Product)
            {
                if (task == null) throw new ValidationException("工单[{0}]在当前工序不存在任务单，不允许发起报修".L10nFormat(wo.No));
                // Only a task in Reported or InProductions status can start a repair; any other
                // status throws with its label.
                if (task.TaskStatus != DispatchTaskStatus.Reported && task.TaskStatus != DispatchTaskStatus.InProductions) throw new ValidationException("当前任务状态为[{0}]，不允许发起报修".L10nFormat(task.TaskStatus.ToLabel()));
            }

            return task;
        }

        private void SetDispatchTask(WorkOrder wo,double processId)
        {
            var task = ValidDispatchTask(wo,processId);
            DispatchTask = task;
            WorkOrder = wo;
            ReportQty = task.ReportQty;
            // Outstanding repairs on the task. For example, a task RepairQty of 10 and
            // RepairFinishQty of 4 give a RepairingQty of 6.
            RepairingQty = task.RepairQty - task.RepairFinishQty;
        }



        /// <summary>
        /// Mirrors ProductRepair for finished goods, but works from the work order alone, with no
        /// dispatch task and no work cell check. The work order needs FinishQty above zero, serials
        /// must already be in product storage, and ReportQty comes from FinishQty.
        /// </summary>
        private void FinishRepair(string code)
        {
            if (IsFirstScan)
            {
                var wo = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrder(code);
                if (wo != null)
                {
                    // A work order with nothing finished, for example FinishQty 0, is rejected
                    // before any state is set.
                    if (wo.FinishQty <= 0) throw new ValidationException("当前工单完工数量为[{0}]，不允许发起报修".L10nFormat(wo.FinishQty));
                    WorkOrder = wo;
                    ReportQty = wo.FinishQty;
                    RepairingQty = wo.RepairQty - wo.RepairFinishQty;
                    IsScanSn = false;
                    ShowTips("请继续录入信息".L10N());
                }
                else
                {
                    var sn = AppRuntime.Service.Resolve<BarcodeController>().GetBarcode(code);
                    if (sn == null) throw new ValidationException("扫描的工单号/序列号有误，请重新扫描".L10N());
                    // The serial's work order is loaded so its finished quantity can be checked
                    // before the storage lookup.
                    wo = RF.GetById<WorkOrder>(sn.WorkOrderId);
                    if (wo.FinishQty <= 0) throw new ValidationException("当前工单完工数量为[{0}]，不允许发起报修".L10nFormat(wo.FinishQty));
                    var barcode = AppRuntime.Service.Resolve<ProductStorageController>().GetStorageBarcode(sn.WorkOrderId.Value, sn.Sn);
                    // The reverse of the production rule: here a serial must already be in
                    // storage, or the operator is sent to in-production repair.
                    if (barcode == null) throw new ValidationException("当前条码未完工，请使用生产中报修发起维修流程".L10N());
                    IsScanSn = true;
                    WorkOrder = wo;
                    ReportQty = wo.FinishQty;
                    RepairingQty = wo.RepairQty - wo.RepairFinishQty;
                    RepairQty += sn.Qty;
                    ShowTips("请继续录入信息".L10N());
                    AddEvtatroRepairSnViewModel(code);
                }
                IsFirstScan = false;
            }
            else
            {
                if (!IsScanSn)
                {
                    var wo = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrder(code);
                    if (wo == null) throw new ValidationException("扫描的工单号有误，请重新扫描".L10N());
                    // Each later work order scan is checked for a finished quantity again and then
                    // replaces WorkOrder and the quantities.
                    if (wo.FinishQty <= 0) throw new ValidationException("当前工单完工数量为[{0}]，不允许发起报修".L10nFormat(wo.FinishQty));
                    WorkOrder = wo;
                    ReportQty = wo.FinishQty;
                    RepairingQty = wo.RepairQty - wo.RepairFinishQty;
                    ShowTips("请继续录入信息".L10N());
                }
                else
                {
                    var sn = AppRuntime.Service.Resolve<BarcodeController>().GetBarcode(code);
                    if (sn == null) throw new ValidationException("扫描的序列号有误，请重新扫描".L10N());
                    if (sn.WorkOrderId != WorkOrderId) throw new ValidationException("扫描的序列号不属于当前工单，请重新扫描".L10N());
                    // Same duplicate check as in production repair, so one serial cannot add its
                    // Qty to RepairQty twice.
                    if (RepairSnList.Any(p => p.Sn == code)) throw new ValidationException("扫描的序列号已经存在，请重新扫描".L10N());
                    var barcode = AppRuntime.Service.Resolve<ProductStorageController>().GetStorageBarcode(sn.WorkOrderId.Value, sn.Sn);
                    if (barcode == null) throw new ValidationException("当前条码未完工，请使用生产中报修发起维修流程".L10N());
                    RepairQty += sn.Qty;
                    AddEvtatroRepairSnViewModel(code);
                    ShowTips("请继续录入信息".L10N());
                }
            }
            // Lists every process step of the work order rather than only the steps for a dispatch
            // task.
            SetAllRepairTaskList();
        }

        public override void Reset()
        {
            // The base reset runs first, then this screen's scan state is cleared.
            base.Reset();
            DispatchTask = null;
            // Makes the next scan decide again between work order and serial; clearing Sn below
            // also sends barcode-change mode back to its first step.
            IsFirstScan = true;
            RepairQty = 0;
            ReportQty = null;
            Reason = null;
            RepairCategory = null;
            Sn = null;
            RepairSnList.Clear();
            RepairTaskList.Clear();
        }

        /// <summary>
        /// Public entry for adding one repair record row. Fields are copied one to one, and earlier
        /// rows are kept.
        /// </summary>
        public void SetRepairRecordList(RepariRecord record)
        {
            var vm = GetEvtatroRepairRecordViewModel(record);
            RepairRecordList.Add(vm);
        }

        private EvtatroRepairRecordViewModel GetEvtatroRepairRecordViewModel(RepariRecord record)
        {
            return new EvtatroRepairRecordViewModel()
            {
                RepairWorkOrder = record.RepairWorkOrder,
                WorkOrder = record.WorkOrder,
                RepairQty = record.RepairQty,
                RepairCatagory = record.RepairCatagory,
                Reason = record.Reason,
                ResponProcess = record.ResponProcess,
                Process = record.Process,
                RepairType = record.RepairType,
                Promoter = record.Promoter,
                InitiateTime = record.InitiateTime
            };
        }

        public override void ChangeWorkStationWorkOrder(Workcell workcell, double workOrderId)
        {
            // Adds no behavior beyond the base implementation.
            base.ChangeWorkStationWorkOrder(workcell, workOrderId);
        }

        /// <summary>
        /// 加载工序数据
        /// </summary>
        protected override void LoadWorkstationData()
        {
            // Base data loads first; then ProcessId and Process follow the work cell's process.
            // Any error, including a missing work cell, is shown rather than thrown.
            base.LoadWorkstationData();
            try
            {
                var workcell = GetWorkcell();
                ProcessId = workcell.ProcessId;
                var process = RF.GetById<Process>(workcell.ProcessId);
                Process = process;
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        public virtual void CreateFailView()
        {
            // The dialog content is a list UI for fail records, built from the ListView view
            // group.
            var template = new ListUITemplate<FailRecordViewModel>() { ViewGroup = "ListView" };

            var result = template.CreateUI();
            var mainView = result.MainView;
            mainView.Parent = view;
            var ret = ClientRuntime.Workbench.ShowDialog(result, v =>
            {
                v.Title = "请维护不良记录".L10N();
                v.Width = 800;
                v.Height = 300;
                // The default dialog commands are replaced by one confirm command.
                v.Commands.Clear();
                v.Commands.Add("确认".L10N());
                v.Closing += (o, e) =>
                {
                    // Only a Result of 0 is handled; any other result closes the dialog with no
                    // further action.
                    if (v.Result == 0)
                    {
                        var listView = mainView as ListLogicalView;
                        // With no rows, the operator is asked first: yes lets the dialog close, no
                        // keeps it open.
                        if (listView.Data.Count==0)
                        {
                            if (ClientRuntime.MessageService.AskQuestion("未选择数据，确定退出吗".L10N()))
                            {
                                e.Cancel = false;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        else
                        {
                            try
                            {
                                // The dialog's rows are passed as a fail-record list to create a
                                // fail process bill.
                                var failRecords = listView.Data as EntityList<FailRecordViewModel>;
                                AppRuntime.Service.Resolve<FailProcessBillController>().CreateFailProcessBill(failRecords);
                            }
                            catch (Exception ex)
                            {
                                ShowError(ex);
                                // After an error is shown, the dialog still closes.
                                e.Cancel = false;
                            }
                        }
                    }
                };
            });

        }

        /// <summary>
        /// Ids must be positive. The checks run in order, work cell, resource, process, station,
        /// and the first failure throws.
        /// </summary>
        public virtual void ValidateWorkCell(Workcell workcell)
        {
            //工作中心验证
            if (workcell == null) throw new ValidationException("工作中心不能为空".L10N());
            //资源验证
            if (workcell.ResourceId <= 0) throw new ValidationException("资源不能为空".L10N());
            //工序验证
            if (workcell.ProcessId <= 0) throw new ValidationException("工序不能为空".L10N());
            //工位验证
            if (workcell.StationId <= 0) throw new ValidationException("工位不能为空".L10N());
        }

        public virtual void AddEvtatroRepairSnViewModel(string sn)
        {
            // Adds only the serial text; the duplicate checks happen in the scan handlers before
            // this call.
            RepairSnList.Add(new EvtatroRepairSnViewModel() { Sn = sn });
        }

        public virtual void SetRepairTaskList()
        {
            // Clears and refills the list from the step durations returned for DispatchTask. Each
            // row starts unselected and copies the index, process id and step id.
            RepairTaskList.Clear();
            var stepDurations = AppRuntime.Service.Resolve<DispatchController>().GetDispatchFontProcessStepDurations(DispatchTask);
            foreach (var item in stepDurations)
            {
                RepairTaskList.Add(new EvtatroRepairTaskViewModel() { IsSelect = false, Index =  item.Index, ProcessId = item.ProcessId, ProcessStepId = item.ProcessStepId });
            }
        }

        public virtual void SetAllRepairTaskList()
        {
            RepairTaskList.Clear();
            // Same as SetRepairTaskList, but uses the step durations for WorkOrder instead of
            // those for the dispatch task.
            var stepDurations = AppRuntime.Service.Resolve<DispatchController>().GetWoProcessStepDurations(WorkOrder);
            foreach (var item in stepDurations)
            {
                RepairTaskList.Add(new EvtatroRepairTaskViewModel() { IsSelect = false, Index = item.Index, ProcessId = item.ProcessId, ProcessStepId = item.ProcessStepId });
            }
        }

        #endregion
    }
}

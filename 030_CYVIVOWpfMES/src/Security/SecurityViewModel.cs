/*
 * Drives a scan-entry grid whose rows are WOSecurity records and whose nine columns are code
 * slots, with InputMatrix marking which slots the cursor may stop on. OnBarcodeChanged checks each
 * scan, InputDetail validates it and writes it into the current cell, and FindNextCanInputCell
 * moves the cursor across a row or down a column depending on IsVerticalInput. A host code is
 * reported as soon as its slot is complete, and its labels are queued onto a background thread
 * through a Monitor-guarded queue. Completed rows, or the whole grid in vertical mode, go through
 * Submit, which merges rows with stored records by host code, reports each row and prints records
 * that are still unprinted.
 */
using CYVIVO.Core.Barcodes;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.Tech.Processs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.Securitys;
using CYVIVO.Wpf.Controls;
using System.Windows.Media;
using CYVIVO.MES.TaskManagement;
using CYVIVO.MES.WIP.Security;
using CYVIVO.Resources;
using System.Security.Policy;
using DevExpress.Xpf.Grid;
using NPOI.XSSF.Model;
using Seagull.BarTender.Print;
using CYVIVO.MES.WIP.Configs;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Threading;
using System.IO;
using System.Windows;
using CYVIVO.Common.Configs;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CYVIVO.Wpf.Common;
using CYVIVO.Common;
using CYVIVO.ObjectModel;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.MES.WIP.Security.Configs;
using CYVIVO.Wpf.MES.WIP;

namespace CYVIVO.Wpf.MES.Security
{
    /// <summary>
    /// One instance holds the whole scan session: the header fields copied onto every record, the
    /// cursor (CurRowIndex, CurColumnIndex), per-slot scan counts and two queues. The print queue
    /// is drained by a dedicated thread and the report queue by a UI timer, so the view model's
    /// properties are read from both.
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(DevicePortConfig))]
    [EntityWithConfig(typeof(SerialPortsConfig))]
    [EntityWithConfig(typeof(SecurityPrinterConfigConfig))]
    [Label("防伪采集")]
    public class SecurityViewModel : DataCollectionViewModel<SecurityController>, CYVIVO.MES.LoadItems.IRefreshLoadItemInfo
    {
        /// <summary>
        /// Slots per row, indexed 0 to 8 in the order used by GetDataValue and ColumnLabels: 0
        /// UnionCodeC, 1 HostCodeStr, 2 HandleCodeStr, 3 HandleCodeStrB, 4 UnionCodeA, 5
        /// UnionCodeB, 6 HideCode, 7 SecurityCode, 8 AccessoriesSn. The cursor code also hard-codes
        /// 8 as the last slot.
        /// </summary>
        public const int ColumnCount = 9;

        #region 自动打印队列

        /// <summary>
        /// Jobs waiting for the print thread. Every access happens inside lock(_queueLock), and
        /// that same object is the Monitor used to wake the thread.
        /// </summary>
        private readonly Queue<WOSecurity> _printQueue = new Queue<WOSecurity>();
        private readonly object _queueLock = new object();
        /// <summary>
        /// Single consumer of _printQueue, running ProcessQueue for the life of the process.
        /// Because it is a background thread, it does not keep the process alive at shutdown.
        /// </summary>
        private readonly Thread _processingThread;
        /// <summary>
        /// Per-user preferences read from SavePath, keyed by user id with a bool for vertical
        /// input. The object stays in memory and the whole file is rewritten on each change.
        /// </summary>
        private readonly JObject Jo;
        private readonly string SavePath;



        #endregion




        /// <summary>
        /// Rows the grid currently shows, or 10 when no grid control is attached. It bounds cursor
        /// movement and sets the size of a matrix built with useDefaultValue false.
        /// </summary>
        public int RowCount
        {
            get
            {
                return ((DataControlBase)Control)?.VisibleRowCount ?? 10;
            }
        }

        /// <summary>
        /// Set while a timer tick is submitting a batch. A tick that arrives while an earlier batch
        /// is still being submitted on the same dispatcher returns at once instead of running
        /// Submit re-entrantly.
        /// </summary>
        private bool _isProcessingReport = false;
        /// <summary>
        /// Grid format conditions that HighlightCell puts back each time it rebuilds the view's
        /// conditions; Reset empties it.
        /// </summary>
        public List<FormatCondition> ReportResultStyle
        {
            get;
            set;
        } = new List<FormatCondition>();


        /// <summary>
        /// 已扫描主机号数量
        /// </summary>
        public int scQty = 0;

        /// <summary>
        /// 扫描存储
        /// </summary>
        public Dictionary<int, int> ScanDict = new Dictionary<int, int>();


        /// <summary>
        /// Order matters here. Jo and SavePath are assigned before IsVerticalInput is set, because
        /// that setter can raise OnIsVerticalInputChanged, which writes Jo back to SavePath. The
        /// print thread starts last, after every field it reads has been set.
        /// </summary>
        public SecurityViewModel()
        {
            // Default input layout: only the host number slot is enabled and it needs one scan per
            // row; every other slot starts disabled.
            InputInfo = new InputInfoViewModel()
            {
                MainNo = true,
                MainNoNum = 1,
                MainNoUpload = true,
                SecurityCode = false,
                SecurityCodeUpload = true,
                Handler1 = false,
                Handler1Upload = true,
                Handler2 = false,
                Handler2Upload = true,
                InnerCode = false,
                InnerCodeUpload = true,
                RelationCode1 = false,
                RelationCode1Upload = true,
                RelationCode2 = false,
                RelationCode2Upload = true,
                RelationCode3 = false,
                RelationCode3Upload = true,
                AdditionalAccessories = false,
            };

            _processingThread = new Thread(ProcessQueue)
            {
                Name = "PrintProcessingThread",
                IsBackground = true
            };
            // The DispatcherTimer created in here attaches to the dispatcher of the constructing
            // thread, so the view model must be built on the UI thread for report ticks to run
            // there.
            InitReportQueueOnUIThread();

            InputMatrix = new List<List<bool>>();
            // Resolved against the process's current working directory at construction time, not
            // the executable's folder.
            SavePath = Path.Combine(Directory.GetCurrentDirectory(), "select.json");
            Jo = ReadOrCreateJsonFile(SavePath);
            // 读取当前用户的选项
            IsVerticalInput = GetUserPreference(Jo, AppRuntime.Identity.UserId.ToString());
            InitWorkstationByBarcodeType(new List<BarcodeType>() { BarcodeType.Type35 }, 
                ProcessType.WipProcess, ProcessType.RepairProcess);
            _processingThread.Start();
        }

        #region 自动打印队列

        /// <summary>
        /// Consumer loop of the print queue: it waits under _queueLock until a job exists, dequeues
        /// one, then prints outside the lock so AddPrintJob is not blocked during a slow print. The
        /// inner while re-checks the count after every wake-up, so waking without a job just waits
        /// again.
        /// </summary>
        private void ProcessQueue()
        {
            try
            {
                while (true)
                {
                    WOSecurity template = null;
                    lock (_queueLock)
                    {
                        while (_printQueue.Count == 0)
                        {
                            Monitor.Wait(_queueLock);
                        }
                        template = _printQueue.Dequeue();
                    }
                    // AddPrintJob accepts null; such an entry is dropped here instead of being
                    // printed.
                    if (template != null)
                    {
                        ProcessPrintJob(template);
                    }
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Producer side, called from AfterInputHostCodeStr on the scanning path. Enqueueing and
        /// pulsing inside the same lock means no job can slip in between the print thread's count
        /// check and its Wait; Pulse wakes that single waiting thread.
        /// </summary>
        public void AddPrintJob(WOSecurity template)
        {
            lock (_queueLock)
            {
                _printQueue.Enqueue(template);
                Monitor.Pulse(_queueLock);
            }
        }

        /// <summary>
        /// Prints the bottom and outer package labels every time, the product certificate only when
        /// QualifiedDate is set, and the warranty card when IsPrintRepairCard is on. Both flags are
        /// read when the job runs, not when it was queued, so changing them while jobs wait changes
        /// those jobs. Errors are logged so the print thread keeps running.
        /// </summary>
        private void ProcessPrintJob(WOSecurity template)
        {
            try
            {
                Print(template, true, true, QualifiedDate.HasValue, IsPrintRepairCard);
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error($"打印队列失败：{template.HostCodeStr},原因：{ex.Message}");
            }
        }

        #endregion

        /// <summary>
        /// Grid attached by the view. RowCount, RemoveRow and HighlightCell read it, and
        /// HighlightCell refuses to run while it is null.
        /// </summary>
        internal PagingGridControl Control
        {
            get; set;
        }

        /// <summary>
        /// Rebuilds InputMatrix from InputInfo with one row per visible grid row. If the cursor row
        /// now equals the visible row count, one past the last row, the cursor wraps to row 0 of
        /// the next slot. Example: with 9 visible rows and the cursor on row 9, it moves to row 0
        /// with CurColumnIndex increased by one.
        /// </summary>
        private void RemoveRow(object sender, EventArgs e)
        {
            InputMatrix.Clear();
            UpdateInputMatrix(InputInfo, false);
            if (((DataControlBase)Control).VisibleRowCount == CurRowIndex)
            {
                CurRowIndex = 0;
                CurColumnIndex++;
            }
        }

        #region 竖向输入属性

        /// <summary>
        /// Changing this value stores it for the current user through OnIsVerticalInputChanged.
        /// True moves the cursor down a column; false moves it across a row.
        /// </summary>
        [Label("竖向输入")]
        public static readonly Property<bool> IsVerticalInputProperty = P<SecurityViewModel>.Register(e => e.IsVerticalInput, (s, e) => (s as SecurityViewModel).OnIsVerticalInputChanged(e));

        /// <summary>
        /// Writes the new value into Jo under the current user id and saves the whole file
        /// synchronously. This also happens when loading the preference in the constructor changes
        /// the value.
        /// </summary>
        protected virtual void OnIsVerticalInputChanged(ManagedPropertyChangedEventArgs e)
        {
            UpdateUserPreference(Jo, AppRuntime.Identity.UserId.ToString(), IsVerticalInput);
            SaveJsonFile(SavePath, Jo);
        }

        public bool IsVerticalInput
        {
            get { return GetProperty(IsVerticalInputProperty); }
            set { SetProperty(IsVerticalInputProperty, value); }
        }

        #endregion
        #region 参数属性
        [Label("DI码")]
        public static readonly IRefIdProperty ProductDIViewModelIdProperty = P<SecurityViewModel>.RegisterRefId<double>(e => e.ProductDIViewModelId);
        public static readonly RefEntityProperty<CYVIVO.Packages.ProductDIViewModel> ProductDIViewModelProperty
                                           = P<SecurityViewModel>.RegisterRef(e => e.ProductDIViewModel, ProductDIViewModelIdProperty);

        [Label("区分类型")]
        public static readonly Property<LangType?> LangTypeProperty = P<SecurityViewModel>.Register(e => e.LangType);
        /// <summary>
        /// Required for every scan by OnBarcodeChanged, and checked again together with the other
        /// header fields when a host code is scanned.
        /// </summary>
        [Label("机器配置")]
        public static readonly Property<MachineConfig?> MachineConfigProperty = P<SecurityViewModel>.Register(e => e.MachineConfig);
        [Label("检验员号")]
        public static readonly Property<string> InspectorNoProperty = P<SecurityViewModel>.Register(e => e.InspectorNo);
        /// <summary>
        /// Besides being required before a host code is accepted, its presence decides whether
        /// queued print jobs include the product certificate.
        /// </summary>
        [Label("合格证日期")]
        public static readonly Property<DateTime?> QualifiedDateProperty = P<SecurityViewModel>.Register(e => e.QualifiedDate);
        [Label("客户名/备注")]
        public static readonly Property<string> CustomerRemarkProperty = P<SecurityViewModel>.Register(e => e.CustomerRemark);
        /// <summary>
        /// Read by the print thread when a queued job runs. Batch printing from Submit ignores it
        /// and never prints warranty cards.
        /// </summary>
        [Label("打印保修卡")]
        public static readonly Property<bool> IsPrintRepairCardProperty = P<SecurityViewModel>.Register(e => e.IsPrintRepairCard);
        /// <summary>
        /// When on, a scanned host code need not belong to the work order, SecurityCode is
        /// overwritten with the host code on every record update, and slot 7 is left out of both
        /// duplicate checks because it holds that copy.
        /// </summary>
        [Label("工作尖模式")]
        public static readonly Property<bool> WorkModeProperty = P<SecurityViewModel>.Register(e => e.WorkMode);
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<SecurityViewModel>.RegisterRefId<double>(e => e.ProcessId);
        public static readonly RefEntityProperty<Process> ProcessProperty = P<SecurityViewModel>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// Holds the id of the enterprise found for the workstation's resource code (0 when none),
        /// not the workcell's resource id. LoadEquipParamList and RefreshLoadItem require it.
        /// </summary>
        [Label("资源Id")]
        public static readonly Property<double?> ResourceIdProperty = P<SecurityViewModel>.Register(e => e.ResourceId);
        /// <summary>
        /// Loaded from the server in LoadWorkOrderInfo and incremented locally after each
        /// single-row Submit.
        /// </summary>
        [Label("累计报工数")]
        public static readonly Property<decimal> ReportQtyProperty = P<SecurityViewModel>.Register(e => e.ReportQty);

        [Label("Made in China(底座)")]
        public static readonly Property<bool> MadeInChinaProperty = P<SecurityViewModel>.Register(e => e.MadeInChina);
        [Label("MadeInChina(彩盒)")]
        public static readonly Property<bool> MadeInChinaForBoxProperty = P<SecurityViewModel>.Register(e => e.MadeInChinaForBox);
        [Label("MadeInChina(合格证)")]
        public static readonly Property<bool> MadeInChinaForQualifiedProperty = P<SecurityViewModel>.Register(e => e.MadeInChinaForQualified);
        /// <summary>
        /// Setting a date recomputes ManufactureDate through OnManufactureChange. Setting null
        /// leaves ManufactureDate as it was.
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> ManufactureSelectionDateProperty = P<SecurityViewModel>.Register(e => e.ManufactureSelectionDate, (s, e) => (s as SecurityViewModel).OnManufactureChange(e));
        [Label("批号")]
        public static readonly Property<string> BatchNoProperty = P<SecurityViewModel>.Register(e => e.BatchNo);
        [Label("生产日期")]
        public static readonly Property<string> ManufactureDateProperty = P<SecurityViewModel>.Register(e => e.ManufactureDate);
        [Label("失效日期")]
        public static readonly Property<string> ExpiringDateProperty = P<SecurityViewModel>.Register(e => e.ExpiringDate);
        /// <summary>
        /// When on, a completed host code neither queues a print job nor marks the record
        /// WasPrinted. Printing then comes only from Submit's BatchPrint.
        /// </summary>
        [Label("批量打印")]
        public static readonly Property<bool> BatchPrintModelProperty = P<SecurityViewModel>.Register(e => e.BatchPrintModel);
        [Label("机器型号")]
        public static readonly Property<string> UdiModelProperty = P<SecurityViewModel>.Register(e => e.UdiModel);


        /// <summary>
        /// This loader and the loaders below return new empty lists. Rows come from
        /// ReloadWoSecurityList and the Load methods, not from the loader.
        /// </summary>
        public static readonly ListProperty<EntityList<WOSecurity>> WoSecurityListProperty
                                           = P<SecurityViewModel>.RegisterList(e => e.WoSecurityList,
                                           new ListPropertyMeta()
                                           {
                                               HasManyType = HasManyType.AggregationChildren,
                                               DataProvider = new ListLoaderProvider(_ => new EntityList<WOSecurity>())
                                           });

        [Label("防伪手柄录入规则")]
        public static readonly IRefIdProperty WOSecurityHandleRuleIdProperty = P<SecurityViewModel>.RegisterRefId<double>(e => e.WOSecurityHandleRuleId);
        public static readonly RefEntityProperty<WOSecurityHandleRule> WOSecurityHandleRuleProperty = P<SecurityViewModel>.RegisterRef(e => e.WOSecurityHandleRule, WOSecurityHandleRuleIdProperty);
        /// <summary>
        /// Guard for one OnBarcodeChanged run; a scan that arrives while it is set is rejected with
        /// an error.
        /// </summary>
        [Label("是否运行")]
        public static readonly Property<bool> IsRuningProperty = P<SecurityViewModel>.Register(e => e.IsRuning);
        /// <summary>
        /// Cursor row: index into both WoSecurityList and InputMatrix.
        /// </summary>
        [Label("当前录入行")]
        public static readonly Property<int> CurRowIndexProperty = P<SecurityViewModel>.Register(e => e.CurRowIndex);
        /// <summary>
        /// Cursor slot, 0 to 8.
        /// </summary>
        [Label("当前录入列")]
        public static readonly Property<int> CurColumnIndexProperty = P<SecurityViewModel>.Register(e => e.CurColumnIndex);
        /// <summary>
        /// Set by FindNextCanInputCell when the cursor reaches the bottom-right cell.
        /// OnBarcodeChanged then submits or resets, and Reset clears it.
        /// </summary>
        [Label("录入完毕")]
        public static readonly Property<bool> IsScanFinishProperty = P<SecurityViewModel>.Register(e => e.IsScanFinish);

        /// <summary>
        /// Filled by LoadEquipParamList. Selected entries (IsSelect) are sent as tasks with each
        /// report, and their fail lists supply the poor quantity.
        /// </summary>
        public static readonly ListProperty<EntityList<CYVIVO.MES.ProcessEquipParams.ProcessEquipParamViewModel>> EquipParamListProperty =
                                   P<SecurityViewModel>.RegisterList(e => e.EquipParamList,
                                   new ListPropertyMeta()
                                   {
                                       HasManyType = HasManyType.AggregationChildren,
                                       DataProvider = new ListLoaderProvider((Entity DispatchTask) =>
                                       {
                                           return new EntityList<CYVIVO.MES.ProcessEquipParams.ProcessEquipParamViewModel>();
                                       })
                                   });

        public static readonly ListProperty<EntityList<CYVIVO.MES.FailProcess.FailProcessRecord>> FailProcessRecordListProperty
                                   = P<SecurityViewModel>.RegisterList(e => e.FailProcessRecordList,
                                       new ListPropertyMeta()
                                       {
                                           HasManyType = HasManyType.AggregationChildren,
                                           DataProvider = new ListLoaderProvider((Entity DispatchTask) =>
                                           {
                                               return new EntityList<CYVIVO.MES.FailProcess.FailProcessRecord>();
                                           })
                                       });


        [Label("上料信息")]
        public static readonly ListProperty<EntityList<CYVIVO.MES.LoadItems.ViewModels.LoadItemViewModel>> LoadItemListProperty
                                   = P<SecurityViewModel>.RegisterList(e => e.LoadItemList,
                                   new ListPropertyMeta()
                                   {
                                       HasManyType = HasManyType.AggregationChildren,
                                       DataProvider = new ListLoaderProvider((Entity DispatchTask) =>
                                       {
                                           return new EntityList<CYVIVO.MES.LoadItems.ViewModels.LoadItemViewModel>();
                                       })
                                   });

        #region
        /// <summary>
        /// The values are distinct powers of two, but the shown code uses them only as separate
        /// keys and params entries. WarrantyCard has no template entry in ValidationTemplateEnable,
        /// so it is never checked there.
        /// </summary>
        public enum PrintType
        {
            Bottom = 1,         // 底部标签
            OutPackage = 2,     // 外包装箱
            ProductCert = 4,    // 产品合格证
            WarrantyCard = 8,   // 保修卡
        }
        #endregion


       
        /// <summary>
        /// Rows waiting to be submitted one at a time by the timer, filled by AddUIReportJob when a
        /// row is completed in horizontal mode. Accessed only under _uiQueueLock.
        /// </summary>
        private Queue<WOSecurity> _uiReportQueue = null;
        private object _uiQueueLock = null;
        private DispatcherTimer _reportTimer = null;

        /// <summary>
        /// Static, so all instances of this view model share it: the InputDetail and finish
        /// handling of one scan never overlaps with another instance's.
        /// </summary>
        private static object _lock = new object();

        public double? ProductDIViewModelId
        {
            get { return (double?)GetRefId(ProductDIViewModelIdProperty); }
            set { SetRefId(ProductDIViewModelIdProperty, value); }
        }

        public CYVIVO.Packages.ProductDIViewModel ProductDIViewModel
        {
            get { return GetRefEntity(ProductDIViewModelProperty); }
            set { SetRefEntity(ProductDIViewModelProperty, value); }
        }

        public LangType? LangType
        {
            get { return GetProperty(LangTypeProperty); }
            set { SetProperty(LangTypeProperty, value); }
        }

        public MachineConfig? MachineConfig
        {
            get { return GetProperty(MachineConfigProperty); }
            set { SetProperty(MachineConfigProperty, value); }
        }

        public string InspectorNo
        {
            get { return GetProperty(InspectorNoProperty); }
            set { SetProperty(InspectorNoProperty, value); }
        }

        public DateTime? QualifiedDate
        {
            get { return GetProperty(QualifiedDateProperty); }
            set { SetProperty(QualifiedDateProperty, value); }
        }

        public string CustomerRemark
        {
            get { return GetProperty(CustomerRemarkProperty); }
            set { SetProperty(CustomerRemarkProperty, value); }
        }

        public bool IsPrintRepairCard
        {
            get { return GetProperty(IsPrintRepairCardProperty); }
            set { SetProperty(IsPrintRepairCardProperty, value); }
        }

        public bool WorkMode
        {
            get { return GetProperty(WorkModeProperty); }
            set { SetProperty(WorkModeProperty, value); }
        }

        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        public double? ResourceId
        {
            get { return GetProperty(ResourceIdProperty); }
            set { SetProperty(ResourceIdProperty, value); }
        }

        public decimal ReportQty
        {
            get { return GetProperty(ReportQtyProperty); }
            set { SetProperty(ReportQtyProperty, value); }
        }

        public bool MadeInChina
        {
            get { return GetProperty(MadeInChinaProperty); }
            set { SetProperty(MadeInChinaProperty, value); }
        }

        public bool MadeInChinaForBox
        {
            get { return GetProperty(MadeInChinaForBoxProperty); }
            set { SetProperty(MadeInChinaForBoxProperty, value); }
        }

        public bool MadeInChinaForQualified
        {
            get { return GetProperty(MadeInChinaForQualifiedProperty); }
            set { SetProperty(MadeInChinaForQualifiedProperty, value); }
        }

        public DateTime? ManufactureSelectionDate
        {
            get { return GetProperty(ManufactureSelectionDateProperty); }
            set { SetProperty(ManufactureSelectionDateProperty, value); }
        }

        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }

        public string ManufactureDate
        {
            get { return GetProperty(ManufactureDateProperty); }
            set { SetProperty(ManufactureDateProperty, value); }
        }

        public string ExpiringDate
        {
            get { return GetProperty(ExpiringDateProperty); }
            set { SetProperty(ExpiringDateProperty, value); }
        }

        public bool BatchPrintModel
        {
            get { return GetProperty(BatchPrintModelProperty); }
            set { SetProperty(BatchPrintModelProperty, value); }
        }

        public string UdiModel
        {
            get { return GetProperty(UdiModelProperty); }
            set { SetProperty(UdiModelProperty, value); }
        }

        /// <summary>
        /// Checkbox state chosen by the user: one bool per slot saying whether it is enabled, and
        /// one nullable count per slot read by JumpNextNum, where null counts as 1.
        /// </summary>
        public InputInfoViewModel InputInfo
        {
            get; set;
        }
        public EntityList<WOSecurity> WoSecurityList
        {
            get
            {
                return GetLazyList(WoSecurityListProperty);
            }
        }

        public double? WOSecurityHandleRuleId
        {
            get
            {
                return (double?)GetRefNullableId(WOSecurityHandleRuleIdProperty);
            }
            set
            {
                SetRefNullableId(WOSecurityHandleRuleIdProperty, value);
            }
        }

        public WOSecurityHandleRule WOSecurityHandleRule
        {
            get
            {
                return GetRefEntity(WOSecurityHandleRuleProperty);
            }
            set
            {
                SetRefEntity(WOSecurityHandleRuleProperty, value);
            }
        }

        public bool IsRuning
        {
            get
            {
                return GetProperty(IsRuningProperty);
            }
            set
            {
                SetProperty(IsRuningProperty, value);
            }
        }

        public int CurRowIndex
        {
            get { return GetProperty(CurRowIndexProperty); }
            set { SetProperty(CurRowIndexProperty, value); }
        }

        public int CurColumnIndex
        {
            get { return GetProperty(CurColumnIndexProperty); }
            set { SetProperty(CurColumnIndexProperty, value); }
        }

        public bool IsScanFinish
        {
            get { return GetProperty(IsScanFinishProperty); }
            set { SetProperty(IsScanFinishProperty, value); }
        }

        public EntityList<CYVIVO.MES.ProcessEquipParams.ProcessEquipParamViewModel> EquipParamList
        {
            get
            {
                return GetLazyList(EquipParamListProperty);
            }
        }

        public EntityList<CYVIVO.MES.FailProcess.FailProcessRecord> FailProcessRecordList
        {
            get
            {
                return GetLazyList(FailProcessRecordListProperty);
            }
        }

        public EntityList<CYVIVO.MES.LoadItems.ViewModels.LoadItemViewModel> LoadItemList
        {
            get
            {
                return GetLazyList(LoadItemListProperty);
            }
        }

        /// <summary>
        /// Rows of nine flags; InputMatrix[row][slot] true means the cursor may stop there. Every
        /// row gets the same flags from InputInfo in UpdateInputMatrix.
        /// </summary>
        public List<List<bool>> InputMatrix
        {
            get; set;
        }
        #endregion


        private void InitReportQueueOnUIThread()
        {
            // 在UI线程初始化队列和锁
            _uiReportQueue = new Queue<WOSecurity>();
            _uiQueueLock = new Object();

            // 初始化定时器（WPF中的DispatcherTimer，或WinForms中的System.Windows.Forms.Timer）
            _reportTimer = new DispatcherTimer();
            // Each tick submits at most three rows, so this spacing caps throughput at about 15
            // rows per second while keeping each tick short on the UI thread.
            _reportTimer.Interval = TimeSpan.FromMilliseconds(200); // 每200毫秒处理一批
            _reportTimer.Tick += ProcessUIReportQueue;
            _reportTimer.Start();

        }

        /// <summary>
        /// The lock pairs with the one in ProcessUIReportQueue, which dequeues from the timer.
        /// </summary>
        private void AddUIReportJob(WOSecurity woSecurity)
        {
                lock (_uiQueueLock)
                {
                    _uiReportQueue.Enqueue(woSecurity);
                }
        }

        /// <summary>
        /// Timer tick on the UI thread. Example: with five rows queued, this tick handles three and
        /// the next handles two. Each row goes through Submit separately, so a failure is logged
        /// and shown while the rest of the batch continues.
        /// </summary>
        private void ProcessUIReportQueue(object sender, EventArgs e)
        {
            if (_isProcessingReport) return;

            List<WOSecurity> currentBatch = new List<WOSecurity>();

            // 快速取出最多3个任务
            lock (_uiQueueLock)
            {
                while (currentBatch.Count < 3 && _uiReportQueue.Count > 0)
                {
                    currentBatch.Add(_uiReportQueue.Dequeue());
                }
            }

            if (currentBatch.Count > 0)
            {
                _isProcessingReport = true;
                try
                {
                    foreach (var woSecurity in currentBatch)
                    {
                        try
                        {
                            // Single-row submit. On success only ReportQty grows and the grid is
                            // left as it is, because the other rows are still being scanned.
                            Submit(true, woSecurity);
                        }
                        catch (Exception ex)
                        {
                            AppRuntime.Logger.Error($"防伪采集报工失败：{woSecurity?.HostCodeStr}", ex);
                            ShowError(ex.InnerException?.Message ?? ex.Message);
                        }
                    }
                }
                finally
                {
                    _isProcessingReport = false;
                }
            }
        }

        /// <summary>
        /// The whole pipeline for one scanned barcode. When the handler is reached with an empty
        /// Barcode, as after the clearing below, it stops at the emptiness check.
        /// </summary>
        protected override void OnBarcodeChanged(ManagedPropertyChangedEventArgs e)
        {
            // Unsaved fail records block scanning, and the barcode is discarded, not kept for
            // later.
            if (!CheckFailProcessRecord())
            {
                Barcode = "";
                return;
            }

            if (StringExtension.IsNullOrEmpty(Barcode)) return;

            // The grid needs rows from ReloadWoSecurityList before anything can be written into
            // it.
            if (!WoSecurityList.IsNotEmpty())
            {
                ShowError("请录入信息");
                return;
            }

            try
            {
                // Every return from here on goes through finally, which clears Barcode and
                // IsRuning.
                if (IsRuning)
                {
                    ShowError("请等待上一个条码执行结束后再扫描");
                    return;
                }
                IsRuning = true;
                ClearInfos();
                var workcell = GetWorkcell();
                if (WorkOrder == null)
                {
                    ShowError("工单不能为空。".L10N());
                    return;
                }
                if (MachineConfig == null)
                {
                    ShowError("机器配置不能为空。".L10N());
                    return;
                }
                if (LangType == null)
                {
                    ShowError("区分类型不能为空。".L10N());
                    return;
                }
                lock (_lock)
                {
                    InputDetail(Barcode, workcell);
                    // InputDetail has already moved the cursor, so gold marks the next cell to
                    // scan. After a partial multi-scan the cursor has not moved, so the same cell
                    // stays marked.
                    HighlightCell(Brushes.Gold);
                    // In vertical mode rows fill column by column, so no row is complete until the
                    // grid is, and the whole grid is submitted here. In horizontal mode each row
                    // was queued when it was finished, so the grid is only cleared and refilled
                    // with blank rows.
                    if (IsScanFinish)
                    {
                        if (IsVerticalInput)
                        {
                            if (WorkOrder != null)
                            {
                                Submit(false);
                            }
                        }
                        else
                        {
                            // Queued on the main thread instead of run inline.
                            ClientRuntime.MainThread.InvokeAsync(() =>
                            {
                                Reset();
                                ReloadWoSecurityList();
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message when one exists.
                ShowError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                Barcode = null;
                IsRuning = false;
            }
        }


        /// <summary>
        /// Rebuilds the view's format conditions from ReportResultStyle plus one condition. That
        /// condition paints only the cell in the cursor slot's column, in the row whose Id equals
        /// WoSecurityList[CurRowIndex].Id. It runs synchronously on the grid's dispatcher.
        /// </summary>
        private void HighlightCell(Brush backgroundBrush)
        {
            if (Control == null) throw new ValidationException("请先录入信息");

            Control.Dispatcher.Invoke(() =>
            {
                var view = Control.View as TableView;
                GridColumn column = GetVisibleColumn(view.VisibleColumns);
                // When the cursor slot has no grid column, the previous highlight stays, because
                // this return comes before the conditions are cleared.
                if (column == default) return;

                view.FormatConditions.Clear();
                view.FormatConditions.AddRange(ReportResultStyle);
                FormatCondition formatCondition = new FormatCondition()
                {
                    FieldName = column.FieldName,
                    ApplyToRow = false,
                    Expression = string.Format("[Id] = {0}", WoSecurityList[CurRowIndex].Id),
                    Format = new Format() { Background = backgroundBrush }
                };
                view.FormatConditions.Add(formatCondition);

            });
        }

        private void SetReportResultColor(bool successful)
        {
        }

        /// <summary>
        /// Maps the cursor slot to a grid column by its position among the enabled slots of the
        /// cursor row. This relies on the visible columns appearing in slot order, one per enabled
        /// slot. Example: with enabled slots {1, 2, 7} and CurColumnIndex 7, the position is 2, so
        /// the result is gridColumns[2]; a disabled cursor slot gives null.
        /// </summary>
        private GridColumn GetVisibleColumn(IList<GridColumn> gridColumns, bool resultColumn = false)
        {
            // 获取符合条件（Value为true）的索引和Value的值
            var trueIndexedValues = InputMatrix[CurRowIndex].Select((value, index) => new { Value = value, Index = index }).Where(x => x.Value).ToList();
            // 获取与search索引相同的元素的Value值
            var result = trueIndexedValues.FirstOrDefault(x => x.Index == (resultColumn ? 9 : CurColumnIndex));
            if (result != null)
                return gridColumns[trueIndexedValues.IndexOf(result)];

            return null;


        }

        /// <summary>
        /// Acts only on non-null dates, recomputing ManufactureDate from the new value.
        /// </summary>
        public void OnManufactureChange(ManagedPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                LoadManufactureDate((DateTime?)(e.NewValue));
            }
        }

        /// <summary>
        /// Looks through every fail item of every equipment-parameter entry, selected or not, and
        /// refuses to continue when any item with an ItemId has unsaved changes.
        /// </summary>
        public virtual bool CheckFailProcessRecord()
        {
            if (EquipParamList.SelectMany(t => t.FailList).Where(t => t != null && t.ItemId != null).Any(t => t.IsDirty))
            {
                ShowError("存在不良记录未提交，请处理！".L10N());
                return false;
            }

            return true;
        }
        /// <summary>
        /// 输入 界面勾选框 输入状态矩阵
        /// </summary>
        /// <param name="input"></param>
        public void UpdateInputMatrix(InputInfoViewModel input, bool useDefaultValue = true)
        {
            // Builds the matrix only when it is empty: 10 rows when useDefaultValue is true,
            // otherwise one per visible grid row, each with nine enabled slots. The 10 matches the
            // default number of blank rows from ReloadWoSecurityList. An existing matrix keeps its
            // row count and only has its flags refreshed.
            if (InputMatrix.IsNullOrEmpty())
            {
                for (int i = 0; i < (useDefaultValue ? 10 : RowCount); i++)
                {
                    InputMatrix.Add(new List<bool>());
                    for (int j = 0; j < ColumnCount; j++)
                    {
                        InputMatrix[i].Add(true);
                    }
                }
            }

            // Every row receives the same flags from InputInfo; each enum cast picks the slot for
            // one checkbox.
            foreach (var list in InputMatrix)
            {
                list[(int)(InputEnum.RelationCode3)] = input.RelationCode3;
                list[(int)(InputEnum.MainNo)] = input.MainNo;
                list[(int)(InputEnum.Handler1)] = input.Handler1;
                list[(int)(InputEnum.Handler2)] = input.Handler2;
                list[(int)(InputEnum.RelationCode1)] = input.RelationCode1;
                list[(int)(InputEnum.RelationCode2)] = input.RelationCode2;
                list[(int)(InputEnum.InnerCode)] = input.InnerCode;
                list[(int)(InputEnum.SecurityCode)] = input.SecurityCode;
                list[(int)(InputEnum.AdditionalAccessories)] = input.AdditionalAccessories;
            }
        }

        /// <summary>
        /// Binds the sending grid to WoSecurityList and drops any format conditions its view
        /// already had.
        /// </summary>
        private void GetControl(object sender, EventArgs e)
        {
            PagingGridControl param = sender as PagingGridControl;
            param.ItemsSource = WoSecurityList;
            var view = param.View as TableView;
            view.FormatConditions.Clear();
        }

        /// <summary>
        /// Display names for slots 0 to 8 in slot order, used in the duplicate-scan messages.
        /// </summary>
        static readonly string[] ColumnLabels = { "球管/脚踏号", "主机号", "一类手柄号", "二类手柄号", "三类手柄号/弯机号", "马达号", "内置码", "防伪码", "额外配件" };

        /// <summary>
        /// 输入 单条信息
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="workcell"></param>
        private void InputDetail(string barcode, Workcell workcell)
        {
            if (InputMatrix.IsNullOrEmpty()) throw new ValidationException("请先点击录入信息".L10N());

            // If the cursor is on a disabled slot, for example after the checkboxes changed, it
            // first moves to the next enabled one, and the barcode goes there.
            if (!InputMatrix[CurRowIndex][CurColumnIndex])
            {
                FindNextCanInputCell();
            }

            int curColumnIndex = CurColumnIndex;
            int curRowIndex = CurRowIndex;
            InputInfoViewModel input = InputInfo;

            // Matrix rows beyond the end of WoSecurityList cannot hold data, so a scan there is
            // ignored without an error.
            if (WoSecurityList.Count <= curRowIndex)
                return;

            var data = WoSecurityList[curRowIndex];
            // The host-code checks run on every scan into slot 1, including each partial scan of a
            // multi-scan host code.
            if (curColumnIndex == 1)
                OnInputHostCodeStr(WorkOrder, barcode);

            // All checks run before SetScanNum, so a rejected barcode is neither stored nor
            // counted toward the slot's required scans.
            ValidationSecurityCode(barcode, curColumnIndex);

            ValidationHandle(barcode, curColumnIndex);

            ValidationDuplicateInRow(data, barcode, curColumnIndex);
            ValidationDuplicateInColumn(barcode, curRowIndex, curColumnIndex);

            SetScanNum(curColumnIndex);
            // False means the slot still needs more scans. The method returns with the cursor and
            // ScanDict unchanged, so the next scan appends to the same slot.
            bool isAdd = SetDataValue(data, curColumnIndex, barcode, input);

            if (!isAdd)
                return;

            // A host code is reported only once its slot is complete. scQty counts host codes
            // reported but not yet queued for submission, and it is passed to ValidaTaskReport.
            if (curColumnIndex == 1)
            {
                try
                {
                    scQty++;

                    AfterInputHostCodeStr(WorkOrder, data, scQty);
                }
                catch (Exception ex)
                {
                    // On a failed report the slot is rolled back. Forcing the count to 1 makes
                    // SetDataValue overwrite instead of append, which writes null into
                    // HostCodeStr, and clearing ScanDict restarts the count for the next scan.
                    ScanDict[curColumnIndex] = 1;
                    SetDataValue(data, curColumnIndex, null, input);
                    ScanDict.Clear();
                    throw ex;
                }
            }

            // In horizontal mode a row is done once no enabled slot follows the cursor, and it is
            // then queued for the report timer. Example: with slots 1 and 7 enabled, scanning slot
            // 7 completes the row.
            if (!IsVerticalInput && IsLastColumn(InputMatrix[curRowIndex]))
            {
                AddUIReportJob(WoSecurityList[curRowIndex]);
                if (scQty != 0)
                    scQty--;
            }

            // Clearing ScanDict after the move makes the next slot start counting from 1.
            FindNextCanInputCell();
            ScanDict.Clear();
        }

        /// <summary>
        /// Counts scans per slot since that slot was last completed. ScanDict is cleared after each
        /// completed slot, after a rollback, on Reset and in ResetDataWhenWorkOrderChange.
        /// </summary>
        private void SetScanNum(int curColumnIndex)
        {
            if (ScanDict.ContainsKey(curColumnIndex))
            {
                ScanDict[curColumnIndex] = ScanDict[curColumnIndex] + 1;
            }
            else
            {
                ScanDict.Add(curColumnIndex, 1);
            }
        }

        /// <summary>
        /// Number of scans a slot needs before it counts as filled, taken from the per-slot counts
        /// in InputInfo. A null count means 1. An index outside 0 to 8 yields 0, which no scan
        /// count equals.
        /// </summary>
        private int JumpNextNum(int column)
        {
            int result = 0;
            switch (column)
            {
                case 0:
                    result = InputInfo.RelationCode3Num ?? 1;
                    break;
                case 1:
                    result = InputInfo.MainNoNum ?? 1;
                    break;
                case 2:
                    result = InputInfo.Handler1Num ?? 1;
                    break;
                case 3:
                    result = InputInfo.Handler2Num ?? 1;
                    break;
                case 4:
                    result = InputInfo.RelationCode1Num ?? 1;
                    break;
                case 5:
                    result = InputInfo.RelationCode2Num ?? 1;
                    break;
                case 6:
                    result = InputInfo.InnerCodeNum ?? 1;
                    break;
                case 7:
                    result = InputInfo.SecurityCodeNum ?? 1;
                    break;
                case 8:
                    result = InputInfo.AdditionalAccessoriesNum ?? 1;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Checks only the slots to the right of the cursor, so it must run before the cursor
        /// moves. Example: with flags enabled at 1 and 7, the cursor at 1 gives false and the
        /// cursor at 7 gives true.
        /// </summary>
        private bool IsLastColumn(List<bool> inputMatrix)
        {
            for (int i = CurColumnIndex + 1; i < inputMatrix.Count; i++)
            {
                if (inputMatrix[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 验证球管号
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="curColumnIndex"></param>
        private static void ValidationPipePrint(string barcode, int curColumnIndex)
        {
            if (curColumnIndex == 0)
            {
                if (StringExtension.IsNullOrEmpty(barcode))
                {
                    throw new ValidationException("球管号不能为空".L10N());
                }
            }
        }

        /// <summary>
        /// 验证防伪码
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="curColumnIndex"></param>
        /// <exception cref="ValidationException"></exception>
        private static void ValidationSecurityCode(string barcode, int curColumnIndex)
        {
            // Slot 7 only. long.TryParse rejects letters, decimals and values beyond the long
            // range: "12A" and a 20-digit code without leading zeros both fail, while "00123"
            // passes. The code must also be absent from stored records.
            if (curColumnIndex == 7)
            {
                if (!long.TryParse(barcode, out long code))
                {
                    throw new ValidationException("防伪码录入错误，应为纯数字".L10N());
                }
                if (CYVIVO.AppRuntime.Service.Resolve<SecurityController>().ExistByCode(barcode))
                {
                    throw new ValidationException(("防伪码【" + barcode + "】已存在，请重新扫描").L10N());
                }
            }
        }

        // 验证手柄号
        private void ValidationHandle(string barcode, int curColumnIndex)
        {
            // Slots 2 and 3 only. Each part of the rule is optional: an empty Prefix or Suffix and
            // a null Length are not checked, and any failing part throws one message that lists
            // the whole rule. Example: Prefix "H" with Length 8 accepts "H1234567" and rejects
            // "H123". The stored-record check then differs by slot: ExistByHandle for 2,
            // ExistByHandleB for 3.
            if (curColumnIndex == 2 || curColumnIndex == 3)
            {
                var error = false;
                //验证手柄规则
                if (WOSecurityHandleRule != null)
                {
                    if (StringExtension.IsNotEmpty(WOSecurityHandleRule.Prefix) && !barcode.StartsWith(WOSecurityHandleRule.Prefix))
                    {
                        error = true;
                    }
                    if (StringExtension.IsNotEmpty(WOSecurityHandleRule.Suffix) && !barcode.EndsWith(WOSecurityHandleRule.Suffix))
                    {
                        error = true;
                    }
                    if (WOSecurityHandleRule.Length != null && barcode.Length != WOSecurityHandleRule.Length)
                    {
                        error = true;
                    }

                    if (error)
                    {
                        throw new ValidationException(string.Format("校验失败，手柄录入规则：{0}-{1}-{2}", WOSecurityHandleRule.Prefix, WOSecurityHandleRule.Suffix, WOSecurityHandleRule.Length).L10N());
                    }
                }
                if (curColumnIndex == 2)
                {
                    if (CYVIVO.AppRuntime.Service.Resolve<SecurityController>().ExistByHandle(barcode))
                    {
                        throw new ValidationException(("手柄【" + barcode + "】已存在，请重新扫描").L10N());
                    }
                }
                if (curColumnIndex == 3)
                {
                    if (CYVIVO.AppRuntime.Service.Resolve<SecurityController>().ExistByHandleB(barcode))
                    {
                        throw new ValidationException(("手柄【" + barcode + "】已存在，请重新扫描").L10N());
                    }
                }

            }
        }

        /// <summary>
        /// 获取WoSecurity属性值
        /// </summary>
        /// <param name="data"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        private static string GetDataValue(WOSecurity data, int columnIndex)
        {
            // Slot-to-property map used by both duplicate checks; it must stay in step with the
            // switch in SetDataValue.
            switch (columnIndex)
            {
                case 0: return data.UnionCodeC;
                case 1: return data.HostCodeStr;
                case 2: return data.HandleCodeStr;
                case 3: return data.HandleCodeStrB;
                case 4: return data.UnionCodeA;
                case 5: return data.UnionCodeB;
                case 6: return data.HideCode;
                case 7: return data.SecurityCode;
                case 8: return data.AccessoriesSn;
                default: return null;
            }
        }

        /// <summary>
        /// Compares the trimmed barcode, ordinally and case-sensitively, with every '/'-separated
        /// code already stored in this row, so a slot holding "A1/A2" rejects "A2". A match in the
        /// cursor's own slot gives the "already scanned" message; a match in another slot names
        /// both slots. Whitespace-only input is skipped.
        /// </summary>
        private void ValidationDuplicateInRow(WOSecurity data, string barcode, int curColumnIndex)
        {
            string code = barcode?.Trim();
            if (StringExtension.IsNullOrEmpty(code)) return;
            for (int i = 0; i < ColumnCount; i++)
            {
                // In WorkMode slot 7 holds a copy of the host code, so it is not compared.
                if (i == 7 && WorkMode)
                    continue;
                string dataValue = GetDataValue(data, i);
                if (StringExtension.IsNullOrEmpty(dataValue))
                    continue;
                bool isDuplicate = dataValue.Split('/')
                                          .Count(t => string.Equals(t.Trim(), code, StringComparison.Ordinal)) > 0;
                if (!isDuplicate) continue;
                if (i == curColumnIndex)
                    throw new ValidationException("条码【{0}】在【{1}】已扫描过，请勿重复扫描".L10nFormat(code, ColumnLabels[i]));
                throw new ValidationException("条码【{0}】已扫描到【{1}】，不能与【{2}】重复".L10nFormat(code, ColumnLabels[i], ColumnLabels[curColumnIndex]));
            }
        }

        /// <summary>
        /// Looks for the same code in the cursor slot of every other row; the cursor row itself is
        /// covered by ValidationDuplicateInRow. Row numbers in the message are 1-based.
        /// </summary>
        private void ValidationDuplicateInColumn(string barcode, int curRowIndex, int curColumnIndex)
        {
            string code = barcode?.Trim();
            if (StringExtension.IsNullOrEmpty(code)) return;
            if (curColumnIndex == 7 && WorkMode)
                return;
            for (int i = 0; i < WoSecurityList.Count; i++)
            {
                if (i == curRowIndex) continue;
                var value = GetDataValue(WoSecurityList[i], curColumnIndex);
                if (StringExtension.IsNullOrEmpty(value)) continue;
                if (value.Split('/')
                         .Count(t => string.Equals(t.Trim(), code, StringComparison.Ordinal)) > 0)
                    throw new ValidationException("条码【{0}】在第{1}行的【{2}】已扫描过，请勿重复扫描".L10nFormat(code, i + 1, ColumnLabels[curColumnIndex]));
            }
        }

        /// <summary>
        /// Unless WorkMode is on, the barcode must exist for this work order. The remaining checks
        /// collect every problem into one message, joined without separators, so all missing header
        /// fields are reported at once.
        /// </summary>
        private void OnInputHostCodeStr(CYVIVO.MES.WorkOrders.WorkOrder workOrder, string barcode)
        {
            if (!WorkMode)
            {
                var result = CYVIVO.AppRuntime.Service.Resolve<CYVIVO.Barcodes.BarcodeController>().Exists(barcode, workOrder.Id);
                if (!result)
                {
                    throw new ValidationException("扫描的SN（主机号）{0}不属于当前工单[{1}]".L10nFormat(barcode, workOrder.No));
                }
            }

            string errorMsg = string.Empty;
            if (workOrder.Resource?.SecurityDepartment == null || workOrder.Resource?.SecurityDepartment == "")
                errorMsg += "生产部门不能为空".L10N();
            if (UdiModel == null)
                errorMsg += "机器型号不能为空".L10N();
            if (ProductDIViewModel == null)
                errorMsg += "DI码不能为空".L10N();
            if (MachineConfig == null)
                errorMsg += "机器配置不能为空".L10N();
            if (LangType == null)
                errorMsg += "区分类型不能为空".L10N();
            if (StringExtension.IsNullOrEmpty(InspectorNo))
                errorMsg += "检验员号不能为空".L10N();
            if (!QualifiedDate.HasValue)
                errorMsg += "合格证日期不能为空".L10N();
            if (!ManufactureSelectionDate.HasValue)
                errorMsg += "生产日期不能为空".L10N();
            // Compares the trimmed barcode with whole HostCodeStr values, so a stored "A/B" is not
            // matched by "A". The per-part comparison within the grid follows later in
            // ValidationDuplicateInRow and ValidationDuplicateInColumn.
            if (WoSecurityList.Any(t => t.HostCodeStr == barcode.Trim()))
                errorMsg += "主机号不能重复".L10N();
            if (AppRuntime.Service.Resolve<WOSecurityController>().GetExistsWOSecurity(barcode.Trim()))
                errorMsg += "主机号已存在".L10N();

            if (StringExtension.IsNotEmpty(errorMsg))
                throw new ValidationException(errorMsg);
        }
        /// <summary>
        /// Runs once the host-code slot is complete. It reports the task without submitting,
        /// validates the running count scQty on the server, then queues printing unless batch mode
        /// is on. Report failures propagate to InputDetail, which rolls the host code back; only
        /// the print enqueue is caught here.
        /// </summary>
        private void AfterInputHostCodeStr(CYVIVO.MES.WorkOrders.WorkOrder workOrder, WOSecurity data, int scQty)
        {
            BarcodeTaskReport(data, GetWorkcell(), false, false);
            ValidaTaskReport(data, GetWorkcell(), scQty);
            try
            {
                if (!BatchPrintModel)
                    AddPrintJob(data);
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error($"防伪采集采集打印时出现异常.", ex);
                ShowError("防伪采集采集打印时出现异常。原因：" + ex.Message);
            }
        }

        /// <summary>
        /// Used both when scanning (isSubmit false) and by Submit (isSubmit true). The poor
        /// quantity is the sum of PoorQty over the fail items of selected entries marked IsPoor;
        /// for example, two items of 1 and 2 give 3. A dispatch task is started before reporting,
        /// and the returned value is stored in Udi.
        /// </summary>
        protected virtual void BarcodeTaskReport(WOSecurity data, Workcell workcell,
            bool isSubmit = false, bool uploaded = false)
        {
            var tasks = EquipParamList
                .Where(p => p.IsSelect)
                .ToList();
            var failProcessRecords = tasks
            .Where(p => p.IsPoor)
            .ToList();
            AppRuntime.Service.Resolve<IWipTaskReport>()
                .StartDispatchTask(WorkOrder.No, workcell.ProcessId, AppRuntime.IdentityId);
            // Without a chosen production date, database time is used; LoadManufactureDate also
            // refreshes the yyMMdd ManufactureDate.
            if (!ManufactureSelectionDate.HasValue) LoadManufactureDate(Domain.RepositoryFactory.Find<CYVIVO.MES.WorkOrders.WorkOrder>().GetDbTime());
            try
            {
                // Marked successful before the call, so the record sent already carries that
                // result.
                if (isSubmit)
                    data.ReportResult = ReportResult.Successful;

                var udi = AppRuntime.Service.Resolve<WOSecurityController>().SecurityTaskReport(data, ManufactureSelectionDate, data.HostCodeStr,
                    WorkOrder.No, workcell.ProcessId, AppRuntime.IdentityId, workcell.StationId, true, decimal.Parse($"{failProcessRecords.SelectMany(p => p.FailList).Sum(p => p.PoorQty.Value)}"), tasks, isSubmit, isAssembly: uploaded);

                data.Udi = udi;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // The scanning path shows a tip naming Barcode, which still holds the scanned code at
            // this point.
            if (!isSubmit)
            {
                ShowTips("条码[{0}]过站成功".L10nFormat(Barcode));
            }
            else
            {
                data.ReportResult = ReportResult.Successful;
            }
        }

        /// <summary>
        /// Server-side check of scQty, the number of host codes reported and not yet queued, using
        /// the same selected tasks and poor quantity as BarcodeTaskReport. Any exception it raises
        /// reaches InputDetail's rollback of the host code.
        /// </summary>
        public virtual void ValidaTaskReport(WOSecurity data, Workcell workcell, int scQty)
        {
            var tasks = EquipParamList
             .Where(p => p.IsSelect)
             .ToList();
            var failProcessRecords = tasks
            .Where(p => p.IsPoor)
            .ToList();
            AppRuntime.Service.Resolve<WOSecurityController>().ValidaReport(data.HostCodeStr,
                     WorkOrder.No, workcell.ProcessId, AppRuntime.IdentityId, workcell.StationId, scQty, decimal.Parse($"{failProcessRecords.SelectMany(p => p.FailList).Sum(p => p.PoorQty.Value)}"), null);
        }

        /// <summary>
        /// 设置WoSecurity属性值
        /// </summary>
        /// <param name="data"></param>
        /// <param name="curColumnIndex"></param>
        /// <param name="barcode"></param>
        /// <param name="inputConfig"></param>
        private bool SetDataValue(WOSecurity data, int curColumnIndex, string barcode, InputInfoViewModel inputConfig)
        {
            // Returns whether the slot is now complete. The first scan (count 1) overwrites the
            // property and later scans append "/code". Example: with a count of 3, scans X, Y and
            // Z give "X", "X/Y" and "X/Y/Z", and only Z returns true. The header fields after the
            // switch are copied onto the record on every scan.
            int jumpNextNum = JumpNextNum(curColumnIndex);
            // The dictionary indexer throws unless SetScanNum or the rollback in InputDetail has
            // set this slot's count first.
            int scNum = ScanDict[curColumnIndex];
            bool isAdd = jumpNextNum == scNum;
            string dataValue = jumpNextNum > 1 ? $"/{barcode}" : barcode;
            switch (curColumnIndex)
            {
                case 0:
                    if (scNum == 1)
                        data.UnionCodeC = barcode;
                    else
                        data.UnionCodeC += $"/{barcode}";
                    break;
                case 1:
                    if (scNum == 1)
                        data.HostCodeStr = barcode;
                    else
                        data.HostCodeStr += $"/{barcode}";
                    break;
                case 2:
                    if (scNum == 1)
                        data.HandleCodeStr = barcode;
                    else
                        data.HandleCodeStr += $"/{barcode}";
                    break;
                case 3:
                    if (scNum == 1)
                        data.HandleCodeStrB = barcode;
                    else
                        data.HandleCodeStrB += $"/{barcode}";
                    break;
                case 4:
                    if (scNum == 1)
                        data.UnionCodeA = barcode;
                    else
                        data.UnionCodeA += $"/{barcode}";
                    break;
                case 5:
                    if (scNum == 1)
                        data.UnionCodeB = barcode;
                    else
                        data.UnionCodeB += $"/{barcode}";
                    break;
                case 6:
                    if (scNum == 1)
                        data.HideCode = barcode;
                    else
                        data.HideCode += $"/{barcode}";
                    break;
                case 7:
                    if (scNum == 1)
                        data.SecurityCode = barcode;
                    else
                        data.SecurityCode += $"/{barcode}";
                    break;
                case 8:
                    if (scNum == 1)
                        data.AccessoriesSn = barcode;
                    else
                        data.AccessoriesSn += $"/{barcode}";
                    break;
            }

            data.WorkOrderId = WorkOrderId;
            data.LoadProperty(WOSecurity.WorkOrderNoProperty, WorkOrder?.No);
            data.MachineConfig = MachineConfig;
            data.DepartMentName = WorkOrder?.Resource?.SecurityDepartment;
            data.LanguageTypeName = LangType.ToLabel();
            data.LangType = LangType;
            // Text of CreateDate in the current culture's default format.
            data.UnionTime = data.CreateDate.ToString();
            data.InspectorNo = InspectorNo;
            data.QualifiedDate = QualifiedDate;
            data.CustomerRemark = CustomerRemark;
            data.ProdName = WorkOrder?.Product?.Name;
            data.ProdNameEn = WorkOrder?.Product?.EnName;
            // The register info for the product takes precedence for the model name; when it has
            // none, the product's own UdiModel is used. Both lookups are service calls repeated on
            // every scan.
            var registerInfo = CYVIVO.AppRuntime.Service.Resolve<CYVIVO.MES.RegisterInfos.RegisterInfoController>().GetRegisterInfos(WorkOrder?.ProductId ?? 0).FirstOrDefault();
            data.ModelTypeName = string.IsNullOrEmpty(registerInfo?.UdiModel) ? WorkOrder?.Product?.UdiModel : registerInfo?.UdiModel;
            data.UdiModel = AppRuntime.Service.Resolve<WOSecurityController>().GetUdiModelByCode(data.ModelTypeName);
            data.MadeInChina = MadeInChina;
            data.MadeInChinaForBox = MadeInChinaForBox;
            data.MadeInChinaForQualified = MadeInChinaForQualified;
            data.RequestResult = RequestResult.None;
            data.DiCode = ProductDIViewModel?.DiCode;
            data.BatchNo = BatchNo;
            data.ManufactureDate = ManufactureDate;
            data.ProduceDate = ManufactureSelectionDate;

            // In batch mode WasPrinted is left as it was.
            if (!BatchPrintModel)
                data.WasPrinted = true;

            if (WorkMode)
                data.SecurityCode = data.HostCodeStr;
            return isAdd;
        }
        /// <summary>
        /// 设置WoSecurity属性值
        /// </summary>
        /// <param name="data"></param>
        /// <param name="InputInfo"></param>
        private void SetDataValue(WOSecurity data, InputInfoViewModel InputInfo)
        {
            // Refresh at submit time: the same header fields as the per-slot overload, plus
            // ProcessId and StationId from the current workcell. ReportResult is reset to
            // ToBeUploaded, and BarcodeTaskReport replaces it with Successful before reporting.
            var workcell = GetWorkcell();
            data.WorkOrderId = WorkOrderId;
            data.LoadProperty(WOSecurity.WorkOrderNoProperty, WorkOrder?.No);
            data.MachineConfig = MachineConfig;
            data.DepartMentName = WorkOrder?.Resource?.SecurityDepartment;
            data.LanguageTypeName = LangType.ToLabel();
            data.LangType = LangType;
            data.UnionTime = data.CreateDate.ToString();
            data.InspectorNo = InspectorNo;
            data.QualifiedDate = QualifiedDate;
            data.CustomerRemark = CustomerRemark;
            data.ProdName = WorkOrder?.Product?.Name;
            data.ProdNameEn = WorkOrder?.Product?.EnName;
            var registerInfo = CYVIVO.AppRuntime.Service.Resolve<CYVIVO.MES.RegisterInfos.RegisterInfoController>().GetRegisterInfos(WorkOrder?.ProductId ?? 0).FirstOrDefault();
            data.ModelTypeName = string.IsNullOrEmpty(registerInfo?.UdiModel) ? WorkOrder?.Product?.UdiModel : registerInfo?.UdiModel;
            data.UdiModel = AppRuntime.Service.Resolve<WOSecurityController>().GetUdiModelByCode(data.ModelTypeName);
            data.MadeInChina = MadeInChina;
            data.MadeInChinaForBox = MadeInChinaForBox;
            data.MadeInChinaForQualified = MadeInChinaForQualified;
            data.RequestResult = RequestResult.None;
            data.DiCode = ProductDIViewModel?.DiCode;
            data.BatchNo = BatchNo;
            data.ManufactureDate = ManufactureDate;
            data.ProcessId = workcell.ProcessId;
            data.StationId = workcell.StationId;
            data.ProduceDate = ManufactureSelectionDate;
            data.ReportResult = ReportResult.ToBeUploaded;
            if (WorkMode)
                data.SecurityCode = data.HostCodeStr;
        }

        /// <summary>
        /// 找到下一个可输入的单元
        /// </summary>
        private void FindNextCanInputCell()
        {
            // Steps the cursor at most RowCount × ColumnCount times until it lands on an enabled
            // slot. Example: horizontal, 10 rows, only slot 1 enabled; from (0,1) the cursor
            // passes (0,2) to (0,8), then (1,0), and stops at (1,1).
            for (int i = 0; i < RowCount * ColumnCount; i++)
            {
                // Checked before each step, so reaching the bottom-right cell ends the grid in
                // both directions, even when slot 8 is disabled.
                if (CurRowIndex == RowCount - 1 && CurColumnIndex == 8)
                {
                    IsScanFinish = true;
                    return;
                }

                FindNextInputCell();
                if (InputMatrix[CurRowIndex][CurColumnIndex])
                    return;
            }
        }

        /// <summary>
        /// 寻找矩阵表中的下一个可以输入的字段
        /// </summary>
        private void FindNextInputCell()
        {
            // Vertical moves down the column, wrapping from the last row to row 0 of the next
            // slot; with 10 rows, (9,3) becomes (0,4). Horizontal moves along the row, wrapping
            // from slot 8 to slot 0 of the next row; (2,8) becomes (3,0). The bottom-right cell is
            // left unchanged.
            if (CurRowIndex == RowCount - 1 && CurColumnIndex == 8)
            {
            }
            else
            {
                if (IsVerticalInput)
                {
                    if (CurRowIndex == RowCount - 1)
                    {
                        CurRowIndex = 0;
                        CurColumnIndex++;
                    }
                    else
                    {
                        CurRowIndex++;
                    }
                }
                else
                {
                    if (CurColumnIndex == ColumnCount - 1)
                    {
                        CurColumnIndex = 0;
                        CurRowIndex++;
                    }
                    else
                    {
                        CurColumnIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Submits either one row, from the report timer, or every grid row that has a host code
        /// and is not yet Successful. Each row is matched to a stored record by host code to reuse
        /// its Id and states, and rows already Successful there are dropped. SubmitCollect runs
        /// first: its failure marks the whole batch failed and saves each row; otherwise each row
        /// is reported and unprinted records are batch printed.
        /// </summary>
        public virtual void Submit(bool showTip = true,WOSecurity woSecurity = null)
        {
            EntityList<WOSecurity> dataList = null;
            try
            {
                if (woSecurity != null)
                {
                    dataList = new EntityList<WOSecurity>{ woSecurity };
                }
                else
                {
                    dataList = WoSecurityList.Where(t => !(t.ReportResult == ReportResult.Successful))
                                            .Where(p => StringExtension.IsNotEmpty(p.HostCodeStr))
                                            .AsEntityList();
                }

                // Nothing to submit: the grid is still cleared and refilled with blank rows.
                if (!dataList.Any())
                {
                    ClientRuntime.MainThread.InvokeAsync(() =>
                    {
                        Reset();
                        ReloadWoSecurityList();
                    });
                    return;
                }

                var hostCodes = dataList.Select(t => t.HostCodeStr).ToList();
                var exists = AppRuntime.Service.Resolve<SecurityController>().GetByCodes(hostCodes);

                // Rows with a stored record become updates with the stored Id and result states;
                // unknown host codes get a fresh Id and are inserted.
                dataList.ForEach(item =>
                {
                    WOSecurity exist = exists.FirstOrDefault(t => t.HostCodeStr == item.HostCodeStr);
                    if (exist != null)
                    {
                        item.Id = exist.Id;
                        item.ReportResult = exist.ReportResult;
                        item.IsReport = exist.IsReport;
                        item.RequestResult = exist.RequestResult;
                        item.PersistenceStatus = PersistenceStatus.Modified;
                    }
                    else
                    {
                        item.GenerateId();
                        item.PersistenceStatus = PersistenceStatus.New;
                    }
                });
                // Rows the server already counts as successful are not submitted twice.
                dataList = dataList.Where(t => !(t.ReportResult == ReportResult.Successful)).AsEntityList();

                var errorMsg = string.Empty;
                // Rows whose stored result is ToBeUploaded skip SubmitCollect but are still
                // reported below. Any error text is kept and applied to every row in the batch.
                try { AppRuntime.Service.Resolve<WOSecurityController>().SubmitCollect(dataList.Where(t => !(t.ReportResult == ReportResult.ToBeUploaded)).AsEntityList(), InputInfo); }
                catch (Exception ex) { errorMsg = ex.Message; }

                if (StringExtension.IsNotEmpty(errorMsg))
                {

                    dataList.ForEach(t =>
                    {
                        var wipSite = GetWorkcell();
                        t.ReportResult = ReportResult.Failed;
                        t.RequestResult = RequestResult.Failue;
                        t.FailReason = errorMsg;
                        t.ProcessId = wipSite.ProcessId;
                        t.StationId = wipSite.StationId;

                        RepositoryFactory.Save(t);
                    });
                }
                else
                {
                    FocuseBarcode();
                    foreach (var item in dataList)
                    {
                        // Read before SetDataValue resets ReportResult to ToBeUploaded; true means
                        // the row was part of the SubmitCollect call.
                        var isSuccess = !(item.ReportResult == ReportResult.ToBeUploaded);
                        SetDataValue(item, InputInfo);
                        try
                        {
                            BarcodeTaskReport(item, GetWorkcell(), isSubmit: true, uploaded: isSuccess);
                        }
                        catch (Exception ex)
                        {
                            item.ReportResult = ReportResult.Failed;
                            item.FailReason = ex.InnerException?.Message ?? ex.Message;
                            RepositoryFactory.Save(item);
                        }
                    }

                    // Declining stops before the grid reset and before printing; rows already
                    // saved as failed stay on screen.
                    if (dataList.Any(t => t.ReportResult == ReportResult.Failed))
                    {
                        if (!ClientRuntime.MessageService.AskQuestion("存在报工失败的条目，继续吗？"))
                            return;

                    }

                    // Host codes in grid order, taken from every row, not only the submitted ones,
                    // before the grid is cleared. They decide both which unprinted records get
                    // printed and in what order.
                    List<string> hostStrs = new List<string>();
                    WoSecurityList.ForEach(t => { hostStrs.Add(t.HostCodeStr); });

                    if(woSecurity == null)
                    {
                        ClientRuntime.MainThread.InvokeAsync(() =>
                        {
                            Reset();
                            ReloadWoSecurityList();
                        });
                    }
                    else
                    {
                        // The single-row path keeps the grid and only counts the report locally. A
                        // full submit reloads ReportQty through Reset and LoadWorkOrderInfo.
                        ReportQty++;
                    }


                    var noPrintList = AppRuntime.Service.Resolve<CYVIVO.MES.WIP.Security.SecurityController>().GetNoPrintSecurityList(WorkOrder.Id);
                    var newPrintList = SortList(noPrintList, hostStrs);

                    BatchPrint(newPrintList);

                    if (showTip) ShowTips("提交成功");
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Keeps only unprinted records whose host code appears in submitList, in submitList order.
        /// Example: grid [B, A] and unprinted [A, C, B] give [B, A]; C is left out.
        /// </summary>
        private EntityList<WOSecurity> SortList(EntityList<WOSecurity> noPrintList, List<string> submitList)
        {
            EntityList<WOSecurity> newList = new EntityList<WOSecurity>();

            foreach (var item in submitList)
            {
                var result = noPrintList.FirstOrDefault(t => t.HostCodeStr == item);
                if (result != null)
                    newList.Add(result);
            }

            return newList;
        }

        /// <summary>
        /// Returns the session to an empty grid with the cursor at (0,0), counters cleared and a
        /// default 10-row matrix. Rows are not re-created here, so callers follow with
        /// ReloadWoSecurityList. Work order data, equipment parameters, fail records and load items
        /// are then reloaded.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            ReportResultStyle.Clear();
            ScanDict.Clear();
            CurColumnIndex = 0;
            CurRowIndex = 0;
            scQty = 0;
            WoSecurityList.Clear();
            WoSecurityList.MarkSaved();
            //加载输入矩阵
            InputMatrix.Clear();
            UpdateInputMatrix(InputInfo);
            InputMatrix?.ForEach(p => p.ForEach(k => { k = true; }));
            IsRuning = false;
            IsScanFinish = false;

            LoadWorkOrderInfo();
            LoadEquipParamList();
            LoadFailProcessRecordList();
            RefreshLoadItem();
        }

        /// <summary>
        /// Adds blank rows only when the list is empty, each with a new Id and the current time as
        /// CreateDate. The default of 10 matches the matrix size UpdateInputMatrix builds by
        /// default.
        /// </summary>
        public virtual void ReloadWoSecurityList(int defaultCount = 10)
        {
            if (WoSecurityList.IsNullOrEmpty())
            {
                for (int i = 0; i < defaultCount; i++)
                {
                    var data = new WOSecurity();
                    if (data != null)
                    {
                        data.CreateDate = DateTime.Now;
                        data.GenerateId();
                        WoSecurityList.Add(data);
                    }
                }
            }
        }


        /// <summary>
        /// Presets the header fields from the latest record of the work order, so a new session
        /// continues with the same DI code, language type, dates and flags. With no work order or
        /// no record, the main header fields are cleared.
        /// </summary>
        public void ResetDataWhenWorkOrderChange()
        { 
            var lastSecurity = WorkOrder != null ? 
                AppRuntime.Service.Resolve<CYVIVO.MES.Securitys.WOSecurityController>().GetTop1ByWorkOrder(WorkOrder.Id) : null;
            if (lastSecurity != null)
            {
                var productDI = AppRuntime.Service.Resolve<CYVIVO.Packages.PackageController>().GetProductDIViewModel(WorkOrder.ProductId, lastSecurity.DiCode);
                if (productDI != null)
                {
                    ProductDIViewModel = new CYVIVO.Packages.ProductDIViewModel();
                    ProductDIViewModel.SetId(productDI.Id);
                    ProductDIViewModel.Clone(productDI);
                    ProductDIViewModel = productDI;
                }
                LangType = lastSecurity.LangType;
                MadeInChina = lastSecurity.MadeInChina;
                MadeInChinaForBox = lastSecurity.MadeInChinaForBox;
                MadeInChinaForQualified = lastSecurity.MadeInChinaForQualified;
                InspectorNo = lastSecurity.InspectorNo;
                QualifiedDate = lastSecurity.QualifiedDate;
                ManufactureSelectionDate = lastSecurity.ProduceDate;
                MachineConfig = lastSecurity.MachineConfig;
                CustomerRemark = lastSecurity.CustomerRemark;
            }
            else
            {
                LangType = null;
                ProductDIViewModelId = null;
                MachineConfig = null;
                InspectorNo = null;
                QualifiedDate = null;
                IsPrintRepairCard = false;
                WorkMode = false;
                MadeInChina = false;
                CustomerRemark = null;
            }
            ScanDict.Clear();
        }

        /// <summary>
        /// Throws when any row has unsaved changes and is not empty according to the service;
        /// otherwise returns true.
        /// </summary>
        public bool CheckDataIsSubmit()
        {
            var service = AppRuntime.Service.Resolve<CYVIVO.MES.Securitys.WOSecurityController>();
            foreach (var item in WoSecurityList)
            {
                //全部属性判空 如果非空并且没有提交 
                if (item.IsDirty && !service.IsEmptyData(item))
                {
                    throw new ValidationException("请先提交采集信息，防止数据丢失".L10N());
                }
            }

            return true;
        }


        /// <summary>
        /// CheckDataIsSubmit's exception stops the switch. After the base switch, the lists that
        /// depend on the work order are reloaded.
        /// </summary>
        public override void ChangeWorkStationWorkOrder(Workcell workcell, double workOrderId)
        {
            if (!CheckDataIsSubmit()) return;

            base.ChangeWorkStationWorkOrder(workcell, workOrderId);
            LoadWorkOrderInfo();
            LoadEquipParamList();
            LoadFailProcessRecordList();
            RefreshLoadItem();
        }

        /// <summary>
        /// Needs a work order and a workstation with resource, process and station ids. It reloads
        /// the reported quantity, refetches the work order when it lacks SecurityCreateDate and
        /// copies a found date to every row's ProduceDate. It then resets the production date to
        /// that date, replacing any date the user picked, and takes UdiModel from register info or
        /// else the product.
        /// </summary>
        public virtual void LoadWorkOrderInfo()
        {
            if (WorkOrder != null)
            {
                if (Workstation.ResourceId == null || Workstation.ProcessId == null || Workstation.StationId == null)
                    return;

                var workcell = GetWorkcell();
                ReportQty = AppRuntime.Service.Resolve<IWipTaskReport>().GetDispatchTaskReportQty(WorkOrder.No, workcell.ProcessId);


                if (WorkOrder.SecurityCreateDate == null)
                {
                    WorkOrder = AppRuntime.Service.Resolve<CYVIVO.MES.WorkOrders.WorkOrderController>().GetWorkOrder(WorkOrder.Id);
                    if (WorkOrder.SecurityCreateDate != null && WoSecurityList != null)
                    {
                        WoSecurityList.ForEach(w =>
                        {
                            w.ProduceDate = WorkOrder.SecurityCreateDate;
                        });
                    }
                }
                LoadManufactureDate(null);

                var registerInfo = AppRuntime.Service.Resolve<CYVIVO.MES.RegisterInfos.RegisterInfoController>().GetById(WorkOrder?.Product?.Model?.RegisterInfoId ?? 0);

                UdiModel = registerInfo?.UdiModel ?? WorkOrder?.Product?.UdiModel;
            }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        /// <param name="selectionDate"></param>
        private void LoadManufactureDate(DateTime? selectionDate = null)
        {
            // Without an argument, the work order's SecurityCreateDate is used. ManufactureDate
            // becomes the six-character yyMMdd form (two-digit year, then month, then day), or
            // null when no date is set.
            ManufactureSelectionDate = selectionDate ?? WorkOrder.SecurityCreateDate;
            //将yyyy-MM-dd改为yyMMdd
            ManufactureDate = ManufactureSelectionDate?.ToString("yyMMdd");
        }

        /// <summary>
        /// Rebuilds the equipment-parameter entries: one entry per distinct (Order, ProcessStepId,
        /// ProcessId, ResourceId) in the work order's step relations for this process, each
        /// carrying its relation rows as parameter details. It needs ResourceId, a work order, a
        /// process and a product model.
        /// </summary>
        public virtual void LoadEquipParamList()
        {
            EquipParamList.Clear();
            if (ResourceId == null)
                return;

            var workCellResourceId = ResourceId;
            var repairProcessSteps = new List<double>();
            if (WorkOrder?.Type == WorkOrderType.Repairing)
            {
                var repairTasks = AppRuntime.Service.Resolve<CYVIVO.MES.TaskManagement.Dispatchs.DispatchController>().GetDispatchRepairTasks(WorkOrder.Id, ProcessId.Value);
                repairProcessSteps = repairTasks.Select(r => (double)r.ProcessStepId.Value).ToList();
            }

            if (WorkOrder != null && ProcessId != null && (WorkOrder.Product.ModelId != null ))
            {
                var relations = AppRuntime.Service.Resolve<CYVIVO.MES.WorkOrders.WorkOrderController>().GetWorkOrderProcessStepRelations(WorkOrder.Id, ProcessId.Value);

                relations.GroupBy(t => new { t.Order, t.ProcessStepId, t.ProcessId, t.ResourceId })
                   .ForEach(t =>
                    {
                        CYVIVO.MES.ProcessEquipParams.ProcessEquipParamViewModel viewModel = new CYVIVO.MES.ProcessEquipParams.ProcessEquipParamViewModel
                        {
                            ProcessIndex = t.Key.Order ?? 0,
                            Index = t.Key.Order,
                            IsSelect = true,
                            ProcessStepId = t.Key.ProcessStepId,
                            ProductModelId = WorkOrder.Product.ModelId.Value,
                            ProcessId = t.Key.ProcessId,
                            ResourceId = t.Key.ResourceId,
                            WorkOrderNo = WorkOrder.No,
                        };
                        viewModel.ParamList.AddRange(t.Select(x => new CYVIVO.MES.ProcessEquipParams.ProcessEquipParamDtlViewModel()
                        {
                            EquipAccountId = x.EquipAccountId ?? 0,
                            EquipAccount = x.EquipAccount,
                            ProcessStepId = x.ProcessStepId,
                            ResourceId = workCellResourceId,
                            WipResourceId = x.ResourceId,
                            EquipModelId = x.EquipModelId ?? 0,
                            EquipModelParamId = x.EquipModelParamId,
                            IsShow = x.EquipModelParam?.IsShow ?? false,
                            EquipModelParamName = x.EquipModelParam?.Name,
                            IsPreload = x.Resource?.IsPreload ?? false,
                        }).AsEntityList());
                        EquipParamList.Add(viewModel);
                    }
                       );
            }

            // Overrides the IsSelect set above. Where the enterprise allows editing, entries start
            // unselected and editable; otherwise all are selected and read-only. Only selected
            // entries are reported as tasks.
            var isEdit = AppRuntime.Service.Resolve<CYVIVO.MES.TaskManagement.Reports.ReportController>().GetEnterpriseCanEditSelect((double)ResourceId);
            EquipParamList.ForEach(p =>
            {
                p.IsEdit = isEdit;
                p.IsSelect = !isEdit;
                p.WorkOrderNo = WorkOrder?.No;
                p.ResourceId = workCellResourceId;
            });

        }

        /// <summary>
        /// Reloads fail records for the work order and process; the list stays empty when either id
        /// is missing.
        /// </summary>
        public virtual void LoadFailProcessRecordList()
        {
            FailProcessRecordList.Clear();
            if (WorkOrderId != null && ProcessId != null)
                FailProcessRecordList.AddRange(AppRuntime.Service.Resolve<CYVIVO.MES.FailProcess.FailProcessBillController>().GetWoFailProcessRecordByProcessId(WorkOrderId.Value, ProcessId.Value));
        }

        /// <summary>
        /// Needs the work order, ResourceId and the workstation's station and process ids;
        /// otherwise the list stays empty.
        /// </summary>
        public void RefreshLoadItem()
        {
            LoadItemList.Clear();
            if (WorkOrderId != null && ResourceId != null && Workstation.StationId != null && Workstation.ProcessId != null)
            {
                var loadItemList = AppRuntime.Service.Resolve<CYVIVO.MES.LoadItems.LoadItemController>().GetLoadItemViewModelList
                    (ResourceId.Value, Workstation.StationId.Value, Workstation.ProcessId.Value, WorkOrderId.Value);
                LoadItemList.AddRange(loadItemList);
            }
        }

        /// <summary>
        /// Clears the manuscript template cache on every workstation load. It then sets ProcessId,
        /// Process and ResourceId (the enterprise matching the resource code, 0 when none) before
        /// the dependent loads. Those loads are queued on the main thread and end by presetting
        /// header fields from the work order's latest record.
        /// </summary>
        protected override void LoadWorkstationData()
        {
            base.LoadWorkstationData();
            ManuscriptTemplateCache.Clear();
            try
            {
                if (Workstation.ResourceId == null || Workstation.ProcessId == null || Workstation.StationId == null)
                    return;

                var workcell = GetWorkcell();
                ProcessId = workcell.ProcessId;
                Process = Domain.RF.GetById<Process>(workcell.ProcessId);
                var resource = Domain.RF.GetById<CYVIVO.Resources.WipResources.WipResource>(workcell.ResourceId);
                var enterprise = AppRuntime.Service.Resolve<CYVIVO.Resources.Enterprises.EnterpriseController>().GetEnterprises(resource.Code, isProcess: true);
                ResourceId = enterprise == null ? 0 : enterprise.Id;

                ClientRuntime.MainThread.InvokeAsync(() =>
                {
                    LoadWorkOrderInfo();
                    LoadEquipParamList();
                    LoadFailProcessRecordList();
                    RefreshLoadItem();
                    ResetDataWhenWorkOrderChange();
                });
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }


        /// <summary>
        /// 批量打印
        /// </summary>
        /// <param name="woSecurityList"></param>
        public void BatchPrint(EntityList<WOSecurity> woSecurityList)
        {
            // Runs inside ShowLoading and prints the bottom, outer package and certificate labels
            // for each record, but never warranty cards, regardless of QualifiedDate or
            // IsPrintRepairCard.
            ShowLoading(() =>
            {
                foreach (var item in woSecurityList)
                {
                    Print(item, true, true, true, false);
                }
            });
        }

        /// <summary>
        /// 单个打印
        /// </summary>
        /// <param name="wo"></param>
        public void Print(WOSecurity wo, bool bottomBarcode, bool outPackageBarcode, bool productCert, bool warrantyCard)
        {
            // Each enabled label goes through its own helper with the current workcell's station
            // id. An exception from one helper skips the labels after it.
            if (bottomBarcode)
            {
                PrintHelperBottom.Print(wo, stationId: GetWorkcell().StationId);
            }

            if (outPackageBarcode)
            {
                PrintHelperOutPackage.Print(wo, stationId: GetWorkcell().StationId);
            }

            if (productCert)
            {
                PrintHelperProductCert.Print(wo, stationId: GetWorkcell().StationId);
            }

            if (warrantyCard)
            {
                PrintHelperWarrantyCard.Print(wo, stationId: GetWorkcell().StationId);
            }
        }

        /// <summary>
        /// A missing file gives an empty object; a malformed file makes JObject.Parse throw, which
        /// fails the constructor.
        /// </summary>
        private static JObject ReadOrCreateJsonFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                // 读取 JSON 文件
                string jsonData = File.ReadAllText(filePath);
                // 解析 JSON 数据
                return JObject.Parse(jsonData);
            }
            else
            {
                // 如果文件不存在，创建一个空的对象
                return new JObject();
            }
        }

        private static void UpdateUserPreference(JObject userPreferences, string userId, bool value)
        {
            // 更新用户的选项
            userPreferences[userId] = value;
        }

        /// <summary>
        /// Overwrites the whole file with indented JSON holding every user's preference.
        /// </summary>
        private static void SaveJsonFile(string filePath, JObject userPreferences)
        {
            File.WriteAllText(filePath, userPreferences.ToString(Newtonsoft.Json.Formatting.Indented));
        }

        /// <summary>
        /// A user without an entry gets true, meaning vertical input. An entry that cannot convert
        /// to bool makes ToObject throw.
        /// </summary>
        private static bool GetUserPreference(JObject userPreferences, string userId)
        {
            if (userPreferences.ContainsKey(userId))
            {
                return userPreferences[userId].ToObject<bool>();
            }
            else
            {
                return true; // 默认值
            }
        }

        /// <summary>
        /// Checks that the work order's print templates are not disabled; with no rule detail at
        /// all it throws at once. No types means all three configured types, and duplicates are
        /// removed. Types without an entry (WarrantyCard) or with a null template are skipped.
        /// Messages for all disabled templates are joined into one exception, so Bottom and
        /// ProductCert both disabled yields both messages.
        /// </summary>
        public void ValidationTemplateEnable(double workOrderId, params PrintType[] types)
        {
            // 获取UdiItemPackageRuleDetail
            var udiPackage = AppRuntime.Service.Resolve<CYVIVO.Packages.PackageController>()
                                           .GetUdiItemPackageRuleDetailByWoId(workOrderId);

            if (udiPackage == null)
            {
                throw new ValidationException("请配置打印模板");
            }

            // 配置打印类型与对应属性
            var printConfigs = new Dictionary<PrintType, (object Template, string ErrorMessage)>
            {
                [PrintType.Bottom]     = (udiPackage.PrintTemplate,     "底部标签打印模板已被禁用"),
                [PrintType.OutPackage] = (udiPackage.BoxPrintTemplate,  "外包装标签打印模板已被禁用"),
                [PrintType.ProductCert] = (udiPackage.ProdCertTemplate, "合格证打印模板已被禁用")
            };

            var sb = new StringBuilder();

            var checkTypes = types.Length > 0 ? types.Distinct() : printConfigs.Keys;

            foreach (var type in checkTypes)
            {
                if (!printConfigs.TryGetValue(type, out var config) || config.Template == null)
                {
                    continue; // 不在配置中的类型或模板为空，跳过检查
                }

                // 统一通过动态类型获取状态 
                if (GetTemplateState(config.Template) == CYVIVO.Domain.State.Disabled)
                {
                    if (GetTemplateState(config.Template) == CYVIVO.Domain.State.Disabled)
                    {
                        sb.Append(config.ErrorMessage + "，请联系工程部。");
                    }
                }
            }

            if (sb.Length > 0)
            {
                throw new ValidationException(sb.ToString());
            }
        }

        // 状态判断方法
        private CYVIVO.Domain.State GetTemplateState(dynamic template)
        {
            // Reads State through dynamic binding, so any template type with a State property
            // works; a type without one throws at run time.
            return template.State;
        }
    }
}

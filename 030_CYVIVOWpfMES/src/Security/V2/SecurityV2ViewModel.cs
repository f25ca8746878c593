/*
 * Collects anti-counterfeit data for a work order. Scanned barcodes fill a page of WOSecurity rows
 * one cell at a time, in the order set by a boolean input matrix held in the cell-mapping service.
 * Each scan is validated (format, handle rule, duplicates within the row, the column and the
 * duplicate cache), written into its cell, and stamped with a work-order snapshot built from the
 * header fields. When every enabled cell of a row is filled, a ReportTask goes to the report
 * pipeline and the row is tracked as in flight. A 50 ms dispatcher timer drains results, recolours
 * the grid and, once nothing is in flight and the page is full or Submit was pressed, finishes the
 * batch on the main thread. Host-code scans also feed a background print thread through a
 * lock-guarded queue. The user's vertical-input choice is kept in a per-user JSON file.
 */
using DevExpress.Xpf.Core;
using CYVIVO.Barcodes;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Barcodes;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.LoadItems;
using CYVIVO.MES.LoadItems.ViewModels;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.Configs;
using CYVIVO.MES.WIP.Security;
using CYVIVO.MES.WIP.Security.Configs;
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Packages;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Wpf.Controls;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.Wpf.MES.Security.Commands;
using CYVIVO.Wpf.MES.Security.V2.Models;
using CYVIVO.Wpf.MES.Security.V2.Services;
using DevExpress.Xpf.Grid;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Threading;
using ol = CYVIVO.ObjectModel.LabelAttribute;
using Process = CYVIVO.Tech.Processs.Process;
using static CYVIVO.AppRuntime;

namespace CYVIVO.Wpf.MES.Security.V2
{
    /// <summary>
    /// 防伪信息采集 V2 视图模型。
    /// </summary>
    /// <remarks>
    /// 设计目标：
    /// <list type="bullet">
    ///   <item>报工异步化：采集线程仅做内存操作 + Task 入队。</item>
    ///   <item>打印独立线程：不阻塞录入。</item>
    ///   <item>易扩容：新增列改 <see cref="Models.CellColumn"/> + <see cref="Models.ColumnMetadataRegistry"/>，其他组件依赖元数据。</item>
    /// </list>
    /// </remarks>
    [Serializable]
    [RootEntity]
    [ol("防伪信息采集（V2）")]
    [EntityWithConfig(typeof(DevicePortConfig))]
    [EntityWithConfig(typeof(SerialPortsConfig))]
    [EntityWithConfig(typeof(SecurityPrinterConfigConfig))]
    public partial class SecurityV2ViewModel : DataCollectionViewModel<SecurityController>, IRefreshLoadItemInfo
    {
        #region 字段

        private const int ReportResultColumnIndex = 9;

        /// <summary>
        /// Input configuration. SetCellValue reads the scans required per cell through each
        /// column's ScanTimesGetter. UpdateInputMatrix passes this object to the cell-mapping
        /// service. The constructor starts it with only the main number enabled, scanned once and
        /// uploaded.
        /// </summary>
        [ol("录入配置")]
        public static readonly Property<InputInfoViewModel> InputInfoProperty =
            P<SecurityV2ViewModel>.Register<InputInfoViewModel>(e => e.InputInfo);

        /// <summary>
        /// Rows of the current page. The loader only ever yields an empty list, so rows are never
        /// fetched here. CreateDataRows fills the list with one blank row per matrix row, and Reset
        /// or a matrix rebuild empties it.
        /// </summary>
        [ol("工单列表")]
        public static readonly ListProperty<EntityList<WOSecurity>> WoSecurityListProperty = P<SecurityV2ViewModel>.RegisterList(e => e.WoSecurityList, new ListPropertyMeta
        {
            HasManyType = HasManyType.AggregateRoot,
            DataProvider = new ListLoaderProvider(e => new EntityList<WOSecurity>()),
        });

        /// <summary>
        /// Cumulative reported quantity for the current work order and workcell process.
        /// LoadWorkOrderInfo fills it from the dispatch-task report service, and Reset sets it back
        /// to 0 before reloading.
        /// </summary>
        [ol("累计报工数")]
        public static readonly Property<decimal> ReportQtyProperty =
            P<SecurityV2ViewModel>.Register<decimal>(e => e.ReportQty);

        /// <summary>
        /// These three flags register no change callback of their own. The OnPropertyChanged
        /// override watches them and rebuilds the work-order snapshot, so new rows carry the
        /// current values.
        /// </summary>
        [ol("Made in China(底座)")]
        public static readonly Property<bool> MadeInChinaProperty =
            P<SecurityV2ViewModel>.Register(e => e.MadeInChina);

        [ol("MadeInChina(彩盒)")]
        public static readonly Property<bool> MadeInChinaForBoxProperty =
            P<SecurityV2ViewModel>.Register(e => e.MadeInChinaForBox);

        [ol("MadeInChina(合格证)")]
        public static readonly Property<bool> MadeInChinaForQualifiedProperty =
            P<SecurityV2ViewModel>.Register(e => e.MadeInChinaForQualified);

        /// <summary>
        /// The callback turns a non-null date into the six-digit year-month-day string in
        /// ManufactureDate and then rebuilds the snapshot. A null value leaves ManufactureDate as
        /// it was, so LoadManufactureDate clears it on its own.
        /// </summary>
        [ol("生产日期")]
        public static readonly Property<DateTime?> ManufactureSelectionDateProperty =
            P<SecurityV2ViewModel>.Register(e => e.ManufactureSelectionDate, new PropertyMetadata<DateTime?>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).OnManufactureChange(e),
            });

        /// <summary>
        /// Changing the batch number rebuilds the snapshot. ResetDataWhenWorkOrderChange may set it
        /// twice: first from the last saved record, then from the work order's own batch number.
        /// </summary>
        [ol("批号")]
        public static readonly Property<string> BatchNoProperty =
            P<SecurityV2ViewModel>.Register(e => e.BatchNo, new PropertyMetadata<string>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot(),
            });

        /// <summary>
        /// String form of the production date that goes into the snapshot. OnPropertyChanged
        /// rebuilds the snapshot when it changes, so one date selection can rebuild it twice: once
        /// here and once in OnManufactureChange.
        /// </summary>
        [ol("生产日期")]
        public static readonly Property<string> ManufactureDateProperty =
            P<SecurityV2ViewModel>.Register(e => e.ManufactureDate);

        /// <summary>
        /// Expiry date. It has no callback and is not passed to BuildSnapshot.
        /// </summary>
        [ol("失效日期")]
        public static readonly Property<DateTime?> ExpiringDateProperty =
            P<SecurityV2ViewModel>.Register(e => e.ExpiringDate);

        /// <summary>
        /// A change to the DI reference, by id or by entity, reaches RebuildWorkOrderSnapshot
        /// through OnPropertyChanged. The entity setter also calls it directly.
        /// </summary>
        [ol("DI码")]
        public static readonly IRefIdProperty ProductDIViewModelIdProperty =
            P<SecurityV2ViewModel>.RegisterRefId<double>(e => e.ProductDIViewModelId);

        public static readonly RefEntityProperty<ProductDIViewModel> ProductDIViewModelProperty =
            P<SecurityV2ViewModel>.RegisterRef(e => e.ProductDIViewModel, ProductDIViewModelIdProperty);

        /// <summary>
        /// Required before any scan: OnBarcodeChanged and OnInputHostCodeStr both reject input
        /// while this is unset. Each change rebuilds the snapshot.
        /// </summary>
        [ol("机器配置")]
        public static readonly Property<MachineConfig?> MachineConfigProperty =
            P<SecurityV2ViewModel>.Register<MachineConfig?>(e => e.MachineConfig, new PropertyMetadata<MachineConfig?>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot(),
            });

        /// <summary>
        /// Also required before scanning. Both its display label and its raw value are passed to
        /// BuildSnapshot.
        /// </summary>
        [ol("区分类型")]
        public static readonly Property<LangType?> LangTypeProperty =
            P<SecurityV2ViewModel>.Register<LangType?>(e => e.LangType, new PropertyMetadata<LangType?>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot(),
            });

        [ol("检验员号")]
        public static readonly Property<string> InspectorNoProperty =
            P<SecurityV2ViewModel>.Register<string>(e => e.InspectorNo, new PropertyMetadata<string>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot(),
            });

        [ol("合格证日期")]
        public static readonly Property<DateTime?> QualifiedDateProperty =
            P<SecurityV2ViewModel>.Register<DateTime?>(e => e.QualifiedDate, new PropertyMetadata<DateTime?>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot(),
            });

        [ol("客户备注")]
        public static readonly Property<string> CustomerRemarkProperty =
            P<SecurityV2ViewModel>.Register<string>(e => e.CustomerRemark, new PropertyMetadata<string>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot(),
            });

        /// <summary>
        /// When true, a host-code scan does not queue a print. Printing is then done on demand
        /// through BatchPrint.
        /// </summary>
        [ol("批量打印")]
        public static readonly Property<bool> BatchPrintModelProperty =
            P<SecurityV2ViewModel>.Register<bool>(e => e.BatchPrintModel, new PropertyMetadata<bool>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot(),
            });

        /// <summary>
        /// When true, OnInputHostCodeStr skips the check that the SN belongs to the work order. The
        /// security-code column is also left out of the row and column duplicate checks, though the
        /// duplicate cache is still consulted.
        /// </summary>
        [ol("工作尖模式")]
        public static readonly Property<bool> WorkModeProperty =
            P<SecurityV2ViewModel>.Register<bool>(e => e.WorkMode, new PropertyMetadata<bool>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot(),
            });

        /// <summary>
        /// The process chosen on the page. LoadEquipParamList and LoadFailProcessRecordList read
        /// it, but ReportTask and the snapshot take the process from GetWorkcell instead.
        /// </summary>
        [ol("工序")]
        public static readonly IRefIdProperty ProcessIdProperty =
            P<SecurityV2ViewModel>.RegisterRefId<double>(e => e.ProcessId);

        public static readonly RefEntityProperty<Process> ProcessProperty =
            P<SecurityV2ViewModel>.RegisterRef(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// Workcell resource. When it is null, LoadEquipParamList returns with an empty list and
        /// RefreshLoadItem loads nothing.
        /// </summary>
        [ol("资源Id")]
        public static readonly Property<double?> ResourceIdProperty =
            P<SecurityV2ViewModel>.Register<double?>(e => e.ResourceId);

        [ol("打印保修卡")]
        public static readonly Property<bool> IsPrintRepairCardProperty = P<SecurityV2ViewModel>.Register(e => e.IsPrintRepairCard);

        /// <summary>
        /// Machine model. LoadWorkOrderInfo derives it from the register info or the product.
        /// OnInputHostCodeStr refuses host codes while it is null.
        /// </summary>
        [ol("机器型号")]
        public static readonly Property<string> UdiModelProperty = P<SecurityV2ViewModel>.Register(e => e.UdiModel);

        /// <summary>
        /// Handle input rule. ValidateHandle reads only the private copy made in LoadHandleRule, so
        /// a change here takes effect only after that method runs.
        /// </summary>
        [ol("防伪手柄录入规则")]
        public static readonly IRefIdProperty WOSecurityHandleRuleIdProperty =
            P<SecurityV2ViewModel>.RegisterRefId<double>(e => e.WOSecurityHandleRuleId);

        public static readonly RefEntityProperty<WOSecurityHandleRule> WOSecurityHandleRuleProperty =
            P<SecurityV2ViewModel>.RegisterRef(e => e.WOSecurityHandleRule, WOSecurityHandleRuleIdProperty);

        /// <summary>
        /// The callback saves the choice for the current user and regenerates the input matrix.
        /// Regenerating recreates every row, so toggling direction discards whatever is on the
        /// page.
        /// </summary>
        [ol("竖向输入")]
        public static readonly Property<bool> IsVerticalInputProperty =
            P<SecurityV2ViewModel>.Register<bool>(e => e.IsVerticalInput, new PropertyMetadata<bool>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).OnIsVerticalInputChanged(e),
            });

        /// <summary>
        /// Becomes true when the cursor moves past the last enabled cell. OnBarcodeChanged then
        /// blocks further scans, and TryFinishBatch may close the batch once no result is
        /// outstanding.
        /// </summary>
        [ol("录入完毕")]
        public static readonly Property<bool> IsScanFinishProperty = P<SecurityV2ViewModel>.Register(e => e.IsScanFinish);

        /// <summary>
        /// Process-step equipment parameters. The selected ones, and their summed defect quantity,
        /// are copied into every ReportTask. Dirty defect entries here block scanning.
        /// </summary>
        public static readonly ListProperty<EntityList<ProcessEquipParamViewModel>> EquipParamListProperty =
            P<SecurityV2ViewModel>.RegisterList(e => e.EquipParamList, new ListPropertyMeta
            {
                HasManyType = HasManyType.AggregateRoot,
                DataProvider = new ListLoaderProvider(e => new EntityList<ProcessEquipParamViewModel>()),
            });

        public static readonly ListProperty<EntityList<FailProcessRecord>> FailProcessRecordListProperty =
            P<SecurityV2ViewModel>.RegisterList(e => e.FailProcessRecordList, new ListPropertyMeta
            {
                HasManyType = HasManyType.AggregateRoot,
                DataProvider = new ListLoaderProvider(e => new EntityList<FailProcessRecord>()),
            });

        /// <summary>
        /// Material loading records, filled by RefreshLoadItem only when the work order, resource,
        /// station and process are all known.
        /// </summary>
        [ol("上料信息")]
        public static readonly ListProperty<EntityList<LoadItemViewModel>> LoadItemListProperty =
            P<SecurityV2ViewModel>.RegisterList(e => e.LoadItemList, new ListPropertyMeta
            {
                HasManyType = HasManyType.AggregateRoot,
                DataProvider = new ListLoaderProvider(e => new EntityList<LoadItemViewModel>()),
            });

        /// <summary>
        /// 报工结果样式条件
        /// </summary>
        public List<FormatCondition> ReportResultStyle { get; set; } = new List<FormatCondition>();

        #endregion

        #region 内部服务字段

        /// <summary>
        /// Owns the input matrix, the current row and column, and the mapping from logical to
        /// visible grid columns. Every cursor move goes through it.
        /// </summary>
        private readonly CellMappingService _cellMapping = new CellMappingService();
        /// <summary>
        /// Holds the header snapshot from RebuildWorkOrderSnapshot and caches register info per
        /// product. ApplySnapshot copies the snapshot into a row after each cell write.
        /// </summary>
        private readonly WorkOrderCacheService _workOrderCache = new WorkOrderCacheService();
        /// <summary>
        /// Answers whether a security code or handle already exists. ValidateBarcode queries it
        /// before a value is written.
        /// </summary>
        private readonly DuplicateCheckCacheService _duplicateCheckCache = new DuplicateCheckCacheService();
        /// <summary>
        /// Background reporting. EnqueueTask returns false when it refuses a task. Finished results
        /// reach OnReportResultReady through OnResultReady, and the timer pulls them with
        /// DequeueResults.
        /// </summary>
        private readonly ReportPipelineService _reportPipeline = new ReportPipelineService();

        /// <summary>扫描次数字典（当前录入轮次）</summary>
        private readonly Dictionary<int, int> _scanCountDict = new Dictionary<int, int>();

        /// <summary>已加入报工队列的行，防止 IsRowComplete 重复触发（按 WOSecurity.Id）。</summary>
        private readonly HashSet<double> _enqueuedRowIds = new HashSet<double>();

        /// <summary>本批次已加入报工队列的条码（含录入未完成的行），防止切换页面且列表未清空时重复提交。</summary>
        private readonly HashSet<string> _enqueuedHostCodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>已提交但结果未返回的行。</summary>
        private readonly List<WOSecurity> _inFlight = new List<WOSecurity>();

        /// <summary>是否正在处理条码（防重入）</summary>
        private bool _isProcessingBarcode = false;
        /// <summary>
        /// True from the moment TryFinishBatch schedules its main-thread step until that step ends.
        /// While set, scans and Submit are rejected and TryFinishBatch does not schedule again.
        /// </summary>
        private bool _isFinishingBatch;
        /// <summary>
        /// Set by Submit so TryFinishBatch may close the batch even though the page is not full. It
        /// is cleared when the finishing step ends or by ResetBatchCounters.
        /// </summary>
        private bool _submitRequested;

        #endregion

        #region 构造函数

        public SecurityV2ViewModel()
        {
            // Default configuration: only the main number column takes scans, one scan per cell,
            // and the security code is off.
            InputInfo = new InputInfoViewModel
            {
                MainNo = true,
                MainNoNum = 1,
                MainNoUpload = true,
                SecurityCode = false,
                SecurityCodeNum = null,
                SecurityCodeUpload = false,
            };

            // 启动打印线程
            _printQueue = new Queue<WOSecurity>();
            // The print queue, its lock and the consumer thread are created together.
            // ProcessPrintQueue waits on this lock object, and AddPrintJob pulses it.
            _printQueueLock = new object();
            _printThread = new Thread(ProcessPrintQueue)
            {
                IsBackground = true,
                Name = "SecurityV2_PrintThread",
            };
            // A background thread, so it does not keep the process alive. It loops for the
            // lifetime of the process.
            _printThread.Start();

            // 启动报工管线
            _reportPipeline.Start();
            // The pipeline raises OnResultReady for each finished task. The handler removes the
            // row from _inFlight and may finish the batch.
            _reportPipeline.OnResultReady += OnReportResultReady;

            // 启动结果检查定时器
            _resultTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(50) };
            // A DispatcherTimer ticks on the dispatcher of the thread that created it.
            // DequeueResults(10) is therefore called there every 50 ms, which comes to at most 200
            // results per second.
            _resultTimer.Tick += OnResultTimerTick;
            _resultTimer.Start();

            SavePath = Directory.GetCurrentDirectory() + "selectV2.json";
            // A missing file yields an empty object. Nothing is written until the preference
            // changes.
            Jo = ReadOrCreateJsonFile(SavePath);
            // Preferences are keyed by the user id as a string. An unknown user gets true, meaning
            // vertical input.
            IsVerticalInput = GetUserPreference(Jo, Identity.UserId.ToString());

            // 订阅外部事件
            RemoveRowCommand.OnRowRemoved += OnRowRemoved;
            InitWorkstationByBarcodeType(new List<BarcodeType>
            {
                BarcodeType.ProductSN
            }, new[]
            {
                ProcessType.Package, ProcessType.Multi
            });

            // Must run before the first highlight, because HighlightCell and
            // ApplyReportResultStyle re-add these conditions every time they clear the grid's
            // format conditions.
            InitReportResultStyle();
            Debug.WriteLine("[SecurityV2] ViewModel 初始化完成");
        }


        #endregion

        #region 基础属性

        public InputInfoViewModel InputInfo
        {
            get => GetProperty(InputInfoProperty);
            set => SetProperty(InputInfoProperty, value);
        }

        public EntityList<WOSecurity> WoSecurityList => GetLazyList(WoSecurityListProperty);

        public decimal ReportQty
        {
            get => GetProperty(ReportQtyProperty);
            set => SetProperty(ReportQtyProperty, value);
        }

        public bool MadeInChina
        {
            get => GetProperty(MadeInChinaProperty);
            set => SetProperty(MadeInChinaProperty, value);
        }

        public bool MadeInChinaForBox
        {
            get => GetProperty(MadeInChinaForBoxProperty);
            set => SetProperty(MadeInChinaForBoxProperty, value);
        }

        public bool MadeInChinaForQualified
        {
            get => GetProperty(MadeInChinaForQualifiedProperty);
            set => SetProperty(MadeInChinaForQualifiedProperty, value);
        }

        public DateTime? ManufactureSelectionDate
        {
            get => GetProperty(ManufactureSelectionDateProperty);
            set => SetProperty(ManufactureSelectionDateProperty, value);
        }

        /// <summary>
        /// Only a non-null date is formatted and triggers a rebuild. Clearing the picker keeps the
        /// old string until LoadManufactureDate overwrites it.
        /// </summary>
        private void OnManufactureChange(ManagedPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                DateTime manufactureDate = (DateTime)e.NewValue;
                ManufactureDate = manufactureDate.ToString("yyMMdd");
                RebuildWorkOrderSnapshot();
            }
        }

        public string BatchNo
        {
            get => GetProperty(BatchNoProperty);
            set => SetProperty(BatchNoProperty, value);
        }

        public string ManufactureDate
        {
            get => GetProperty(ManufactureDateProperty);
            set => SetProperty(ManufactureDateProperty, value);
        }

        public DateTime? ExpiringDate
        {
            get => GetProperty(ExpiringDateProperty);
            set => SetProperty(ExpiringDateProperty, value);
        }

        public double? ProductDIViewModelId
        {
            get => (double?)GetRefId(ProductDIViewModelIdProperty);
            set => SetRefId(ProductDIViewModelIdProperty, value);
        }

        /// <summary>
        /// The setter rebuilds the snapshot explicitly. OnPropertyChanged also reacts to this
        /// property, so one assignment can rebuild twice.
        /// </summary>
        public ProductDIViewModel ProductDIViewModel
        {
            get => GetRefEntity(ProductDIViewModelProperty);
            set
            {
                SetRefEntity(ProductDIViewModelProperty, value);
                RebuildWorkOrderSnapshot();
            }
        }

        public MachineConfig? MachineConfig
        {
            get => GetProperty(MachineConfigProperty);
            set => SetProperty(MachineConfigProperty, value);
        }

        public LangType? LangType
        {
            get => GetProperty(LangTypeProperty);
            set => SetProperty(LangTypeProperty, value);
        }

        public string InspectorNo
        {
            get => GetProperty(InspectorNoProperty);
            set => SetProperty(InspectorNoProperty, value);
        }

        public DateTime? QualifiedDate
        {
            get => GetProperty(QualifiedDateProperty);
            set => SetProperty(QualifiedDateProperty, value);
        }

        public string CustomerRemark
        {
            get => GetProperty(CustomerRemarkProperty);
            set => SetProperty(CustomerRemarkProperty, value);
        }

        public bool BatchPrintModel
        {
            get => GetProperty(BatchPrintModelProperty);
            set => SetProperty(BatchPrintModelProperty, value);
        }

        public bool WorkMode
        {
            get => GetProperty(WorkModeProperty);
            set => SetProperty(WorkModeProperty, value);
        }

        /// <summary>
        /// The grid attached by the view. It stays null until then, and the highlight, styling and
        /// row-count code returns early or falls back while it is null. OnRowRemoved ignores events
        /// raised by any other grid.
        /// </summary>
        internal PagingGridControl Control { get; set; }

        public double? ProcessId
        {
            get => (double?)GetRefNullableId(ProcessIdProperty);
            set => SetRefNullableId(ProcessIdProperty, value);
        }

        public Process Process
        {
            get => GetRefEntity(ProcessProperty);
            set => SetRefEntity(ProcessProperty, value);
        }

        public double? ResourceId
        {
            get => GetProperty(ResourceIdProperty);
            set => SetProperty(ResourceIdProperty, value);
        }

        public bool IsPrintRepairCard
        {
            get => GetProperty(IsPrintRepairCardProperty);
            set => SetProperty(IsPrintRepairCardProperty, value);
        }

        public string UdiModel
        {
            get => GetProperty(UdiModelProperty);
            set => SetProperty(UdiModelProperty, value);
        }

        public double? WOSecurityHandleRuleId
        {
            get => (double?)GetRefNullableId(WOSecurityHandleRuleIdProperty);
            set => SetRefNullableId(WOSecurityHandleRuleIdProperty, value);
        }

        public WOSecurityHandleRule WOSecurityHandleRule
        {
            get => GetRefEntity(WOSecurityHandleRuleProperty);
            set => SetRefEntity(WOSecurityHandleRuleProperty, value);
        }

        /// <summary>
        /// Saves first, then rebuilds. UpdateInputMatrix recreates the rows and clears the enqueue
        /// tracking, so this is a full page reset in the new direction.
        /// </summary>
        protected virtual void OnIsVerticalInputChanged(ManagedPropertyChangedEventArgs e)
        {
            // 持久化用户偏好
            UpdateUserPreference(Jo, Identity.UserId.ToString(), this.IsVerticalInput);
            SaveJsonFile(SavePath, Jo);

            // 重新生成输入矩阵
            if (InputInfo != null)
            {
                UpdateInputMatrix(InputInfo);
            }
        }

        public bool IsVerticalInput
        {
            get => GetProperty(IsVerticalInputProperty);
            set => SetProperty(IsVerticalInputProperty, value);
        }

        public bool IsScanFinish
        {
            get => GetProperty(IsScanFinishProperty);
            set => SetProperty(IsScanFinishProperty, value);
        }

        public EntityList<ProcessEquipParamViewModel> EquipParamList => GetLazyList(EquipParamListProperty);
        public EntityList<FailProcessRecord> FailProcessRecordList => GetLazyList(FailProcessRecordListProperty);
        public EntityList<LoadItemViewModel> LoadItemList => GetLazyList(LoadItemListProperty);

        #endregion

        #region 核心处理 - 条码扫描

        /// <summary>
        /// Guards run in order: pending defect entries (which also clear the barcode), empty input,
        /// an empty page, then re-entry. Inside the try: a pending submit or finish, a full page,
        /// then the required header fields. Only after all of these does InputDetail run.
        /// </summary>
        protected override void OnBarcodeChanged(ManagedPropertyChangedEventArgs e)
        {
            // 检查不良记录
            if (!CheckFailProcessRecord())
            {
                Barcode = "";
                return;
            }

            if (string.IsNullOrEmpty(Barcode))
                return;

            if (!WoSecurityList.IsNotEmpty())
            {
                ShowError("请录入信息");
                return;
            }

            if (_isProcessingBarcode)
            {
                ShowError("请等待上一个条码执行结束后再扫描");
                return;
            }

            try
            {
                _isProcessingBarcode = true;
                ClearInfos();

                // While a batch is being closed, the rows may be cleared at any moment, so a scan
                // here could land in a row that is about to be discarded.
                if (_submitRequested || _isFinishingBatch)
                {
                    ShowError("正在提交，请等待报工结果返回后再扫描".L10N());
                    return;
                }
                // 录完后，新的扫描已开始录下一轮，屏蔽
                if (IsScanFinish)
                {
                    // Scanning stays blocked until the batch finishes, or until a retry through
                    // Submit closes it and the page is recreated.
                    ShowError("本页已录满，请等待报工结果返回，或点击【提交】重试失败的行".L10N());
                    return;
                }

                Workcell workcell = GetWorkcell();

                //检验工单
                if (WorkOrder == null)
                {
                    ShowError("工单不能为空。".L10N());
                    return;
                }

                if (!this.MachineConfig.HasValue)
                {
                    ShowError("机器配置不能为空。".L10N());
                    return;
                }

                if (!this.LangType.HasValue)
                {
                    ShowError("区分类型不能为空。".L10N());
                    return;
                }

                // 录入条码
                InputDetail(Barcode, workcell);
            }
            catch (ValidationException ex)
            {
                ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error($"扫码处理异常: {Barcode}", ex);
                ShowError(ex.InnerException?.Message ?? ex.Message);
            }
            finally
            {
                // Clearing the barcode re-raises the change handler with an empty value, which
                // returns at the empty check. It also means scanning the same value again
                // registers as a change.
                _isProcessingBarcode = false;
                Barcode = "";
            }
        }

        /// <summary>
        /// 录入详情（核心方法）
        /// </summary>
        private void InputDetail(string barcode, Workcell workcell)
        {
            // Flow: locate the cell, validate the scan, count it, write it, and stop there if the
            // cell still needs more scans. Otherwise it queues a print on host-code scans, queues
            // a report for a completed row, advances the cursor, highlights, and tries to finish
            // the batch.
            var sw = Stopwatch.StartNew();

            // 找到可捕获条码的单元格
            if (!_cellMapping.InputMatrix[_cellMapping.CurrentRow][_cellMapping.CurrentColumn])
            {
                // A cursor left on a disabled cell is advanced once before the position is read,
                // so the scan lands in the next cell the mapping service selects.
                _cellMapping.MoveToNext();
            }

            int columnIndex = _cellMapping.CurrentColumn;
            int rowIndex = _cellMapping.CurrentRow;

            // A cursor row beyond the data rows makes the scan a silent no-op. The caller still
            // clears the barcode.
            if (WoSecurityList.Count <= rowIndex)
                return;

            WOSecurity data = WoSecurityList[rowIndex];

            // 特殊处理：主机号
            if (columnIndex == 1)
            {
                // Host-code checks run before the generic validation. Missing header data and
                // work-order membership are therefore reported before any duplicate messages.
                OnInputHostCodeStr(WorkOrder, barcode);
            }

            // 校验条码
            ValidateBarcode(barcode, columnIndex, data, rowIndex);

            // 记录扫描计数
            RecordScanCount(columnIndex);

            // 更新数据
            bool shouldMoveNext = SetCellValue(data, columnIndex, barcode);

            sw.Stop();
            Debug.WriteLine($"[性能] 录入处理耗时: {sw.ElapsedMilliseconds}ms, " +
                $"列={ColumnMetadataRegistry.GetLabel(columnIndex)}");

            // A cell still short of its required scans keeps the cursor in place. Example:
            // required 2. The first scan counts 1 and stores "a". The second counts 2, stores
            // "a/b" and moves on.
            if (!shouldMoveNext)
                return;

            // 特殊处理：主机号（推进光标前）
            if (columnIndex == 1)
            {
                try
                {
                    // Runs after the host code has been written, so the print job sees it. The
                    // base implementation catches its own errors, so the rollback below runs only
                    // if an override lets an exception escape.
                    AfterInputHostCodeStr(WorkOrder, data);
                }
                catch (Exception)
                {
                    // 关键：回滚这次扫描，让用户知道没录进去
                    SetCellValue(data, columnIndex, null);   // 清空刚写入的值
                    _scanCountDict.Clear();                  // 清掉 ScanTimes 计数
                    throw;                                    // 继续往上抛，交给 OnBarcodeChanged 提示
                }
            }

            // 报工
            if (IsRowComplete(rowIndex) && _enqueuedRowIds.Add(data.Id))
            {
                // _enqueuedRowIds.Add returns false for a row already queued, so refilling a
                // completed row never queues a second report. The trimmed host code is remembered
                // so it is refused for the rest of the batch.
                if (!string.IsNullOrEmpty(data.HostCodeStr))
                    _enqueuedHostCodes.Add(data.HostCodeStr.Trim());
                EnqueueReport(data);
            }

            // 移动到下一个单元格
            _cellMapping.MoveToNext();
            // Recomputed after every advance. Once true, OnBarcodeChanged blocks scanning and
            // TryFinishBatch may close the page.
            IsScanFinish = _cellMapping.IsFinished;

            // Counts apply only to the cell being filled, so they restart when the cursor moves.
            _scanCountDict.Clear();

            // 使用单元格更新
            HighlightCurrentCell();
            // Usually returns early because the just-queued row is still in flight. The actual
            // finish normally comes from OnReportResultReady when the last result arrives.
            TryFinishBatch();
        }

        /// <summary>
        /// 校验条码
        /// </summary>
        private void ValidateBarcode(string barcode, int columnIndex, WOSecurity data, int rowIndex)
        {
            // 防伪码必须纯数字
            if (columnIndex == 7)
            {
                // long.TryParse also fails on values too large for a long, so a numeric code
                // longer than about 19 digits is rejected as not numeric.
                bool isNumber = long.TryParse(barcode, out _);
                if (!isNumber)
                    throw new ValidationException("防伪码录入错误，应为纯数字".L10N());

                // 防伪码查重
                if (_duplicateCheckCache.ExistsSecurityCode(barcode))
                    throw new ValidationException(("防伪码【" + barcode + "】已存在，请重新扫描").L10N());
            }

            // 手柄规则校验
            if (columnIndex == 2 || columnIndex == 3)
            {
                // Both handle columns share the prefix, suffix and length rule, but each checks
                // against its own duplicate set.
                ValidateHandle(barcode, columnIndex);
            }

            // 行内条码唯一性校验
            ValidateDuplicateInRow(data, barcode, columnIndex);

            // 列内条码唯一性校验（扫到下一行时查重）
            ValidateDuplicateInColumn(barcode, rowIndex, columnIndex);
        }

        /// <summary>
        /// 判断条码单元格中是否包含指定条码（按 / 分割后精确匹配）
        /// </summary>
        private static bool ContainsCode(string cellValue, string code)
        {
            // Splits the cell on "/" and compares each trimmed piece exactly and case-sensitively.
            // Example: cell "10/11" with code "1" gives false; with code "11" it gives true.
            // Callers trim the code before passing it.
            if (string.IsNullOrEmpty(cellValue)) return false;
            return cellValue.Split('/').Count(t => string.Equals(t.Trim(), code, StringComparison.Ordinal)) > 0;
        }

        /// <summary>
        /// 手柄校验函数
        /// </summary>
        private void ValidateHandle(string barcode, int columnIndex)
        {
            // All three rule parts are checked and reported together in one message. Example:
            // prefix "H" and length 8 accept "H1234567" but reject "X1234567" and "H123". With no
            // rule loaded, only the duplicate checks below apply.
            if (_handleRule != null)
            {
                bool isError = false;

                if (!string.IsNullOrEmpty(_handleRule.Prefix) && !barcode.StartsWith(_handleRule.Prefix))
                    isError = true;

                if (!string.IsNullOrEmpty(_handleRule.Suffix) && !barcode.EndsWith(_handleRule.Suffix))
                    isError = true;

                if (_handleRule.Length != null && barcode.Length != _handleRule.Length)
                    isError = true;

                if (isError)
                    throw new ValidationException($"校验失败，手柄录入规则：{_handleRule.Prefix}-{_handleRule.Suffix}-{_handleRule.Length}".L10N());
            }

            // 手柄查重
            if (columnIndex == 2)
            {
                // Column 2 checks the first handle set and column 3 the second, so the same code
                // is checked only against the column it is being scanned into.
                if (_duplicateCheckCache.ExistsHandle(barcode))
                    throw new ValidationException(("手柄【" + barcode + "】已存在，请重新扫描").L10N());
            }
            else if (columnIndex == 3)
            {
                if (_duplicateCheckCache.ExistsHandleB(barcode))
                    throw new ValidationException(("手柄【" + barcode + "】已存在，请重新扫描").L10N());
            }
        }

        /// <summary>
        /// 行内条码唯一性校验
        /// </summary>
        private void ValidateDuplicateInRow(WOSecurity data, string barcode, int columnIndex)
        {
            // 按 / 分割后精确匹配，避免防伪码 "1" 匹配到 "10"/"11" 等误判；末尾空白会被截断导致相邻条码误判，先 Trim 掉。
            var key = barcode?.Trim();
            // Every registered column of the row is searched, including the target column. A hit
            // in the target column means a repeat scan into a multi-scan cell. A hit elsewhere
            // means the code was already used for another field. Example: "A1" already in one
            // handle column and scanned into the other gives the second message, naming both
            // columns.
            if (string.IsNullOrEmpty(key)) return;

            foreach (var meta in ColumnMetadataRegistry.All())
            {
                if (meta.Column == CellColumn.SecurityCode && WorkMode)
                    continue;
                if (!ContainsCode(meta.Getter(data), key))
                    continue;

                if ((int)meta.Column == columnIndex)
                    throw new ValidationException("条码【{0}】在【{1}】已扫描过，请勿重复扫描".L10nFormat(key, meta.Label));

                throw new ValidationException("条码【{0}】已扫描到【{1}】，不能与【{2}】重复".L10nFormat(key, meta.Label, ColumnMetadataRegistry.GetLabel(columnIndex)));
            }
        }

        /// <summary>
        /// 列内条码唯一性校验
        /// </summary>
        private void ValidateDuplicateInColumn(string barcode, int rowIndex, int columnIndex)
        {
            // Compares only the target column across the other rows, using 1-based row numbers in
            // the message. The current row's own cell is covered by the row check. An unknown
            // column index skips the check.
            var key = barcode?.Trim();
            if (string.IsNullOrEmpty(key)) return;

            var meta = ColumnMetadataRegistry.Get(columnIndex);
            if (meta == null) return;
            if (meta.Column == CellColumn.SecurityCode && WorkMode) return;

            for (int i = 0; i < WoSecurityList.Count; i++)
            {
                if (i == rowIndex)
                    continue;  // 跳过当前行（重扫场景）

                if (ContainsCode(meta.Getter(WoSecurityList[i]), key))
                    throw new ValidationException("条码【{0}】在第{1}行的【{2}】已扫描过，请勿重复扫描".L10nFormat(key, i + 1, meta.Label));
            }
        }

        /// <summary>
        /// 记录扫描次数
        /// </summary>
        private void RecordScanCount(int columnIndex)
        {
            // Counts scans into the current logical column. The dictionary is cleared whenever the
            // cursor moves, on rollback, and after a row removal.
            if (_scanCountDict.ContainsKey(columnIndex))
                _scanCountDict[columnIndex]++;
            else
                _scanCountDict[columnIndex] = 1;
        }

        /// <summary>
        /// 设置单元格值
        /// </summary>
        /// <returns>是否应该移动到下一个单元格</returns>
        private bool SetCellValue(WOSecurity data, int columnIndex, string barcode)
        {
            // The first scan into a cell (count 1) replaces any existing value, so rescanning a
            // filled cell overwrites it. Later scans append with "/". A null barcode clears the
            // cell, which is how the host-code rollback works. The return value compares the count
            // with the required scans, and an unknown column returns false.
            var meta = ColumnMetadataRegistry.Get(columnIndex);
            if (meta == null) return false;

            int requiredScanTimes = meta.ScanTimesGetter(InputInfo);
            int currentScanTimes = _scanCountDict.ContainsKey(columnIndex) ? _scanCountDict[columnIndex] : 0;
            bool shouldMoveNext = currentScanTimes >= requiredScanTimes;

            if (!string.IsNullOrEmpty(barcode))
            {
                var existing = meta.Getter(data);
                if (currentScanTimes == 1 || string.IsNullOrEmpty(existing))
                {
                    meta.Setter(data, barcode);
                }
                else
                {
                    meta.Setter(data, existing + "/" + barcode);
                }
            }
            else
            {
                meta.Setter(data, null);
            }

            // Copies the current header snapshot into the row on every write, including a clear.
            _workOrderCache.ApplySnapshot(data);
            return shouldMoveNext;
        }


        /// <summary>
        /// 判断行是否扫完（元数据驱动）
        /// </summary>
        private bool IsRowComplete(int rowIndex)
        {
            // A row counts as complete when every cell enabled in its own mask row holds a value.
            // Mask position i is the logical column index passed to GetValue. Example: a mask
            // enabling columns 1 and 7, with a host code but no security code, gives false. An
            // out-of-range row also gives false.
            var matrix = _cellMapping.InputMatrix;
            if (matrix == null || rowIndex < 0 || rowIndex >= matrix.Count) return false;
            if (rowIndex >= WoSecurityList.Count) return false;

            var data = WoSecurityList[rowIndex];
            var mask = matrix[rowIndex];

            for (int i = 0; i < mask.Count; i++)
            {
                if (!mask[i]) continue;
                if (string.IsNullOrEmpty(ColumnMetadataRegistry.GetValue(data, i)))
                    return false;
            }
            return true;
        }

        #endregion

        #region 报工

        /// <summary>
        /// 入队报工任务（采集线程仅做 Task 入队，不落库）
        /// </summary>
        private void EnqueueReport(WOSecurity data)
        {
            // Equipment parameters and the defect total are captured when the task is queued.
            // Example: two selected poor parameters with fail entries of PoorQty 2 and null sum to
            // 2. A missing work order id is sent as 0.
            var workcell = GetWorkcell();
            var selectParams = EquipParamList.Where(p => p.IsSelect).ToList();
            int poorQty = selectParams.Where(p => p.IsPoor).SelectMany(p => p.FailList).Sum(p => p.PoorQty ?? 0);

            var task = new ReportTask
            {
                Data = data,
                WorkOrderId = WorkOrderId ?? 0,
                WorkOrderNo = WorkOrder?.No,
                ProcessId = workcell.ProcessId,
                StationId = workcell.StationId,
                IdentityId = AppRuntime.IdentityId,
                ManufactureDate = ManufactureSelectionDate,
                SelectParams = selectParams,
                PoorQty = poorQty,
            };

            // A refused row is marked failed at once and never enters _inFlight. TryFinishBatch
            // counts it as failed, and it stays in _enqueuedRowIds, so only Submit queues it
            // again.
            if (_reportPipeline.EnqueueTask(task))
            {
                _inFlight.Add(data);
            }
            else
            {
                // 队列满（包装工单大批量可能触发）
                data.ReportResult = ReportResult.失败;
                data.FailReason = "报工队列繁忙，未提交";
                ShowError("报工队列繁忙，请稍后");
            }
        }

        private void TryFinishBatch()
        {
            // Closes only when nothing is in flight and no finish is already pending, and only
            // when the page is full or Submit was pressed.
            if (_inFlight.Count > 0 || _isFinishingBatch)
                return;
            // 全部提交完才收尾，否则失败行会永久滞留
            if (!IsScanFinish && !_submitRequested)
                return;

            // The flag is set before the asynchronous step is queued, so later calls before it
            // runs return at the first guard.
            _isFinishingBatch = true;
            var isManualSubmit = _submitRequested;
            // The dialog and clearing run later on the main thread. Flags captured here
            // (isManualSubmit) keep the submit state from when the finish was triggered.
            ClientRuntime.MainThread.InvokeAsync(() =>
            {
                try
                {
                    // Only rows with at least one value are counted. Any such row not marked
                    // successful counts as failed, including rows whose report was refused.
                    var rows = WoSecurityList.Where(HasAnyValue).ToList();
                    var successCount = rows.Count(d => d.ReportResult == ReportResult.成功);
                    var failedCount = rows.Count - successCount;

                    if (failedCount > 0)
                    {
                        var msg = $"本次报工完成：成功 {successCount} 个，失败 {failedCount} 个。\n" +
                                  $"是否清空列表继续扫描？\n" +
                                  $"选【否】保留列表，可点击【提交】重试失败的行。";
                        // Answering no keeps the page as it is. The finally block still clears
                        // both flags, so Submit can retry the failed rows.
                        if (!ClientRuntime.MessageService.AskQuestion(msg))
                            return;
                    }
                    else if (IsVerticalInput | isManualSubmit)
                        ClientRuntime.MessageService.ShowMessage($"本次报工完成：成功 {successCount} 个。", "报工结果".L10N());

                    // Reached when every counted row succeeded or the user agreed to clear the
                    // page.
                    ClearForNextBatch();
                }
                finally
                {
                    _submitRequested = false;
                    _isFinishingBatch = false;
                }
            });
        }

        /// <summary>该行是否录入过任何一列数据（用于判定“报工完成”要统计的行）。</summary>
        private static bool HasAnyValue(WOSecurity data) =>
            // 元数据注册表是单一真相源，列增/删只需改注册表，此处的“是否录过任一条码”随之自动成立。
            ColumnMetadataRegistry.All().Count(m => !string.IsNullOrEmpty(m.Getter(data))) > 0;

        /// <summary>提交按钮：重提未成功的行（=行级重试）。</summary>
        public void Submit()
        {
            // 提交只做校验/重提，不清列表
            if (WorkOrder == null)
                throw new ValidationException("工单不能为空。".L10N());
            // One submit at a time. The flags stay set until the finishing step ends.
            if (_submitRequested || _isFinishingBatch)
                throw new ValidationException("正在提交，请等待报工结果返回".L10N());
            // Rows that were never scanned are ignored everywhere in Submit.
            if (WoSecurityList.Count(HasAnyValue) == 0)
                throw new ValidationException("没有可提交的数据".L10N());

            // 1) fail-fast：先校验全部行，任一不完整则整体拒绝，避免半提交（避免报工队列中混杂采集缺失的数据）。
            var incompleteRows = new List<int>();
            for (int i = 0; i < WoSecurityList.Count; i++)
            {
                if (HasAnyValue(WoSecurityList[i]) && !IsRowComplete(i))
                    incompleteRows.Add(i + 1);
            }
            // Example: rows 2 and 5 partly scanned give a message listing "2、5", and nothing is
            // queued.
            if (incompleteRows.Count > 0)
                throw new ValidationException(("第 " + string.Join("、", incompleteRows) + " 行未录完整，请扫完所有列后再提交").L10N());

            // 2) 重提：未成功且未在飞行中的行。
            var toSubmit = new List<WOSecurity>();
            foreach (var data in WoSecurityList)
            {
                // IndexOf gives the row's position for the mask lookup. Blank rows fail the
                // completeness check and are skipped here.
                if (!IsRowComplete(WoSecurityList.IndexOf(data)))
                    continue;
                if (data.ReportResult == ReportResult.成功) continue;
                // A row still waiting for its result is matched by reference and skipped, so it is
                // not reported twice. Rows already successful are skipped above for the same
                // reason.
                if (_inFlight.Count(d => ReferenceEquals(d, data)) > 0) continue;
                toSubmit.Add(data);
            }

            foreach (var data in toSubmit)
            {
                data.FailReason = null;   // 清空旧错误，避免重提成功后红字残留
                // Marking the row as queued stops a later cell completion from queuing it again.
                _enqueuedRowIds.Add(data.Id);
                if (!string.IsNullOrEmpty(data.HostCodeStr))
                    _enqueuedHostCodes.Add(data.HostCodeStr.Trim());
                EnqueueReport(data);
            }

            Debug.WriteLine($"[提交] 重新提交 {toSubmit.Count} 行，报工中 {_inFlight.Count} 行");

            // Set after queuing, so TryFinishBatch waits for the retried rows. If nothing was
            // queued and nothing is in flight, the batch closes right away.
            _submitRequested = true;
            TryFinishBatch();
            // 不清列表、不重置光标
        }

        /// <summary>
        /// Leaves _isFinishingBatch alone. That flag is owned by TryFinishBatch's finally block.
        /// </summary>
        private void ResetBatchCounters()
        {
            _inFlight.Clear();
            _submitRequested = false;
        }

        /// <summary>报工结果处理</summary>
        private void OnReportResultReady(ReportTaskResult result)
        {
            // 从已提交未返回的行中移除本结果对应的行
            var index = _inFlight.FindIndex(d => ReferenceEquals(d, result.Data));
            if (index >= 0) _inFlight.RemoveAt(index);

            HandleReportResult(result);
            // HandleReportResult changes row values, so the format conditions are rebuilt to
            // recolour the result columns and restore the current-cell highlight.
            ApplyReportResultStyle();
            if (index >= 0) TryFinishBatch();
        }
        
        private void ApplyReportResultStyle()
        {
            if (Control == null) return;

            try
            {
                // Invoke is synchronous. Clearing the conditions also drops the cell highlight,
                // which is why it is added again at the end. Any exception is written to the debug
                // output only.
                Control.Dispatcher.Invoke(() =>
                {
                    if (!(Control.View is TableView view))
                        return;

                    view.FormatConditions.Clear();
                    foreach (var x in ReportResultStyle)
                    {
                        view.FormatConditions.Add(x);
                    }

                    AddCurrentCellHighlight(view, Brushes.Gold);
                });
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"套用报工结果样式失败: {ex.Message}");
            }
        }

        /// <summary>
        /// 结果检查定时器
        /// </summary>
        private void OnResultTimerTick(object sender, EventArgs e)
        {
            // 批量处理结果
            _reportPipeline.DequeueResults(10);
        }

        #endregion

        #region UI 刷新

        /// <summary>
        /// 高亮当前单元格
        /// </summary>
        private void HighlightCurrentCell()
        {
            // Gold background marks the cell that will receive the next scan.
            HighlightCell(Brushes.Gold);
        }
        
        /// <summary>
        /// 初始化报工结果格式化样式
        /// </summary>
        private void InitReportResultStyle()
        {
            // Cleared first, so repeated calls from the constructor and Reset do not stack
            // duplicates.
            ReportResultStyle.Clear();
            // Colours the result column green when the enum value means success. The expression
            // compares against the enum's numeric value.
            ReportResultStyle.Add(new FormatCondition
            {
                FieldName = "ReportResult",
                ApplyToRow = false,
                Expression = $@"[ReportResult] = {(int)ReportResult.成功}",
                Format = new Format
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 128, 0))
                }
            });

            ReportResultStyle.Add(new FormatCondition
            {
                FieldName = "ReportResult",
                ApplyToRow = false,
                Expression = $@"[ReportResult] = {(int)ReportResult.失败}",
                Format = new Format
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(255, 0, 0))
                }
            });

            // The reason column is coloured by the result value, not by its own text, so it shows
            // green on success and red on failure.
            ReportResultStyle.Add(new FormatCondition
            {
                FieldName = "FailReason",
                ApplyToRow = false,
                Expression = $@"[ReportResult] = {(int)ReportResult.成功}",
                Format = new Format
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(0, 128, 0))
                }
            });

            ReportResultStyle.Add(new FormatCondition
            {
                FieldName = "FailReason",
                ApplyToRow = false,
                Expression = $@"[ReportResult] = {(int)ReportResult.失败}",
                Format = new Format
                {
                    Foreground = new SolidColorBrush(Color.FromRgb(255, 0, 0))
                }
            });
        }
        
        private void HighlightCell(Brush backgroundBrush)
        {
            if (Control == null) return;

            try
            {
                Control.Dispatcher.Invoke(() =>
                {
                    var view = Control.View as TableView;
                    if (view == null) return;
                    // The list index is used directly as the grid row handle, so focus lands on
                    // the matching row while the grid shows rows in list order.
                    int actualDataRow = _cellMapping.CurrentRow;
                    // 校验数据行有效性
                    if (actualDataRow < 0 || actualDataRow >= WoSecurityList.Count) return;
                    // 转换逻辑列为可见列（核心）
                    int visibleColIndex = _cellMapping.GetVisibleColumnIndex(_cellMapping.CurrentColumn);
                    // Hidden columns shift positions, so the logical column is mapped to its
                    // visible position before the grid column is looked up.
                    if (visibleColIndex < 0 || visibleColIndex >= view.VisibleColumns.Count) return;
                    // 用可见列索引获取可见列对象（关键）
                    var gridColumn = view.VisibleColumns[visibleColIndex];
                    if (gridColumn == null) return;
                    // 设置焦点
                    view.FocusedRowHandle = actualDataRow;
                    // Focus follows the cursor, so the operator sees where the next scan will go.
                    view.FocusedColumn = gridColumn;
                    
                    // 清除条件（FieldName 始终是可见列的字段名）
                    view.FormatConditions.Clear();
                    // The result colours are restored before the highlight is added, because the
                    // conditions were just cleared.
                    foreach (var x in ReportResultStyle)
                    {
                        view.FormatConditions.Add(x);
                    }
                    AddCurrentCellHighlight(view, backgroundBrush);

                    Debug.WriteLine($"[高亮] 行={actualDataRow}, 逻辑列={_cellMapping.CurrentColumn}, 可见列={gridColumn.FieldName}");
                });
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"高亮单元格失败: {ex.Message}");
            }
        }
        
        /// <summary>
        /// 原样式 + 当前单元格高亮（追加，不覆盖报工结果字色）
        /// </summary>
        private void AddCurrentCellHighlight(TableView view, Brush backgroundBrush)
        {
            // Silently does nothing when the cursor row or the mapped column is outside the grid.
            int actualDataRow = _cellMapping.CurrentRow;
            if (actualDataRow < 0 || actualDataRow >= WoSecurityList.Count) return;

            // 逻辑列 -> 可见列
            int visibleColIndex = _cellMapping.GetVisibleColumnIndex(_cellMapping.CurrentColumn);
            if (visibleColIndex < 0 || visibleColIndex >= view.VisibleColumns.Count) return;
            var gridColumn = view.VisibleColumns[visibleColIndex];
            if (gridColumn == null) return;

            // 高亮条件：只在当前行、当前列应用（ApplyToRow = false）
            var formatCondition = new FormatCondition
            {
                FieldName = gridColumn.FieldName,
                ApplyToRow = false,
                Expression = $@"[Id] = {WoSecurityList[actualDataRow].Id}",   // 用 Id 定位当前行（比行号稳）
                Format = new Format { Background = backgroundBrush }
            };
            // The expression selects the row by its Id, for example "[Id] = 12345". Limited to the
            // cursor's column, it leaves the result text colours in other columns untouched.
            view.FormatConditions.Add(formatCondition);
        }
        #endregion

        #region 工作站与工单数据加载

        public virtual void LoadWorkOrderInfo()
        {
            // Without a work order nothing is loaded. Without resource, process and station ids on
            // the workstation it also returns, leaving ReportQty and the dates unchanged.
            if (WorkOrder == null) return;

            // 没有工位上下文（资源/工序/工序站）时无法取累计数，工位未配置完整时静默退出，避免 LoadWorkstationData 异常导致工单卡死。
            if (!Workstation.ResourceId.HasValue || !Workstation.ProcessId.HasValue || !Workstation.StationId.HasValue)
                return;

            var workcell = GetWorkcell();
            // 使用派工/任务累计报工口径，避免旧的包装明细报工记录不按任务绑定时错误显示累计数量。
            ReportQty = Service.Resolve<IWipTaskReport>().GetDispatchTaskReportQty(WorkOrder.No, workcell.ProcessId);

            // 工单缺少 SecurityCreateDate 时从 DB 刷新一次，避免上次查询缓存的陈旧快照导致生产日期为空。
            if (WorkOrder.SecurityCreateDate == null)
            {
                // The reload replaces WorkOrder. If it now has a security creation date, that date
                // is copied into every existing row's ProduceDate.
                WorkOrder = Service.Resolve<WorkOrderController>().GetWorkOrder(WorkOrder.Id);
                if (WorkOrder.SecurityCreateDate != null && WoSecurityList != null)
                {
                    WoSecurityList.ForEach(w => w.ProduceDate = WorkOrder.SecurityCreateDate);
                }
            }

            // Sets the selection date, which formats ManufactureDate and rebuilds the snapshot
            // through the callback.
            LoadManufactureDate();

            // A missing register-info id is passed as the default value. The machine model then
            // falls back to the product's own model.
            var registerInfo = Service.Resolve<RegisterInfoController>().GetById(WorkOrder?.Product?.Model?.RegisterInfoId ?? default);
            UdiModel = registerInfo?.UdiModel ?? WorkOrder?.Product?.UdiModel;
        }

        private void LoadManufactureDate(DateTime? selectionDate = null)
        {
            // Needs WorkOrder non-null when no date is given. The explicit string assignment also
            // clears ManufactureDate when the date is null, which the change callback does not do.
            ManufactureSelectionDate = selectionDate ?? WorkOrder.SecurityCreateDate;
            ManufactureDate = ManufactureSelectionDate?.ToString("yyMMdd");
        }

        #region 工单任务上下文加载

        public virtual void LoadEquipParamList()
        {
            Debug.WriteLine($"[LoadEquipParamList] 开始 - ResourceId={ResourceId}, WorkOrder={WorkOrder?.No}, ProcessId={ProcessId}, ModelId={WorkOrder?.Product?.ModelId}");

            EquipParamList.Clear();

            // 先把当前工位资源 Id 捕获到本地
            var workCellResourceId = ResourceId;

            // The check on ResourceId comes after the list is cleared, so a missing resource
            // leaves the list empty.
            if (ResourceId == null)
            {
                Debug.WriteLine("[LoadEquipParamList] ResourceId 为空，返回");
                return;
            }

            if (WorkOrder != null && ProcessId.HasValue && WorkOrder.Product.ModelId.HasValue)
            {
                // Relations for this work order and the page's process.
                var data = Service.Resolve<WorkOrderController>().GetWorkOrderProcessStepRelations(WorkOrder.Id, ProcessId.Value);
                
                // One view model per distinct order, step, process and resource, holding one
                // detail per relation row. Example: three relation rows, two sharing a key, give
                // two models, one of them with two details.
                data.GroupBy(t => new { t.Order, t.ProcessStepId, t.ProcessId, t.ResourceId }).ForEach(t =>
                {
                    Debug.WriteLine($"[LoadEquipParamList]  - {t.Count()}");
                    var model = new ProcessEquipParamViewModel
                    {
                        ProcessIndex = t.Key.Order ?? default,
                        Index = t.Key.Order,
                        IsSelect = true,
                        ProcessStepId = t.Key.ProcessStepId,
                        ProductModelId = WorkOrder.Product.ModelId.Value,
                        ProcessId = t.Key.ProcessId,
                        ResourceId = t.Key.ResourceId,
                        WorkOrderNo = WorkOrder?.No,

                    };
                    // Each detail carries the workcell resource as ResourceId and the relation's
                    // own resource as WipResourceId.
                    model.ParamList.AddRange(t.Select(x => new ProcessEquipParamDtlViewModel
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


                    EquipParamList.Add(model);
                });
            }
            

            // Applied to every model. If the enterprise allows editing, parameters start
            // unselected for the operator to choose. Otherwise all are selected. This overrides
            // the IsSelect and ResourceId set while building.
            var isEdit = Service.Resolve<ReportController>().GetEnterpriseCanEditSelect(ResourceId.Value);
            EquipParamList.ForEach(p =>
            {
                p.IsEdit = isEdit;
                p.IsSelect = !isEdit;
                p.WorkOrderNo = WorkOrder?.No;
                p.ResourceId = workCellResourceId;
                Debug.WriteLine($"[LoadEquipParamList]  - ProcessIndex={p.ProcessIndex}, Index={p.Index}, StepId={p.ProcessStepId}, ParamCount={p.ParamList?.Count ?? 0}");
            });
        }

        public virtual void LoadFailProcessRecordList()
        {
            Debug.WriteLine($"[LoadFailProcessRecordList] 开始 - WorkOrderId={WorkOrderId}, ProcessId={ProcessId}");

            FailProcessRecordList.Clear();

            // Both ids are required. Otherwise the list stays empty.
            if (!WorkOrderId.HasValue || !ProcessId.HasValue)
            {
                Debug.WriteLine($"[LoadFailProcessRecordList] WorkOrderId 或 ProcessId 为空，返回");
                return;
            }

            var failRecords = Service.Resolve<FailProcessBillController>().GetWoFailProcessRecordByProcessId(WorkOrderId.Value, ProcessId.Value);
            Debug.WriteLine($"[LoadFailProcessRecordList] 加载了 {failRecords?.Count ?? 0} 条记录");
            FailProcessRecordList.AddRange(failRecords);
        }

        public void RefreshLoadItem()
        {
            Debug.WriteLine($"[RefreshLoadItem] 开始 - WorkOrderId={WorkOrderId}, ResourceId={ResourceId}, StationId={Workstation?.StationId}, ProcessId={Workstation?.ProcessId}");

            LoadItemList.Clear();

            // All four ids must be present. Otherwise the list is left empty.
            if (WorkOrderId.HasValue && ResourceId.HasValue && 
                Workstation.StationId.HasValue && Workstation.ProcessId.HasValue)
            {
                var items = Service.Resolve<LoadItemController>().GetLoadItemViewModelList(
                    ResourceId.Value, 
                    Workstation.StationId.Value, 
                    Workstation.ProcessId.Value,
                    WorkOrderId.Value);
                
                Debug.WriteLine($"[RefreshLoadItem] 加载了 {items?.Count ?? 0} 条上料记录");
                LoadItemList.AddRange(items);
            }
            else
            {
                Debug.WriteLine($"[RefreshLoadItem] 缺少必要参数，返回");
            }
        }
        #endregion

        public void ResetDataWhenWorkOrderChange()
        {
            // Order matters: clear the header inputs, restore from the latest saved record for
            // this work order, then let the work order's own batch number override the restored
            // one. Each assignment rebuilds the snapshot.
            ClearWorkOrderInputs();

            // 尝试从上一次报工记录恢复
            WOSecurity top1Security = null;
            if (WorkOrder != null)
            {
                top1Security = Service.Resolve<WOSecurityController>().GetTop1ByWorkOrder(WorkOrder.Id);
            }

            if (top1Security != null)
            {
                // The DI entry is looked up by the work order's product and the last record's DI
                // code. When none is found, the DI stays cleared.
                var diCode = Service.Resolve<PackageController>().GetProductDIViewModel(WorkOrder.ProductId, top1Security.DiCode);
                if (diCode != null)
                {
                    ProductDIViewModel = new ProductDIViewModel();
                    ProductDIViewModel.SetId(diCode.Id);
                    ProductDIViewModel.Clone(diCode);
                    ProductDIViewModel = diCode;
                }
                LangType = top1Security.LangType;
                MadeInChina = top1Security.MadeInChina;
                MadeInChinaForBox = top1Security.MadeInChinaForBox;
                MadeInChinaForQualified = top1Security.MadeInChinaForQualified;
                InspectorNo = top1Security.InspectorNo;
                QualifiedDate = top1Security.QualifiedDate;
                // Goes through OnManufactureChange, so ManufactureDate and the snapshot follow.
                ManufactureSelectionDate = top1Security.ProduceDate;
                MachineConfig = top1Security.MachineConfig;
                CustomerRemark = top1Security.CustomerRemark;
                BatchNo = top1Security.BatchNo;

                Debug.WriteLine($"[工单切换] 从上一次报工记录恢复数据");
            }

            if (!string.IsNullOrEmpty(this.WorkOrder?.BatchNo))
            {
                this.BatchNo = this.WorkOrder.BatchNo;
            }
        }

        private void ClearWorkOrderInputs()
        {
            // Does not touch the production date, machine model or handle rule. Those are reloaded
            // elsewhere.
            ProductDIViewModelId = null;
            LangType = null;
            MachineConfig = null;
            InspectorNo = null;
            QualifiedDate = null;
            BatchNo = null;
            CustomerRemark = null;
            MadeInChina = false;
            MadeInChinaForBox = false;
            MadeInChinaForQualified = false;
            IsPrintRepairCard = false;
            WorkMode = false;
        }

        /// <summary>
        /// Copies the current rule into _handleRule. ValidateHandle reads only this copy.
        /// </summary>
        private void LoadHandleRule()
        {
            // 使用内部私有字段缓存，避免闭包捕获属性导致竞态
            _handleRule = this.WOSecurityHandleRule;
        }

        #endregion

        #region 数据快照

        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Covers properties without their own change callback, plus the DI entity and
            // ManufactureDate.
            if (e.Property == MadeInChinaProperty ||
                e.Property == MadeInChinaForBoxProperty ||
                e.Property == MadeInChinaForQualifiedProperty ||
                e.Property == ProductDIViewModelIdProperty ||
                e.Property == ProductDIViewModelProperty ||
                e.Property == ManufactureDateProperty)
            {
                RebuildWorkOrderSnapshot();
            }
        }

        /// <summary>
        /// 重建工单快照
        /// </summary>
        private void RebuildWorkOrderSnapshot()
        {
            // Does nothing without a work order. Rows written before a work order is chosen keep
            // whatever snapshot was built last.
            if (WorkOrder == null) return;

            var workcell = GetWorkcell();
            var productId = WorkOrder.ProductId;
            var registerInfo = _workOrderCache.GetRegisterInfo(productId);

            // The register info's model wins when it is non-empty. Otherwise the product's model
            // is used.
            var udiModel = !string.IsNullOrEmpty(registerInfo?.UdiModel)
                ? registerInfo.UdiModel
                : WorkOrder.Product?.UdiModel;

            _workOrderCache.BuildSnapshot(
                WorkOrderId,
                WorkOrder?.No,
                MachineConfig,
                WorkOrder?.Resource?.SecurityDepartment,
                LangType.ToLabel(),
                LangType,
                InspectorNo,
                QualifiedDate,
                CustomerRemark,
                WorkOrder?.Product?.Name,
                WorkOrder?.Product?.EnName,
                ProductDIViewModel?.DiCode,
                BatchNo,
                ManufactureDate,
                ManufactureSelectionDate,
                workcell.ProcessId,
                workcell.StationId,
                MadeInChina,
                MadeInChinaForBox,
                MadeInChinaForQualified,
                BatchPrintModel,
                WorkMode,
                udiModel);

            Debug.WriteLine($"[工单快照] 已重建");
        }

        /// <summary>
        /// 主机号录入
        /// </summary>
        protected virtual void OnInputHostCodeStr(WorkOrder workOrder, string barcode)
        {
            // Outside WorkMode the SN must be a barcode registered to this work order.
            if (!WorkMode)
            {
                // 校验条码是否属于当前工单
                var barcodeController = Service.Resolve<BarcodeController>();
                if (!barcodeController.Exists(barcode, workOrder.Id))
                {
                    throw new ValidationException("扫描的SN（主机号）{0}不属于当前工单[{1}]".L10nFormat(barcode, workOrder.No));
                }
            }
            // Every failed check appends its message to one string, with no separator, and a
            // single exception reports them all.
            var hasError = string.Empty;
            if (string.IsNullOrEmpty(WorkOrder?.Resource?.SecurityDepartment))
            {
                hasError += "生产部门不能为空".L10N();
            }

            if (UdiModel == null)
            {
                hasError += "机器型号不能为空".L10N();
            }

            if (ProductDIViewModel == null)
            {
                hasError += "DI码不能为空".L10N();
            }

            if (!MachineConfig.HasValue)
            {
                hasError += "机器配置不能为空".L10N();
            }

            if (!LangType.HasValue)
            {
                hasError += "区分类型不能为空".L10N();
            }

            if (string.IsNullOrEmpty(InspectorNo))
            {
                hasError += "检验员号不能为空".L10N();
            }

            if (!QualifiedDate.HasValue)
            {
                hasError += "合格证日期不能为空".L10N();
            }

            if (!ManufactureSelectionDate.HasValue)
            {
                hasError += "生产日期不能为空".L10N();
            }

            // Compares the trimmed scan with each row's stored host code exactly, so a code
            // already on the page is refused.
            if (WoSecurityList.Count(t => t.HostCodeStr == barcode.Trim()) > 0)
            {
                hasError += "主机号不能重复".L10N();
            }

            // Refuses host codes that already have a stored security record.
            if (Service.Resolve<WOSecurityController>().GetExistsWOSecurity(barcode.Trim()))
            {
                hasError += "主机号已存在".L10N();
            }
            // Also refuses host codes queued earlier in this batch, ignoring case. This set
            // survives page changes until the rows are recreated.
            if (!string.IsNullOrEmpty(barcode) && _enqueuedHostCodes.Contains(barcode.Trim()))
            {
                hasError += "主机号不能重复".L10N();
            }
            if(!string.IsNullOrEmpty(hasError))
                throw new ValidationException(hasError);
        }

        protected virtual void AfterInputHostCodeStr(WorkOrder workOrder, WOSecurity data)
        {
            try
            {
                // In batch print mode nothing is queued here. Otherwise the row goes to the print
                // thread.
                if (!BatchPrintModel)
                {
                    Debug.WriteLine($"[主机号扫描] 立即触发打印: {data.HostCodeStr}");
                    AddPrintJob(data);
                }
            }
            catch (Exception e)
            {
                // Print errors are logged and shown but not rethrown, so the scanned host code
                // stays in place.
                Logger.Error("防伪采集打印时出现异常.", e);
                ShowError("防伪采集打印时出现异常。原因：" + e.Message);
            }
        }

        #endregion

        #region 打印线程

        /// <summary>
        /// FIFO queue of rows to print. AddPrintJob and ProcessPrintQueue access it only while
        /// holding _printQueueLock.
        /// </summary>
        private readonly Queue<WOSecurity> _printQueue;
        private readonly object _printQueueLock;
        private readonly Thread _printThread;
        /// <summary>
        /// In-memory preferences. OnIsVerticalInputChanged changes them and then writes the whole
        /// object back to SavePath.
        /// </summary>
        private readonly Newtonsoft.Json.Linq.JObject Jo;
        private readonly string SavePath;
        private DispatcherTimer _resultTimer;
        private WOSecurityHandleRule _handleRule;

        /// <summary>
        /// 手动批量打印已录入但从未打印过的数据（SN 不为空 且未打印）。
        /// 后台异步执行，单条打印失败不中止批量。
        /// </summary>
        public void BatchPrint()
        {
            // Picks rows that have a host code and are not flagged as printed. The list is taken
            // on the calling thread before the background loop starts.
            var noPrintList = WoSecurityList
                .Where(s => !string.IsNullOrEmpty(s.HostCodeStr) && !s.WasPrinted)
                .ToList();
            if (noPrintList.Count == 0)
            {
                ShowError("没有需要打印的数据");
                return;
            }

            _ = Task.Run(() =>
            {
                foreach (var s in noPrintList)
                {
                    try
                    {
                        // WasPrinted is set only after a successful print. A failure is logged and
                        // the loop continues, so failed rows are picked up by the next BatchPrint.
                        PrintSecurity(s);
                        s.WasPrinted = true;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error($"批量打印失败: {s.HostCodeStr}", ex);
                    }
                }

                Debug.WriteLine($"[批量打印] 完成 {noPrintList.Count} 条");
            });
        }

        private void AddPrintJob(WOSecurity data)
        {
            // Enqueue and Pulse happen under the lock, so a consumer waiting in Monitor.Wait wakes
            // with the item already queued.
            lock (_printQueueLock)
            {
                _printQueue.Enqueue(data);
                Monitor.Pulse(_printQueueLock);
            }
        }

        private void ProcessPrintQueue()
        {
            Debug.WriteLine("[打印线程] 已启动");

            // Never exits. Wait releases the lock while idle. The inner loop re-checks the count
            // after each wake-up. Printing runs outside the lock, so AddPrintJob never waits for a
            // print to finish.
            while (true)
            {
                WOSecurity data = null;

                lock (_printQueueLock)
                {
                    while (_printQueue.Count == 0)
                    {
                        Monitor.Wait(_printQueueLock);
                    }
                    data = _printQueue.Dequeue();
                    Debug.WriteLine($"[打印线程] 从队列取出: {data?.HostCodeStr}, 剩余 {_printQueue.Count}");
                }

                if (data != null)
                {
                    try
                    {
                        Debug.WriteLine($"[打印线程] 开始打印: {data.HostCodeStr}");
                        PrintSecurity(data);
                        Debug.WriteLine($"[打印线程] 打印完成: {data.HostCodeStr}");
                    }
                    catch (Exception ex)
                    {
                        Logger.Error($"打印失败: {data.HostCodeStr}", ex);
                        Debug.WriteLine($"[打印线程] 打印异常: {ex.Message}");
                    }
                }
            }
        }

        /// <summary>
        /// 读取或创建 JSON 文件（文件操作，保留在 UI 层）
        /// </summary>
        private static JObject ReadOrCreateJsonFile(string filePath)
        {
            // A file that exists but holds invalid JSON makes JObject.Parse throw, and that
            // exception surfaces from the constructor.
            if (File.Exists(filePath))
            {
                string jsonText = File.ReadAllText(filePath);
                return JObject.Parse(jsonText);
            }
            else
            {
                return new JObject();
            }
        }

        /// <summary>
        /// 更新用户偏好设置
        /// </summary>
        private static void UpdateUserPreference(JObject userPreferences, string userId, bool value)
        {
            userPreferences[userId] = value;
        }

        /// <summary>
        /// 保存 JSON 到文件
        /// </summary>
        private static void SaveJsonFile(string filePath, JObject userPreferences)
        {
            // Overwrites the whole file with indented JSON each time the preference changes.
            File.WriteAllText(filePath, userPreferences.ToString(Newtonsoft.Json.Formatting.Indented));
        }

        /// <summary>
        /// 获取用户偏好设置
        /// </summary>
        private static bool GetUserPreference(JObject userPreferences, string userId)
        {
            // Unknown users get true, meaning vertical input.
            if (userPreferences.ContainsKey(userId))
            {
                return userPreferences[userId].ToObject<bool>();
            }
            else
            {
                return true; // 默认值
            }
        }

        private void PrintSecurity(WOSecurity data)
        {
            // 直接同步调用核心打印逻辑，打印线程本身已是后台线程，按队列顺序逐张出件。
            try
            {
                // Prints the bottom, outer-package and product-certificate labels, but not the
                // warranty card. Errors are logged and rethrown so the caller logs them too.
                Print(data, true, true, true, false);
            }
            catch (Exception ex)
            {
                Logger.Error($"打印失败: {data.HostCodeStr}", ex);
                Debug.WriteLine($"[打印] 失败: {data.HostCodeStr}\n{ex}");
                throw;
            }
        }

        /// <summary>打印</summary>
        public void Print(WOSecurity wo, bool bottomBarcode, bool outPackageBarcode, bool productCert, bool warrantyCard)
        {
            // Labels print in a fixed order, each with the workcell's station id. An exception in
            // one stops the later ones.
            if (bottomBarcode)
            {
                PrintHelperBottom.Print(wo, GetWorkcell().StationId);
            }

            if (outPackageBarcode)
            {
                PrintHelperOutPackage.Print(wo, GetWorkcell().StationId);
            }

            if (productCert)
            {
                PrintHelperProductCert.Print(wo, GetWorkcell().StationId);
            }

            if (warrantyCard)
            {
                PrintHelperWarrantyCard.Print(wo, GetWorkcell().StationId);
            }

            Debug.WriteLine($"[打印] {wo.HostCodeStr} 完成");
        }

        /// <summary>
        /// 检查采集数据是否已提交
        /// </summary>
        public bool CheckDataIsSubmit()
        {
            // Throws on the first changed row the controller reports as non-empty. It never
            // returns false.
            var controller = Service.Resolve<WOSecurityController>();
            foreach (var security in WoSecurityList)
            {
                if (security.IsDirty && !controller.IsEmptyData(security))
                    throw new ValidationException("请先提交采集信息，防止数据丢失".L10N());
            }
            return true;
        }

        #endregion

        #region 事件处理 - 行删除

        /// <summary>
        /// 删除行后刷新输入矩阵
        /// </summary>
        private void OnRowRemoved(object sender, EventArgs e)
        {
            // The row-removed event is static and shared by every grid, so only removals from this
            // page's grid are handled.
            if (Control == null || sender != Control)
                return;

            // The matrix is resized to the remaining rows. Cells that already hold a value are
            // reported through the predicate, so the mapping service can place the cursor
            // accordingly.
            _cellMapping.Resize(WoSecurityList.Count, (row, col) => !string.IsNullOrEmpty(ColumnMetadataRegistry.GetValue(WoSecurityList[row], col)));
            IsScanFinish = _cellMapping.IsFinished;

            _scanCountDict.Clear();

            HighlightCurrentCell();

            Debug.WriteLine($"[删除行] 剩余 {WoSecurityList.Count} 行，当前定位 行={_cellMapping.CurrentRow} 列={_cellMapping.CurrentColumn}");
        }

        #endregion

        #region 资源释放

        /// <summary>
        /// 释放资源（页面关闭时调用）
        /// </summary>
        public void ReleaseResources()
        {
            // Detaches from the static event so it no longer holds this instance. The pipeline is
            // disposed and the timer stopped.
            RemoveRowCommand.OnRowRemoved -= OnRowRemoved;
            _reportPipeline?.Dispose();
            _resultTimer?.Stop();

            Debug.WriteLine("[SecurityV2] 资源已释放");
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// 更新输入矩阵（供 UI 调用）
        /// </summary>
        public void UpdateInputMatrix(InputInfoViewModel input)
        {
            // Row count falls back from the grid's visible rows, to the previous matrix size, to
            // 10. Example: on first use with no grid attached, the page gets 10 rows.
            int visibleRowCount = Control?.VisibleRowCount ?? 0;
            if (visibleRowCount <= 0)
                visibleRowCount = _cellMapping.RowCount > 0 ? _cellMapping.RowCount : 10;

            Debug.WriteLine($"[UpdateInputMatrix] 开始 - Control={Control?.GetType().Name}, VisibleRowCount={visibleRowCount}");
            Debug.WriteLine($"[UpdateInputMatrix] InputInfo - MainNo={input.MainNo}, SecurityCode={input.SecurityCode}, Handler1={input.Handler1}");

            // The mapping service builds the enabled-cell matrix from the input configuration,
            // direction and row count, and resets the cursor state used below.
            _cellMapping.UpdateInputMatrix(input, this.IsVerticalInput, visibleRowCount);

            // 创建数据行
            CreateDataRows();

            // Highlights the cursor position of the new matrix on the fresh rows.
            HighlightCurrentCell();

            Debug.WriteLine($"[输入矩阵] 已更新，方向={(IsVerticalInput ? "竖向" : "横向")}，矩阵行数={_cellMapping.InputMatrix?.Count}");
        }

        /// <summary>
        /// 创建数据行
        /// </summary>
        private void CreateDataRows()
        {
            // 清空现有数据
            WoSecurityList.Clear();
            // Tracking is cleared with the rows, so host codes from discarded rows can be scanned
            // again.
            _enqueuedRowIds.Clear();
            _enqueuedHostCodes.Clear();
            ResetBatchCounters();
            IsScanFinish = false;

            // One blank row per matrix row, so row index and matrix index always match.
            int rowCount = _cellMapping.RowCount;
            Debug.WriteLine($"[CreateDataRows] 开始创建 {rowCount} 行");

            for (int i = 0; i < rowCount; i++)
            {
                var security = new WOSecurity
                {
                    CreateDate = DateTime.Now,
                };
                // Each row gets its own Id. _enqueuedRowIds and the highlight expression both
                // depend on it.
                security.GenerateId();
                WoSecurityList.Add(security);
            }

            Debug.WriteLine($"[数据行] 已创建 {rowCount} 行");
        }

        public override void Reset()
        {
            // Clears page and batch state first, then reloads work-order data, styles and the
            // matrix. Rows are recreated only when InputInfo and the grid are present; otherwise
            // the list stays empty.
            base.Reset();

            WoSecurityList.Clear();
            WoSecurityList.MarkSaved();
            ReportQty = 0;
            _scanCountDict.Clear();
            _cellMapping.Reset();
            _enqueuedRowIds.Clear();
            _enqueuedHostCodes.Clear();
            ResetBatchCounters();
            IsScanFinish = false;

            LoadWorkOrderInfo();
            LoadEquipParamList();
            LoadFailProcessRecordList();
            RefreshLoadItem();

            InitReportResultStyle();

            // 重新生成输入矩阵（矩阵已被清空，需要重新计算）
            if (InputInfo != null && Control != null)
            {
                UpdateInputMatrix(InputInfo);
            }

            Debug.WriteLine("[重置] 页面已重置");
        }

        /// <summary>
        /// 获取可见列索引
        /// </summary>
        public int GetVisibleColumnIndex(int logicalColumnIndex)
        {
            // Lets the view convert a logical column to its visible position the same way the
            // highlight code does.
            return _cellMapping.GetVisibleColumnIndex(logicalColumnIndex);
        }
        #endregion

        #region 诊断工具

        #endregion

        #region 目标设备打印

        /// <summary>
        /// Values are distinct powers of two. ValidationTemplateEnable uses them only as dictionary
        /// keys.
        /// </summary>
        public enum PrintType
        {
            Bottom = 1,
            OutPackage = 2,
            ProductCert = 4,
            WarrantyCard = 8,
        }

        /// <summary>
        /// 验证打印模板是否有效
        /// </summary>
        /// <param name="workOrderId"></param>
        public void ValidationTemplateEnable(double workOrderId, params PrintType[] types)
        {
            // Without a package rule for the work order, no label type can be checked and the call
            // fails.
            var model = Service.Resolve<PackageController>().GetUdiItemPackageRuleDetailByWoId(workOrderId);
            if (model == null)
                throw new ValidationException("请配置打印模板".L10N());

            // Maps each label type to its template and the message for a disabled template.
            // WarrantyCard has no entry, so passing it checks nothing.
            var typeTemplate = new Dictionary<PrintType, (object V, string Message)>
            {
                [PrintType.Bottom] = (model.PrintTemplate, "底部标签打印模板已被禁用"),
                [PrintType.OutPackage] = (model.BoxPrintTemplate, "外包装标签打印模板已被禁用"),
                [PrintType.ProductCert] = (model.ProdCertTemplate, "合格证打印模板已被禁用"),
            };

            // With no arguments, all three mapped types are checked. Duplicates in the arguments
            // are checked once.
            IEnumerable<PrintType> validateTypes = types.Length > 0 ? types.Distinct() : typeTemplate.Keys;

            var errLog = new StringBuilder();
            foreach (var key in validateTypes)
            {
                if (typeTemplate.TryGetValue(key, out var value))
                {
                    // A missing template is skipped, not reported. Only a template whose state
                    // equals the default enum value adds a message.
                    if (value.V == null)
                    {
                        continue;
                    }
                    else if (GetTemplateState(value.V) == default)
                    {
                        errLog.Append($"{value.Message}，请联系工程部。");
                        continue;
                    }
                }
            }

            // All disabled templates are reported together in one exception.
            if (errLog.Length > 0)
                throw new ValidationException(errLog.ToString());
        }

        private Domain.State GetTemplateState(object template)
        {
            // Reads State by runtime binding. A template object without a State member throws a
            // runtime binder exception.
            return ((dynamic)template).State;
        }

        #endregion

        #region 检查不良记录
        /// <summary>
        /// 检查不良记录
        /// </summary>
        private bool CheckFailProcessRecord()
        {
            // Any changed defect entry that has an item id blocks scanning. OnBarcodeChanged runs
            // this first, even for an empty barcode.
            if (EquipParamList.SelectMany(t => t.FailList).Where(t => t != null && t.ItemId.HasValue).Count(t => t.IsDirty) > 0)
            {
                ShowError("存在不良记录未提交，请处理！".L10N());
                return false;
            }
            return true;
        }
        #endregion

    }
}

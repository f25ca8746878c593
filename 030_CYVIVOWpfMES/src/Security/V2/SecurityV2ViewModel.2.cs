using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Newtonsoft.Json.Linq;
using CYVIVO;
using CYVIVO.Barcodes;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Barcodes;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.TaskManagement.Explainations;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.RegisterInfos;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.Configs;
using CYVIVO.MES.WIP.Security;
using CYVIVO.MES.WIP.Security.Configs;
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WorkOrders.WOSecuritys;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Wpf.MES.Security;
using CYVIVO.Wpf.MES.Security.Commands;
using CYVIVO.Wpf.MES.WIP;
using System.Windows.Media;
using DevExpress.Xpf.Core.ConditionalFormatting;
using CYVIVO.Wpf.MES.Security.V2.Models;
using CYVIVO.Wpf.MES.Security.V2.Services;
using CYVIVO.Wpf.Controls;
using CYVIVO.MES.LoadItems;
using CYVIVO.MES.MatTrace;
using CYVIVO.Wpf.MES.MatTrace;
using CYVIVO.MES.LoadItems.ViewModels;

namespace CYVIVO.Wpf.MES.Security.V2
{
    /// <summary>
    /// 防伪信息采集 V2 新架构
    /// </summary>
    /// <remarks>
    /// 该类是当前页面采集、报工、打印和界面状态的总协调者。
    /// 扫码输入由 OnBarcodeChanged 驱动，配置变动会联动工单快照和界面显示。
    /// </remarks>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(DevicePortConfig))]
    [EntityWithConfig(typeof(SerialPortsConfig))]
    [EntityWithConfig(typeof(SecurityPrinterConfigConfig))]
    [Label("防伪信息采集（V2）")]
    public class SecurityV2ViewModel : DataCollectionViewModel<SecurityController>, IRefreshLoadItemInfo
    {
        /// <summary>
        /// Column index in the grid for the report result. It is kept next to the batch counters.
        /// </summary>
        private const int ReportResultColumnIndex = 9; // 报工结果列索引
        /// <summary>
        /// Batch counters feed the vertical-mode summary. Pending rises on each enqueue and falls
        /// on each result.
        /// </summary>
        private int _batchPending;
        private int _batchSuccess;
        private int _batchFail;
        private bool _isFinishingBatch;



        [Label("录入配置")]
        public static readonly Property<InputInfoViewModel> InputInfoProperty = P<SecurityV2ViewModel>.Register(e => e.InputInfo);

        /// <summary>
        /// 录入信息
        /// </summary>
        public InputInfoViewModel InputInfo
        {
            get { return GetProperty(InputInfoProperty); }
            set { SetProperty(InputInfoProperty, value); }
        }

        [Label("工单列表")]
        public static readonly ListProperty<EntityList<WOSecurity>> WoSecurityListProperty = P<SecurityV2ViewModel>.RegisterList(e => e.WoSecurityList,
            new ListPropertyMeta()
            {
                HasManyType = HasManyType.Aggregation,
                DataProvider = new ListLoaderProvider(e => new EntityList<WOSecurity>())
            });

        public EntityList<WOSecurity> WoSecurityList
        {
            get { return GetLazyList(WoSecurityListProperty); }
        }

        [Label("累计报工数")]
        public static readonly Property<decimal> ReportQtyProperty = P<SecurityV2ViewModel>.Register(e => e.ReportQty);


        /// <summary>
        /// 是否纵向输入
        /// </summary>
        public bool IsVerticalInput
        {
            get { return GetProperty(IsVerticalInputProperty); }
            set { SetProperty(IsVerticalInputProperty, value); }
        }
        /// <summary>
        /// 累计报工数
        /// </summary>
        public decimal ReportQty
        {
            get { return GetProperty(ReportQtyProperty); }
            set { SetProperty(ReportQtyProperty, value); }
        }

        /// <summary>
        /// 报工结果样式
        /// </summary>
        public List<FormatCondition> ReportResultStyle { get; set; } = new List<FormatCondition>();

        [Label("Made in China(底座)")]
        public static readonly Property<bool> MadeInChinaProperty = P<SecurityV2ViewModel>.Register(e => e.MadeInChina);

        public bool MadeInChina
        {
            get { return GetProperty(MadeInChinaProperty); }
            set { SetProperty(MadeInChinaProperty, value); }
        }

        [Label("MadeInChina(彩盒)")]
        public static readonly Property<bool> MadeInChinaForBoxProperty = P<SecurityV2ViewModel>.Register(e => e.MadeInChinaForBox);

        public bool MadeInChinaForBox
        {
            get { return GetProperty(MadeInChinaForBoxProperty); }
            set { SetProperty(MadeInChinaForBoxProperty, value); }
        }

        [Label("MadeInChina(合格证)")]
        public static readonly Property<bool> MadeInChinaForQualifiedProperty = P<SecurityV2ViewModel>.Register(e => e.MadeInChinaForQualified);

        public bool MadeInChinaForQualified
        {
            get { return GetProperty(MadeInChinaForQualifiedProperty); }
            set { SetProperty(MadeInChinaForQualifiedProperty, value); }
        }

        [Label("生产日期")]
        public static readonly Property<DateTime?> ManufactureSelectionDateProperty = P<SecurityV2ViewModel>.Register(e => e.ManufactureSelectionDate,
            new PropertyMetadata<DateTime?>()
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).OnManufactureChange(e)
            });

        public DateTime? ManufactureSelectionDate
        {
            get { return GetProperty(ManufactureSelectionDateProperty); }
            set { SetProperty(ManufactureSelectionDateProperty, value); }
        }

        private void OnManufactureChange(ManagedPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                var dt = (DateTime)e.NewValue;
                ManufactureDate = dt.ToString("yyMMdd");
                RebuildWorkOrderSnapshot();
            }
        }

        [Label("批号")]
        public static readonly Property<string> BatchNoProperty = P<SecurityV2ViewModel>.Register(e => e.BatchNo,
            new PropertyMetadata<string>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot()
            });
        public string BatchNo
        {
            get { return GetProperty(BatchNoProperty); }
            set { SetProperty(BatchNoProperty, value); }
        }
        [Label("生产日期")]
        public static readonly Property<string> ManufactureDateProperty = P<SecurityV2ViewModel>.Register(e => e.ManufactureDate);
        public string ManufactureDate
        {
            get { return GetProperty(ManufactureDateProperty); }
            set { SetProperty(ManufactureDateProperty, value); }
        }
        [Label("失效日期")]
        public static readonly Property<DateTime?> ExpiringDateProperty = P<SecurityV2ViewModel>.Register(e => e.ExpiringDate);
        public DateTime? ExpiringDate
        {
            get { return GetProperty(ExpiringDateProperty); }
            set { SetProperty(ExpiringDateProperty, value); }
        }
        [Label("DI码")]
        public static readonly IRefIdProperty ProductDIViewModelIdProperty = P<SecurityV2ViewModel>.RegisterRefId(e => e.ProductDIViewModelId, ReferenceType.Normal);
        public double? ProductDIViewModelId
        {
            get { return (double?)GetRefId(ProductDIViewModelIdProperty); }
            set { SetRefId(ProductDIViewModelIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProductDIViewModel> ProductDIViewModelProperty = P<SecurityV2ViewModel>.RegisterRef(e => e.ProductDIViewModel, ProductDIViewModelIdProperty);
        public ProductDIViewModel ProductDIViewModel
        {
            get { return GetRefEntity(ProductDIViewModelProperty); }
            set
            {
                SetRefEntity(ProductDIViewModelProperty, value);
                RebuildWorkOrderSnapshot();
            }
        }
        [Label("机器配置")]
        public static readonly Property<MachineConfig?> MachineConfigProperty = P<SecurityV2ViewModel>.Register(e => e.MachineConfig,
            new PropertyMetadata<MachineConfig?>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot()
            });
        public MachineConfig? MachineConfig
        {
            get { return GetProperty(MachineConfigProperty); }
            set { SetProperty(MachineConfigProperty, value); }
        }
        [Label("区分类型")]
        public static readonly Property<LangType?> LangTypeProperty = P<SecurityV2ViewModel>.Register(e => e.LangType,
            new PropertyMetadata<LangType?>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot()
            });
        public LangType? LangType
        {
            get { return GetProperty(LangTypeProperty); }
            set { SetProperty(LangTypeProperty, value); }
        }
        [Label("检验员号")]
        public static readonly Property<string> InspectorNoProperty = P<SecurityV2ViewModel>.Register(e => e.InspectorNo,
            new PropertyMetadata<string>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot()
            });
        public string InspectorNo
        {
            get { return GetProperty(InspectorNoProperty); }
            set { SetProperty(InspectorNoProperty, value); }
        }
        [Label("合格证日期")]
        public static readonly Property<DateTime?> QualifiedDateProperty = P<SecurityV2ViewModel>.Register(e => e.QualifiedDate,
            new PropertyMetadata<DateTime?>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot()
            });
        public DateTime? QualifiedDate
        {
            get { return GetProperty(QualifiedDateProperty); }
            set { SetProperty(QualifiedDateProperty, value); }
        }
        [Label("客户备注")]
        public static readonly Property<string> CustomerRemarkProperty = P<SecurityV2ViewModel>.Register(e => e.CustomerRemark,
            new PropertyMetadata<string>
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot()
            });
        public string CustomerRemark
        {
            get { return GetProperty(CustomerRemarkProperty); }
            set { SetProperty(CustomerRemarkProperty, value); }
        }

        [Label("批量打印")]
        public static readonly Property<bool> BatchPrintModelProperty = P<SecurityV2ViewModel>.Register(e => e.BatchPrintModel,
            new PropertyMetadata<bool>()
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot()
            });
        public bool BatchPrintModel
        {
            get { return GetProperty(BatchPrintModelProperty); }
            set { SetProperty(BatchPrintModelProperty, value); }
        }

        [Label("工作尖模式")]
        public static readonly Property<bool> WorkModeProperty = P<SecurityV2ViewModel>.Register(e => e.WorkMode,
            new PropertyMetadata<bool>()
            {
                PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).RebuildWorkOrderSnapshot()
            });

        /// <summary>
        /// 工作尖模式
        /// </summary>
        public bool WorkMode
        {
            get { return GetProperty(WorkModeProperty); }
            set { SetProperty(WorkModeProperty, value); }
        }

        /// <summary>
        /// 表格控件（用于高亮单元格）
        /// </summary>
        internal PagingGridControl Control { get; set; }

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<SecurityV2ViewModel>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<SecurityV2ViewModel>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        [Label("资源Id")]
        public static readonly Property<double?> ResourceIdProperty = P<SecurityV2ViewModel>.Register(e => e.ResourceId);


        public double? ResourceId
        {
            get { return GetProperty(ResourceIdProperty); }
            set { SetProperty(ResourceIdProperty, value); }
        }

        [Label("打印保修卡")]
        public static readonly Property<bool> IsPrintRepairCardProperty = P<SecurityV2ViewModel>.Register(e => e.IsPrintRepairCard);

        public bool IsPrintRepairCard
        {
            get { return GetProperty(IsPrintRepairCardProperty); }
            set { SetProperty(IsPrintRepairCardProperty, value); }
        }

        #region [新增：简化列名]

        [Label("机器型号")]
        public static readonly Property<string> UdiModelProperty = P<SecurityV2ViewModel>.Register(e => e.UdiModel);
        public string UdiModel
        {
            get { return GetProperty(UdiModelProperty); }
            set { SetProperty(UdiModelProperty, value); }
        }


        [Label("防伪手柄录入规则")]
        public static readonly IRefIdProperty WOSecurityHandleRuleIdProperty = P<SecurityV2ViewModel>.RegisterRefId(e => e.WOSecurityHandleRuleId, ReferenceType.Normal);
        public double? WOSecurityHandleRuleId
        {
            get { return (double?)GetRefNullableId(WOSecurityHandleRuleIdProperty); }
            set { SetRefNullableId(WOSecurityHandleRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<WOSecurityHandleRule> WOSecurityHandleRuleProperty = P<SecurityV2ViewModel>.RegisterRef(e => e.WOSecurityHandleRule, WOSecurityHandleRuleIdProperty);
        public WOSecurityHandleRule WOSecurityHandleRule
        {
            get { return GetRefEntity(WOSecurityHandleRuleProperty); }
            set { SetRefEntity(WOSecurityHandleRuleProperty, value); }
        }


        [Label("竖向输入")]
        public static readonly Property<bool> IsVerticalInputProperty = P<SecurityV2ViewModel>.Register(e => e.IsVerticalInput,
        new PropertyMetadata<bool>()
        {
            PropertyChangedCallBack = (s, e) => ((SecurityV2ViewModel)s).OnIsVerticalInputChanged(e)
        });

        protected virtual void OnIsVerticalInputChanged(ManagedPropertyChangedEventArgs e)
        {

            UpdateUserPreference(Jo, CYVIVO.AppRuntime.Identity.UserId.ToString(), IsVerticalInput);
            // 将修改后的 JObject 保存回文件
            SaveJsonFile(SavePath, Jo);

            //输入方向变化，需要重建输入矩阵
            if (InputInfo != null)
            {
                UpdateInputMatrix(InputInfo);
            }
        }


        [Label("录入完毕")]
        public static readonly Property<bool> IsScanFinishProperty = P<SecurityV2ViewModel>.Register(e => e.IsScanFinish);

        /// <summary>
        /// 录入完毕
        /// </summary>
        public bool IsScanFinish
        {
            get { return GetProperty(IsScanFinishProperty); }
            set { SetProperty(IsScanFinishProperty, value); }
        }

        public static readonly ListProperty<EntityList<ProcessEquipParamViewModel>> EquipParamListProperty = P<SecurityV2ViewModel>.RegisterList(e => e.EquipParamList,
            new ListPropertyMeta()
            {
                HasManyType = HasManyType.Aggregation,
                DataProvider = new ListLoaderProvider(e => new EntityList<ProcessEquipParamViewModel>())
            });

        /// <summary>
        /// 设备参数列表（工序参数选择区）
        /// </summary>
        public EntityList<ProcessEquipParamViewModel> EquipParamList
        {
            get { return GetLazyList(EquipParamListProperty); }
        }

        public static readonly ListProperty<EntityList<FailProcessRecord>> FailProcessRecordListProperty = P<SecurityV2ViewModel>.RegisterList(e => e.FailProcessRecordList,
            new ListPropertyMeta()
            {
                HasManyType = HasManyType.Aggregation,
                DataProvider = new ListLoaderProvider(e => new EntityList<FailProcessRecord>())
            });

        /// <summary>
        /// 工序不良记录列表
        /// </summary>
        public EntityList<FailProcessRecord> FailProcessRecordList
        {
            get { return GetLazyList(FailProcessRecordListProperty); }
        }

        [Label("上料信息")]
        public static readonly ListProperty<EntityList<LoadItemViewModel>> LoadItemListProperty = P<SecurityV2ViewModel>.RegisterList(e => e.LoadItemList,
            new ListPropertyMeta()
            {
                HasManyType = HasManyType.Aggregation,
                DataProvider = new ListLoaderProvider(e => new EntityList<LoadItemViewModel>())
            });

        /// <summary>
        /// 上料信息
        /// </summary>
        public EntityList<LoadItemViewModel> LoadItemList
        {
            get { return GetLazyList(LoadItemListProperty); }
        }
        #endregion

        // ============ V2 服务组件 ============
        private readonly CellMappingService _cellMapping = new CellMappingService();
        private readonly WorkOrderCacheService _workOrderCache = new WorkOrderCacheService();
        private readonly DuplicateCheckCacheService _duplicateCheckCache = new DuplicateCheckCacheService();
        private readonly ReportPipelineService _reportPipeline = new ReportPipelineService();
        private Newtonsoft.Json.Linq.JObject Jo;
        private readonly string SavePath;
        // 状态管理
        private readonly Dictionary<int, int> _scanCountDict = new Dictionary<int, int>(); // 列扫描次数
        /// <summary>
        /// Row Ids already queued for reporting, so a row is reported only once per batch.
        /// </summary>
        private readonly HashSet<double> _enqueuedRowIds = new HashSet<double>();        // 已入队行Id，避免重复报工
        private DispatcherTimer _resultTimer;              // 报工结果处理计时器
        private WOSecurityHandleRule _handleRule;          // 防伪手柄录入规则
        private readonly Queue<WOSecurity> _printQueue;    // 打印队列
        private readonly object _printQueueLock;           // 打印队列锁
        private readonly Thread _printThread;              // 打印线程

        // 防抖标志
        private bool _isProcessingBarcode = false;

        #region [初始化]

        /// <summary>
        /// 构造函数
        /// </summary>
        public SecurityV2ViewModel()
        {
            InputInfo = new InputInfoViewModel()
            {
                MainNo = true,
                MainNoNum = 1,
                MainNoUpload = true,
                SecurityCode = false,
                SecurityCodeNum = null,
                SecurityCodeUpload = false,
            };
            // 初始化队列和异步打印线程
            _printQueue = new Queue<WOSecurity>();
            _printQueueLock = new object();
            _printThread = new Thread(ProcessPrintQueue) { IsBackground = true, Name = "SecurityV2_PrintThread" };
            _printThread.Start();





            // V2: 初始化报工管道
            _reportPipeline.Start();
            _reportPipeline.OnResultReady += OnReportResultReady;

            // V2: 初始化结果处理计时器
            _resultTimer = new DispatcherTimer();
            _resultTimer.Interval = TimeSpan.FromMilliseconds(50);  // 每50ms处理一次
            _resultTimer.Tick += OnResultTimerTick;
            _resultTimer.Start();


            SavePath = Path.Combine(Directory.GetCurrentDirectory(), "selectV2.json");
            Jo = ReadOrCreateJsonFile(SavePath);

            // 读取当前用户的偏好设置，如果没有则使用默认值 true
            IsVerticalInput = GetUserPreference(Jo, CYVIVO.AppRuntime.Identity.UserId.ToString());




            // 订阅删除行通知
            RemoveRowCommand.OnRowRemoved += OnRowRemoved;

            InitWorkstationByBarcodeType(new List<BarcodeType>()
            {
                BarcodeType.KeyOne
            }, ProcessType.APACK, ProcessType.CYC);

            // V2: 初始化报工结果样式
            InitReportResultStyle();

            Debug.WriteLine("[SecurityV2] ViewModel 初始化完成");
        }
        #endregion

        #region [扫码处理（V2版本）]

        /// <summary>
        /// V2 扫码处理入口
        /// </summary>
        protected override void OnBarcodeChanged(ManagedPropertyChangedEventArgs e)
        {
            if (!CheckFailProcessRecord())
            {
                Barcode = "";
                return;
            }

            // The finally block resets Barcode to an empty string, which raises this handler
            // again. This early return stops that second call from doing any work.
            if (string.IsNullOrEmpty(this.Barcode))
            {
                return;
            }

            // 前置校验：录入信息
            if (!WoSecurityList.IsNotEmpty())
            {
                ShowError("请录入信息");
                return;
            }

            // This is a re-entrancy guard, not a thread lock. It rejects a scan that arrives while
            // InputDetail is still running on the same dispatcher, for example during a modal
            // message pump.
            if (_isProcessingBarcode)
            {
                ShowError("请等待上一个条码执行结束后再扫描");
                return;
            }
            try
            {
                _isProcessingBarcode = true;
                // Earlier messages are cleared before validation, so only the current scan's error
                // remains visible.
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

                InputDetail(Barcode, workcell);
            }
            catch (ValidationException ex)
            {
                ShowError(ex.Message);
            }
            catch (Exception exception)
            {
                AppRuntime.Logger.Error("扫码处理异常: " + this.Barcode, exception);
                ShowError(exception.InnerException?.Message ?? exception.Message);
            }
            finally
            {
                _isProcessingBarcode = false;
                Barcode = "";
            }
        }

        /// <summary>
        /// V2 扫描录入详情
        /// </summary>
        private void InputDetail(string barcode, Workcell workcell)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();

            // 1. 如果当前格子未启用，自动跳过到下一个可用格子
            if (!_cellMapping.InputMatrix[_cellMapping.CurrentRow][_cellMapping.CurrentColumn])
            {
                _cellMapping.MoveToNext();
            }

            var columnIndex = _cellMapping.CurrentColumn;
            var rowIndex = _cellMapping.CurrentRow;

            // 2. 获取当前行数据
            if (WoSecurityList.Count <= rowIndex)
            {
                return;
            }

            var data = WoSecurityList[rowIndex];

            // 3. 主机号特殊处理
            if (columnIndex == (int)SecurityCellColumn.HostCodeStr)
            {
                OnInputHostCodeStr(WorkOrder, barcode);
            }

            // 4. 录入限制校验（按列配置的特殊规则）
            ValidateBarcode(barcode, columnIndex, data, rowIndex);

            // 9. 记录扫描
            RecordScanCount(columnIndex);

            // 10. 设置值到对象
            var fillCount = SetCellValue(data, columnIndex, barcode);

            sw.Stop();
            Debug.WriteLine($"[性能] 录入处理耗时: {sw.ElapsedMilliseconds}ms, 列={ColumnMetadataRegistry.GetLabel(columnIndex)}");

            // A partially scanned multi-scan cell stops here, before printing, enqueueing or
            // moving the cursor.
            if (!fillCount)
            {
                return;
            }

            if (columnIndex == (int)SecurityCellColumn.HostCodeStr)
            {
                try
                {
                    AfterInputHostCodeStr(WorkOrder, data);
                }
                catch (Exception e)
                {
                    SetCellValue(data, columnIndex, null);
                    _scanCountDict.Clear();
                    throw e;
                }
            }

            // 11. 检查当前行是否填满可见列，填满则立即入队
            if (IsRowComplete(rowIndex) && _enqueuedRowIds.Add(data.Id))
            {
                EnqueueReport(data);
            }

            // 12. 移动到下一个可用格子
            _cellMapping.MoveToNext();

            // 13. 局部高亮当前格子（不全量刷新，避免抖动）
            IsScanFinish = _cellMapping.IsFinished;

            // Scan counts are per cell. They are cleared once the cursor advances, so the next
            // cell starts from one.
            _scanCountDict.Clear();
            HighlightCurrentCell();

            // 14. 竖向批量报工：若已扫完且所有行已入队，自动等待报工完成后清空
            TryFinishVerticalBatch();
        }

        /// <summary>
        /// 统一校验入口，包含：
        /// 1. 防伪码特殊校验（纯数字 + 缓存重复）
        /// 2. 手柄规则校验（通配符 + 缓存重复）
        /// 3. 行内重复校验（同一行其他列是否已存在）
        /// 4. 竖列重复校验（同一列其他行是否已存在）
        /// </summary>
        private void ValidateBarcode(string barcode, int columnIndex, WOSecurity data, int rowIndex)
        {
            // 1. 防伪码特殊校验
            if (columnIndex == (int)SecurityCellColumn.SecurityCode)
            {
                // long.TryParse requires digits that fit in a 64-bit value, with an optional sign.
                // An all-digit code longer than 19 digits is rejected as not numeric.
                if (!long.TryParse(barcode, out _))
                {
                    throw new ValidationException("防伪码录入错误，应为纯数字".L10N());
                }

                // The cache holds codes already reported successfully (see HandleReportResult). It
                // may still be loading in the background, so an early scan can pass against a
                // partial cache.
                if (_duplicateCheckCache.ExistsSecurityCode(barcode))
                {
                    throw new ValidationException(("防伪码【" + barcode + "】已存在，请重新扫描").L10N());
                }
            }

            // 2. 手柄规则与缓存校验
            if (columnIndex == (int)SecurityCellColumn.HandleCodeStr || columnIndex == (int)SecurityCellColumn.HandleCodeStrB)
            {
                ValidateHandle(barcode, columnIndex);
            }

            // 3. 行内重复校验
            ValidateDuplicateInRow(data, barcode, columnIndex);

            // 4. 竖列重复校验
            ValidateDuplicateInColumn(barcode, rowIndex, columnIndex);
        }

        /// <summary>
        /// 检查字符串是否包含指定编码（按 "/" 分割后逐段精确比较）
        /// 用于 ValidateDuplicateInRow/Column 的重复核查。
        /// 场景示例：
        ///   cellValue="CODE1/CODE2", code="CODE1" → true
        ///   cellValue="CODE1",       code="CODE1" → true
        ///   cellValue="CODE12",      code="CODE1" → false  ← 不会误判
        ///   cellValue="X/CODE1/Y",   code="CODE1" → true
        ///   cellValue=null,          code="CODE1" → false
        /// </summary>
        private static bool ContainsCode(string cellValue, string code)
        {
            if (string.IsNullOrEmpty(cellValue)) return false;
            return cellValue.Split('/').Count(t => string.Equals(t.Trim(), code, StringComparison.Ordinal)) > 0;
        }

        /// <summary>
        /// 手柄特殊登记逻辑（规则拦截 + 重复拦截）
        /// </summary>
        private void ValidateHandle(string barcode, int columnIndex)
        {
            if (_handleRule != null)
            {
                bool notMatch = false;
                if (!string.IsNullOrEmpty(_handleRule.Prefix) && !barcode.StartsWith(_handleRule.Prefix)) notMatch = true;
                if (!string.IsNullOrEmpty(_handleRule.Suffix) && !barcode.EndsWith(_handleRule.Suffix)) notMatch = true;
                if (_handleRule.Length != null && barcode.Length != _handleRule.Length) notMatch = true;

                if (notMatch)
                {
                    throw new ValidationException(string.Format("校验失败，手柄录入规则：{0}-{1}-{2}", _handleRule.Prefix, _handleRule.Suffix, _handleRule.Length).L10N());
                }
            }

            // Handle A and handle B are checked against separate caches. The same code may
            // therefore exist once as A and once as B across units, while the row and column
            // checks still prevent it within the grid.
            if (columnIndex == (int)SecurityCellColumn.HandleCodeStr)
            {
                if (_duplicateCheckCache.ExistsHandle(barcode))
                {
                    throw new ValidationException(("手柄【" + barcode + "】已存在，请重新扫描").L10N());
                }
            }
            else if (columnIndex == (int)SecurityCellColumn.HandleCodeStrB)
            {
                if (_duplicateCheckCache.ExistsHandleB(barcode))
                {
                    throw new ValidationException(("手柄【" + barcode + "】已存在，请重新扫描").L10N());
                }
            }
        }


        /// <summary>
        /// 当前行内重复校验
        /// 对比当前行已扫描的全列数据。
        /// 各列按 "/" 分割后逐段精确相等比较，避免短码被长码误判为重复。
        /// 工作尖模式下不校验防伪码列。
        /// </summary>
        private void ValidateDuplicateInRow(WOSecurity data, string barcode, int columnIndex)
        {
            var sv = barcode?.Trim();
            if (string.IsNullOrEmpty(sv)) return;

            foreach (var col in ColumnMetadataRegistry.All())
            {
                // 工作尖模式下跳过防伪码列
                if (col.Column == CellColumn.SecurityCode
                    && WorkMode)
                {
                    continue;
                }

                // 按 "/" 分割后逐段精确相等比较
                if (!ContainsCode(col.Getter(data), sv))
                {
                    continue;
                }

                // When the match is in the column being scanned, it is a repeated scan of that
                // cell rather than a conflict with another column.
                if ((int)col.Column == columnIndex)
                    throw new ValidationException("条码【{0}】在【{1}】已扫描过，请勿重复扫描".L10nFormat(sv, col.Label));
                throw new ValidationException("条码【{0}】已扫描到【{1}】，不能与【{2}】重复".L10nFormat(sv, col.Label, ColumnMetadataRegistry.GetLabel(columnIndex)));



            }
        }

        /// <summary>
        /// 竖列批量录入重复校验
        /// 对比当前列其他行（不同行）的值，按 "/" 分割后逐段精确相等比较。
        /// </summary>
        private void ValidateDuplicateInColumn(string barcode, int rowIndex, int columnIndex)
        {
            var sv = barcode?.Trim();
            if (string.IsNullOrEmpty(sv)) return;

            var col = ColumnMetadataRegistry.Get(columnIndex);
            if (col == null) return;

            // 工作尖模式下不校验防伪码列
            if (col.Column == CellColumn.SecurityCode
                && WorkMode)
            {
                return;
            }

            for (int i = 0; i < WoSecurityList.Count; i++)
            {
                // The current row is skipped because its own earlier partial scans are handled by
                // ValidateDuplicateInRow.
                if (i == rowIndex) continue;

                if (ContainsCode(col.Getter(WoSecurityList[i]), sv))
                    throw new ValidationException("条码【{0}】在第{1}行的【{2}】已扫描过，请勿重复扫描".L10nFormat(sv, i + 1, col.Label));
            }
        }

        /// <summary>
        /// 记录扫码次数
        /// </summary>
        private void RecordScanCount(int columnIndex)
        {
            if (_scanCountDict.ContainsKey(columnIndex))
                _scanCountDict[columnIndex]++;
            else
                _scanCountDict[columnIndex] = 1;
        }

        /// <summary>
        /// 设置单元格值到对象
        /// </summary>
        private bool SetCellValue(WOSecurity data, int columnIndex, string barcode)
        {
            var col = ColumnMetadataRegistry.Get(columnIndex);
            if (col == null) return false;

            int scanNumber = col.ScanTimesGetter(InputInfo);
            int scanCount = _scanCountDict.ContainsKey(columnIndex) ? _scanCountDict[columnIndex] : 0;
            // For example, with a required count of 2 the first scan returns false and the second
            // returns true. A required count of 0 or less makes even an unrecorded write count as
            // finished.
            bool finish = scanCount >= scanNumber;

            if (!string.IsNullOrEmpty(barcode))
            {
                // 写入值：同列首次 + 当前格子空 → 直写；否则按 "/" 追加
                var existed = col.Getter(data);
                // The first scan overwrites any old value, so a rescanned cell does not keep stale
                // text. Later scans append, for example "A" then "B" gives "A/B".
                if (scanCount == 1 || string.IsNullOrEmpty(existed))
                    col.Setter(data, barcode);
                else
                    col.Setter(data, existed + "/" + barcode);
            }
            else
            {
                col.Setter(data, null);
            }

            // 显式更新工单快照信息
            _workOrderCache.ApplySnapshot(data);

            return finish;
        }

        /// <summary>
        /// 判断指定行是否已完成（配置的列是否都已扫描）
        /// </summary>
        private bool IsRowComplete(int rowIndex)
        {
            // 使用 _cellMapping 的输入矩阵，与当前编辑列口径一致
            var matrix = _cellMapping.InputMatrix;
            if (matrix == null || rowIndex < 0 || rowIndex >= matrix.Count || rowIndex >= WoSecurityList.Count)
                return false;

            var data = WoSecurityList[rowIndex];
            var rowConfig = matrix[rowIndex];

            for (int col = 0; col < rowConfig.Count; col++)
            {
                if (rowConfig[col] && string.IsNullOrEmpty(ColumnMetadataRegistry.GetValue(data, col)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 单个数据直接提交报工（当前行填满时立即触发）
        /// 复用 _reportPipeline 异步管道。
        /// </summary>
        private void EnqueueReport(WOSecurity data)
        {
            var workcell = GetWorkcell();

            var selectParams = EquipParamList.Where(p => p.IsSelect).ToList();
            var totalPoorQty = selectParams.Where(p => p.IsPoor)
                .SelectMany(p => p.FailList)
                .Sum(p => p.PoorQty ?? 0);

            var task = new ReportTask
            {
                Data = data,
                WorkOrderId = WorkOrderId ?? 0,
                WorkOrderNo = WorkOrder?.No,
                ProcessId = workcell.ProcessId,
                StationId = workcell.StationId,
                IdentityId = CYVIVO.AppRuntime.IdentityId,
                ManufactureDate = ManufactureSelectionDate,
                SelectParams = selectParams,
                PoorQty = (decimal)totalPoorQty
            };

            // _batchPending counts only accepted tasks. A rejected row goes straight into the fail
            // count so the batch summary still adds up.
            if (_reportPipeline.EnqueueTask(task))
            {
                _batchPending++;
            }
            else
            {
                // 队列满时报工失败
                _batchFail++;
                data.ReportResult = ReportResult.UploadFail;
                data.FailReason = "报工队列繁忙，未提交";
                ShowError("报工队列繁忙，请稍后");
            }
        }

        /// <summary>
        /// 竖向批量报工完成后检查：所有行是否已入队并报工结束
        /// 输出统计结果，等用户确认后清空表格开始下一轮
        /// </summary>
        private void TryFinishVerticalBatch()
        {
            if (!IsVerticalInput || !IsScanFinish || _batchPending > 0 || _isFinishingBatch) return;

            _isFinishingBatch = true;
            // The dialog and the reset are posted to the UI thread so the current scan or result
            // handler finishes first. The grid is cleared only after the operator dismisses the
            // message.
            ClientRuntime.MainThread.InvokeAsync(() =>
            {
                try
                {
                    var msg = string.Format("本次报工完成：成功 {0} 个，失败 {1} 个。\n点击确定清空列表，继续扫描。",
                        _batchSuccess, _batchFail);
                    ClientRuntime.MessageService.ShowMessage(msg, "报工结果".L10N());
                    ClearForNextBatch();
                }
                finally
                {
                    _isFinishingBatch = false;
                }
            });
        }

        /// <summary>
        /// 纵向模式：报工完成后清空整个表格，开始下一轮纵向输入
        /// </summary>
        private void ClearForNextBatch()
        {
            // 1. 清空表格数据和视角缓存
            Reset();

            // 2. 重置格子高亮状态
            InitReportResultStyle();

            // 3. 重新创建空行
            if (InputInfo != null)
                UpdateInputMatrix(InputInfo);

            Debug.WriteLine("[竖向报工] 已清空列表，开始下一轮");
        }

        /// <summary>
        /// 重置批量报工统计计数器（清空表格时调用）。
        /// </summary>
        private void ResetBatchCounters()
        {
            _batchPending = 0;
            _batchSuccess = 0;
            _batchFail = 0;
        }

        /// <summary>
        /// 报工结果就绪事件处理
        /// </summary>
        private void OnReportResultReady(ReportTaskResult result)
        {
            if (_batchPending > 0) _batchPending--;
            if (result.Success) _batchSuccess++; else _batchFail++;

            HandleReportResult(result);
            // The highlight is re-applied so the gold current cell survives the result colours
            // being reset.
            ApplyReportResultStyle();

            TryFinishVerticalBatch();
        }

        /// <summary>
        /// 报工完成后统一刷新格子样式（绿色=成功，红色=失败），并保留当前格子高亮
        /// </summary>
        private void ApplyReportResultStyle()
        {
            if (Control == null) return;
            try
            {
                Control.Dispatcher.Invoke(() =>
                {
                    if (!(Control.View is TableView tableView)) return;
                    tableView.FormatConditions.Clear();
                    foreach (var style in ReportResultStyle)
                    {
                        tableView.FormatConditions.Add(style);
                    }
                    AddCurrentCellHighlight(tableView, Brushes.Gold);
                });
            }
            catch (Exception ex)
            {
                Debug.WriteLine("套用报工结果样式失败: " + ex.Message);
            }
        }

        /// <summary>
        /// 处理报工结果
        /// </summary>
        private void HandleReportResult(ReportTaskResult result)
        {
            // Only successful reports are added to the duplicate cache. A failed row's codes can
            // be scanned again elsewhere.
            if (result.Success)
            {
                result.Data.Udi = result.Udi;
                result.Data.ReportResult = ReportResult.UploadOk;
                ReportQty++;

                Debug.WriteLine($"[报工] 成功: {result.Data.HostCodeStr}, 耗时 {result.ElapsedMs}ms");
                _duplicateCheckCache.AddToCache(result.Data.SecurityCode, result.Data.HandleCodeStr, result.Data.HandleCodeStrB);
            }
            else
            {
                result.Data.ReportResult = ReportResult.UploadFail;
                result.Data.FailReason = result.ErrorMessage;
                ShowError("报工失败: " + result.ErrorMessage);
                Debug.WriteLine($"[报工] 失败: {result.Data.HostCodeStr}, 错误: {result.ErrorMessage}");
            }
        }

        /// <summary>
        /// V2 结果处理定时器
        /// </summary>
        private void OnResultTimerTick(object sender, EventArgs e)
        {
            // At most 10 results are handled every 50 ms, which is about 200 per second. This
            // keeps the UI thread responsive during a backlog.
            _reportPipeline.DequeueResults(10);  // 每次处理 10 个结果
        }
        #endregion

        #region [单元格高亮]

        /// <summary>
        /// 高亮当前格子
        /// </summary>
        private void HighlightCurrentCell()
        {
            HighlightCell(Brushes.Gold);
        }

        /// <summary>
        /// 初始化报工结果样式（成功绿色，失败红色）
        /// </summary>
        private void InitReportResultStyle()
        {
            ReportResultStyle.Clear();
            foreach (var fieldName in new[] { "ReportResult", "FailReason" })
            {
                ReportResultStyle.Add(CreateResultCondition(fieldName, 0, Color.FromRgb(0, 128, 0)));
                ReportResultStyle.Add(CreateResultCondition(fieldName, 1, Color.FromRgb(255, 0, 0)));
            }
        }

        /// <summary>
        /// 创建按报工结果着色的条件格式
        /// </summary>
        private static FormatCondition CreateResultCondition(string fieldName, int result, Color color)
        {
            return new FormatCondition
            {
                FieldName = fieldName,
                ApplyToRow = false,
                Expression = string.Format("[ReportResult] = {0}", result),
                Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format { Foreground = new SolidColorBrush(color) }
            };
        }

        /// <summary>
        /// 聚焦并高亮当前格子
        /// </summary>
        private void HighlightCell(Brush backgroundBrush)
        {
            if (Control == null) return;
            try
            {
                Control.Dispatcher.Invoke(() =>
                {
                    if (!(Control.View is TableView tableView)) return;

                    var rowIndex = _cellMapping.CurrentRow;
                    if (rowIndex < 0 || rowIndex >= WoSecurityList.Count) return;

                    var visibleIndex = _cellMapping.GetVisibleColumnIndex(_cellMapping.CurrentColumn);
                    if (visibleIndex < 0 || visibleIndex >= tableView.VisibleColumns.Count) return;

                    var column = tableView.VisibleColumns[visibleIndex];
                    if (column == null) return;

                    tableView.FocusedRowHandle = rowIndex;
                    tableView.FocusedColumn = column;

                    tableView.FormatConditions.Clear();
                    foreach (var style in ReportResultStyle)
                    {
                        tableView.FormatConditions.Add(style);
                    }
                    AddCurrentCellHighlight(tableView, backgroundBrush);
                    Debug.WriteLine($"[高亮] 行={rowIndex}, 逻辑列={_cellMapping.CurrentColumn}, 可见列={column.FieldName}");
                });
            }
            catch (Exception ex)
            {
                Debug.WriteLine("高亮单元格失败: " + ex.Message);
            }
        }

        /// <summary>
        /// 为当前格子追加背景色条件格式
        /// </summary>
        private void AddCurrentCellHighlight(TableView view, Brush backgroundBrush)
        {
            var rowIndex = _cellMapping.CurrentRow;
            if (rowIndex < 0 || rowIndex >= WoSecurityList.Count) return;

            var visibleIndex = _cellMapping.GetVisibleColumnIndex(_cellMapping.CurrentColumn);
            if (visibleIndex < 0 || visibleIndex >= view.VisibleColumns.Count) return;

            var column = view.VisibleColumns[visibleIndex];
            if (column == null) return;

            view.FormatConditions.Add(new FormatCondition
            {
                FieldName = column.FieldName,
                ApplyToRow = false,
                Expression = string.Format("[Id] = {0}", WoSecurityList[rowIndex].Id),
                Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format { Background = backgroundBrush }
            });
        }

        /// <summary>
        /// 获取逻辑列对应的可见列索引
        /// </summary>
        public int GetVisibleColumnIndex(int logicalColumnIndex)
        {
            return _cellMapping.GetVisibleColumnIndex(logicalColumnIndex);
        }

        /// <summary>
        /// 获取运行状态统计
        /// </summary>
        public string GetPerformanceStats()
        {
            return $"报工队列积压: {_reportPipeline.GetQueueCount()} 条\n"
                + "重复校验缓存: " + (_duplicateCheckCache.IsCacheLoaded ? "已加载" : "未加载")
                + "\n工单快照: " + (_workOrderCache.GetSnapshot() != null ? "已构建" : "未构建") + "\n"
                + $"当前位置: 行{_cellMapping.CurrentRow} 列{_cellMapping.CurrentColumn}\n"
                + $"累计报工: {ReportQty} 条";
        }
        #endregion


        #region [行删除处理]

        /// <summary>
        /// 行删除后重新定位光标并重建列映射。
        /// 通过 RemoveRowCommand.OnRowRemoved 事件通知，仅处理本页面表格的删除。
        /// </summary>
        private void OnRowRemoved(object sender, EventArgs e)
        {
            if (Control == null || sender != Control)
            {
                return;
            }

            // 行号被删除后整体前移，当前光标位置可能已无效。
            // 重置光标到首个可用位置，避免高亮与录入列错位。
            _cellMapping.Resize(WoSecurityList.Count,
                (row, col) => !string.IsNullOrEmpty(ColumnMetadataRegistry.GetValue(WoSecurityList[row], col)));

            IsScanFinish = _cellMapping.IsFinished;
            _scanCountDict.Clear();
            HighlightCurrentCell();
            Debug.WriteLine($"[删除行] 剩余 {WoSecurityList.Count} 行，当前定位 行={_cellMapping.CurrentRow} 列={_cellMapping.CurrentColumn}");
        }
        #endregion
        #region [数据行管理]

        /// <summary>
        /// 创建数据行
        /// </summary>
        private void CreateDataRows()
        {
            // 清空旧数据
            WoSecurityList.Clear();
            _enqueuedRowIds.Clear();
            ResetBatchCounters();
            IsScanFinish = false;

            // 获取输入矩阵行数
            var rowCount = _cellMapping.RowCount;
            Debug.WriteLine($"[CreateDataRows] 开始创建 {rowCount} 行");

            // 创建指定数量的数据行
            for (int i = 0; i < rowCount; i++)
            {
                var woSecurity = new WOSecurity();
                woSecurity.CreateDate = DateTime.Now;
                // 生成Id，保证各行Id不同
                woSecurity.GenerateId();
                WoSecurityList.Add(woSecurity);
            }


            Debug.WriteLine($"[数据行] 已创建 {rowCount} 行");
        }
        #endregion


        #region [视图更新（V2版本）]

        /// <summary>
        /// V2 视图更新入口
        /// </summary>
        public void UpdateInputMatrix(InputInfoViewModel input)
        {
            // 获取当前控件可显示行数
            // 控件未就绪时可见行数为0，使用已有行数或默认10行
            var visibleRows = Control?.VisibleRowCount ?? 0;
            // When the grid is not yet laid out, the current row count is reused, or 10 for a
            // first build, so the matrix is never zero rows.
            if (visibleRows <= 0) visibleRows = _cellMapping.RowCount > 0 ? _cellMapping.RowCount : 10;

            Debug.WriteLine($"[UpdateInputMatrix] 开始 - Control={Control?.GetType().Name}, VisibleRowCount={visibleRows}");
            Debug.WriteLine($"[UpdateInputMatrix] InputInfo - MainNo={input.MainNo}, SecurityCode={input.SecurityCode}, Handler1={input.Handler1}");

            _cellMapping.UpdateInputMatrix(input, IsVerticalInput, visibleRows);

            // Rebuilding the matrix always discards every existing row, including scanned but
            // unreported ones. Changing input direction or input settings therefore clears the
            // grid.
            CreateDataRows();
            HighlightCurrentCell();
            Debug.WriteLine($"[输入矩阵] 已更新，方向={(IsVerticalInput ? "竖向" : "横向")}，矩阵行数={_cellMapping.InputMatrix?.Count}");
        }

        /// <summary>
        /// 重置页面
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            WoSecurityList.Clear();
            // MarkSaved after Clear stops the removed rows from being treated as pending
            // deletions.
            WoSecurityList.MarkSaved();
            ReportQty = 0;
            _scanCountDict.Clear();
            _cellMapping.Reset();
            _enqueuedRowIds.Clear();
            ResetBatchCounters();
            IsScanFinish = false;
            LoadWorkOrderInfo();
            LoadEquipParamList();
            LoadFailProcessRecordList();
            RefreshLoadItem();

            Debug.WriteLine("[重置] 页面已重置");
        }

        /// <summary>
        /// 批量打印未打印的防伪采集行。
        /// 只打印 HostCodeStr 非空且尚未打印（WasPrinted == false）的行，后台异步打印。
        /// </summary>
        public void BatchPrint()
        {
            var noPrintList = WoSecurityList
                .Where(s => !string.IsNullOrEmpty(s.HostCodeStr) && !s.WasPrinted)
                .ToList();
            // When every row is already printed or has no host code, only an error is shown and no
            // task is started.
            if (noPrintList.Count == 0)
            {
                ShowError("没有需要打印的数据");
                return;
            }
            Task.Run(() =>
            {
                foreach (var wo in noPrintList)
                {
                    try
                    {
                        PrintSecurity(wo);
                        wo.WasPrinted = true;
                    }
                    catch (Exception ex)
                    {
                        AppRuntime.Logger.Error("批量打印失败: " + wo.HostCodeStr, ex);
                    }
                }
                Debug.WriteLine($"[批量打印] 完成 {noPrintList.Count} 条");
            });
        }

        #endregion



        #region [根据工单带出数据]

        /// <summary>
        /// 工单变化时重置数据
        /// </summary>
        public void ResetDataWhenWorkOrderChange()
        {
            ClearWorkOrderInputs();

            // 尝试从上一次报工记录恢复
            WOSecurity previousData = null;
            if (WorkOrder != null)
            {
                previousData = AppRuntime.Service.Resolve<WOSecurityController>().GetTop1ByWorkOrder(WorkOrder.Id);
            }

            if (previousData != null)
            {
                var productDi = AppRuntime.Service.Resolve<PackageController>().GetProductDIViewModel(WorkOrder.ProductId, previousData.DiCode);
                if (productDi != null)
                {
                    // The property setter rebuilds the snapshot. It ends up holding the object
                    // returned by the controller, because of the final assignment.
                    ProductDIViewModel = new ProductDIViewModel();
                    ProductDIViewModel.SetId(productDi.Id);
                    ProductDIViewModel.Clone(productDi);
                    ProductDIViewModel = productDi;
                }

                LangType = previousData.LangType;
                MadeInChina = previousData.MadeInChina;
                MadeInChinaForBox = previousData.MadeInChinaForBox;
                MadeInChinaForQualified = previousData.MadeInChinaForQualified;
                InspectorNo = previousData.InspectorNo;
                QualifiedDate = previousData.QualifiedDate;
                ManufactureSelectionDate = previousData.ProduceDate;
                MachineConfig = previousData.MachineConfig;
                CustomerRemark = previousData.CustomerRemark;
                BatchNo = previousData.BatchNo;

                Debug.WriteLine("[工单切换] 从上一次报工记录恢复数据");
            }

            if (!string.IsNullOrEmpty(WorkOrder?.BatchNo)) BatchNo = WorkOrder.BatchNo;
        }

        /// <summary>
        /// 清空工单级别的输入项（在切换工单前调用）。
        /// 避免旧工单残留的配置信息带入新工单。
        /// </summary>
        private void ClearWorkOrderInputs()
        {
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
        /// 加载手柄录入规则
        /// </summary>
        private void LoadHandleRule()
        {
            _handleRule = WOSecurityHandleRule;
        }

        /// <summary>
        /// 重建工单信息快照（工单切换 / 参数变化时调用）
        /// </summary>
        private void RebuildWorkOrderSnapshot()
        {
            if (WorkOrder == null) return;

            var workcell = GetWorkcell();
            var productId = WorkOrder.ProductId;
            var registerInfo = _workOrderCache.GetRegisterInfo(productId);
            var udiModel = !string.IsNullOrEmpty(registerInfo?.UdiModel)
                ? registerInfo.UdiModel : WorkOrder.Product?.UdiModel;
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
            Debug.WriteLine("[工单快照] 已重建");
        }
        #endregion


        #region [录入之后处理]

        /// <summary>
        /// 主机号扫码处理
        /// </summary>
        protected virtual void OnInputHostCodeStr(WorkOrder workOrder, string barcode)
        {
            if (!WorkMode)
            {
                var controller = AppRuntime.Service.Resolve<BarcodeController>();
                if (!controller.Exists(barcode, workOrder.Id))
                {
                    throw new ValidationException("扫描的SN（主机号）{0}不属于当前工单[{1}]".L10nFormat(barcode, workOrder.No));
                }
            }

            var message = string.Empty;
            if (string.IsNullOrEmpty(WorkOrder?.Resource?.SecurityDepartment))
            {
                message += "生产部门不能为空".L10N();
            }
            if (UdiModel == null)
            {
                message += "机器型号不能为空".L10N();
            }
            if (ProductDIViewModel == null)
            {
                message += "DI码不能为空".L10N();
            }
            if (MachineConfig == null)
            {
                message += "机器配置不能为空".L10N();
            }
            if (LangType == null)
            {
                message += "区分类型不能为空".L10N();
            }
            if (string.IsNullOrEmpty(InspectorNo))
            {
                message += "检验员号不能为空".L10N();
            }
            if (QualifiedDate == null)
            {
                message += "合格证日期不能为空".L10N();
            }
            if (ManufactureSelectionDate == null)
            {
                message += "生产日期不能为空".L10N();
            }
            // Matching is against the trimmed barcode. Duplicates on screen and duplicates already
            // stored are reported separately.
            if (WoSecurityList.Count(t => t.HostCodeStr == barcode.Trim()) > 0)
            {
                message += "主机号不能重复".L10N();
            }
            if (AppRuntime.Service.Resolve<WOSecurityController>().GetExistsWOSecurity(barcode.Trim()))
            {
                message += "主机号已存在".L10N();
            }
            if (!string.IsNullOrEmpty(message))
            {
                throw new ValidationException(message);
            }
        }

        /// <summary>
        /// 主机号扫码后处理
        /// </summary>
        protected virtual void AfterInputHostCodeStr(WorkOrder workOrder, WOSecurity data)
        {
            // In batch-print mode nothing is printed at scan time; BatchPrint handles it later.
            try
            {
                if (!this.BatchPrintModel)
                {
                    Debug.WriteLine("[主机号扫描] 立即触发打印: " + data.HostCodeStr);
                    AddPrintJob(data);
                }
            }
            catch (Exception exception)
            {
                AppRuntime.Logger.Error("防伪采集打印时出现异常.", exception);
                ShowError("防伪采集打印时出现异常。原因：" + exception.Message);
            }
        }

        /// <summary>
        /// 添加打印任务
        /// </summary>
        private void AddPrintJob(WOSecurity data)
        {
            lock (_printQueueLock)
            {
                _printQueue.Enqueue(data);
                // 通知线程有新任务
                Monitor.Pulse(_printQueueLock);
            }
        }

        /// <summary>
        /// 异步打印线程处理队列
        /// </summary>
        private void ProcessPrintQueue()
        {
            Debug.WriteLine("[打印线程] 已启动");
            // The print worker never exits. It is a background thread, so it does not keep the
            // process alive, and ReleaseResources does not stop it.
            while (true)
            {
                WOSecurity data = null;

                // 从队列取出数据
                lock (_printQueueLock)
                {
                    // 队列为空时等待
                    while (_printQueue.Count == 0)
                    {
                        // Monitor.Wait releases the lock while blocked, which lets AddPrintJob
                        // enqueue and pulse from the UI thread.
                        Monitor.Wait(_printQueueLock);
                    }
                    data = _printQueue.Dequeue();
                    Debug.WriteLine($"[打印线程] 从队列取出: {data?.HostCodeStr}, 剩余 {_printQueue.Count}");
                }

                // 执行打印（在锁外执行，避免长时间阻塞）
                if (data != null)
                {
                    try
                    {
                        Debug.WriteLine("[打印线程] 开始打印: " + data.HostCodeStr);
                        PrintSecurity(data);
                        Debug.WriteLine("[打印线程] 打印完成: " + data.HostCodeStr);
                    }
                    catch (Exception ex)
                    {
                        AppRuntime.Logger.Error("打印失败: " + data.HostCodeStr, ex);
                        Debug.WriteLine("[打印线程] 打印异常: " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the per-user preference file once in the constructor. A file that exists but holds
        /// invalid JSON makes JObject.Parse throw, and the view model constructor fails with it.
        /// </summary>
        private static Newtonsoft.Json.Linq.JObject ReadOrCreateJsonFile(string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                // 从文件读取 JSON
                string jsonContent = System.IO.File.ReadAllText(filePath);
                return Newtonsoft.Json.Linq.JObject.Parse(jsonContent);
            }
            else
            {
                // 文件不存在，返回一个空的 JObject
                return new Newtonsoft.Json.Linq.JObject();
            }
        }
        private static void UpdateUserPreference(Newtonsoft.Json.Linq.JObject userPreferences, string userId, bool value)
        {
            // 更新或添加用户的偏好设置
            userPreferences[userId] = value;
        }
        private static void SaveJsonFile(string filePath, Newtonsoft.Json.Linq.JObject userPreferences)
        {
            // 将 JObject 转换为 JSON 字符串并格式化
            string jsonContent = userPreferences.ToString(Newtonsoft.Json.Formatting.Indented);
            System.IO.File.WriteAllText(filePath, jsonContent);
        }

        /// <summary>
        /// A user with no entry gets true, so vertical input is the default. A stored value that
        /// cannot be converted to bool makes ToObject throw.
        /// </summary>
        private static bool GetUserPreference(Newtonsoft.Json.Linq.JObject userPreferences, string userId)
        {
            // 检查是否存在该用户的设置，若无则返回默认值 true
            if (userPreferences.ContainsKey(userId))
            {
                return userPreferences[userId].ToObject<bool>();
            }
            else
            {
                return true;  // 默认值
            }
        }
        /// <summary>
        /// 打印底部标签、外包装标签和合格证，异常时记录日志。
        /// 批量打印模式下由 BatchPrint() 调用，否则由打印线程调用。
        /// </summary>
        private void PrintSecurity(WOSecurity data)
        {
            try
            {
                Print(data, true, true, true, false);
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("打印失败: " + data.HostCodeStr, ex);
            }
        }
        /// <summary>
        /// Each enabled print type is sent separately in the order bottom, outer package,
        /// certificate, warranty card. If an earlier printer call throws, the later ones are
        /// skipped for that unit.
        /// </summary>
        private void Print(WOSecurity wo, bool bottomBarcode, bool outPackageBarcode, bool productCert, bool warrantyCard)
        {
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
            Debug.WriteLine("[打印] " + wo.HostCodeStr + " 完成");
        }

        /// <summary>
        /// 提交检查
        /// </summary>
        public bool CheckDataIsSubmit()
        {
            var controller = AppRuntime.Service.Resolve<WOSecurityController>();
            foreach (var viewModel in WoSecurityList)
            {
                if (viewModel.IsDirty && !controller.IsEmptyData(viewModel))
                {
                    throw new ValidationException("请先提交采集信息，防止数据丢失".L10N());
                }
            }
            return true;
        }

        /// <summary>
        /// 打印模板状态校验
        /// </summary>
        public void ValidationTemplateEnable(double workOrderId, params PrintType[] types)
        {
            var packageRule = AppRuntime.Service.Resolve<PackageController>().GetUdiItemPackageRuleDetailByWoId(workOrderId);
            if (packageRule == null)
            {
                throw new ValidationException("请配置打印模板".L10N());
            }
            var checks = new Dictionary<PrintType, (object Template, string Message)>
            {
                [PrintType.Bottom] = (packageRule.PrintTemplate, "底部标签打印模板已被禁用"),
                [PrintType.OutPackage] = (packageRule.BoxPrintTemplate, "外包装标签打印模板已被禁用"),
                [PrintType.ProductCert] = (packageRule.ProdCertTemplate, "合格证打印模板已被禁用"),
            };
            var types0 = types.Length > 0 ? types.Distinct() : checks.Keys;
            var stringBuilder = new StringBuilder();
            foreach (var t in types0)
            {
                if (checks.TryGetValue(t, out var c))
                {
                    if (c.Template == null)
                    {
                        continue;
                    }
                    if (GetTemplateState(c.Template) == default(CYVIVO.Domain.State))
                    {
                        stringBuilder.Append(c.Message + "，请联系工程部。");
                    }
                }
            }
            if (stringBuilder.Length > 0)
            {
                throw new ValidationException(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// 获取打印模板状态
        /// </summary>
        private CYVIVO.Domain.State GetTemplateState(object template)
        {
            // The template types differ, so State is read through dynamic. A template without a
            // State member throws at runtime.
            return ((dynamic)template).State;
        }
        #endregion

        #region [检查不良]
        /// <summary>
        /// 检查不良
        /// </summary>
        private bool CheckFailProcessRecord()
        {
            if (EquipParamList.SelectMany(t => t.FailList).Where(t => t != null && t.ItemId != null).Count(t => t.IsDirty) > 0)
            {
                ShowError("存在不良记录未提交，请处理！".L10N());
                return false;
            }
            return true;
        }
        #endregion

        #region [资源释放]

        /// <summary>
        /// 释放资源：在页面关闭时调用。
        /// (a) 退订 RemoveRowCommand.OnRowRemoved 事件，避免静态事件引用导致 ViewModel 无法回收；
        /// (b) 释放报工管道并停止结果处理计时器。
        /// </summary>
        public void ReleaseResources()
        {
            RemoveRowCommand.OnRowRemoved -= OnRowRemoved;
            _reportPipeline?.Dispose();
            _resultTimer?.Stop();
            Debug.WriteLine("[SecurityV2] 资源已释放");
        }
        #endregion

        /// <summary>
        /// 刷新物料信息
        /// </summary>
        public void RefreshLoadItem()
        {
            Debug.WriteLine($"[RefreshLoadItem] 开始 - WorkOrderId={WorkOrderId}, ResourceId={ResourceId}, StationId={Workstation?.StationId}, ProcessId={Workstation?.ProcessId}");
            LoadItemList.Clear();
            // All four ids are required. ResourceId is the enterprise id resolved in
            // LoadWorkstationData, not the workstation's resource.
            if (WorkOrderId != null
            && ResourceId != null
                && Workstation.StationId != null
                && Workstation.ProcessId != null)
            {
                var entityList = AppRuntime.Service.Resolve<LoadItemController>().GetLoadItemViewModelList(ResourceId.Value, Workstation.StationId.Value, Workstation.ProcessId.Value, WorkOrderId.Value);
                Debug.WriteLine($"[RefreshLoadItem] 加载了 {entityList?.Count ?? 0} 条上料记录");
                LoadItemList.AddRange(entityList);
            }
            else
            {
                Debug.WriteLine("[RefreshLoadItem] 缺少必要参数，返回");
            }
        }

        /// <summary>
        /// 加载工作站数据
        /// </summary>
        protected override void LoadWorkstationData()
        {
            base.LoadWorkstationData();

            try
            {
                // Without a full workstation nothing is loaded, including the duplicate cache.
                if (Workstation.ResourceId == null || Workstation.ProcessId == null || Workstation.StationId == null)
                {
                    return;
                }

                var workcell = GetWorkcell();
                ProcessId = workcell.ProcessId;
                Process = RF.GetById<Process>(workcell.ProcessId);

                var wipResource = RF.GetById<WipResource>(workcell.ResourceId);
                var enterprise = AppRuntime.Service.Resolve<EnterpriseController>().GetEnterprises(wipResource.Code, null, true);
                // If no enterprise matches the resource code, ResourceId is set to 0 rather than
                // null. Loaders that test only for null still run with 0.
                ResourceId = enterprise == null ? 0 : enterprise.Id;

                Debug.WriteLine($"[LoadWorkstationData] ProcessId={ProcessId}, ResourceId={ResourceId}");

                // Data loading is posted to the UI thread. The handle rule is copied last, after
                // the work-order restore may have changed WOSecurityHandleRule.
                ClientRuntime.MainThread.InvokeAsync(() =>
                {
                    // 加载工单数据
                    LoadWorkOrderInfo();
                    // 加载设备参数
                    LoadEquipParamList();
                    // 加载工序不良记录
                    LoadFailProcessRecordList();
                    // 刷新上料数据
                    RefreshLoadItem();
                    ResetDataWhenWorkOrderChange();
                    // 加载手柄录入规则
                    LoadHandleRule();
                });

                // 载入重复校验缓存
                Task.Run(async () =>
                {
                    await _duplicateCheckCache.LoadCacheAsync();
                });
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Error("加载工位数据失败", ex);
                Debug.WriteLine($"[LoadWorkstationData] 异常: {ex.Message}");
            }
        }

        public override void ChangeWorkStationWorkOrder(Workcell workcell, double workOrderId)
        {
            // The caches are dropped before switching, so no check uses the previous work order's
            // data.
            _workOrderCache.InvalidateCache();
            _duplicateCheckCache.ClearCache();

            base.ChangeWorkStationWorkOrder(workcell, workOrderId);

            LoadWorkOrderInfo();
            LoadEquipParamList();
            LoadFailProcessRecordList();

            // 刷新上料记录
            RefreshLoadItem();

            ResetDataWhenWorkOrderChange();
            Task.Run(async () =>
            {
                await _duplicateCheckCache.LoadCacheAsync();
            });
            LoadHandleRule();

            // An explicit rebuild is needed because ResetDataWhenWorkOrderChange may leave all
            // fields unchanged, in which case no change callback fires.
            RebuildWorkOrderSnapshot();
            Debug.WriteLine($"[工单切换] 工单ID={workOrderId}");
        }

        /// <summary>
        /// 获取工单信息
        /// </summary>
        public virtual void LoadWorkOrderInfo()
        {
            if (WorkOrder == null)
            {
                return;
            }
            if (Workstation.ResourceId == null || Workstation.ProcessId == null || Workstation.StationId == null)
            {
                return;
            }

            var workcell = GetWorkcell();
            ReportQty = AppRuntime.Service.Resolve<IWipTaskReport>().GetDispatchTaskReportQty(WorkOrder.No, workcell.ProcessId);
            // The work order is reloaded only when its security creation date is missing. Any date
            // that appears is then copied to the existing rows.
            if (WorkOrder.SecurityCreateDate == null)
            {
                WorkOrder = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrder(WorkOrder.Id);
                if (WorkOrder.SecurityCreateDate != null && WoSecurityList != null)
                {
                    WoSecurityList.ForEach(w => w.ProduceDate = WorkOrder.SecurityCreateDate);
                }
            }
            LoadManufactureDate();
            var registerInfo = AppRuntime.Service.Resolve<RegisterInfoController>().GetById(WorkOrder?.Product?.Model?.RegisterInfoId ?? 0);
            UdiModel = registerInfo?.UdiModel ?? WorkOrder?.Product?.UdiModel;
        }

        /// <summary>
        /// 加载生产日期（未指定时取工单的防伪创建日期）
        /// </summary>
        private void LoadManufactureDate(DateTime? selectionDate = null)
        {
            // This is called without an argument here, so the selected date always falls back to
            // the work order's date. It is formatted like the change callback, for example
            // 2024-03-05 gives "240305".
            ManufactureSelectionDate = selectionDate ?? WorkOrder.SecurityCreateDate;
            ManufactureDate = ManufactureSelectionDate?.ToString("yyMMdd");
        }

        #region [加载设备参数列表]
        /// <summary>
        /// 加载设备参数列表
        /// </summary>
        public virtual void LoadEquipParamList()
        {
            Debug.WriteLine($"[LoadEquipParamList] 开始 - ResourceId={ResourceId}, WorkOrder={WorkOrder?.No}, ProcessId={ProcessId}, ModelId={WorkOrder?.Product?.ModelId}");
            EquipParamList.Clear();

            if (ResourceId == null)
            {
                Debug.WriteLine("[LoadEquipParamList] ResourceId 为空，返回");
                return;
            }

            var workCellResourceId = ResourceId.Value;
            // WorkOrder.Product is dereferenced without a null check.
            if (WorkOrder != null && ProcessId != null && WorkOrder.Product.ModelId != null)
            {
                var controller = AppRuntime.Service.Resolve<WorkOrderController>();
                var entityList = controller.GetWorkOrderProcessStepRelations(WorkOrder.Id, ProcessId.Value);
                // Relations are grouped by step order, step, process and resource, giving one
                // parameter entry per group with that group's equipment parameters.
                var relations = entityList.GroupBy(t => new
                {
                    t.Order,
                    t.ProcessStepId,
                    t.ProcessId,
                    t.ResourceId
                });
                relations.ForEach(t =>
                {
                    var viewModel = new ProcessEquipParamViewModel()
                    {
                        ProcessIndex = t.Key.Order.GetValueOrDefault(),
                        Index = t.Key.Order,
                        IsSelect = true,
                        ProcessStepId = t.Key.ProcessStepId,
                        ProductModelId = WorkOrder.Product.ModelId.Value,
                        ProcessId = t.Key.ProcessId,
                        ResourceId = t.Key.ResourceId,
                        WorkOrderNo = WorkOrder.No
                    };
                    viewModel.ParamList.AddRange(t.Select(x => new ProcessEquipParamDtlViewModel()
                    {
                        EquipAccountId = x.EquipAccountId,
                        EquipAccount = x.EquipAccount,
                        ProcessStepId = x.ProcessStepId,
                        ResourceId = workCellResourceId,
                        WipResourceId = x.ResourceId,
                        EquipModelId = x.EquipModelId,
                        EquipModelParamId = x.EquipModelParamId,
                        IsShow = x.EquipModelParam?.IsShow ?? false,
                        EquipModelParamName = x.EquipModelParam?.Name,
                        IsPreload = x.Resource?.IsPreload ?? false,
                    }).AsEntityList());
                    EquipParamList.Add(viewModel);
                });
            }

            var isEdit = AppRuntime.Service.Resolve<ReportController>().GetEnterpriseCanEditSelect(ResourceId.Value);
            EquipParamList.ForEach(p =>
            {
                p.IsEdit = isEdit;
                // When the enterprise allows editing, entries start unselected for the operator to
                // choose. Otherwise all are selected and locked.
                p.IsSelect = !isEdit;
                p.WorkOrderNo = WorkOrder?.No;
                p.ResourceId = workCellResourceId;
            });
        }
        #endregion [加载设备参数列表]

        #region [加载工序不良记录列表]
        /// <summary>
        /// 加载工序不良记录列表
        /// </summary>
        public virtual void LoadFailProcessRecordList()
        {
            Debug.WriteLine($"[LoadFailProcessRecordList] 开始 - WorkOrderId={WorkOrderId}, ProcessId={ProcessId}");
            FailProcessRecordList.Clear();
            if (WorkOrderId != null && ProcessId != null)
            {
                var entityList = AppRuntime.Service.Resolve<FailProcessBillController>().GetWoFailProcessRecordByProcessId(WorkOrderId.Value, ProcessId.Value);
                Debug.WriteLine($"[LoadFailProcessRecordList] 加载了 {entityList?.Count ?? 0} 条记录");
                FailProcessRecordList.AddRange(entityList);
            }
            else
            {
                Debug.WriteLine("[LoadFailProcessRecordList] WorkOrderId 或 ProcessId 为空，返回");
            }
        }
        #endregion [加载工序不良记录列表]

        /// <summary>
        /// 打印类型
        /// </summary>
        public enum PrintType
        {
            Bottom = 1,
            OutPackage = 2,
            ProductCert = 4,
            WarrantyCard = 8,
        }
    }
}

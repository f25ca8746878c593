/*
 * A workstation data-collection model that reports a final-assembly product and prints its label.
 * The report button runs TaskReport, which validates the selections and generates one serial from
 * the number rule. It then saves a one-item barcode range and a barcode, and reports the barcode
 * through IWipTaskReport, deleting the barcode if reporting fails. Last, it prints the label when
 * the station's print config allows it. Changing the work order clears the batch, loads a dispatch
 * task, takes the rule and template defaults from the product and refreshes the load-item lists.
 * StartJob and StartWork record job starts and mark the dispatch task as processing.
 */
using CYVIVO.Barcodes;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Barcodes;
using CYVIVO.Core.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.LoadItems;
using CYVIVO.MES.LoadItems;
using CYVIVO.MES.LoadItems.ViewModels;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.Assemblys;
using CYVIVO.MES.WIP.Products;
using CYVIVO.MES.WIP.Resources;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Stations;
using CYVIVO.Wpf.ClientRuntime;
using CYVIVO.Wpf.Common.Prints;
using CYVIVO.Wpf.MES.Editors;
using CYVIVO.Wpf.MES.Security;
using System;
using CYVIVO.ManagedProperty;
using MPropertyChangedArgs = CYVIVO.ManagedProperty.ManagedPropertyChangedEventArgs;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints
{
    [Serializable, RootEntity(), Label("打印采集")]
    public class PrintViewModel : DataCollectionViewModel<AssemblyController>, CYVIVO.MES.LoadItems.IRefreshLoadItemInfo
    {
        /// <summary>
        /// Limits the workstation to sub-assembly product barcodes and the two final-assembly print
        /// process types. It then hooks TaskReport onto the click-handler property; += reads the
        /// stored delegate, combines it and writes it back.
        /// </summary>
        public PrintViewModel()
            : base()
        {
            this.InitWorkstationByBarcodeType(new List<BarcodeType> { BarcodeType.SubAssemblyProduct }, new ProcessType[] { ProcessType.FinalAssemblyPrint, ProcessType.FinalAssemblyScanPrint });
            OnTaskReportClickHandle += TaskReport;
        }

        [Label("提示信息")]
        public static readonly Property<string> TipsProperty = P<PrintViewModel>.Register(e => e.Tips);
        public string Tips
        {
            get { return GetProperty(TipsProperty); }
            set { SetProperty(TipsProperty, value); }
        }

        [Label("错误信息")]
        public static readonly Property<string> ErrorProperty = P<PrintViewModel>.Register(e => e.Error);
        public string Error
        {
            get { return GetProperty(ErrorProperty); }
            set { SetProperty(ErrorProperty, value); }
        }

        [Label("是否医疗器械")]
        public static readonly Property<bool> IsMedicalDeviceProperty = P<PrintViewModel>.Register(e => e.IsMedicalDevice);
        public bool IsMedicalDevice
        {
            get { return GetProperty(IsMedicalDeviceProperty); }
            set { SetProperty(IsMedicalDeviceProperty, value); }
        }

        /// <summary>
        /// The id is stored as a double; PrintTemplateProperty resolves the entity through it.
        /// </summary>
        [Label("标签模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty = P<PrintViewModel>.RegisterRefId(e => e.PrintTemplateId);
        public double PrintTemplateId
        {
            get { return (double)GetRefId(PrintTemplateIdProperty); }
            set { SetRefId(PrintTemplateIdProperty, value); }
        }

        /// <summary>
        /// TaskReport needs this to be non-null. It uses the Id to save the range and download the
        /// template, and the Type to pick the report engine.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> PrintTemplateProperty = P<PrintViewModel>.RegisterRef(e => e.PrintTemplate, PrintTemplateIdProperty);
        public PrintTemplate PrintTemplate
        {
            get { return GetRefEntity(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }

        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<PrintViewModel>.RegisterRefId(e => e.NumberRuleId);
        public double NumberRuleId
        {
            get { return (double)GetRefId(NumberRuleIdProperty); }
            set { SetRefId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// TaskReport needs this to be non-null, because GenerateSegment is called with its Id.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<PrintViewModel>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        /// <summary>
        /// Copied onto every barcode TaskReport creates. ChangeWorkStationWorkOrder empties it, but
        /// Reset leaves it as it is.
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<PrintViewModel>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        [Label("打印报工")]
        public static readonly Property<OnClickHandler> OnTaskReportClickHandleProperty = P<PrintViewModel>.Register(e => e.OnTaskReportClickHandle);
        public OnClickHandler OnTaskReportClickHandle
        {
            get { return GetProperty(OnTaskReportClickHandleProperty); }
            set { SetProperty(OnTaskReportClickHandleProperty, value); }
        }

        /// <summary>
        /// The data provider ignores its argument and returns an empty list, so the entries only
        /// ever come from RefreshLoadItem.
        /// </summary>
        [Label("上料信息")]
        public static readonly ListProperty<EntityList<LoadItemViewModel>> LoadItemListProperty = P<PrintViewModel>.RegisterList(e => e.LoadItemList, new ListPropertyMeta()
        {
            DataProvider = new ListLoaderProvider((CYVIVO.Domain.Entity DispatchTask) => new EntityList<LoadItemViewModel>()),
            HasManyType = CYVIVO.Domain.HasManyType.AggregationNoLimit,
        });

        public EntityList<CYVIVO.MES.LoadItems.ViewModels.LoadItemViewModel> LoadItemList
        {
            get { return GetLazyList(LoadItemListProperty); }
        }

        /// <summary>
        /// Like LoadItemListProperty, this starts empty and RefreshLoadItem fills it from the
        /// load-item records.
        /// </summary>
        [Label("上料记录")]
        public static readonly ListProperty<EntityList<CYVIVO.MES.LoadItems.ViewModels.LoadItemRecordViewModel>> LoadItemRecordListProperty = P<PrintViewModel>.RegisterList(e => e.LoadItemRecordList, new ListPropertyMeta()
        {
            DataProvider = new ListLoaderProvider((CYVIVO.Domain.Entity DispatchTask) => new EntityList<CYVIVO.MES.LoadItems.ViewModels.LoadItemRecordViewModel>()),
            HasManyType = CYVIVO.Domain.HasManyType.AggregationNoLimit,
        });

        public EntityList<CYVIVO.MES.LoadItems.ViewModels.LoadItemRecordViewModel> LoadItemRecordList
        {
            get { return GetLazyList(LoadItemRecordListProperty); }
        }

        [Label("任务单信息")]
        public static readonly IRefIdProperty DispatchTaskIdProperty = P<PrintViewModel>.RegisterRefId(e => e.DispatchTaskId);
        /// <summary>
        /// Nullable, because a work order may have no matching dispatch task.
        /// ChangeWorkStationWorkOrder sets it, and StartJob and StartWork act on it.
        /// </summary>
        public double? DispatchTaskId
        {
            get { return (double?)GetRefNullableId(DispatchTaskIdProperty); }
            set { SetRefNullableId(DispatchTaskIdProperty, value); }
        }

        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty = P<PrintViewModel>.RegisterRef(e => e.DispatchTask, DispatchTaskIdProperty);
        public DispatchTask DispatchTask
        {
            get { return GetRefEntity(DispatchTaskProperty); }
            set { SetRefEntity(DispatchTaskProperty, value); }
        }

        /// <summary>
        /// Runs as the report click handler. Every check throws a ValidationException inside the
        /// ShowLoading delegate, before anything is saved.
        /// </summary>
        protected void TaskReport()
        {
            var workcell = GetWorkcell();
            // Declared outside the delegate so that the print call's list factory can capture it.
            CYVIVO.Barcodes.Barcode barcode = null;
            ShowLoading(() =>
            {
                if (NumberRule == null)
                    throw new ValidationException("请先选择编码规则");

                if (PrintTemplate == null)
                    throw new ValidationException("请先选择标签模板");

                var process = RF.GetById<Process>(workcell.ProcessId);
                // The check compares the process name, not its ProcessType.
                if (process.Name != "总装打印")
                    throw new ValidationException("当前工序不是总装打印，请选择正确的工序。");

                var itemStockDataModel = AppRuntime.Service.Resolve<IItemStockData>().GetItemStockDataModel(WorkOrder.ProductId);
                // A product with serial-number management enabled is refused. A missing stock data
                // model counts as unmanaged, because ?. and ?? false give false.
                if (itemStockDataModel?.IsSnManage ?? false)
                    throw new ValidationException("该产品已启用序列号管理，请用包装采集功能报工"); ;

                var barcodeController = AppRuntime.Service.Resolve<BarcodeController>();
                // Asks for a segment of count 1 and takes its only element. That serial becomes
                // both the start and the end of the range, and also the barcode's Sn.
                var printNo = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(NumberRule.Id, 1, WorkOrder).First();
                var startSn = printNo;
                var endSn = printNo;
                // The range holds only the new serial, whether or not the work order already has
                // earlier barcodes.

                var range = new BarcodeRange
                {
                    PrintQty = 1,
                    StartSn = startSn,
                    EndSn = endSn,
                    Rule = NumberRule,
                    State = ReceiveState.No,
                    WorkOrder = WorkOrder,
                    TemplateId = PrintTemplate.Id,
                };
                range.GenerateId();
                // The range is saved before the barcode, because the barcode refers to it through
                // Range.
                RepositoryFactory.Save(range);
                // The barcode is saved with a quantity of 1 and is already marked Printed before
                // any label is printed.
                barcode = new CYVIVO.Barcodes.Barcode
                {
                    Sn = endSn,
                    IsScraped = false,
                    IsPending = false,
                    Qty = 1,
                    BoxesQty = 1,
                    IsMantissa = false,
                    WorkOrderId = WorkOrder.Id,
                    PrintedState = BarcodeState.Printed,
                    Range = range,
                    ProductBatch = ProductBatch
                };
                barcode.GenerateId();
                RepositoryFactory.Save(barcode);
                try
                {
                    // If reporting throws, the barcode saved above is removed by id and the
                    // exception goes up through ShowLoading, so no label is printed.
                    AppRuntime.Service.Resolve<CYVIVO.MES.WIP.TaskExtensions.IWipTaskReport>().BarocdeTaskReport(endSn, WorkOrder.No, workcell.ProcessId, AppRuntime.IdentityId, workcell.StationId);
                    ShowTips(("序列号[" + endSn + "]报工成功").L10N());
                    // The lists are refreshed on the main thread through InvokeAsync, so this
                    // delegate does not wait for the refresh.
                    MainThread.InvokeAsync(() => { RefreshLoadItem(); });
                }
                catch (Exception ex)
                {
                    barcodeController.RemoveBarcodeById(barcode.Id);
                    throw ex;
                }

                // Printing starts only after a successful report. A later return or exception here
                // does not undo the report or the saved barcode.
                var printable = new ProductPrintable();
                var model = AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(PrintTemplate.Id);
                bool flag = PrintTemplateHelper.SupplementPrintTemplate(model, printable.Separator);
                var reportBasic = ReportFactory.Current.GetReportByExtension(PrintTemplate.Type);
                var station = RF.GetById<Station>(workcell.StationId);
                // The label config is looked up with MoveViewModel's type and the current station,
                // not with this model's type.
                var config = ConfigService.GetConfig(new CYVIVO.MES.WIP.Configs.PrintLabelConfig(), typeof(WIP.Moves.MoveViewModel), station);
                // When printing is turned off, the report still counts and no label is printed.
                if (!config.IsPrint)
                {
                    return;
                }
                if (config.Printer.IsNullOrEmpty())
                {
                    throw new ValidationException("打印机不能为空,请到包装采集功能配置打印机".L10N());
                }
                // Prints with the station's printer. The list factory returns only the new
                // barcode, and the trailing callback does nothing.
                reportBasic.Print(printable, model, config.Printer, () => new EntityList<CYVIVO.Barcodes.Barcode> { barcode }, () => { }, (short)1);
            });
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        public void SetDefaultValue()
        {
            // Does nothing when no work order is set. If the work order has no product, the rule
            // and template become null and IsMedicalDevice becomes false.
            if (WorkOrder != null)
            {
                var item = WorkOrder.Product;
                NumberRule = item?.ProductNumberRule;
                PrintTemplate = item?.ProductPrintTemplate;
                IsMedicalDevice = item?.IsRegister ?? false;
            }
        }

        /// <summary>
        /// The order matters. The batch is cleared first, the base call sets WorkOrder, and then
        /// WorkOrder.Id and the process select the dispatch task. The product defaults and load
        /// lists are refreshed last.
        /// </summary>
        public override void ChangeWorkStationWorkOrder(CYVIVO.MES.WIP.Workcell workcell, double workOrderId)
        {
            ProductBatch = "";
            base.ChangeWorkStationWorkOrder(workcell, workOrderId);
            //默认加载一个可投产的任务单
            DispatchTask = AppRuntime.Service.Resolve<CYVIVO.MES.TaskManagement.Dispatchs.DispatchController>().GetDispatchTaskByWorkOrderId(WorkOrder.Id, workcell.ProcessId);
            SetDefaultValue();
            RefreshLoadItem();
        }

        /// <summary>
        /// A failure while reading the resource work order is shown through ShowError. If none is
        /// found, WorkOrder keeps its old value and the defaults are applied again.
        /// </summary>
        protected override void LoadWorkstationData()
        {
            try
            {
                var workcell = GetWorkcell();
                var resourceWorkOrder = Controller.GetWipResourceWorkOrder(workcell);
                if (resourceWorkOrder != null)
                {
                    var workOrder = RF.GetById<CYVIVO.MES.WorkOrders.WorkOrder>(resourceWorkOrder.WorkOrderId);
                    WorkOrder = workOrder;
                }
                SetDefaultValue();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }

            // This is outside the try, so errors from the refresh are not caught here.
            RefreshLoadItem();
        }

        public void RefreshLoadItem()
        {
            // Does nothing until the work order and the workstation's resource, station and
            // process ids are all set.
            if (WorkOrderId != null && Workstation.ResourceId != null && Workstation.StationId != null && Workstation.ProcessId != null)
            {
                var workCell = GetWorkcell();
                // Each list is cleared and then refilled, so repeated calls replace the entries
                // instead of adding to them.
                LoadItemList.Clear();
                var loadItemList = AppRuntime.Service.Resolve<LoadItemController>().GetLoadItemViewModelList(workCell.ResourceId, workCell.StationId, workCell.ProcessId, WorkOrderId.Value);
                LoadItemList.AddRange(loadItemList);
                LoadItemRecordList.Clear();
                // The third argument is null, so records are not filtered by station. Each record
                // is turned into a view model holding the item code and name, the work order
                // number, the source and the quantities.
                var loadItems = AppRuntime.Service.Resolve<LoadItemController>().GetLoadItemRecordList(WorkOrder.Id, workCell.ResourceId, null, workCell.ProcessId);
                LoadItemRecordList.AddRange(loadItems.Select(t => new CYVIVO.MES.LoadItems.ViewModels.LoadItemRecordViewModel
                {
                    ItemCode = t.Item.Code,
                    ItemName = t.Item.Name,
                    WorkOrderNo = t.WorkOrder.No,
                    SourceCode = t.SourceCode,
                    SourceType = t.SourceType,
                    LoadQty = t.LoadQty,
                    Qty = t.Qty,
                }));
            }
        }

        /// <summary>
        /// Clears the messages, the medical-device flag, the template and the rule. ProductBatch,
        /// DispatchTask and the load lists stay as they are.
        /// </summary>
        public override void Reset()
        {
            Tips = "";
            Error = "";
            IsMedicalDevice = false;
            PrintTemplate = null;
            NumberRule = null;
        }

        /// <summary>
        /// 开始作业(记录点击开工按钮的用户)
        /// </summary>
        public virtual void StartJob(CYVIVO.Wpf.MES.WIP.LoginViewModel loginViewModel)
        {
            try
            {
                var workCell = GetWorkcell();
                // Defaults to the app identity and is replaced by the logged-in user's employee id
                // when there is one.
                var identityId = AppRuntime.IdentityId;
                //如果登录 用loginViewModel对象中的登录信息
                if (loginViewModel.LoginUser != null && loginViewModel.LoginUser.EmployeeId.HasValue)
                    identityId = loginViewModel.LoginUser.EmployeeId.Value;
                var dispatchController = AppRuntime.Service.Resolve<DispatchController>();

                // The task quantity is checked before any start-job record is read or written.
                dispatchController.ValidateTaskQty(DispatchTask);

                //是否开工
                var startJobRecord = dispatchController.GetStartJobRecord(DispatchTask, workCell.StationId);
                if (startJobRecord != null)//正在开工
                {
                    // The same person starting again is refused. Another person's record is
                    // replaced only if the user says yes; a no returns without showing a tip.
                    if (startJobRecord.OperateById == identityId)
                        throw new ValidationException("当前任务已经开始作业，请直接报工".L10N());
                    else
                    {
                        if (MessageService.AskQuestion("当前任务已被[{0}]锁定，是否清除后重新开始？".L10nFormat(startJobRecord.OperateBy.Name)))
                        {
                            dispatchController.DeleteStartJobRecord(DispatchTask, workCell.StationId);
                            dispatchController.CreateStartJobRecord(DispatchTask, workCell.StationId, identityId);
                        }
                        else
                            return;
                    }
                }
                else
                    dispatchController.CreateStartJobRecord(DispatchTask, workCell.StationId, identityId);

                ShowTips("任务单【{0}】开始作业成功!".L10nFormat(DispatchTask.No));
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }

        /// <summary>
        /// 开工
        /// </summary>
        public virtual void StartWork()
        {
            try
            {
                // The server call comes first. The local status becomes Processing only if that
                // call succeeds, so the screen shows the new state without reloading.
                AppRuntime.Service.Resolve<CYVIVO.MES.TaskManagement.Reports.ReportController>().StartWork(DispatchTask);
                DispatchTask.TaskStatus = DispatchTaskStatus.Processing;
                ShowTips("任务单【{0}】开工成功!".L10nFormat(DispatchTask.No));
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }
    }
}

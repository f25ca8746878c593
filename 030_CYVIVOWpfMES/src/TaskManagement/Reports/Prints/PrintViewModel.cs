/*
 * Runs a WPF data-collection screen that reports one finished product per click and prints its
 * label. TaskReport checks the selected number rule, label template and process, then calls
 * DoTaskReport. DoTaskReport draws one serial, saves a one-item range and a barcode, optionally
 * adds a UDI, reports the serial and records traces for serial-managed components.
 * EnqueuePrintBatch hands the barcodes to the shared background print queue; PrintLabels then
 * downloads and caches the template, builds one label per barcode and marks each printed barcode.
 * WorkOrder, NumberRule, PrintTemplate, ProductBatch and the load-item lists are filled by
 * ChangeWorkStationWorkOrder or LoadWorkstationData before a report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using CYVIVO.Barcodes;
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Core.EvtatroTemplates;
using CYVIVO.Core.Barcodes;
using CYVIVO.Core.Items;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Documents;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.MES.LoadItems;
using CYVIVO.MES.LoadItems.ViewModels;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.Securitys.Configs;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.Assemblys;
using CYVIVO.MES.WIP.Configs;
using CYVIVO.MES.WIP.Products;
using CYVIVO.MES.WIP.Security.Prints;
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Stations;
using CYVIVO.Items;
using CYVIVO.Util;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory;
using CYVIVO.Warehouses;
using CYVIVO.Wpf.Common.Prints;
using CYVIVO.Wpf.MES.Editors;
using CYVIVO.Wpf.MES.Security;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.Wpf.MES.WIP.Prints;
using CYVIVO.Wpf.MES.WIP.Moves;
using Barcode = CYVIVO.Barcodes.Barcode;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints
{
    /// <summary>
    /// 打印采集
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("打印采集")]
    public class PrintViewModel : DataCollectionViewModel<AssemblyController>, IRefreshLoadItemInfo
    {
        /// <summary>
        /// Sets up the workstation for work-order barcodes and the Task and Packaing process types,
        /// then binds the report button to TaskReport.
        /// </summary>
        public PrintViewModel()
        {
            InitWorkstationByBarcodeType(
                new List<BarcodeType>() { BarcodeType.Wo },
                ProcessType.Task,
                ProcessType.Packaing);
            // The click handler is a property value, so the view's report button runs TaskReport
            // without a separate command.
            OnTaskReportClickHandle += TaskReport;
        }

        /// <summary>
        /// 提示的信息
        /// </summary>
        [Label("提示信息")]
        public static readonly Property<String> TipsProperty = P<PrintViewModel>.Register(e => e.Tips);
        public String Tips
        {
            get { return GetProperty(TipsProperty); }
            set { SetProperty(TipsProperty, value); }
        }

        /// <summary>
        /// 错误的信息
        /// </summary>
        [Label("错误信息")]
        public static readonly Property<String> ErrorProperty = P<PrintViewModel>.Register(e => e.Error);
        public String Error
        {
            get { return GetProperty(ErrorProperty); }
            set { SetProperty(ErrorProperty, value); }
        }

        /// <summary>
        /// 是否医疗器械
        /// </summary>
        [Label("是否医疗器械")]
        public static readonly Property<Boolean> IsMedicalDeviceProperty = P<PrintViewModel>.Register(e => e.IsMedicalDevice);
        /// <summary>
        /// Filled from the product's IsRegister flag in SetDefaultValue; when true, DoTaskReport
        /// asks for a UDI code for every new barcode before reporting it.
        /// </summary>
        public Boolean IsMedicalDevice
        {
            get { return GetProperty(IsMedicalDeviceProperty); }
            set { SetProperty(IsMedicalDeviceProperty, value); }
        }

        /// <summary>
        /// 标签模板id
        /// </summary>
        [Label("标签模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty = P<PrintViewModel>.RegisterRefId(
            e => e.PrintTemplateId, ReferenceType.Soft);

        /// <summary>
        /// Soft reference id, read back as a double; the referenced template must be set before
        /// TaskReport will run.
        /// </summary>
        public double PrintTemplateId
        {
            get { return (double)GetRefId(PrintTemplateIdProperty); }
            set { SetRefId(PrintTemplateIdProperty, value); }
        }

        /// <summary>
        ///标签模板
        /// </summary>
        public static readonly RefEntityProperty<EvtatroPrintTemplate> PrintTemplateProperty =
            P<PrintViewModel>.RegisterRef(e => e.PrintTemplate, PrintTemplateIdProperty);

        /// <summary>
        /// Its Id is stored on each saved range, its EntityType picks the printable, and its Type
        /// picks the report engine at print time.
        /// </summary>
        public EvtatroPrintTemplate PrintTemplate
        {
            get { return GetRefEntity(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }


        /// <summary>
        /// 编码规则ID
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<PrintViewModel>.RegisterRefId(
            e => e.NumberRuleId, ReferenceType.Soft);

        /// <summary>
        /// Soft reference id of the rule that DoTaskReport draws serials from.
        /// </summary>
        public double NumberRuleId
        {
            get { return (double)GetRefId(NumberRuleIdProperty); }
            set { SetRefId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// 编码规则
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty =
            P<PrintViewModel>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);

        /// <summary>
        /// Taken from the product's ProductNumberRule in SetDefaultValue; TaskReport rejects a
        /// report while it is null.
        /// </summary>
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<String> ProductBatchProperty = P<PrintViewModel>.Register(e => e.ProductBatch);
        /// <summary>
        /// Cleared whenever the work order changes; copied onto each new barcode and captured into
        /// the print job as the label's BatchNo.
        /// </summary>
        public String ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 异步联动打印开关
        /// </summary>
        [Label("点确定后再打印")]
        public static readonly Property<Boolean> PrintAfterConfirmProperty =
            P<PrintViewModel>.Register(e => e.PrintAfterConfirm);

        /// <summary>
        /// Only used when serial-managed components exist: barcodes are then held back until the
        /// serial dialog closes with a result of 0.
        /// </summary>
        public Boolean PrintAfterConfirm
        {
            get { return GetProperty(PrintAfterConfirmProperty); }
            set { SetProperty(PrintAfterConfirmProperty, value); }
        }

        /// <summary>
        /// 打印时校验物料标签是否上料
        /// </summary>
        [Label("校验上料")]
        public static readonly Property<Boolean> ValidateLoadItemProperty =
            P<PrintViewModel>.Register(e => e.ValidateLoadItem);

        /// <summary>
        /// When true, the serial dialog is given ValidateLoadItemLabel to check each scanned label.
        /// </summary>
        public Boolean ValidateLoadItem
        {
            get { return GetProperty(ValidateLoadItemProperty); }
            set { SetProperty(ValidateLoadItemProperty, value); }
        }

        /// <summary>
        /// 后台打印队列实时提示
        /// </summary>
        [Label("打印队列")]
        public static readonly Property<String> PrintQueueTipsProperty = P<PrintViewModel>.Register(e => e.PrintQueueTips);

        /// <summary>
        /// Set by RefreshPrintQueueTips after each enqueue and each finished job; empty when no
        /// batch is pending.
        /// </summary>
        public String PrintQueueTips
        {
            get { return GetProperty(PrintQueueTipsProperty); }
            set { SetProperty(PrintQueueTipsProperty, value); }
        }

        /// <summary>
        /// 打印报工
        /// </summary>
        [Label("打印报工")] 
        public static readonly Property<OnClickHandler> OnTaskReportClickHandleProperty = P<PrintViewModel>.Register(
            e => e.OnTaskReportClickHandle);
        public OnClickHandler OnTaskReportClickHandle
        {
            get { return GetProperty(OnTaskReportClickHandleProperty); }
            set { SetProperty(OnTaskReportClickHandleProperty, value); }
        }


        /// <summary>
        /// 上料信息
        /// </summary>
        [Label("上料信息")]
        public static readonly ListProperty<EntityList<LoadItemViewModel>> LoadItemListProperty =
            P<PrintViewModel>.RegisterList(e => e.LoadItemList, new ListPropertyMeta
            {
                HasManyType = HasManyType.Aggregation,
                DataProvider = new ListLoaderProvider(DispatchTask =>
                {
                    // The loader always starts with an empty list; RefreshLoadItem clears and
                    // fills it.
                    return new EntityList<LoadItemViewModel>();
                })
            });

        /// <summary>
        /// Entries with IsSnManage set decide whether TaskReport opens the serial input dialog.
        /// </summary>
        public EntityList<LoadItemViewModel> LoadItemList
        {
            get { return GetLazyList(LoadItemListProperty); }
        }

        /// <summary>
        /// 上料记录
        /// </summary>
        [Label("上料记录")]
        public static readonly ListProperty<EntityList<LoadItemRecordViewModel>> LoadItemRecordListProperty =
            P<PrintViewModel>.RegisterList(e => e.LoadItemRecordList, new ListPropertyMeta()
            {
                HasManyType = HasManyType.Aggregation,
                DataProvider = new ListLoaderProvider(DispatchTask =>
                {
                    // Starts empty; RefreshLoadItem projects load records into this list.
                    return new EntityList<LoadItemRecordViewModel>();
                })
            });

        public EntityList<LoadItemRecordViewModel> LoadItemRecordList
        {
            get { return GetLazyList(LoadItemRecordListProperty); }
        }


        /// <summary>
        /// 任务单ID
        /// </summary>
        [Label("任务单信息")]
        public static readonly IRefIdProperty DispatchTaskIdProperty = P<PrintViewModel>.RegisterRefId(
            e => e.DispatchTaskId, ReferenceType.Soft);

        /// <summary>
        /// Nullable soft reference, so a work order with no matching dispatch task leaves it null.
        /// </summary>
        public Double? DispatchTaskId
        {
            get { return (Double?)GetRefNullableId(DispatchTaskIdProperty); }
            set { SetRefNullableId(DispatchTaskIdProperty, value); }
        }

        /// <summary>
        /// 任务单
        /// </summary>
        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty =
            P<PrintViewModel>.RegisterRef(e => e.DispatchTask, DispatchTaskIdProperty);

        /// <summary>
        /// Looked up by work order and process in ChangeWorkStationWorkOrder; StartJob and
        /// StartWork act on it.
        /// </summary>
        public DispatchTask DispatchTask
        {
            get { return GetRefEntity(DispatchTaskProperty); }
            set { SetRefEntity(DispatchTaskProperty, value); }
        }


        /// <summary>
        /// Every check here runs before any serial is generated, so a rejected click consumes no
        /// serial and saves nothing.
        /// </summary>
        protected void TaskReport()
        {
            var workcell = GetWorkcell();

            if (NumberRule == null)
            {
                throw new ValidationException("请先选择编码规则");
            }

            if (PrintTemplate == null)
            {
                throw new ValidationException("请先选择标签模板");
            }

            var pro = RF.GetById<Process>(workcell.ProcessId);
            // The process name must equal this literal exactly; any other process bound to the
            // workcell is rejected.
            if (pro.Name != "总装打印")
            {
                throw new ValidationException("当前工序不是总装打印，请选择正确的工序。");
            }

            // 获取当前产品的库存量
            var itemStockModel = Resolve<IItemStockData>().GetItemStockDataModel(WorkOrder.ProductId);

            // 循环开始前预热：同步线程打开 Printer，异步线程打开 LabelDocument
            PrintJobQueue.Current.WarmUp();

            // 添加Sn管理副件校验
            var snManageComponents = LoadItemList.Where(x => x.IsSnManage).ToList();
            // With serial-managed components, each dialog callback reports one product with the
            // entered component serials and yields one barcode.
            if (snManageComponents.Count > 0)
            {
                // Copied into a local so the callback and the code after the dialog use the same
                // setting for the whole dialog session.
                bool printAfterConfirm = PrintAfterConfirm;
                var pendingPrints = new List<Barcode>();
                Func<string, string> labelValidator = ValidateLoadItem ? ValidateLoadItemLabel : null;
                // A report that throws inside the callback has already removed its barcode in
                // DoTaskReport, so nothing is added for it.
                int confirmResult = SnInputDialog.Show(snManageComponents, WorkOrder.Id, snInputList =>
                {
                    var barcode = DoTaskReport(workcell, snInputList);
                    if (printAfterConfirm)
                        pendingPrints.Add(barcode);
                    else
                        EnqueuePrintBatch(new List<Barcode> { barcode }, workcell);
                }, labelValidator);
                // In immediate mode every barcode was already queued inside the callback, so there
                // is nothing left to print.
                if (!printAfterConfirm) return;
                // Only a result of 0 prints the held barcodes; any other result leaves them
                // reported but unprinted, e.g. three held barcodes give a message naming 3.
                if (confirmResult == 0)
                    EnqueuePrintBatch(pendingPrints, workcell);
                else if (pendingPrints.Count > 0)
                    ShowError("本次有 {0} 张标签已报工但未打印，需点弹窗【确定】关闭才会打印".L10nFormat(pendingPrints.Count));
            }
            else
            {
                // Without serial-managed components one product is reported and its label is
                // queued at once.
                var barcode = DoTaskReport(workcell, null);
                EnqueuePrintBatch(new List<Barcode> { barcode }, workcell);
            }
        }

        /// <summary>
        /// Returns null when the label is accepted, otherwise the message to show: the label must
        /// resolve to an item label and belong to the current work order.
        /// </summary>
        private string ValidateLoadItemLabel(string label)
        {
            var itemLabel = Resolve<ItemLabelController>().GetItemLabelForWorkOrderCheck(label);
            if (itemLabel == null)
                return "标签[{0}]不是物料标签，请检查".L10nFormat(label);
            if (itemLabel.WorkOrderId != WorkOrder.Id)
                return "物料标签[{0}]不属于当前工单[{1}]".L10nFormat(label, WorkOrder.No);
            return null;
        }

        /// <summary>
        /// Produces one reported barcode per call; if anything after the barcode save fails, that
        /// barcode is removed and a ValidationException is thrown.
        /// </summary>
        private Barcode DoTaskReport(Workcell workcell, IEnumerable<SnInputViewModel> snInputList)
        {
            Barcode barcode = null;
            var barcodeController = Resolve<BarcodeController>();
            // Asks the number rule for a segment of length 1 and takes its only serial.
            var lastSn = Resolve<NumberRuleController>().GenerateSegment(NumberRule.Id, 1, WorkOrder).First();
            // The range holds only the new serial, whether or not the work order already has
            // earlier barcodes.
            var startSn = lastSn;
            var endSn = lastSn;
            // StartSn and EndSn are the same serial and PrintQty is 1, so each range covers
            // exactly one label.
            var range = new CYVIVO.MES.WoBarcodes.WoBarcodeRange
            {
                PrintQty = 1,
                StartSn = startSn,
                EndSn = endSn,
                Rule = NumberRule,
                State = ReceiveState.Unreceive,
                WorkOrder = WorkOrder,
                TemplateId = PrintTemplate.Id
            };
            // The range gets its id and is saved before the barcode, which refers to it through
            // Range.
            range.GenerateId();
            RepositoryFactory.Save(range);
            // The barcode starts Unprinted; only PrintLabels sets it to Printed after a successful
            // print.
            var forTaskReportBarcode = new Barcode();
            forTaskReportBarcode.Sn = endSn;
            forTaskReportBarcode.IsScraped = false;
            forTaskReportBarcode.IsPending = false;
            forTaskReportBarcode.Qty = 1;
            forTaskReportBarcode.BoxesQty = 1;
            forTaskReportBarcode.IsMantissa = false;
            forTaskReportBarcode.WorkOrderId = WorkOrder.Id;
            forTaskReportBarcode.PrintedState = BarcodeState.Unprinted;
            forTaskReportBarcode.Range = range;
            forTaskReportBarcode.ProductBatch = ProductBatch;
            barcode = forTaskReportBarcode;
            barcode.GenerateId();
            RepositoryFactory.Save(barcode);
            try
            {
                // GenerateBarcodeUdi runs inside the try, so a UDI failure also removes the
                // barcode.
                if (IsMedicalDevice)
                {
                    GenerateBarcodeUdi(barcode);
                }
                // Passes the serial, work order number, process, current identity and station to
                // the task report service for a quantity of 1.
                Resolve<IWipTaskReport>().BarocdeTaskReport(endSn, WorkOrder.No, workcell.ProcessId, AppRuntime.IdentityId, workcell.StationId, false, 0, null, 1);
                // The list is null on the path without serial-managed components, so traces are
                // written only when the dialog supplied entries.
                if (snInputList != null && snInputList.Count() > 0)
                {
                    ProcessSnMaterials(snInputList, endSn, WorkOrder.Id, workcell.ProcessId);
                }

                ShowTips("序列号[" + endSn + "]报工成功".L10N());
                // 使用异步刷新，避免阻塞主线程
                ClientRuntime.MainThread.InvokeAsync(() =>
                {
                    RefreshLoadItem();
                });
            }
            catch (Exception ex)
            {
                //报工失败的话要删除序列号
                barcodeController.RemoveBarcodeById(barcode.Id);
                // Prefers the inner exception's message, falling back to the outer one.
                throw new ValidationException((ex.InnerException?.Message.L10N() ?? ex.Message.L10N()));
            }

            return barcode;
        }

        /// <summary>
        /// Null or empty input returns without creating a job, so callers may pass an empty buffer.
        /// </summary>
        private void EnqueuePrintBatch(IList<Barcode> barcodes, Workcell workcell)
        {
            if (barcodes == null || barcodes.Count == 0) return;
            // 延伸赋值：闭包捕获
            var template = PrintTemplate;
            var workOrder = WorkOrder;
            var productBatch = ProductBatch;
            var stationId = workcell.StationId;
            var processId = workcell.ProcessId;
            var labels = barcodes.ToList();
            // The job name carries the label count; Print runs PrintLabels and Completed forwards
            // its error to OnPrintCompleted.
            var job = new PrintJob
            {
                Name = "标签{0}张".L10nFormat(labels.Count),
                Print = () => PrintLabels(labels, stationId, processId, template, workOrder, productBatch),
                Completed = (success, error) => OnPrintCompleted(error)
            };
            // When the queue refuses the job, the barcodes stay Unprinted and the tips are not
            // refreshed.
            if (!PrintJobQueue.Current.Enqueue(job))
            {
                // 队列满，记录未打印但不回滚报工（已报工不可撤销）
                ShowError("打印队列已满，{0} 张标签未打印，请检查打印机".L10nFormat(labels.Count));
                return;
            }
            RefreshPrintQueueTips();
        }

        /// <summary>
        /// Runs as the queued job's Print delegate; a barcode that fails to print is recorded and
        /// the loop carries on with the rest.
        /// </summary>
        private void PrintLabels(IList<Barcode> barcodes, double stationId, double processId,
            EvtatroPrintTemplate template, CYVIVO.MES.WorkOrders.WorkOrder workOrder, string productBatch)
        {
            var workStation = RF.GetById<Station>(stationId);
            // Print settings are read per station, keyed by the MoveViewModel type.
            var printConfig = ConfigService.GetConfig<PrintLabelConfigValue, Station>(
                new PrintLabelConfig(), typeof(MoveViewModel), workStation);
            // With printing switched off for the station the job ends normally and every barcode
            // stays Unprinted.
            if (!printConfig.IsPrint) return;
            if (printConfig.Printer.IsNullOrEmpty())
                throw new ValidationException("打印机未配置，请到包装采集功能配置打印机".L10N());

            // The printable is chosen before the download, so a template of the wrong type fails
            // without fetching any file.
            var printable = CreateSecurityPrintable(template);
            string filePath = DownloadPrintTemplate(template.Id);
            // Run once per batch on the cached file, with the printable's separator.
            PrintTemplateHelper.SupplementPrintTemplate(filePath, printable.Separator);

            var failures = new List<string>();
            foreach (var barcode in barcodes)
            {
                try
                {
                    var label = BuildSecurityLabel(barcode, processId, stationId, workOrder, productBatch);

                    // The report engine is chosen by the template's Type extension; BarTender
                    // templates go through the cached BarTender path.
                    var report = ReportFactory.Current.GetReportByExtension(template.Type);
                    if (report is BarTenderReport)
                    {
                        PrintByBarTender(printable, filePath, label, printConfig.Printer);
                    }
                    else
                    {
                        report.Print(printable, filePath, printConfig.Printer,
                            () => new List<WOSecurity> { label }, () => { }, 1);
                    }

                    // Saved as Printed only after its own print succeeded; failed barcodes keep
                    // the Unprinted state.
                    barcode.PrintedState = BarcodeState.Printed;
                    RepositoryFactory.Save(barcode);
                }
                catch (Exception e)
                {
                    failures.Add("{0}：{1}".L10nFormat(barcode.Sn, (e.InnerException ?? e).Message));
                }
            }

            // One exception sums up the batch: e.g. five failures give the count 5 and list only
            // the first three serial and message pairs joined by '；'.
            if (failures.Count > 0)
                throw new ValidationException("{0} 张标签打印失败：{1}".L10nFormat(failures.Count,
                    string.Join("；", failures.Take(3))));
        }

        /// <summary>
        /// Writes the single label into a CSV file with the PrintBlueman option from configuration,
        /// then prints it with the cached template; a false result becomes an exception that
        /// PrintLabels records as a failure.
        /// </summary>
        static void PrintByBarTender(IPrintable printable, string filePath, WOSecurity label, string printerName)
        {
            var config = ConfigService.GetConfig<PrintBluemanConfigValue>(
                new PrintBluemanConfig(), typeof(WOSecurity));
            string tempFile = BarTenderLabelHelper.GenerationCsvFile(printable,
                new List<WOSecurity> { label },
                opt => { opt.Add("PrintBlueman", config.PrintBlueman ? "True" : "False"); });
            if (!PrintTemplateHelper.PrintByBarTenderCached(filePath, tempFile, printerName))
            {
                throw new ValidationException("BarTender 打印失败，请检查打印机状态和 BarTender 授权".L10N());
            }
        }

        /// <summary>
        /// Shows the job's error when one is reported and always refreshes the queue tips, so the
        /// pending count drops as jobs finish.
        /// </summary>
        private void OnPrintCompleted(string error)
        {
            if (!string.IsNullOrEmpty(error))
                ShowError("打印失败：{0}".L10nFormat(error));
            RefreshPrintQueueTips();
        }

        private void RefreshPrintQueueTips()
        {
            // Counts pending batches, not labels: two queued jobs show 2 however many labels they
            // hold.
            int pending = PrintJobQueue.Current.PendingCount;
            PrintQueueTips = pending > 0
                ? "打印队列：{0} 批标签待打印".L10nFormat(pending)
                : string.Empty;
        }

        /// <summary>
        /// Returns a local path to the template file, downloading it only when no cached copy of
        /// the current version exists.
        /// </summary>
        private string DownloadPrintTemplate(double templateId)
        {
            var template = RF.GetById<EvtatroPrintTemplate>(templateId);
            // The template record, its file name and its file path must all be present before any
            // cache or download work starts.
            if (template == null) throw new ValidationException("打印模板不存在".L10N());
            var fileName = template.FileName;
            if (fileName.IsNullOrEmpty()) throw new ValidationException("打印模板文件名为空".L10N());
            if (template.FilePath.IsNullOrEmpty())
                throw new ValidationException("打印模板[{0}]的文件路径为空".L10nFormat(fileName));

            // 按模板版本下载并缓存
            string cacheDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates");
            if (!Directory.Exists(cacheDir)) Directory.CreateDirectory(cacheDir);
            // The server-side version is part of the cache name, so a new version is downloaded
            // under a new file instead of reusing a stale copy.
            int templateVersion = Resolve<PrintsController>().GetTemplateVersion(templateId);
            string ext = Path.GetExtension(fileName);
            string baseName = Path.GetFileNameWithoutExtension(fileName);
            // 清理文件名中的非法字符
            foreach (char c in Path.GetInvalidFileNameChars())
                baseName = baseName.Replace(c, '_');
            string cachedFile = Path.Combine(cacheDir, $"{baseName}-V{templateVersion}{ext}");
            // A cached hit returns without contacting the file server.
            if (File.Exists(cachedFile)) return cachedFile;

            // 从服务器下载
            // 修正服务器上实际保存的文件名
            string objectName = template.FilePath.Substring(template.FilePath.LastIndexOf('/') + 1);
            if (objectName.IsNullOrEmpty()) objectName = fileName;

            IFileDownloadProvder fileDownloadProvder = FileProviderFactory.Current.GetFileDownloadProvder();
            // A null or empty download throws before writing, so no empty file enters the cache.
            byte[] bytes = fileDownloadProvder.Download(template.FilePath, fileName);
            if (bytes == null || bytes.Length == 0)
                throw new ValidationException("打印模板[{0}]下载内容为空".L10nFormat(fileName));

            File.WriteAllBytes(cachedFile, bytes);
            return cachedFile;
        }

        /// <summary>
        /// Compares the template's EntityType with the qualified names of the two accepted
        /// printables; any other type is rejected.
        /// </summary>
        private static LabelPrintable<WOSecurity> CreateSecurityPrintable(EvtatroPrintTemplate template)
        {
            if (template.EntityType == typeof(OutsidePrintable).GetQualifiedName())
                return new OutsidePrintable();
            if (template.EntityType == typeof(BottomPrintable).GetQualifiedName())
                return new BottomPrintable();
            throw new ValidationException("标签模板[{0}]类型错误，请选择【外包装标签】或【底座标签】类型的模板".L10nFormat(template.FileName));
        }

        /// <summary>
        /// Builds the label from the barcode and work order; a missing product or customer leaves
        /// the related fields null instead of throwing.
        /// </summary>
        private static WOSecurity BuildSecurityLabel(Barcode barcode, double processId, double stationId,
            CYVIVO.MES.WorkOrders.WorkOrder workOrder, string productBatch)
        {
            string customer = workOrder.Customer?.Name;
            var label = new WOSecurity
            {
                HostCodeStr = barcode.Sn,
                WorkOrderId = workOrder.Id,
                WorkOrder = workOrder,
                CustomerRemark = customer
            };
            label.ProdName = workOrder.Product?.Name;
            label.ProdNameEn = workOrder.Product?.EnName;
            label.BatchNo = productBatch;
            label.UnionCodeA = workOrder.Product?.Code;
            label.UnionCodeB = workOrder.Product?.SpecificationModel;
            label.UnionCodeC = workOrder.Product?.EnSpecification;
            label.HandleCodeStr = workOrder.Product?.SuitModel;
            // Remark carries the barcode quantity as text, which is "1" for barcodes made by
            // DoTaskReport.
            label.Remark = barcode.Qty.ToString();
            label.ProcessId = processId;
            label.StationId = stationId;
            // Prefers the UdiModel from the product model's registration info and falls back to
            // the product's own UdiModel.
            label.ModelTypeName = workOrder?.Product?.Model?.RegisterInfo?.UdiModel
                ?? workOrder?.Product?.UdiModel;
            // The production date is the moment the label is built in the print job, not the
            // moment of the report.
            label.ProduceDate = DateTime.Now;
            label.Udi = barcode.UdiCode;
            return label;
        }

        /// <summary>
        /// Gets a UDI code for the barcode's serial and work order and saves the barcode again with
        /// it; it runs only for medical devices.
        /// </summary>
        private void GenerateBarcodeUdi(Barcode barcode)
        {
            string udiCode = Resolve<WOSecurityController>().GetWoSecurityUdiCode(new WOSecurity
            {
                HostCodeStr = barcode.Sn,
                WorkOrderId = WorkOrder.Id
            });

            //处理UDI,必须保存成功
            barcode.UdiCode = udiCode;
            RepositoryFactory.Save(barcode);
            
        }
        
        /// <summary>
        /// 处理序列号物料
        /// </summary>
        /// <param name="snInputList">序列号对应的列表</param>
        /// <param name="productSn">产品序列号</param>
        /// <param name="workOrderId">工单Id</param>
        /// <param name="processId">工序ID</param>
        private void ProcessSnMaterials(IEnumerable<SnInputViewModel> snInputList,string productSn, double workOrderId, double processId)
        {
            // Every trace records a used quantity of 1 for each component serial.
            var useQty = 1;
            // Drops blank serials and keeps the first entry per serial: inputs A, blank, A, B give
            // A and B.
            var realSnInputList = snInputList
                .Where(t => !string.IsNullOrWhiteSpace(t.Sn))
                .GroupBy(t => t.Sn).Select(t => t.First()).ToList();

            // With no usable serials nothing is checked or saved.
            if (!realSnInputList.Any()) return;
            // If any serial is already used elsewhere the whole set is rejected and no trace is
            // saved.
            var usedSns = Resolve<WorkOrderController>().GetUsedGiftPackChildSns(realSnInputList.Select(t => t.Sn).ToList());
            if (usedSns.Count > 0) throw new ValidationException("序列号[{0}]已被其他产品使用".L10nFormat(string.Join(",", usedSns)));

            // One trace per component serial links the product serial and item to that component,
            // and all are saved together.
            var traces = new EntityList<ProductionTrace>();
            foreach (var input in realSnInputList)
            {
                traces.Add(new ProductionTrace()
                {
                    Sn = productSn,
                    ItemId = WorkOrder.ProductId,
                    Qty = 1,
                    WorkOrderId = workOrderId,
                    ProcessId = processId,
                    UseSn = input.Sn,
                    UseItemId = input.ItemId,
                    UseQty = useQty,
                    IsSnManage = true,

                });
                
            }
            RepositoryFactory.Save(traces);

        }
        /// <summary>
        /// Loads the number rule, label template and medical-device flag from the work order's
        /// product; with no work order the current values are kept.
        /// </summary>
        public void SetDefaultValue()
        {
            // 加载默认编码规则
            if (WorkOrder != null)
            {
                var item = WorkOrder.Product;
                NumberRule = item?.ProductNumberRule;
                // The template is looked up by the product's template id; without an id it is
                // cleared.
                PrintTemplate = item?.ProductPrintTemplateId != null
                    ? RF.GetById<EvtatroPrintTemplate>(item.ProductPrintTemplateId.Value)
                    : null;
                IsMedicalDevice = item?.IsRegister ?? false;
            }
        }
        /// <summary>
        /// Clears the batch before switching, then finds the dispatch task for the new work order
        /// and process, applies product defaults and rebuilds the load lists; WorkOrder is read
        /// only after the base call.
        /// </summary>
        public override void ChangeWorkStationWorkOrder(Workcell workcell, double workOrderId)
        {
            ProductBatch = ""; 
            base.ChangeWorkStationWorkOrder(workcell, workOrderId);
            DispatchTask = Resolve<DispatchController>().GetDispatchTaskByWorkOrderId(WorkOrder.Id, workcell.ProcessId, null);
            SetDefaultValue();
            RefreshLoadItem();
        }

        /// <summary>
        /// Errors while finding the work order are shown instead of thrown, and the load lists are
        /// refreshed even after a failure.
        /// </summary>
        protected override void LoadWorkstationData()
        {
            try
            {
                var workcell = GetWorkcell();
                var productPlanResourceWorkOrder = Controller.GetWipResourceWorkOrder(workcell);
                // Without a resource work order the current WorkOrder is kept and the defaults are
                // reapplied from it.
                if (productPlanResourceWorkOrder != null)
                {
                    var workOrder = RF.GetById<CYVIVO.MES.WorkOrders.WorkOrder>(productPlanResourceWorkOrder.WorkOrderId);
                    WorkOrder = workOrder;
                }

                SetDefaultValue();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
            RefreshLoadItem();
        }

        /// <summary>
        /// Does nothing unless the work order and the workstation's resource, station and process
        /// ids are all set; otherwise both lists keep their old contents.
        /// </summary>
        public void RefreshLoadItem()
        {
            if (WorkOrderId != null && Workstation.ResourceId != null &&
                Workstation.StationId != null && Workstation.ProcessId != null)
            {
                var workcell = GetWorkcell();
                // Both lists are cleared and refilled, so repeated refreshes never duplicate rows.
                LoadItemList.Clear();
                var list = Resolve<LoadItemController>().GetLoadItemViewModelList(workcell.ResourceId,
                    workcell.StationId, workcell.ProcessId, WorkOrderId.Value);

                LoadItemList.AddRange(list);

                LoadItemRecordList.Clear();

                var items = Resolve<LoadItemController>().GetLoadItemRecordList(WorkOrder.Id,
                    workcell.ResourceId, null, workcell.ProcessId, null);


                // Each load record is flattened into a view model row with item code and name and
                // the work order number.
                LoadItemRecordList.AddRange(items.Select(t => new LoadItemRecordViewModel()
                {
                    ItemCode = t.Item.Code,
                    ItemName = t.Item.Name,
                    WorkOrderNo = t.WorkOrder.No,
                    SourceCode = t.SourceCode,
                    SourceType = t.SourceType,
                    LoadQty = t.LoadQty,
                    Qty = t.Qty
                }));
            }
        }

        /// <summary>
        /// Clears messages and product defaults without calling the base Reset; ProductBatch and
        /// the load lists are left as they are.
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
        /// 开始作业
        /// </summary>
        public virtual void StartJob(LoginViewModel loginViewModel)
        {
            // All failures are shown by message and do not propagate to the caller.
            try
            {
                var workcell = GetWorkcell();
                // The current identity is the operator unless the login supplies an employee id.
                var operateById = AppRuntime.IdentityId;
                if (loginViewModel.LoginUser != null && loginViewModel.LoginUser.EmployeeId != null)
                    operateById = loginViewModel.LoginUser.EmployeeId.Value;
                var dispatchController = Resolve<DispatchController>();
                //校验任务单报工数量
                dispatchController.ValidateTaskQty(DispatchTask);
                var jobRecord =
                    dispatchController.GetStartJobRecord(DispatchTask, workcell.StationId, YesNo.No);
                // An existing record by the same operator is an error; another operator's record
                // is replaced only if the user agrees, and declining returns without a message.
                if (jobRecord != null)
                {
                    if (jobRecord.OperateById == operateById)
                        throw new ValidationException("当前任务已经开始作业，请直接报工".L10N());
                    else if (ClientRuntime.MessageService.AskQuestion(
                        "当前任务已被[{0}]锁定，是否清除后重新开始？".L10nFormat(jobRecord.OperateBy.Name)))
                    {
                        //强制锁定
                        dispatchController.DeleteStartJobRecord(DispatchTask, workcell.StationId);
                        dispatchController.CreateStartJobRecord(DispatchTask, workcell.StationId, operateById);
                    }
                    else
                        return;
                }
                else
                    dispatchController.CreateStartJobRecord(DispatchTask, workcell.StationId, operateById);

                ShowTips("任务单【{0}】开始作业成功!".L10nFormat(DispatchTask.No));

            }
            catch (Exception e)
            {
                ShowError(e.Message);
            }
        }
        
        /// <summary>
        /// 开工
        /// </summary>
        public virtual void StartWork()
        {
            // The local status becomes Executing only after the server call succeeds; a failure
            // leaves it unchanged and is shown.
            try
            {
                var reportController = Resolve<ReportController>();

                reportController.StartWork(DispatchTask);
                DispatchTask.TaskStatus = DispatchTaskStatus.Executing;
                ShowTips("任务单【{0}】开工成功!".L10nFormat(DispatchTask.No));
            }
            catch (Exception e)
            {
                ShowError(e.Message);
            }
        }

        /// <summary>
        /// Changes the item's serial-management flag and reloads the lists, so the next TaskReport
        /// sees the new IsSnManage value.
        /// </summary>
        public void SetSnManage(double itemId, bool isSnManage)
        {
            try
            {
                Resolve<ItemExtController>().SetItemSnManage(itemId, isSnManage);
                RefreshLoadItem();
            }
            catch (Exception e)
            {
                ShowError(e.Message);
            }
        }
    }
}

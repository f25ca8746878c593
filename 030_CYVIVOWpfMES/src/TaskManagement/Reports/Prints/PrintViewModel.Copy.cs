/*
 * Runs a print-and-report station for one product serial at a time. Loading a workstation or
 * switching work orders binds the work order, fills number rule, label template and medical-device
 * flag from its product, and refills the loaded-material lists. The report button runs TaskReport,
 * then an optional serial dialog, then DoTaskReport. DoTaskReport generates one serial, saves a
 * range and a barcode, and reports the barcode to WIP. It then records consumed serial materials
 * through ProcessSnMaterials and prints the label. StartJob and StartWork act on the DispatchTask
 * found for the current work order and process.
 */
using CYVIVO;
using CYVIVO;
using CYVIVO;
using CYVIVO.Barcodes;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Core.Barcodes;
using CYVIVO.Core.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.MES.LoadItems;
using CYVIVO.MES.LoadItems.ViewModels;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.MES.WIP.Configs;
using CYVIVO.MES.WIP.TaskExtensions;
using CYVIVO.MES.WIP;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.Wpf.MES.Editors;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Wpf.MES;
using CYVIVO.MES.WIP.Products;
using CYVIVO.Wpf.MES.Security;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Tech.Processs;
using CYVIVO.Wpf.MES.TaskManagement.Reports.Prints;
using CYVIVO.Tech.Stations;
using CYVIVO.WMS.Common;
using CYVIVO.Wpf.Common.Prints;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using Barcode = CYVIVO.Barcodes.Barcode;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints
{
    [Serializable]
    [RootEntity]
    [Label("打印采集")]
    public class PrintViewModel : DataCollectionViewModel<AssemblyController>, IRefreshLoadItemInfo
    {
        /// <summary>
        /// Sets up the workstation for product barcodes with the PackPrinting and ExceptedProcess
        /// process types. It then attaches TaskReport to the click handler, so the report button
        /// runs the whole report-and-print flow.
        /// </summary>
        public PrintViewModel()
        {
            InitWorkstationByBarcodeType(new List<BarcodeType>() { BarcodeType.Product }, ProcessType.PackPrinting, ProcessType.ExceptedProcess);
            this.OnTaskReportClickHandle += this.TaskReport;
        }

        #region 属性

        /// <summary>
        /// 提示信息
        /// </summary>
        [Label("提示信息")]
        public static readonly Property<string> TipsProperty = P<PrintViewModel>.Register(e => e.Tips);
        public string Tips
        {
            get { return GetProperty(TipsProperty); }
            set { SetProperty(TipsProperty, value); }
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        [Label("错误信息")]
        public static readonly Property<string> ErrorProperty = P<PrintViewModel>.Register(e => e.Error);
        public string Error
        {
            get { return GetProperty(ErrorProperty); }
            set { SetProperty(ErrorProperty, value); }
        }


        /// <summary>
        /// 是否医疗器械
        /// </summary>
        [Label("是否医疗器械")]
        public static readonly Property<bool> IsMedicalDeviceProperty = P<PrintViewModel>.Register(e => e.IsMedicalDevice);
        public bool IsMedicalDevice
        {
            get { return GetProperty(IsMedicalDeviceProperty); }
            set { SetProperty(IsMedicalDeviceProperty, value); }
        }


        /// <summary>
        /// 标签模板Id
        /// </summary>
        [Label("标签模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty = P<PrintViewModel>.RegisterRefId(e => e.PrintTemplateId, ReferenceType.Normal);
        /// <summary>
        /// Stored reference id behind PrintTemplate; setting either side keeps the other in step
        /// through the registered reference property.
        /// </summary>
        public double PrintTemplateId
        {
            get { return GetRefId(PrintTemplateIdProperty); }
            set { SetRefId(PrintTemplateIdProperty, value); }
        }

        /// <summary>
        /// 标签模板
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> PrintTemplateProperty = P<PrintViewModel>.RegisterRef(e => e.PrintTemplate, PrintTemplateIdProperty);
        public PrintTemplate PrintTemplate
        {
            get { return GetRefEntity(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }

        /// <summary>
        /// 编码规则Id
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<PrintViewModel>.RegisterRefId(e => e.NumberRuleId, ReferenceType.Normal);
        /// <summary>
        /// Reference id behind NumberRule; DoTaskReport passes NumberRule.Id to the serial
        /// generator.
        /// </summary>
        public double NumberRuleId
        {
            get { return GetRefId(NumberRuleIdProperty); }
            set { SetRefId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// 编码规则
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<PrintViewModel>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<PrintViewModel>.Register(e => e.ProductBatch);
        /// <summary>
        /// Copied onto each new barcode; ChangeWorkStationWorkOrder clears it to an empty string
        /// but Reset leaves it alone.
        /// </summary>
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 自定义button执行
        /// </summary>
        [Label("打印报工")]
        public static readonly Property<OnClickHandler> OnTaskReportClickHandleProperty = P<PrintViewModel>.Register(e => e.OnTaskReportClickHandle);
        public OnClickHandler OnTaskReportClickHandle
        {
            get { return GetProperty(OnTaskReportClickHandleProperty); }
            set { this.SetProperty(OnTaskReportClickHandleProperty, value); }
        }
        /// <summary>
        /// 上料信息
        /// </summary>
        [Label("上料信息")]
        public static readonly ListProperty<EntityList<LoadItemViewModel>> LoadItemListProperty = P<PrintViewModel>.RegisterList(e => e.LoadItemList,
            new ListPropertyMeta()
            {
                HasManyType = HasManyType.Self,
                DataProvider = new ListLoaderProvider((Entity DispatchTask) =>
                {
                    // The loader always yields an empty list; entries come only from
                    // RefreshLoadItem, which clears and refills it.
                    var loadItemList = new EntityList<LoadItemViewModel>();
                    return loadItemList;
                })
            });

        public EntityList<LoadItemViewModel> LoadItemList
        {
            get { return GetLazyList(LoadItemListProperty); }
        }

        /// <summary>
        /// 上料记录
        /// </summary>
        [Label("上料记录")]
        public static readonly ListProperty<EntityList<LoadItemRecordViewModel>> LoadItemRecordListProperty = P<PrintViewModel>.RegisterList(e => e.LoadItemRecordList,
            new ListPropertyMeta()
            {
                HasManyType = HasManyType.Self,
                DataProvider = new ListLoaderProvider((Entity DispatchTask) =>
                {
                    // Also empty on load; RefreshLoadItem builds these rows from the controller's
                    // load records.
                    var loadItemList = new EntityList<LoadItemRecordViewModel>();
                    return loadItemList;
                })
            });
        public EntityList<LoadItemRecordViewModel> LoadItemRecordList
        {
            get { return GetLazyList(LoadItemRecordListProperty); }
        }

        /// <summary>
        /// 任务单Id
        /// </summary>
        [Label("任务单信息")]
        public static readonly IRefIdProperty DispatchTaskIdProperty = P<PrintViewModel>.RegisterRefId(e => e.DispatchTaskId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so it stays empty until ChangeWorkStationWorkOrder looks up a task; StartJob
        /// and StartWork dereference DispatchTask without a null check.
        /// </summary>
        public double? DispatchTaskId
        {
            get { return GetRefNullableId(DispatchTaskIdProperty); }
            set { SetRefNullableId(DispatchTaskIdProperty, value); }
        }

        /// <summary>
        /// 任务单
        /// </summary>
        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty = P<PrintViewModel>.RegisterRef(e => e.DispatchTask, DispatchTaskIdProperty);
        public DispatchTask DispatchTask
        {
            get { return GetRefEntity(DispatchTaskProperty); }
            set { SetRefEntity(DispatchTaskProperty, value); }
        }
        #endregion 属性

        #region 函 数
        /// <summary>
        /// 报工
        /// </summary>
        protected void TaskReport()
        {
            // Resolved before validation because the process check below and the later report both
            // need its ProcessId and StationId.
            Workcell workcell = this.GetWorkcell();

            // Both selections must exist before anything is generated, since DoTaskReport reads
            // NumberRule.Id and PrintTemplate.Id directly.
            if (this.NumberRule == null)
                throw new ValidationException("请先选择编码规则");

            if (this.PrintTemplate == null)
                throw new ValidationException("请先选择标签模板");

            var curProcess = RF.GetById<Process>(workcell.ProcessId);
            // Exact string comparison on the process name, so a renamed process fails here even if
            // it is the right step.
            if (curProcess.Name != "总装打印")
                throw new ValidationException("当前工序不是总装打印，请选择正确的工序。");

            

            // SN管理的上料数据
            var itemStockData = AppRuntime.Service.Resolve<IItemStockData>().GetItemStockDataModel(WorkOrder.ProductId);
            // Only serial-managed loaded items need a serial entered per product; other loaded
            // items never reach the dialog.
            var itemStockList = this.LoadItemList
                .Where(x => x.IsSnManage)
                .ToList();

            // With at least one serial-managed item, reporting is deferred into the dialog's
            // callback with the entered serials. Otherwise it runs at once with null, which skips
            // ProcessSnMaterials.
            if (itemStockList.Count > 0)
            {
                SnInputDialog.Show(itemStockList,
                    this.WorkOrder.Id,
                    snInputList => this.DoTaskReport(workcell, snInputList));
            }
            else
            {
                this.DoTaskReport(workcell, null);
            }           
        }

        /// <summary>
        /// Performs one report for a quantity of one. The barcode is persisted first, then reported
        /// to WIP and linked to consumed materials. Only after that does the label get printed.
        /// </summary>
        private void DoTaskReport(Workcell workcell, EntityList<SnInputViewModel> snInputList)
        {

            Barcode barcode = null;
            // 1.序列号管理
            var controller = AppRuntime.Service.Resolve<BarcodeController>();
            // Asks the rule for a segment of exactly one serial and takes it, so the start and end
            // serial of the range are the same value.
            var firstSn = AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(this.NumberRule.Id, 1, this.WorkOrder).First();

            var startSn = firstSn;
            var endSn = firstSn;
            // The range holds only the new serial, whether or not the work order already has
            // earlier barcodes.
            var barcodeRange = new BarcodeRange()
            {
                PrintQty = 1,
                StartSn = startSn,
                EndSn = endSn,
                Rule = this.NumberRule,
                State = ReceiveState.NotScan,
                WorkOrder = this.WorkOrder,
                TemplateId = this.PrintTemplate.Id
            };
            // The id is assigned before saving so the barcode below can reference the range by a
            // known id.
            barcodeRange.GenerateId();
            RepositoryFactory.Save(barcodeRange);

            // 创建条码
            barcode = new Barcode
            {
                Sn = endSn,
                IsScraped = false,
                IsPending = false,
                Qty = 1,
                BoxesQty = 1,
                IsMantissa = false,
                WorkOrderId = this.WorkOrder.Id,
                PrintedState = BarcodeState.Printed,
                Range = barcodeRange,
                ProductBatch = this.ProductBatch
            };
            // The id is fixed here so the catch block can remove this exact barcode if the WIP
            // report fails.
            barcode.GenerateId();//手动获取Id
            RepositoryFactory.Save(barcode);

            // 调用服务运营
            try
            {
                var wipTaskReport = AppRuntime.Service.Resolve<IWipTaskReport>();
                // Reports the new serial against the work order number, process, current identity
                // and station, with a final quantity argument of 1.
                wipTaskReport.BarocdeTaskReport(endSn, this.WorkOrder.No,
                                            workcell.ProcessId, AppRuntime.IdentityId, workcell.StationId, false, 0, null, 1);

                // An empty or null list means no serial-managed materials were entered, so no
                // traces are written.
                if (snInputList != null && snInputList.Count > 0)
                {
                    this.ProcessSnMaterials(snInputList, endSn, this.WorkOrder.Id, workcell.ProcessId);
                }

                ShowTips($"序列号[{endSn}]报工成功".L10N());

                // Queued onto the UI thread because the refresh clears and refills lists bound to
                // the view.
                ClientRuntime.MainThread.InvokeAsync(() =>
                {
                    this.RefreshLoadItem();
                });
            }
            catch (Exception ex)
            {
                // Only the barcode is deleted on failure; the inner exception's message is
                // preferred when present and is localised either way.
                controller.RemoveBarcodeById(barcode.Id);
                throw new ValidationException(ex.InnerException?.Message.L10N() ?? ex.Message.L10N());
            }

            // 2.打印内容
            var printable = new ProductPrintable();
            // The template is downloaded fresh and supplemented using the printable's separator
            // before printing.
            var template = AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(PrintTemplate.Id);
            var flag = PrintTemplateHelper.SupplementPrintTemplate(template, printable.Separator);
            // The report engine is chosen by the template's Type, used as a file extension.
            var report = ReportFactory.Current.GetReportByExtension(PrintTemplate.Type);
            var station = RF.GetById<Station>(workcell.StationId);
            // Print settings are keyed by the MoveViewModel type and the current station, the same
            // settings the packing screen configures.
            var printConfig = ConfigService.GetConfig(new PrintLabelConfig(), typeof(MoveViewModel), station);

            // With printing turned off the method ends quietly after a successful report, so the
            // barcode exists and is reported but no label is produced.
            if (!printConfig.IsPrint) return;
            if (printConfig.Printer.IsNullOrEmpty())
            {
                throw new ValidationException("打印机不能为空,请到包装采集功能配置打印机".L10N());
            }

            // Prints just the one barcode created above; the completion callback does nothing.
            report.Print(printable, template, printConfig.Printer,
                ()=> new EntityList<Barcode> { barcode },
                ()=> {}, (short)1);
        }

        /// <summary>
        /// Reloads loaded items and load records for the current workcell and work order.
        /// </summary>
        public void RefreshLoadItem()
        {
            // Every id must be set; if any is missing both lists keep their old contents rather
            // than being cleared.
            if(this.WorkOrderId !=null && this.Workstation.ResourceId!=null && this.Workstation.StationId !=null && this.Workstation.ProcessId !=null)
            {
                var workcell = this.GetWorkcell();
                // Cleared before adding so repeated refreshes do not duplicate rows.
                this.LoadItemList.Clear();
                var loadItemList = AppRuntime.Service.Resolve<LoadItemController>()
                    .GetLoadItemViewModelList(workcell.ResourceId,workcell.StationId, workcell.ProcessId, this.WorkOrderId.Value);
            
                this.LoadItemList.AddRange(loadItemList);

                this.LoadItemRecordList.Clear();
                var loadItemRecordList = AppRuntime.Service.Resolve<LoadItemController>()
                    .GetLoadItemRecordList(this.WorkOrder.Id, workcell.ResourceId, null, workcell.ProcessId);
                // Flattens each record into a view row using its Item and WorkOrder navigation
                // properties for codes, names and order number.
                this.LoadItemRecordList.AddRange(loadItemRecordList.Select(t=> new LoadItemRecordViewModel()
                {
                    ItemCode=t.Item.Code,
                    ItemName=t.Item.Name,
                    WorkOrderNo=t.WorkOrder.No,
                    SourceCode=t.SourceCode,
                    SourceType=t.SourceType,
                    LoadQty=t.LoadQty,
                    Qty=t.Qty,
                }));
            }
        }
        /// <summary>
        /// For each distinct entered serial, finds its item label, deducts one unit of stock and
        /// builds a trace row. The row links the product serial to the consumed serial. The trace
        /// rows are saved together at the end.
        /// </summary>
        private void ProcessSnMaterials(EntityList<SnInputViewModel> snInputList, string productSn, double workOrderId,
            double processId)
        {
            // Each consumed serial counts as one unit of usage per product.
            int bom = 1;

            // 序列号管理
            var igcontroller = AppRuntime.Service.Resolve<ItemLabelController>();
            // Blank serials and repeats are dropped, so entries "A", "A" and " " reduce to the
            // single serial "A".
            var snList = snInputList.Where(t => !string.IsNullOrWhiteSpace(t.Sn))
                .Select(t => t.Sn).Distinct().ToList();

            // Nothing entered means nothing to deduct or trace.
            if (snList.Count == 0) return;

            var igList = igcontroller.GetItemLabelDatas(snList);
            // ToDictionary throws if two labels share the same Label value.
            var igDic = igList.ToDictionary(t => t.Label, t => t);

            var useControl = AppRuntime.Service.Resolve<PackingLabelExController>();
            var useList = useControl.GetPackingLabelExByNos(snList);
            // Several packing records may share a number; only the first per number is kept, so
            // lookups never throw.
            var useDic = useList.GroupBy(t => t.No).ToDictionary(t => t.Key, t => t.First());

            var traceList = new EntityList<ProductionTrace>();
            foreach (var sn in snList)
            {
                // Every entered serial must have an item label, otherwise the whole step fails
                // with a validation error.
                if (!igDic.TryGetValue(sn, out ItemLabel itemLabel))
                {
                    throw new ValidationException("序列号[{0}]对应的物料标签不存在".L10nFormat(sn));
                }

                // 物料库存
                var qty = igcontroller.BuckleRemainQty(itemLabel.Id, decimal.One);
                if (!(qty > 0))
                {
                    throw new ValidationException("序列号[{0}]扣减数量失败".L10nFormat(sn));
                }
                // A missing packing record is allowed; the lot, batch, UDI and register fields
                // below then stay null.
                useDic.TryGetValue(sn, out PackingLabelEx labelEx);

                // 物料生产履历
                var trace = new ProductionTrace()
                {
                    Sn = productSn,
                    ItemId = this.WorkOrder.ProductId,
                    Qty = decimal.One,
                    WorkOrderId = workOrderId,
                    ProcessId = processId,

                    UseSn = sn,
                    UseItemId = itemLabel.ItemId,
                    UseQty = bom,

                    UseLot = labelEx?.Lot,
                    UseProductBatch = labelEx?.ProductBatch,
                    UseUdi = labelEx?.UDI,
                    UseRegister = labelEx?.LotAtt06,
                    UseRegisterExpire = labelEx?.LotAtt11,
                    IsMedicalDevice = itemLabel.Item?.IsRegister ?? false,

                    IsSnManage = true
                };
                traceList.Add(trace);
            }
            // Saved in one call after the loop, so a failure on any serial leaves no trace rows
            // saved.
            RepositoryFactory.Save(traceList);
        }

        /// <summary>
        ///初始化工单绑定资源相关逻辑
        /// </summary>
        /// <param name="workcell"></param>
        /// <param name="workOrderId"></param>
        public override void ChangeWorkStationWorkOrder(Workcell workcell, double workOrderId)
        {
            // Cleared first so a batch typed for the previous order is not carried onto barcodes
            // for the new one.
            this.ProductBatch = "";
            base.ChangeWorkStationWorkOrder(workcell, workOrderId);
            // Depends on the base call having set WorkOrder, because it reads WorkOrder.Id.
            this.DispatchTask = AppRuntime.Service.Resolve<DispatchController>().GetDispatchTaskByWorkOrderId(this.WorkOrder.Id, workcell.ProcessId);

            // Defaults are applied before the refresh so the screen shows the new product's rule
            // and template.
            this.SetDefaultValue();
            this.RefreshLoadItem();
        }
        /// <summary>
        /// Does nothing without a work order; a work order without a product sets rule and template
        /// to null and the medical flag to false.
        /// </summary>
        public void SetDefaultValue()
        {
            if (this.WorkOrder != null)
            {
                var product = this.WorkOrder.Product;
                this.NumberRule = product?.ProductNumberRule;
                this.PrintTemplate = product?.ProductPrintTemplate;
                this.IsMedicalDevice = product?.IsRegister ?? false;
            }
        }

        /// <summary>
        ///初始化
        /// </summary>
        protected override void LoadWorkstationData()
        {
            try
            {
                var workcell = this.GetWorkcell();
                // When the workcell has no bound order, WorkOrder keeps its previous value and the
                // defaults are taken from that.
                var data = this.Controller.GetWipResourceWorkOrder(workcell);
                if (data != null)
                {
                    var workOrder = RF.GetById<WorkOrder>(data.WorkOrderId);
                    this.WorkOrder = workOrder;
                }
                SetDefaultValue();
            }
            catch (Exception ex)
            {
                // Failures are shown rather than thrown, and the load-item refresh below still
                // runs.
                ShowError(ex);
            }
            this.RefreshLoadItem();
        }

        /// <summary>
        /// 清空条件
        /// </summary>
        public override void Reset()
        {
            // Clears messages and selections only; WorkOrder, ProductBatch and the loaded-item
            // lists are kept.
            this.Tips = "";
            this.Error = "";
            this.IsMedicalDevice = false;
            this.PrintTemplate = null;
            this.NumberRule = null;
        }

        /// <summary>
        /// 开始作业
        /// </summary>
        /// <param name="loginViewModel"></param>
        public virtual void StartJob(LoginViewModel loginViewModel)
        {
            try
            {
                var workcell = this.GetWorkcell();
                var employeeId = AppRuntime.IdentityId;
                // The logged-in user's employee id wins when present; otherwise the current
                // identity is used.
                if (loginViewModel.LoginUser != null && loginViewModel.LoginUser.EmployeeId.HasValue)
                    employeeId = loginViewModel.LoginUser.EmployeeId.Value;
                var controller = AppRuntime.Service.Resolve<DispatchController>();
                // Task quantity is validated before any start-job record is read or written.
                controller.ValidateTaskQty(this.DispatchTask);
                //获取是否开始作业记录
                var startJobRecord = controller.GetStartJobRecord(this.DispatchTask, workcell.StationId, YesNo.No);
                // An open record for the same employee is an error. One held by another employee
                // is replaced only after confirmation, and declining leaves it untouched.
                if (startJobRecord != null)
                {
                    if (startJobRecord.OperateById == employeeId)
                        throw new ValidationException("当前任务已经开始作业，请直接报工".L10N());
                    if (!ClientRuntime.MessageService.AskQuestion("当前任务已被[{0}]锁定，是否清除后重新开始？".L10nFormat(startJobRecord.OperateBy.Name)))
                        return;
                    controller.DeleteStartJobRecord(this.DispatchTask, workcell.StationId);
                    controller.CreateStartJobRecord(this.DispatchTask, workcell.StationId, employeeId);
                }
                else
                    controller.CreateStartJobRecord(this.DispatchTask, workcell.StationId, employeeId);
                ShowTips("任务单【{0}】开始作业成功!".L10nFormat(this.DispatchTask.No));
            }
            catch (Exception ex)
            {
                // Errors are shown as messages, so callers never see an exception from this
                // method.
                ShowError(ex.Message);
            }
        }

        /// <summary>
        /// 开工委托
        /// </summary>
        public virtual void StartWork()
        {
            try
            {
                AppRuntime.Service.Resolve<ReportController>().StartWork(this.DispatchTask);
                // The status is changed only in the local copy, after the controller call
                // succeeds.
                this.DispatchTask.TaskStatus = DispatchTaskStatus.Reported;
                ShowTips("任务单【{0}】开工成功!".L10nFormat(this.DispatchTask.No));
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
        }
        #endregion
    }
}

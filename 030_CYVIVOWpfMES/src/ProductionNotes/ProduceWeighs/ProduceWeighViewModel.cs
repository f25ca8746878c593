/*
 * Drives a weighing station that scans a material label, takes its weight by hand or from a SCADA
 * weighbridge point, and submits the weight against the label before printing a weigh label. A
 * scan sets EnterSn, and OnEnterSnChanged loads the label, works out the water deduction and
 * decides whether to store the material. Setting ItemLabel or IsStorage makes OnPropertyChanged
 * set Process and the storage warehouse. SubmitCommand checks the net weight and calls Submit,
 * which runs a data step and then a print step in one wait dialog; the print step reads IsError,
 * which the data step sets. The chosen weighbridge point id is kept in application settings across
 * restarts.
 */
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.Core; 
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Equipments;
using CYVIVO.EMS.ScadaDataCollects;
using CYVIVO.Items;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.ManagedProperty;
using CYVIVO.MES;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SampleFeedReturns;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Services;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Processs.Enums;
using CYVIVO.Warehouses; 
using CYVIVO.Wpf.MES.Properties;
using CYVIVO.Wpf.Workbench;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs;
using CYVIVO.Wpf.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using Process = CYVIVO.Tech.Processs.Process;
using ProcessNameEnum = CYVIVO.Core.Processs.Enums.ProcessNameEnum;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceWeighs
{
    /// <summary>
    /// 线边箱入库
    /// </summary>
    [Serializable, RootEntity]
    public class ProduceWeighViewModel : BaseMainViewModel
    {
        /// <summary>
        /// 输入条码
        /// </summary>
        [Label("输入条码")]
        public static readonly Property<string> EnterSnProperty = P<ProduceWeighViewModel>.Register(e => e.EnterSn, new PropertyMetadata<string>
        {
            PropertyChangedCallBack = (s, e) => (s as ProduceWeighViewModel).OnEnterSnChanged(e),
        });

        /// <summary>
        /// 输入重量
        /// </summary>
        [Label("输入重量")]
        public static readonly Property<decimal> EnterWeightProperty = P<ProduceWeighViewModel>.Register(e => e.EnterWeight);

        /// <summary>
        /// SCADA数采点位
        /// </summary>
        [Label("SCADA数采点位")]
        public static readonly Property<ScadaDataCollect> SelScadaDataCollectProperty = P<ProduceWeighViewModel>.Register(e => e.SelScadaDataCollect);

        /// <summary>
        /// 地磅称重
        /// </summary>
        [Label("地磅称重")]
        public static readonly Property<decimal> WeighbridgeValueProperty = P<ProduceWeighViewModel>.Register(e => e.WeighbridgeValue);

        /// <summary>
        /// 扣水重量
        /// </summary>
        [Label("扣水重量")]
        public static readonly Property<decimal> BuckleWaterQtyProperty = P<ProduceWeighViewModel>.Register(e => e.BuckleWaterQty);

        /// <summary>
        /// 物料标签
        /// </summary>
        [Label("物料标签")]
        public static readonly Property<ItemLabel> ItemLabelProperty = P<ProduceWeighViewModel>.Register(e => e.ItemLabel);

        /// <summary>
        /// 计量单位
        /// </summary>
        [Label("计量单位")]
        public static readonly Property<string> UnitProperty = P<ProduceWeighViewModel>.Register(e => e.Unit);

        /// <summary>
        /// 是否入库
        /// </summary>
        [Label("是否入库")]
        public static readonly Property<YesNo> IsStorageProperty = P<ProduceWeighViewModel>.Register(e => e.IsStorage);

        /// <summary>
        /// 入库仓库
        /// </summary>
        [Label("入库仓库")]
        public static readonly Property<Warehouse> StorageWarehouseProperty = P<ProduceWeighViewModel>.Register(e => e.StorageWarehouse);

        /// <summary>
        /// 提示信息
        /// </summary>
        [Label("提示信息")]
        public static readonly Property<string> TipsProperty = P<ProduceWeighViewModel>.Register(e => e.Tips);
        /// <summary>
        /// 是否异常
        /// </summary>
        [Label("是否异常")]
        public static readonly Property<bool> IsErrorProperty = P<ProduceWeighViewModel>.Register(e => e.IsError);

        /// <summary>
        /// 按比例扣水
        /// </summary>
        [Label("按比例扣水")]
        public static readonly Property<string> IsPercentageShowProperty = P<ProduceWeighViewModel>.Register(e => e.IsPercentageShow);

        /// <summary>
        /// Sets the start state: storage on, no water deduction, and the weighbridge point reloaded
        /// by the id that SetWeighbridgeCodeCommand saved.
        /// </summary>
        public ProduceWeighViewModel() : base() {
            Tips = "请扫描标签条码。".L10N();

            // 系统启动时自动加载已维护地磅
            var id = Properties.Settings.Default.WeighbridgeId;
            // The id is 0 when no point was ever chosen or the selection was cleared.
            SelScadaDataCollect = RF.GetById<ScadaDataCollect>(id);

            IsStorage = YesNo.是;
            BuckleWaterQty = 0;
            IsPercentageShow = "否";
        }

        /// <summary>
        /// 输入条码
        /// </summary>
        public string EnterSn
        {
            get { return GetProperty(EnterSnProperty); }
            set { SetProperty(EnterSnProperty, value); }
        }

        /// <summary>
        /// 输入重量
        /// </summary>
        public decimal EnterWeight
        {
            get { return GetProperty(EnterWeightProperty); }
            set { SetProperty(EnterWeightProperty, value); }
        }

        /// <summary>
        /// 地磅数采点位
        /// </summary>
        public ScadaDataCollect SelScadaDataCollect
        {
            get { return GetProperty(SelScadaDataCollectProperty); }
            set { SetProperty(SelScadaDataCollectProperty, value); }
        }

        /// <summary>
        /// 地磅称重
        /// </summary>
        public decimal WeighbridgeValue
        {
            get { return GetProperty(WeighbridgeValueProperty); }
            set { SetProperty(WeighbridgeValueProperty, value); }
        }

        /// <summary>
        /// 扣水重量
        /// </summary>
        public decimal BuckleWaterQty
        {
            get { return GetProperty(BuckleWaterQtyProperty); }
            set { SetProperty(BuckleWaterQtyProperty, value); }
        }

        /// <summary>
        /// 物料标签
        /// </summary>
        public ItemLabel ItemLabel
        {
            get { return GetProperty(ItemLabelProperty); }
            set { SetProperty(ItemLabelProperty, value); }
        }

        /// <summary>
        /// 计量单位
        /// </summary>
        public string Unit
        {
            get { return GetProperty(UnitProperty); }
            set { SetProperty(UnitProperty, value); }
        }

        /// <summary>
        /// 是否入库
        /// </summary>
        public YesNo IsStorage
        {
            get { return GetProperty(IsStorageProperty); }
            set { SetProperty(IsStorageProperty, value); }
        }

        /// <summary>
        /// 入库仓库
        /// </summary>
        public Warehouse StorageWarehouse
        {
            get { return GetProperty(StorageWarehouseProperty); }
            set { SetProperty(StorageWarehouseProperty, value); }
        }


        /// <summary>
        /// 提示信息
        /// </summary>
        public string Tips
        {
            get { return GetProperty(TipsProperty); }
            set { SetProperty(TipsProperty, value); }
        }
        /// <summary>
        /// 是否异常
        /// </summary>
        public bool IsError
        {
            get { return GetProperty(IsErrorProperty); }
            set { SetProperty(IsErrorProperty, value); }
        }

        /// <summary>
        /// 按比例扣水
        /// </summary>
        public string IsPercentageShow
        {
            get { return GetProperty(IsPercentageShowProperty); }
            set { SetProperty(IsPercentageShowProperty, value); }
        }

        /// <summary>
        /// 获取地磅数据
        /// </summary>
        public ICommand GetSmdcDataCommand
        {
            get
            {
                return new CommandBase((param) =>
                {
                    // This check runs before the wait dialog opens, so nothing is read when there
                    // is no point or the point has no SCADA table name.
                    if (SelScadaDataCollect == null || SelScadaDataCollect.ScadaTableName.IsNullOrEmpty()) throw new ValidationException("地磅编码不能为空".L10N());

                    WaitDialogHelper.RunWaitDialog(String.Empty, new ActionParam
                    {
                        Tips = "正在获取地磅数据".L10N(),
                        Action = () =>
                        {
                            try
                            {
                                // 获取地磅称重
                                WeighbridgeValue = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetScadarRealTimeWeight(SelScadaDataCollect.ScadaTableName); 
                                // EnterWeight is what gets submitted, so the reading is copied
                                // into it. A WeighbridgeValue above zero later marks the report as
                                // auto-weighed (IsAutoWeight).
                                EnterWeight = WeighbridgeValue;
                            }
                            catch(Exception ex)
                            {
                                // Both values are zeroed so a stale reading is neither submitted
                                // nor flagged as automatic. The innermost message is then thrown
                                // again as a ValidationException.
                                WeighbridgeValue = 0;
                                EnterWeight = 0;
                                throw new ValidationException(ex.GetBaseException().Message);
                            } 
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Checks that a label was scanned, that it has a tare weight, and that EnterWeight minus
        /// tare is above zero before submitting. For example, weight 25.5 with tare 0.5 gives 25
        /// and goes on, while 0.5 with tare 0.5 gives 0 and is rejected. Failures show in Tips with
        /// IsError set.
        /// </summary>
        public ICommand SubmitCommand
        { 
            get
            {
                return new CommandBase((param) =>
                {
                    try
                    {
                        if (ItemLabel == null) throw new ValidationException("请扫描物料标签。".L10N());

                        if (!ItemLabel.TareWeight.HasValue) throw new ValidationException("物料标签[{0}]没有皮重值。".L10nFormat(ItemLabel.Label));

                        if (EnterWeight - ItemLabel.TareWeight.Value <= 0) throw new ValidationException("称重数据错误，请重新称重确认。".L10N());
                        // Errors raised in Submit's own dialog actions are caught there, so this
                        // catch only sees the checks above and errors from starting the dialog.
                        Submit();
                    }
                    catch (Exception e)
                    {
                        IsError = true;
                        ShowTips(e.GetBaseException().Message);
                    }
                    finally
                    {
                        // Clearing EnterSn does not load a label again, because OnEnterSnChanged
                        // returns on empty input. Process is cleared when no label is held, so a
                        // later print-template lookup cannot use a previous label's process.
                        EnterSn = null;
                        if (ItemLabel == null) Process = null;
                    }
                });
            }
        }

        /// <summary>
        /// 设置点位编码称重地磅
        /// </summary>
        public ICommand SetWeighbridgeCodeCommand
        {
            get
            {
                return new CommandBase((param) =>
                {                    
                    // Opens a paged selector of SCADA points filtered by AppMethod.写入实时数据, showing
                    // the ParamName and ScadaTableName columns, with the current point
                    // preselected.
                    SelScadaDataCollect = DataEntitySelector.SelectOperation(SelScadaDataCollect, "选择地磅".L10N(), true, () => AppRuntime.Service.Resolve<ScadaDataCollectController>().GetScadaDataCollectt(AppMethod.写入实时数据, (PagingInfo)null),
                            (pagingInfo) => AppRuntime.Service.Resolve<ScadaDataCollectController>().GetScadaDataCollectt(AppMethod.写入实时数据, pagingInfo), 
                            ScadaDataCollect.ParamNameProperty, ScadaDataCollect.ScadaTableNameProperty);
                    // 设置地磅编码
                    Properties.Settings.Default.WeighbridgeId = SelScadaDataCollect?.Id ?? 0;
                    // Saves the chosen point's id, or 0 if nothing was chosen, so the constructor
                    // can restore it at the next start.
                    Properties.Settings.Default.Save();
                });
            }
        }

        /// <summary>
        /// Runs on every change of EnterSn. It resets the deduction, tips and error state, loads
        /// the label and rejects a missing or voided one. It then sets the water deduction and the
        /// storage flag. Any failure clears ItemLabel and shows the message, and the input is
        /// always cleared afterwards.
        /// </summary>
        protected void OnEnterSnChanged(ManagedPropertyChangedEventArgs e)
        {
            // Clearing EnterSn in the finally block fires this handler again, and this guard ends
            // that second call at once.
            if (!EnterSn.IsNotEmpty()) return;

            try
            {
                BuckleWaterQty = 0;
                IsPercentageShow = "否";
                ShowTips(string.Empty);
                IsError = false;

                // Setting ItemLabel fires OnPropertyChanged, which looks up Process and the
                // storage warehouse. An exception thrown there, such as a missing production note,
                // lands in this method's catch and the label is discarded.
                ItemLabel = AppRuntime.Service.Resolve<ItemLabelController>().GetItemLabel(EnterSn);
                if (ItemLabel == null) throw new ValidationException("物料标签[{0}]不存在。".L10nFormat(EnterSn));

                if (ItemLabel.LabelStatus == LabelStatus.Invalid) throw new ValidationException("物料标签[{0}]已作废，重新扫描新标签。".L10nFormat(EnterSn));
                 
                // The controller returns the deduction amount and whether it was worked out as a
                // percentage, shown as 是/否. Setting IsStorage to 否 for sold-out material then
                // makes OnPropertyChanged clear StorageWarehouse.
                var (q, isPercentage) = AppRuntime.Service.Resolve<SilkWorkOrderController>().CalculateBuckleWaterQty(ItemLabel);
                BuckleWaterQty = q;
                IsPercentageShow = isPercentage ? "是" : "否";  

                // 根据销售成品业务判断强制不入库
                IsStorage = IsSaleOutGrass() ? YesNo.否 : YesNo.是;

                ShowTips("成功扫码物料标签，请点击[确认提交]按钮，或者重新扫描新标签。".L10N());
            }
            catch (Exception ex)
            {
                IsError = true;
                ItemLabel = null;
                ShowTips(ex.GetBaseException().Message);
            }
            finally
            {
                EnterSn = null;
            }
        }

        /// <summary>
        /// A null message is ignored, so this method never sets Tips to null. Line breaks are
        /// removed so multi-line server messages show on one line, and a change notification is
        /// raised again after the assignment.
        /// </summary>
        public void ShowTips(string msg)
        {
            if (msg == null) return;

            Tips = msg.Replace("\r\n", String.Empty);
            NotifyPropertyChanged(TipsProperty);
        }

        /// <summary>
        /// Builds two actions for one wait dialog: the data action submits the weight, and the
        /// print action prints the returned label only if the data action left IsError false.
        /// </summary>
        private void Submit()
        {
            // The local copy is what gets printed. The controller's returned label replaces it,
            // while the ItemLabel property is cleared after a successful submit.
            var itemLabel = ItemLabel;

            var dataActionParam = new ActionParam
            {
                Tips = "正在提交数据".L10N(),
                Action = () =>
                {
                    try
                    {
                        string tipMsg = string.Empty;
                        // A label with a sample number goes to the sample-return controller. That
                        // call returns only the label, so tipMsg stays empty.
                        if (ItemLabel.SampleLabelNo != "")
                        {
                            // 送样业务判断
                            itemLabel = AppRuntime.Service.Resolve<SampleFeedReturnController>().SampleProduceWeigh(ItemLabel, new SubmitLabelData { ReportQty = EnterWeight, IsStorage = IsStorage, IsAutoWeight = WeighbridgeValue > 0 ? YesNo.是 : YesNo.否 }, StorageWarehouse?.Id);
                        }
                        else
                        {
                            // Auxiliary-request labels that are opening labels and return to the
                            // cutting or fine-silk feeding process use CRProduceWeigh. All others
                            // use ProduceWeigh. Both get the storage choice, the target warehouse
                            // id and an auto-weight flag from WeighbridgeValue.
                            if (itemLabel.BusinessType == ItemLabelBusinessType.辅料申请 && ((itemLabel.ReturnProcess?.PrimaryName == ProcessNameEnum.切丝) || (itemLabel.ReturnProcess?.PrimaryName == ProcessNameEnum.细丝投料)) && itemLabel.IsOpening == YesNo.是)
                            {
                                (itemLabel, tipMsg) = AppRuntime.Service.Resolve<SilkWorkOrderController>().CRProduceWeigh(ItemLabel, new SubmitLabelData { ReportQty = EnterWeight, IsStorage = IsStorage, IsAutoWeight = WeighbridgeValue > 0 ? YesNo.是 : YesNo.否, IsFromPda = false }, StorageWarehouse?.Id);
                            }
                            else
                            {
                                (itemLabel, tipMsg) = AppRuntime.Service.Resolve<SilkWorkOrderController>().ProduceWeigh(ItemLabel, new SubmitLabelData { ReportQty = EnterWeight, IsStorage = IsStorage, IsAutoWeight = WeighbridgeValue > 0 ? YesNo.是 : YesNo.否, IsFromPda = false }, StorageWarehouse?.Id);
                            }
                        }

                        // Resets the form for the next scan. WeighbridgeValue goes back to 0 so a
                        // later hand-typed weight is not reported as automatic.
                        ItemLabel = null;
                        IsError = false;
                        IsStorage = YesNo.是;
                        WeighbridgeValue = 0;
                        // tipMsg from the controller is placed inside the success message.
                        Tips = "提交成功。{0}请继续扫描标签条码。".L10nFormat(tipMsg);
                    }
                    catch (Exception ex)
                    {
                        // Setting IsError here makes the print action that follows skip printing.
                        IsError = true;
                        ShowTips(ex.GetBaseException().Message);
                    }
                    finally
                    {
                        EnterSn = null;
                    }
                }
            };

            var printActionParam = new ActionParam
            {
                Tips = "打印中".L10N(),
                Action = () =>
                {
                    // Prints the weigh label for the label the controller returned.
                    // GetPrintTemplate picks the layout.
                    if (!IsError)
                    {
                        Print(1, ProcessPrintTypeEnum.WeighLabel, new ItemLabelPrintable(), new EntityList<ItemLabel> { itemLabel });
                    }
                }
            };

            WaitDialogHelper.RunWaitDialog(String.Empty, dataActionParam, printActionParam);
        }

        /// <summary>
        /// Finds the first XPFItemsControl under a DialogContent and sizes each SimpleButton in it
        /// to 120 by 50.
        /// </summary>
        private static void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            var dialogContent = sender as DialogContent;
            var itemsControl = LogicalTreeExtension.GetLogicalChild<XPFItemsControl>(dialogContent);
            foreach (var item in itemsControl.Items)
            {
                if (item is SimpleButton button)
                {
                    button.Height = 50;
                    button.Width = 120;
                }
            }
        }

        /// <summary>
        /// Recomputes the storage warehouse whenever IsStorage or ItemLabel changes. With storage
        /// off, the warehouse is cleared. Otherwise Process is set from the label, and the
        /// warehouse comes from one of three lookups: feed requests, auxiliary returns to cutting
        /// without a sample number, or the production note for everything else.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == IsStorageProperty.Name || propertyName == ItemLabelProperty.Name)
            {
                
                if (IsStorage == YesNo.否) StorageWarehouse = null;
                else if (ItemLabel != null)
                {
                    Process = RF.GetById<Process>(ItemLabel.ProcessId);

                    var controller = AppRuntime.Service.Resolve<SilkWorkOrderController>();

                    if (ItemLabel.BusinessType == ItemLabelBusinessType.投料申请)
                    {
                        // A missing ProcessId is passed as 0. The warehouse is the lineside
                        // warehouse set up for outbound work feed on the label's process.
                        var linesideWarehouse = controller.GetLinesideWarehouseData(ItemLabel.ProcessId ?? 0, BusinessType.OutWorkFeedSO);
                        StorageWarehouse = linesideWarehouse?.Warehouse;
                    }
                    else if(ItemLabel.BusinessType == ItemLabelBusinessType.辅料申请 && ItemLabel.ReturnProcess?.PrimaryName == ProcessNameEnum.切丝 && ItemLabel.SampleLabelNo == "")
                    {
                        // Uses the return process's lineside warehouse for product intake.
                        var linesideWarehouse = controller.GetLinesideWarehouseData(ItemLabel.ReturnProcessId ?? 0, BusinessType.ProductIn);
                        StorageWarehouse = linesideWarehouse?.Warehouse;
                    }
                    else
                    {
                        var order = controller.GetSilkWOProdNote(ItemLabel.WorkOrderId ?? 0, ItemLabel.ProductionNoteNo);
                        // Only opening labels may go on without a matching production note. This
                        // exception reaches whoever set the property, and when that is
                        // OnEnterSnChanged it clears the label.
                        if (order == null && ItemLabel.IsOpening != YesNo.是) throw new ValidationException("条码[{0}]没有匹配到草丝生产通知单。".L10nFormat(ItemLabel.Label));

                        var linesideWarehouse = controller.GetProductInLinesideWarehouse(order?.ProductionNote, ItemLabel, false/*不限制返回当前工序或者入料工序*/);
                        // The false flag lets the lookup return either the current process or the
                        // feed process. The allocated warehouse is used rather than the lineside
                        // record's own warehouse.
                        StorageWarehouse = linesideWarehouse?.AllocateWarehouse;
                    }
                }
            }
        }

        /// <summary>
        /// Uses only the first data item. The template comes from the label's return process when
        /// that process is cutting, and otherwise from Process as set in OnPropertyChanged. The
        /// layout is downloaded by template id and returned together with the template.
        /// </summary>
        public override Tuple<string, PrintTemplate> GetPrintTemplate(ProcessPrintTypeEnum processPrintType, IEnumerable<object> datas)
        {  
            var itemLabel = datas.FirstOrDefault() as ItemLabel;
            if (itemLabel == null) throw new ValidationException("数据异常：打印标签为空。".L10N());

            CYVIVO.Core.Processs.Process process = null;
            if (itemLabel.ReturnProcess?.PrimaryName == ProcessNameEnum.切丝)
                process = itemLabel.ReturnProcess;
            else
                process = Process;

            if (process == null) throw new ValidationException("打印工序不能为空。".L10N());
             
            var printTemplate = AppRuntime.Service.Resolve<ProcessController>().GetPrintTemplate(process.Id, processPrintType);
            if (printTemplate == null) throw new ValidationException("工序[{0}]没有配置[{1}]模板。".L10nFormat(process.Code, processPrintType.ToLabel()));

            var layout = AppRuntime.Service.Resolve<PrintsController>().DownloadPrintTemplate(printTemplate.Id);
            return new Tuple<string, PrintTemplate>(layout, printTemplate);
        }

        /// <summary>
        /// Returns true only when the label has a production note number, the first note found
        /// belongs to the 投料, 加香投料 or 细丝投料 process, and that note's IsSaleOutGrass is 是. An empty
        /// note number or no matching note gives false.
        /// </summary>
        private bool IsSaleOutGrass()
        {
            bool isSaleOut = false;
            if (ItemLabel.ProductionNoteNo != "")
            {
                var proNoteList = AppRuntime.Service.Resolve<ProductionNoteController>().GetProductionNoteByNO(new List<string> { ItemLabel.ProductionNoteNo }); 
                var proNote = proNoteList.FirstOrDefault();
                if (proNote != null)
                {
                    if (proNote.Process.PrimaryName == ProcessNameEnum.投料 || proNote.Process.PrimaryName == ProcessNameEnum.加香投料 || proNote.Process.PrimaryName == ProcessNameEnum.细丝投料)
                    {
                        isSaleOut = proNote.IsSaleOutGrass == YesNo.是 ? true : false;
                    }
                }
            }

            return isSaleOut;
        }
    }
}

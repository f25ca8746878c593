/*
 * Lets an operator manually report produced quantity for the production note held by the injected
 * process view model. The constructor picks a default work shift from the clock, weekday and
 * inventory organisation code. It then chooses which warehouse panel to show based on the
 * process's PrimaryName and loads the latest lot, the info rows, the reported total and the
 * lineside warehouse. Submit validates the input and builds a SubmitLabelData from the lot and the
 * inputs. It then runs a controller call in a wait dialog and, except for the Patterngrass
 * process, prints the label the call returns.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using static CYVIVO.AppRuntime;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ManagedProperty;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.ProductionNotes.ProductLots;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.LES.LinesideWarehouses.Datas;
using CYVIVO.LES.LinesideWarehouses.Enums;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Warehouses;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    [Serializable]
    [CYVIVO.RootEntity]
    public class ManualReportViewModel : ReturnPreviousViewModel
    {
        public ManualReportViewModel(BaseProcessViewModel vm)
        {
            // Must be assigned first: the PrimaryName lookup and every Init/Get call below read
            // DataContext.SilkWOProdNote.
            DataContext = vm;

            InfoFieldColumns = 1;
            //默认班次
            var hour = DateTime.Now.Hour;
            var dayOfWeek = DateTime.Now.DayOfWeek;
            // An empty code is treated the same as "1610". Any other code besides "1010" assigns
            // no shift, so WorkShift keeps its default value.
            var invOrginCode = AppRuntime.Service.Resolve<ZENNOTIABaseDataController>().GetCurrentInvOrgCode();
            if (StringExtension.IsNullOrEmpty(invOrginCode) || invOrginCode == "1610")
            {
                if (dayOfWeek == System.DayOfWeek.Sunday)
                {
                    // Sundays use three eight-hour bands: [7,15) Day, [15,23) Middle, otherwise
                    // Night. For example, Sunday 16:00 gives Middle, while Monday 16:00 falls to
                    // the two-band rule below and gives Day.
                    if (hour >= 7 && hour < 15)
                        WorkShift = WorkShift.Day;
                    else if (hour >= 15 && hour < 23)
                        WorkShift = WorkShift.Middle;
                    else
                        WorkShift = WorkShift.Night;
                }
                else
                {
                    // Other weekdays use two twelve-hour bands: [7,19) Day and the rest Night, so
                    // 06:59 and 19:00 both give Night.
                    if (hour >= 7 && hour < 19)
                        WorkShift = WorkShift.Day;
                    else
                        WorkShift = WorkShift.Night;
                }
            }
            else if (invOrginCode == "1010")
            {
                // For "1010" the two-band rule applies every day, Sunday included, so there is
                // never a Middle shift.
                if (hour >= 7 && hour < 19)
                    WorkShift = WorkShift.Day;
                else
                    WorkShift = WorkShift.Night;
            }

            var primaryName = DataContext.SilkWOProdNote.ProductionNote.Process.PrimaryName;

            //判断是否主拌工序 拌料
            if (primaryName == ProcessNameEnum.MixFead)
            {
                // Exactly one of the two visibility properties is Visible: only the MixFead
                // process gets the selectable-warehouse panel.
                IsSelWhVisible = Visibility.Visible;
                NotSelWhVisible = Visibility.Collapsed;
            }
            else
            {
                IsSelWhVisible = Visibility.Collapsed;
                NotSelWhVisible = Visibility.Visible;
            }

            // These calls are independent of each other and of the shift chosen above. Each one
            // hits a controller, so constructing the view model performs several service
            // round-trips.
            GetProductLot();
            InitProdNotePropertys();
            InitReportedQty();
            InitStorage();

            // Storing is on by default. The operator's choice is passed through unchanged as
            // SubmitLabelData.IsStorage.
            IsTitleTopVisible = true;
            IsStorage = YesNo.Yes;
        }

        #region Property
        /// <summary>
        /// Each property pairs a static registered Property with a CLR wrapper. Values are held by
        /// the base class through GetProperty/SetProperty rather than in fields.
        /// </summary>
        [Label("生产通知单字段列数")]
        public static readonly Property<int> InfoFieldColumnsProperty = P<ManualReportViewModel>.Register(e => e.InfoFieldColumns);
        public int InfoFieldColumns
        {
            get { return GetProperty(InfoFieldColumnsProperty); }
            set { SetProperty(InfoFieldColumnsProperty, value); }
        }

        [Label("生产通知单属性列表")]
        public static readonly Property<ObservableCollection<ProdNoteProperty>> ProdNotePropertysProperty = P<ManualReportViewModel>.Register(e => e.ProdNotePropertys);
        public ObservableCollection<ProdNoteProperty> ProdNotePropertys
        {
            get { return GetProperty(ProdNotePropertysProperty); }
            set { SetProperty(ProdNotePropertysProperty, value); }
        }

        /// <summary>
        /// Must be greater than zero or ValidationReport rejects the submit.
        /// </summary>
        [Label("手工录入")]
        public static readonly Property<decimal> EnterQtyProperty = P<ManualReportViewModel>.Register(e => e.EnterQty);
        public decimal EnterQty
        {
            get { return GetProperty(EnterQtyProperty); }
            set { SetProperty(EnterQtyProperty, value); }
        }

        [Label("计量单位")]
        public static readonly Property<string> UnitProperty = P<ManualReportViewModel>.Register(e => e.Unit);
        public string Unit
        {
            get { return GetProperty(UnitProperty); }
            set { SetProperty(UnitProperty, value); }
        }

        /// <summary>
        /// Loaded in the constructor and reloaded inside the submit action after each successful
        /// report.
        /// </summary>
        [Label("已报工数")]
        public static readonly Property<decimal> ReportedQtyProperty = P<ManualReportViewModel>.Register(e => e.ReportedQty);
        public decimal ReportedQty
        {
            get { return GetProperty(ReportedQtyProperty); }
            set { SetProperty(ReportedQtyProperty, value); }
        }

        [Label("操作员")]
        public static readonly Property<string> OperatorProperty = P<ManualReportViewModel>.Register(e => e.Operator);
        public string Operator
        {
            get { return GetProperty(OperatorProperty); }
            set { SetProperty(OperatorProperty, value); }
        }

        /// <summary>
        /// Loaded by GetProductLot. Submit reads Lot, ColorMother, OnhandLot and MixedBatchNo
        /// through null-conditionals, so a null lot sends null batch fields.
        /// </summary>
        [Label("批次")]
        public static readonly Property<ProductLot> ProductLotProperty = P<ManualReportViewModel>.Register(e => e.ProductLot);
        public ProductLot ProductLot
        {
            get { return GetProperty(ProductLotProperty); }
            set { SetProperty(ProductLotProperty, value); }
        }

        [Label("是否入库")]
        public static readonly Property<YesNo> IsStorageProperty = P<ManualReportViewModel>.Register(e => e.IsStorage);
        public YesNo IsStorage
        {
            get { return GetProperty(IsStorageProperty); }
            set { SetProperty(IsStorageProperty, value); }
        }

        [Label("团数")]
        public static readonly Property<int> VolumeQtyProperty = P<ManualReportViewModel>.Register(e => e.VolumeQty);
        public int VolumeQty
        {
            get { return GetProperty(VolumeQtyProperty); }
            set { SetProperty(VolumeQtyProperty, value); }
        }

        [Label("班次")]
        public static readonly Property<WorkShift> WorkShiftProperty = P<ManualReportViewModel>.Register(e => e.WorkShift);
        public WorkShift WorkShift
        {
            get { return GetProperty(WorkShiftProperty); }
            set { SetProperty(WorkShiftProperty, value); }
        }

        [Label("入库仓库")]
        public static readonly Property<Warehouse> StorageWarehouseProperty = P<ManualReportViewModel>.Register(e => e.StorageWarehouse);
        public Warehouse StorageWarehouse
        {
            get { return GetProperty(StorageWarehouseProperty); }
            set { SetProperty(StorageWarehouseProperty, value); }
        }

        /// <summary>
        /// Set by InitStorage and also passed as the current value to the selector in
        /// SelWarehouseCommand.
        /// </summary>
        [Label("线边仓")]
        public static readonly Property<LinesideWarehouse> LinesideWarehouseProperty = P<ManualReportViewModel>.Register(e => e.LinesideWarehouse);
        public LinesideWarehouse LinesideWarehouse
        {
            get { return GetProperty(LinesideWarehouseProperty); }
            set { SetProperty(LinesideWarehouseProperty, value); }
        }

        [Label("选择仓库")]
        public static readonly Property<Visibility> IsSelWhVisibleProperty = P<ManualReportViewModel>.Register(e => e.IsSelWhVisible);
        public Visibility IsSelWhVisible
        {
            get { return GetProperty(IsSelWhVisibleProperty); }
            set { SetProperty(IsSelWhVisibleProperty, value); }
        }

        [Label("固定仓库")]
        public static readonly Property<Visibility> NotSelWhVisibleProperty = P<ManualReportViewModel>.Register(e => e.NotSelWhVisible);
        public Visibility NotSelWhVisible
        {
            get { return GetProperty(NotSelWhVisibleProperty); }
            set { SetProperty(NotSelWhVisibleProperty, value); }
        }

        //拌料线边仓
        [Label("拌料线边仓")]
        public static readonly Property<LinesideWarehouse> BlLinesideWarehouseProperty = P<ManualReportViewModel>.Register(e => e.BlLinesideWarehouse);

        /// <summary>
        /// Starts as the same warehouse InitStorage finds and can be replaced through
        /// SelWarehouseCommand. It is required, and sent with the data, only for the MixFead
        /// process.
        /// </summary>
        public LinesideWarehouse BlLinesideWarehouse
        {
            get { return GetProperty(BlLinesideWarehouseProperty); }
            set { SetProperty(BlLinesideWarehouseProperty, value); }
        }


        #endregion

        #region Command


        /// <summary>
        /// Each read returns a new CommandBase wrapping Submit.
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                return new CommandBase(param =>
                {
                    Submit();
                });
            }
        }


        private void Submit()
        {
            // Throws ValidationException on bad input, so nothing is sent or printed in that case.
            ValidationReport();

            // Shared by the two closures below: submitAction assigns it and printAction prints it.
            // Printing therefore only makes sense after the submit has run.
            var itemLabel = default(ItemLabel);

            string producLot = ProductLot?.Lot;//产品批次
            string colorMotherLot = ProductLot?.ColorMother;//颜色母料批次
            string packLot = ProductLot?.OnhandLot;//包衣批次
            string mixedBatchNoRealy = string.Empty;//混色批次
            var primaryName = DataContext.SilkWOProdNote.ProductionNote.Process.PrimaryName;
            //判断是否拌色工序
            var isPatternGrass = primaryName == ProcessNameEnum.Patterngrass;

            // For MixFead, when the product name contains "母粒", the onhand lot is cleared and not
            // sent.
            if (primaryName == ProcessNameEnum.MixFead && DataContext.SilkWOProdNote.WorkOrder.Product.Name.Contains("母粒"))
            {
                packLot = string.Empty;
            }

            // Patterngrass takes the work order's LotCode as onhand lot. It cannot overlap the
            // MixFead branches because PrimaryName has one value.
            if (isPatternGrass)
                packLot = DataContext.SilkWOProdNote.WorkOrder.LotCode;
            //判断是否是拌料工序, 拌料时获取混色批次
            if (primaryName == ProcessNameEnum.MixFead)
                mixedBatchNoRealy = ProductLot?.MixedBatchNo;

            var data = new SubmitLabelData
            {
                BusinessType = CYVIVO.Items.ItemLabelBusinessType.ProdReport,
                ReportQty = EnterQty,
                Operator = Operator,
                ProductBatch = producLot,
                ColorMasterBatch = colorMotherLot,
                OnhandLot = packLot,
                IsStorage = IsStorage,
                VolumeQty = VolumeQty,
                MixedBatchNoRealy = mixedBatchNoRealy,
                WorkShift = WorkShift,
                PrimaryName = primaryName
            };
            // The chosen lineside warehouse goes with the data only for MixFead; other processes
            // leave that field unset.
            if (primaryName == ProcessNameEnum.MixFead)
            {
                data.LinesideWarehouse = BlLinesideWarehouse;
            }

            var submitAction = new ActionParam
            {
                Tips = "正在提交数据".L10N(),
                Action = () =>
                {
                    // The Patterngrass call's result is not kept, so itemLabel stays default for
                    // it. Both branches then refresh ReportedQty so the screen shows the new
                    // total.
                    if (isPatternGrass)
                        AppRuntime.Service.Resolve<SilkWorkOrderController>().PatternGrassManualReport(DataContext.SilkWOProdNote, data);
                    else
                        itemLabel = AppRuntime.Service.Resolve<SilkWorkOrderController>().ManualReport(DataContext.SilkWOProdNote, data);
                    InitReportedQty();
                }
            };

            var printAction = new ActionParam
            {
                Tips = "打印中".L10N(),
                Action = () =>
                {
                    // Prints a one-element list holding the label returned by ManualReport.
                    Print(1, printableTemplate: new ItemLabelPrintable(), ItemLabel: new EntityList<ItemLabel>() { itemLabel });
                }
            };
            // Patterngrass runs only the submit action, so the print step with an unset label is
            // never reached for it.
            if (isPatternGrass)
                WaitDialogHelper.RunWaitDialog("提交成功。", submitAction);
            else
                WaitDialogHelper.RunWaitDialog("标签打印成功。", submitAction, printAction);
        }
        #endregion

        #region 方法
        /// <summary>
        /// 验证报工数据
        /// </summary>
        private void ValidationReport()
        {
            // Zero and negative quantities are both rejected.
            if (EnterQty <= 0)
                throw new ValidationException("报工数量必须大于0。".L10N());
            // Only MixFead requires a warehouse. InitStorage may leave it null when no lineside
            // warehouse is found, and then the operator must pick one.
            if (DataContext.SilkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.MixFead && BlLinesideWarehouse == null)
                throw new ValidationException("拌料线边仓不能为空。".L10N());
        }

        /// <summary>
        /// 初始化生产通知单属性列表
        /// </summary>
        public virtual void InitProdNotePropertys()
        {
            // Builds a fresh collection on every call rather than clearing the old one. Insertion
            // order is the display order of the seven rows. Unit is filled here too, from the
            // product's unit code.
            ProdNotePropertys = new ObservableCollection<ProdNoteProperty>();
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "合同号:".L10N(), InfoValue = DataContext.SilkWOProdNote.ProductionNote.ContractNo });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "通知单号:".L10N(), InfoValue = DataContext.SilkWOProdNote.ProductionNote.No });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "产品编码:".L10N(), InfoValue = DataContext.SilkWOProdNote.WorkOrder.Product.Code });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "产品名称:".L10N(), InfoValue = DataContext.SilkWOProdNote.WorkOrder.Product.Name });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "产品批次:".L10N(), InfoValue = DataContext.SilkWOProdNote.ProductionNote.ProductBatch });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "工序名称:".L10N(), InfoValue = DataContext.SilkWOProdNote.ProductionNote.Process.Name });
            ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "产线:".L10N(), InfoValue = DataContext.SilkWOProdNote.ProductionNote.Machine.Code });
            Unit = DataContext.SilkWOProdNote.WorkOrder.Product.Unit.Code;

        }

        //初始化已报工数量
        private void InitReportedQty()
        {
            // Asks the controller for the total already reported against this production note.
            ReportedQty = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetReportedQty(DataContext.SilkWOProdNote);
        }

        //获取手动录入最新批次
        private void GetProductLot()
        {
            //判断是否拌料 拌料工序批次录入另外处理
            if (DataContext.SilkWOProdNote.ProductionNote.Process.PrimaryName == ProcessNameEnum.MixFead)
                ProductLot = AppRuntime.Service.Resolve<ProductLotController>().GetNewerBanLiaoProductLot(DataContext.SilkWOProdNote.ProductionNoteId);
            else
                ProductLot = AppRuntime.Service.Resolve<ProductLotController>().GetNewerProductLot(DataContext.SilkWOProdNote.ProductionNoteId);
        }

        /// <summary>
        /// Reloads the production note by work order id and note number instead of using the
        /// DataContext copy. It then looks up the ProductIn lineside warehouse for its machine and
        /// process; a null MachineId or ProcessId makes .Value throw.
        /// </summary>
        private void InitStorage()
        {
            var controller = AppRuntime.Service.Resolve<SilkWorkOrderController>();
            var silkWOProdNote = controller.GetSilkWOProdNote(DataContext.SilkWOProdNote.WorkOrder.Id, DataContext.SilkWOProdNote.ProductionNote.No);
            var linesideWarehouse = AppRuntime.Service.Resolve<LinesideWarehouseController>().GetLinesideWarehouse(silkWOProdNote.ProductionNote.MachineId.Value, silkWOProdNote.ProductionNote.ProcessId.Value, CYVIVO.LES.LinesideWarehouses.Enums.BusinessType.ProductIn);
            
            LinesideWarehouse = linesideWarehouse;
            // The null-conditional keeps StorageWarehouse null when no lineside warehouse was
            // found.
            StorageWarehouse = linesideWarehouse?.AllocateWarehouse;

            //拌料线边仓
            BlLinesideWarehouse = linesideWarehouse;
        }

        /// <summary>
        /// 选择拌料线边仓
        /// </summary>
        public ICommand SelWarehouseCommand
        {
            get
            {
                return new CommandBase(param =>
                {
                    // Filters the choices to ProductIn warehouses for this note's process and
                    // machine; again, .Value throws if either id is null.
                    var para = new LinesideData
                    {
                        ProcessId = DataContext.SilkWOProdNote.ProductionNote.ProcessId.Value,
                        ResId = DataContext.SilkWOProdNote.ProductionNote.MachineId.Value,
                        BusinessType = BusinessType.ProductIn
                    };
                    // The selector receives the current LinesideWarehouse, a full loader, a paged
                    // loader and the display columns. Whatever it returns replaces
                    // BlLinesideWarehouse.
                    BlLinesideWarehouse = DataEntitySelector.SelectOperation(LinesideWarehouse, "选择产线线边仓".L10N(), true, () =>
                    {
                        return AppRuntime.Service.Resolve<LinesideWarehouseController>().GetAllocateWarehouses(para);
                    }, (pagingInfo) =>
                    {
                        return AppRuntime.Service.Resolve<LinesideWarehouseController>().GetAllocateWarehouses(para, pagingInfo);
                    }, LinesideWarehouse.WarehouseCodeProperty, LinesideWarehouse.WarehouseNameProperty,
                                                                LinesideWarehouse.AllocateWhCodeViewProperty,
                                                                LinesideWarehouse.AllocateWhNameViewProperty);
                });
            }
        }
        #endregion

    }
}

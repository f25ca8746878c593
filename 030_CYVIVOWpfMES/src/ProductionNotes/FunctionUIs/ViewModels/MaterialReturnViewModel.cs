/*
 * Drives the production material return screen: it holds the packing counts, auxiliary weight
 * types and lot numbers the operator enters, checks them, submits a return through the silk work
 * order controller and prints the resulting label. The constructor takes the process view model as
 * DataContext, builds the header rows from its silk work order production note and sets the counts
 * to 1. When SubmitCommand runs, ValidationMaterialReturn is called first. Three steps then run in
 * order inside a wait dialog: SubmitMaterialReturn computes the tare weight and returns the new
 * ItemLabel, Print sends that label, and a fixed pause follows.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Items.AuxWeights;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Datas;
using CYVIVO.Tech.Processs.Enums;
using CYVIVO.Warehouses;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 生产退料ViewModel
    /// </summary>
    [Serializable, RootEntity]
    public class MaterialReturnViewModel : ReturnPreviousViewModel
    {
        public MaterialReturnViewModel(BaseProcessViewModel vm)
        {
            // DataContext must be assigned before InitProdNotePropertys, because every header row
            // it builds reads DataContext.SilkWOProdNote.
            this.DataContext = vm;
            // The header rows are laid out in a single column.
            InfoFieldColumns = 1;
            InitProdNotePropertys();//初始化通知单基本字段
            // The counts start at 1. This lets the zero checks in ValidationMaterialReturn pass
            // without edits, and each count then multiplies its weight once in the tare sum.
            this.VolumeQty = 1;
            this.LayerQty = 1;
            this.PartitionQty = 1;
            this.IsTitleTopVisible = true;
        }

        #region 生产通知单基本字段属性

        /// <summary>生产通知单字段列数</summary>
        [Label("生产通知单字段列数")]
        public static readonly Property<int> InfoFieldColumnsProperty = P<MaterialReturnViewModel>.Register(e => e.InfoFieldColumns);
        /// <summary>
        /// 生产通知单字段列数
        /// </summary>
        public int InfoFieldColumns
        {
            get { return GetProperty(InfoFieldColumnsProperty); }
            set { SetProperty(InfoFieldColumnsProperty, value); }
        }

        /// <summary>生产通知单属性列表</summary>
        [Label("生产通知单属性列表")]
        public static readonly Property<ObservableCollection<ProdNoteProperty>> ProdNotePropertysProperty = P<MaterialReturnViewModel>.Register(e => e.ProdNotePropertys);
        /// <summary>
        /// 生产通知单属性列表
        /// </summary>
        public ObservableCollection<ProdNoteProperty> ProdNotePropertys
        {
            // InitProdNotePropertys replaces this collection as a whole rather than editing the
            // existing one.
            get { return GetProperty(ProdNotePropertysProperty); }
            set { SetProperty(ProdNotePropertysProperty, value); }
        }

        #endregion
        /// <summary>
        /// 团数
        /// </summary>
        [Label("团数")]
        public static readonly Property<int> VolumeQtyProperty = P<MaterialReturnViewModel>.Register(e => e.VolumeQty);
        /// <summary>
        /// 团数
        /// </summary>
        public int VolumeQty
        {
            // VolumeQty multiplies IngotCylinderType.Weight in the tare sum, and a value of zero
            // is rejected before submission.
            get { return GetProperty(VolumeQtyProperty); }
            set { SetProperty(VolumeQtyProperty, value); }
        }

        /// <summary>
        /// 隔板数
        /// </summary>
        [Label("隔板数")]
        public static readonly Property<int> PartitionQtyProperty = P<MaterialReturnViewModel>.Register(e => e.PartitionQty);
        /// <summary>
        /// 隔板数
        /// </summary>
        public int PartitionQty
        {
            // PartitionQty multiplies PartitionWeight in the tare sum, and a value of zero is
            // rejected before submission.
            get { return GetProperty(PartitionQtyProperty); }
            set { SetProperty(PartitionQtyProperty, value); }
        }

        /// <summary>
        /// 隔板重量
        /// </summary>
        [Label("隔板重量")]
        public static readonly Property<decimal> PartitionWeightProperty = P<MaterialReturnViewModel>.Register(e => e.PartitionWeight);
        /// <summary>
        /// 隔板重量
        /// </summary>
        public decimal PartitionWeight
        {
            // The partition weight used in the tare comes from this entered value, not from
            // PartitionType. It may be zero but not negative.
            get { return GetProperty(PartitionWeightProperty); }
            set { SetProperty(PartitionWeightProperty, value); }
        }

        /// <summary>
        /// 层数
        /// </summary>
        [Label("层数")]
        public static readonly Property<int> LayerQtyProperty = P<MaterialReturnViewModel>.Register(e => e.LayerQty);
        /// <summary>
        /// 层数
        /// </summary>
        public int LayerQty
        {
            // LayerQty multiplies StretchFilmType.Weight in the tare sum.
            get { return GetProperty(LayerQtyProperty); }
            set { SetProperty(LayerQtyProperty, value); }
        }
        /// <summary>
        /// 工装类型
        /// </summary>
        [Label("工装类型")]
        public static readonly Property<AssistWeight> FixtureTypeProperty = P<MaterialReturnViewModel>.Register(e => e.FixtureType);
        /// <summary>
        /// 工装类型
        /// </summary>
        public AssistWeight FixtureType
        {
            // Only the Name of FixtureType is submitted, and the fixture's weight is taken from
            // FixtureWeight.
            get { return GetProperty(FixtureTypeProperty); }
            set { SetProperty(FixtureTypeProperty, value); }
        }

        /// <summary>
        /// 工装重量
        /// </summary>
        [Label("工装重量")]
        public static readonly Property<decimal> FixtureWeightProperty = P<MaterialReturnViewModel>.Register(e => e.FixtureWeight);
        /// <summary>
        /// 工装重量
        /// </summary>
        public decimal FixtureWeight
        {
            // FixtureWeight is added once to the tare, and a value of zero is rejected.
            get { return GetProperty(FixtureWeightProperty); }
            set { SetProperty(FixtureWeightProperty, value); }
        }
        /// <summary>
        /// 缠绕膜类型
        /// </summary>
        [Label("缠绕膜类型")]
        public static readonly Property<AssistWeight> StretchFilmTypeProperty = P<MaterialReturnViewModel>.Register(e => e.StretchFilmType);
        /// <summary>
        /// 缠绕膜类型
        /// </summary>
        public AssistWeight StretchFilmType
        {
            // Only the Weight of StretchFilmType is used; its Name is not submitted.
            get { return GetProperty(StretchFilmTypeProperty); }
            set { SetProperty(StretchFilmTypeProperty, value); }
        }
        /// <summary>
        /// 锭筒类型
        /// </summary>
        [Label("锭筒类型")]
        public static readonly Property<AssistWeight> IngotCylinderTypeProperty = P<MaterialReturnViewModel>.Register(e => e.IngotCylinderType);
        /// <summary>
        /// 锭筒类型
        /// </summary>
        public AssistWeight IngotCylinderType
        {
            // IngotCylinderType supplies both its Name to the submission and its Weight to the
            // tare.
            get { return GetProperty(IngotCylinderTypeProperty); }
            set { SetProperty(IngotCylinderTypeProperty, value); }
        }
        /// <summary>
        /// 隔板类型
        /// </summary>
        [Label("隔板类型")]
        public static readonly Property<AssistWeight> PartitionTypeProperty = P<MaterialReturnViewModel>.Register(e => e.PartitionType);
        /// <summary>
        /// 隔板类型
        /// </summary>
        public AssistWeight PartitionType
        {
            // Only the Name of PartitionType is submitted.
            get { return GetProperty(PartitionTypeProperty); }
            set { SetProperty(PartitionTypeProperty, value); }
        }

        /// <summary>
        /// 退料组件
        /// </summary>
        [Label("组件")]
        public static readonly Property<Item> ComponentProperty = P<MaterialReturnViewModel>.Register(e => e.Component);
        /// <summary>
        /// 退料组件
        /// </summary>
        public Item Component
        {
            // The Id of Component is sent as ItemId, and the validation requires it to be set.
            get { return GetProperty(ComponentProperty); }
            set { SetProperty(ComponentProperty, value); }
        }

        /// <summary>
        /// 库存批次
        /// </summary>
        [Label("库存批次")]
        public static readonly Property<string> LotProperty = P<MaterialReturnViewModel>.Register(e => e.Lot);
        /// <summary>
        /// 库存批次
        /// </summary>
        public string Lot
        {
            // Lot is sent to the controller as OnhandLot.
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生成批次")]
        public static readonly Property<string> ProductLotProperty = P<MaterialReturnViewModel>.Register(e => e.ProductLot);
        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductLot
        {
            // ProductLot is sent to the controller as ProductBatch.
            get { return GetProperty(ProductLotProperty); }
            set { SetProperty(ProductLotProperty, value); }
        }


        /// <summary>
        /// Each read of this property creates a new CommandBase, and the command parameter is not
        /// used.
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                return new CommandBase(param =>
                {
                    // A ValidationException thrown here stops the command before any dialog step
                    // is built, so invalid input submits nothing and prints nothing.
                    ValidationMaterialReturn();
                    //提交
                    ItemLabel submitReturnLabel = null;
                    // Both lambdas capture submitReturnLabel. The print step reads the label that
                    // the submit step assigned, so the steps must run in the order given.
                    var submit = new ActionParam { Tips = "正在提交数据".L10N(), Action = () =>
                    {
                        submitReturnLabel = SubmitMaterialReturn();
                    } };
                    var print = new ActionParam { Tips = "打印中".L10N(), Action = () =>
                    {
                        // The single returned label is wrapped in a one-item EntityList and
                        // printed with the ReturnLabel print type.
                        Print(1, ProcessPrintTypeEnum.ReturnLabel, new ItemLabelPrintable(), new EntityList<ItemLabel>() { submitReturnLabel });
                    } };

                    var mnc = new ActionParam { Tips = "打印中，正在等待打印机出纸，请稍后".L10N(), Action = () =>
                    {
                        // This step blocks for 30 seconds so the dialog keeps showing its waiting
                        // tip while the printer feeds paper.
                        System.Threading.Thread.Sleep(30000);
                    } };

                    // The success message and the three steps are passed in run order: submit,
                    // print, then wait.
                    WaitDialogHelper.RunWaitDialog("生产退料标签打印成功", submit, print, mnc);
                });
            }
        }

        /// <summary>
        /// 提交数据
        /// </summary>
        /// <returns></returns>
        private ItemLabel SubmitMaterialReturn()
        {
            // The tare is built from fixture weight, plus ingot cylinder weight per volume, plus
            // partition weight per partition, plus film weight per layer. For example, 5 + 0.5×4 +
            // 0.3×2 + 2×0.1 = 7.8.
            decimal tareWeight = this.FixtureWeight + this.IngotCylinderType.Weight * this.VolumeQty + this.PartitionWeight * this.PartitionQty + this.LayerQty * this.StretchFilmType.Weight;
            // The controller is resolved from the service container on each call. The submission
            // passes BusinessType MaterialReturn with ReportQty 0, together with the entered
            // types, counts, lots and tare.
            return AppRuntime.Service.Resolve<SilkWorkOrderController>().MaterialReturn(DataContext.SilkWOProdNote, new SubmitLabelData()
            {
                FixtureType = this.FixtureType.Name,
                IngotCylinderType = this.IngotCylinderType.Name,
                PartitionType = this.PartitionType.Name,
                LayerQty = this.LayerQty,
                PartitionQty = this.PartitionQty,
                VolumeQty = this.VolumeQty,
                TareWeight = tareWeight,
                ProductBatch = this.ProductLot,
                OnhandLot = this.Lot,
                ReportQty = 0,
                BusinessType = ItemLabelBusinessType.MaterialReturn,
                ItemId = this.Component.Id,
            });
        }
        /// <summary>
        /// 验证数据
        /// </summary>
        private void ValidationMaterialReturn()
        {
            // The checks run in a fixed order and the first failure throws, so the operator sees
            // one message at a time.
            if(Component ==null)
                throw new ValidationException("组件不能为空。".L10N());
            // Both null and empty lot strings are rejected.
            if(ProductLot.IsNullOrEmpty())
                throw new ValidationException("生产批次号不能为空。".L10N());
            if (Lot.IsNullOrEmpty())
                throw new ValidationException("库存批次号不能为空。".L10N());
            if (FixtureType == null)
                throw new ValidationException("工装类型不能为空。".L10N());
            if (IngotCylinderType == null)
                throw new ValidationException("锭筒类型不能为空。".L10N());
            if (PartitionType == null)
                throw new ValidationException("隔板类型不能为空。".L10N());
            if (StretchFilmType == null)
                throw new ValidationException("缠绕膜类型不能为空。".L10N());
            // FixtureWeight must be non-zero, while PartitionWeight only has to be zero or more.
            if (FixtureWeight == 0)
                throw new ValidationException("工装重量不能为0。".L10N());
            if (PartitionWeight < 0)
                throw new ValidationException("隔板重量必须大于或等于0。".L10N());
            if (this.VolumeQty == 0)
                throw new ValidationException("团数不能为0。".L10N());
            if (this.PartitionQty == 0)
                throw new ValidationException("隔板数不能为0。".L10N());

        }

        /// <summary>
        /// 初始化通知单基本字段信息
        /// </summary>
        public virtual void InitProdNotePropertys()
        {
            // A fresh collection is created each time, holding five rows in a fixed order:
            // contract number, notice number, product name, line code and work group.
            this.ProdNotePropertys = new ObservableCollection<ProdNoteProperty>();
            this.ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "合同号:".L10N(), InfoValue = this.DataContext.SilkWOProdNote.ProductionNote.ContractNo });
            this.ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "通知单号:".L10N(), InfoValue = this.DataContext.SilkWOProdNote.ProductionNote.No });
            this.ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "产品名称:".L10N(), InfoValue = this.DataContext.SilkWOProdNote.WorkOrder.Product.Name });
            this.ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "产线:".L10N(), InfoValue = this.DataContext.SilkWOProdNote.ProductionNote.Machine.Code });
            // The null-conditional accesses give a null value instead of an exception when the
            // current identity has no Employee or the employee has no work group.
            this.ProdNotePropertys.Add(new ProdNoteProperty { InfoName = "生产班组:".L10N(), InfoValue = AppRuntime.IdentityId.GetById<Employee>()?.WorkGroup?.Code });

        }

    }
}

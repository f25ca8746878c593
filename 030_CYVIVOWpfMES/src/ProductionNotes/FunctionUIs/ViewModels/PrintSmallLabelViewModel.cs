/*
 * Backs a screen that prints small item labels. The constructor copies the production-note link,
 * product type and colour from the parent process view model. It then gathers remark fragments
 * from the production note, scheduling glue, lawn info and feed record into a keyed dictionary,
 * which it joins into PrintRemark. Later edits to QualityDesc update that dictionary and rebuild
 * the remark, and changes to ProductLots or WorkGroup rebuild Batch through CombBatch. The print
 * command builds one label from the current property values and prints it inside a wait dialog,
 * and the colour-master command picks a ProductLot whose ColorMother is appended to the label
 * colour.
 */
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.ProductFeedRecords.ViewModels;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.ProductionNotes.Silks.ViewModels;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Tech.Processs.Enums;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.ProductionNotes.Commands;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    [RootEntity]
    [Serializable]
    public class PrintSmallLabelViewModel : ReturnPreviousViewModel
    {
        /// <summary>
        /// Holds one remark fragment per source key. PrintRemark is always rebuilt from its
        /// non-empty values, so a source whose value is empty adds nothing to the text. Each key is
        /// added once in the constructor, because Add throws on a duplicate key.
        /// </summary>
        private Dictionary<string, string> RemarkParaDict;

        /// <summary>
        /// Reads vm.SilkWOProdNote.Id directly, so the parent view model must already carry a
        /// non-null SilkWOProdNote; the null-conditional reads after this only cover the deeper
        /// work order and product links.
        /// </summary>
        public PrintSmallLabelViewModel(BaseProcessViewModel vm)
        {
            RemarkParaDict = new Dictionary<string, string>();
            DataContext = vm;
            SilkWOProdNoteId = vm.SilkWOProdNote.Id;
            SilkWOProdNote = vm.SilkWOProdNote;
            ItemSpecModel = SilkWOProdNote?.WorkOrder?.Product?.ProductType;
            ItemColor = SilkWOProdNote?.WorkOrder?.Product?.Color;
            // Defaults to one copy, so the print command's greater-than-zero check passes unless
            // the user lowers the count.
            PrintQty = 1;

            // When no production note is found, no fragments are added and PrintRemark ends up as
            // an empty string.
            var productNote = RF.GetById<CYVIVO.MES.ProductionNotes.ProductionNote>(SilkWOProdNote?.ProductionNoteId);
            if (productNote != null)
            {
                //添加打印备注相关参数
                RemarkParaDict.Add("IsSampleOrderNew", productNote.IsSampleOrderNew == YesNo.Yes ? "样品" : string.Empty);
                RemarkParaDict.Add("BackItemFlag", productNote.BackItemFlag);
                // Shows the oiling label for every value except No; a null IsOiling yields a null
                // fragment through the null-conditional call.
                RemarkParaDict.Add("IsOiling", productNote.IsOiling == OilingType.No ? string.Empty : productNote.IsOiling?.ToLabel());
                RemarkParaDict.Add("IsFlyer", productNote.IsFlyer == YesNo.Yes ? "锭翼" : string.Empty);
                // Uses one fragment for either flag on the work order: IsMega or IsAustralia.
                // Comparing with == true treats a missing work order or a null flag as false.
                RemarkParaDict.Add("IsMega", SilkWOProdNote?.WorkOrder?.IsMega == true || SilkWOProdNote?.WorkOrder?.IsAustralia == true ? "美加澳" : string.Empty);
                RemarkParaDict.Add("HasSpclContract", productNote.HasSpclContract == SpclContractEnum.Yes ? "特殊合同评审" : string.Empty);

                // Passes 0 as the work order id when the note has none; the returned glue text is
                // stored as-is.
                string glue = Service.Resolve<CYVIVO.MES.ProductionSchedulings.SchedulingController>().GetGrasssilkSchedulingGlues(SilkWOProdNote?.WorkOrderId ?? 0);
                RemarkParaDict.Add("ShowGlue", glue);

                // Starts as single weave and switches to mixed weave at the first lawn info whose
                // ItemGroup contains the localized mixed-weave text. A null ItemGroup is treated
                // as empty, and the loop stops at the first match.
                string weavingType = "单织".L10N();
                EntityList<LawnInfoViewModel> lawnInfos = Service.Resolve<ProductionNoteController>().GetLawnInfos(productNote.Id);
                foreach (LawnInfoViewModel lawnInfo in lawnInfos)
                {
                    if (lawnInfo != null && (lawnInfo.ItemGroup ?? "").Contains("混织".L10N()))
                    {
                        weavingType = "混织".L10N();
                        break;
                    }
                }
                RemarkParaDict.Add("WeavingType", weavingType);

                //防止生产工单未创建
                if (SilkWOProdNote != null && SilkWOProdNote.WorkOrderId > 0)
                {
                    // Only runs for a positive WorkOrderId. A missing feed record stores a null
                    // IngotCylinderType fragment.
                    var itemLabel = Service.Resolve<ProductFeedRecordController>().GetProductFeedRecordByWoProd(SilkWOProdNote.WorkOrderId, productNote.Id);
                    RemarkParaDict.Add("IngotCylinderType", itemLabel?.IngotCylinderType);
                }
            }

            // Joins only the non-empty fragments with commas; for example, fragments "A", "" and
            // "B" give "A,B".
            PrintRemark = string.Join(",", RemarkParaDict.Values.Where(p => p.IsNotEmpty()));

            // Starts with an empty lot list; CombBatch runs when this ProductLots property is
            // reassigned.
            ProductLots = new ObservableCollection<FeedRecordDtlLotViewModel>();
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            // Lets the base class handle the change before this class updates the values that
            // depend on it.
            base.OnPropertyChanged(propertyName);
            if (propertyName == QualityDescProperty.Name)
            {
                // Stores QualityDesc under its own key and overwrites that key on each later edit.
                // This keeps the remark showing only the latest quality text instead of throwing
                // on a second Add.
                if (RemarkParaDict.ContainsKey(nameof(QualityDesc)))
                    RemarkParaDict[nameof(QualityDesc)] = QualityDesc;
                else
                    RemarkParaDict.Add(nameof(QualityDesc), QualityDesc);
            PrintRemark = string.Join(",", RemarkParaDict.Values.Where(p => p.IsNotEmpty()));
            }

            // Batch depends on both the lot rows and this view's WorkGroup, so a change to either
            // rebuilds it.
            if (propertyName == ProductLotsProperty.Name || propertyName == WorkGroupProperty.Name)
                CombBatch();
        }

        [Label("草丝生产通知单关系")]
        public static readonly IRefIdProperty SilkWOProdNoteIdProperty = P<PrintSmallLabelViewModel>.RegisterRefId<double>(e => e.SilkWOProdNoteId);
        public double? SilkWOProdNoteId
        {
            get => GetRefNullableId(SilkWOProdNoteIdProperty);
            set => SetRefNullableId(SilkWOProdNoteIdProperty, value);
        }

        public static readonly RefEntityProperty<SilkWOProdNote> SilkWOProdNoteProperty = P<PrintSmallLabelViewModel>.RegisterRef(e => e.SilkWOProdNote, SilkWOProdNoteIdProperty);
        public SilkWOProdNote SilkWOProdNote
        {
            get => GetRefEntity(SilkWOProdNoteProperty);
            set => SetRefEntity(SilkWOProdNoteProperty, value);
        }

        [Label("批次列表")]
        public static readonly Property<ObservableCollection<FeedRecordDtlLotViewModel>> ProductLotsProperty = P<PrintSmallLabelViewModel>.Register(e => e.ProductLots);
        public ObservableCollection<FeedRecordDtlLotViewModel> ProductLots { get => GetProperty(ProductLotsProperty); set => SetProperty(ProductLotsProperty, value); }

        [Label("批次")]
        public static readonly Property<string> BatchProperty = P<PrintSmallLabelViewModel>.Register(e => e.Batch);
        public string Batch { get => GetProperty(BatchProperty); set => SetProperty(BatchProperty, value); }

        [Label("快码")]
        public static readonly Property<Catalog> QalDescCatalogProperty = P<PrintSmallLabelViewModel>.Register(e => e.QalDescCatalog);
        public Catalog QalDescCatalog { get => GetProperty(QalDescCatalogProperty); set => SetProperty(QalDescCatalogProperty, value); }

        [Label("主机方向")]
        public static readonly Property<CYVIVO.Core.Processs.Enums.HostDirection?> HostDirectionProperty = P<PrintSmallLabelViewModel>.Register(e => e.HostDirection);
        public CYVIVO.Core.Processs.Enums.HostDirection? HostDirection { get => GetProperty(HostDirectionProperty); set => SetProperty(HostDirectionProperty, value); }

        [Label("质量描述")]
        public static readonly Property<string> QualityDescProperty = P<PrintSmallLabelViewModel>.Register(e => e.QualityDesc);
        public string QualityDesc { get => GetProperty(QualityDescProperty); set => SetProperty(QualityDescProperty, value); }

        [Label("型号")]
        public static readonly Property<string> ItemSpecModelProperty = P<PrintSmallLabelViewModel>.Register(e => e.ItemSpecModel);
        public string ItemSpecModel { get => GetProperty(ItemSpecModelProperty); set => SetProperty(ItemSpecModelProperty, value); }

        [Label("颜色")]
        public static readonly Property<string> ItemColorProperty = P<PrintSmallLabelViewModel>.Register(e => e.ItemColor);
        public string ItemColor { get => GetProperty(ItemColorProperty); set => SetProperty(ItemColorProperty, value); }

        [Label("打印备注")]
        public static readonly Property<string> PrintRemarkProperty = P<PrintSmallLabelViewModel>.Register(e => e.PrintRemark);
        public string PrintRemark { get => GetProperty(PrintRemarkProperty); set => SetProperty(PrintRemarkProperty, value); }

        [Label("打印张数")]
        public static readonly Property<int> PrintQtyProperty = P<PrintSmallLabelViewModel>.Register(e => e.PrintQty);
        /// <summary>
        /// 打印张数
        /// </summary>
        public int PrintQty { get => GetProperty(PrintQtyProperty); set => SetProperty(PrintQtyProperty, value); }

        [Label("班组")]
        public static readonly Property<ZENNOTIA.BaseData.Enums.WorkGroupEnum?> WorkGroupProperty = P<PrintSmallLabelViewModel>.Register(e => e.WorkGroup);
        public ZENNOTIA.BaseData.Enums.WorkGroupEnum? WorkGroup { get => GetProperty(WorkGroupProperty); set => SetProperty(WorkGroupProperty, value); }

        [Label("色母")]
        public static readonly Property<string> ColorMasterBatchProperty = P<PrintSmallLabelViewModel>.Register(e => e.ColorMasterBatch);
        public string ColorMasterBatch { get => GetProperty(ColorMasterBatchProperty); set => SetProperty(ColorMasterBatchProperty, value); }

        [Label("生产批次-色母")]
        public static readonly Property<CYVIVO.MES.ProductionNotes.ProductLots.ProductLot> ProductLotProperty = P<PrintSmallLabelViewModel>.Register(e => e.ProductLot);
        public CYVIVO.MES.ProductionNotes.ProductLots.ProductLot ProductLot { get => GetProperty(ProductLotProperty); set => SetProperty(ProductLotProperty, value); }

        /// <summary>
        /// Creates a new command on each read. It throws a ValidationException when the count is
        /// zero or negative, so nothing is printed in that case.
        /// </summary>
        public ICommand PrintLabelCommand => new CommandBase(param =>
            {
                if (PrintQty <= 0)
                    throw new Domain.Validation.ValidationException("小标签打印张数必须大于0。".L10N());

                // Takes the page count and builds the label before the wait dialog starts, so the
                // print uses the values present at the moment of the click.
                int page = PrintQty;
                var smallLabel = SetSmallItemLabel();
                var dtls = new EntityList<CYVIVO.Packages.ItemLabels.SmallItemLabel>() { smallLabel };
                ActionParam action = new ActionParam()
                {
                    Tips = "打印中".L10N(),
                    //添加打印业务
                    Action = () =>
                    {
                        // Prints the given number of pages for a list that holds exactly one
                        // label, using the small-label print type and its printable layout.
                        Print(page, ProcessPrintTypeEnum.SmallLabel, new Packages.ItemLabels.SmallItemLabelPrintable(), dtls);
                    }
                };
                // Runs the print action behind a busy dialog showing the "printing" tip, with the
                // given success text.
                WaitDialogHelper.RunWaitDialog("小标签打印成功", action);
                return;

            });


        public ICommand SelectColorMasterBatchCommand => new CommandBase(param => {
            // Opens a selector for the current ProductLot. It has two loaders for lots of the
            // parent note's ProductionNoteId: one with an empty filter string and one with paging
            // info. The selector shows the ColorMother and Lot columns, and its result replaces
            // ProductLot.
            ProductLot = DataEntitySelector.SelectOperation(ProductLot, "批次选择".L10N(), true, () =>
            Service.Resolve<CYVIVO.MES.ProductionNotes.ProductLots.ProductLotController>().GetProductLots(base.DataContext.SilkWOProdNote.ProductionNoteId, string.Empty), pagingInfo => Service.Resolve<CYVIVO.MES.ProductionNotes.ProductLots.ProductLotController>().GetProductLots(this.DataContext.SilkWOProdNote.ProductionNoteId, pagingInfo), CYVIVO.MES.ProductionNotes.ProductLots.ProductLot.ColorMotherProperty, CYVIVO.MES.ProductionNotes.ProductLots.ProductLot.LotProperty);
        });
        /// <summary>
        /// 打印标签 设置参数
        /// </summary>
        /// <returns></returns>
        private CYVIVO.Packages.ItemLabels.SmallItemLabel SetSmallItemLabel()
        {
            // Fills the label from the note's process and machine fields and from the view's
            // current type, colour, Batch and PrintRemark values.
            var model = new CYVIVO.Packages.ItemLabels.SmallItemLabel();
            model.ProcessId = SilkWOProdNote?.ProductionNote?.ProcessId;
            model.ProcessCode = SilkWOProdNote?.ProductionNote?.ProcessCode;
            model.ProcessName = SilkWOProdNote.ProductionNote?.ProcessName;
            model.MachineId = SilkWOProdNote?.ProductionNote?.MachineId;
            model.MachineCode = SilkWOProdNote?.ProductionNote?.MachineCode;
            model.Model = ItemSpecModel;
            // Appends the chosen lot's colour master; for example, colour "Green" and ColorMother
            // "G1" give "Green - G1", and with no lot it stays "Green".
            model.Color = ItemColor + (ProductLot == null ? string.Empty : " - " + ProductLot.ColorMother);
            model.Batch = Batch;
            model.PrintRemark = PrintRemark;
            // Sets the label's saved state before it is returned to the print command.
            model.MarkSaved();

            return model;
        }

        private void CombBatch()
        {
            // Uses database time rather than local time; only its day of month is used, as two
            // digits.
            DateTime dateTime = RepositoryFactory.Find<CYVIVO.MES.ProductionNotes.ProductLots.ProductLot>().GetDbTime();
            List<string> list = new List<string>();
            foreach (FeedRecordDtlLotViewModel item in ProductLots)
            {
                // Each segment is: lot, day, "-", the last two characters of the row's machine,
                // the row's work group, the last two characters of the note's machine code, then
                // this view's WorkGroup. For example, lot "L01", day 07, machine "M-12", row group
                // A, note machine "JX05" and group B give "L0107-12A05B".
                string json = item.ProductLot + dateTime.Date.ToString("dd") + "-";
                string arg = item.Machine;
                // A machine text shorter than two characters adds nothing to the segment.
                json += ((arg.Length >= 2) ? arg.Substring(arg.Length - 2, 2) : string.Empty) + item.WorkGroup;
                string arg2 = DataContext.SilkWOProdNote.ProductionNote.Machine?.Code;
                json = json + ((arg2 != null && arg2.Length >= 2) ? arg2.Substring(arg2.Length - 2, 2) : string.Empty) + WorkGroup;
                list.Add(json);
            }

            // Joins the segments with "/": two rows give "seg1/seg2", and an empty list gives an
            // empty Batch.
            Batch = string.Join("/", list);
        }
    }
}

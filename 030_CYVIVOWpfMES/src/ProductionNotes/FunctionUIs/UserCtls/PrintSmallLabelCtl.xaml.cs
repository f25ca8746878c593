/*
 * Code-behind for a small-label print form whose DataContext is a PrintSmallLabelViewModel. The
 * work-group combo lists WorkGroupEnum values. One handler opens a dialog of QUALITY_DESC catalog
 * entries and writes the chosen entry's name into QualityDesc; its Loaded hook enlarges the
 * dialog's buttons. Another opens a multi-select of lot rows for the current production note and
 * replaces ProductLots with the result. ValidationAction checks that selection before it is
 * accepted.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.MES.ProductFeedRecords.ViewModels;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.Workbench;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// PrintSmallLabelCtl.xaml 的交互逻辑
    /// </summary>
    public partial class PrintSmallLabelCtl : UserControl
    {
        #region 构造函数

        public PrintSmallLabelCtl()
        {
            InitializeComponent();
            // The items are the raw enum values, not labels, so the selected item is a
            // WorkGroupEnum.
            this.cbxWorkGroup.ItemsSource = typeof(WorkGroupEnum).GetEnumValues().Cast<WorkGroupEnum>();
        }

        #endregion

        #region 事件

        private void QalDesc_Click(object sender, RoutedEventArgs e)
        {
            var uiModel = this.DataContext as PrintSmallLabelViewModel;
            if (uiModel == null) throw new ValidationException("数据异常，请重新打开页面。".L10N());
            var datas = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList("QUALITY_DESC");
            var wpfViewType = CommonModel.Modules.FindModule(typeof(MainViewModel));
            var selCatalogViewModel = new SelCatalogViewModel() { CatalogItems = datas.ToList() };

            // A new GUID in "N" format is used as the dialog key, so each click opens its own
            // dialog. The configure callback sets the title and a 400 by 400 size. For a
            // DialogContent, it also hooks Dc_Loaded and keeps the dialog out of the taskbar.
            ClientRuntime.Workbench.ShowDialog(System.Guid.NewGuid().ToString("N"), new SelCatalogCtl()
            {
                DataContext = selCatalogViewModel
            }, dialogContent =>
            {
                dialogContent.Title = "快码选择".L10N();
                dialogContent.Width = 400;
                dialogContent.Height = 400;
                if (dialogContent is DialogContent dialog)
                {
                    dialog.Loaded += Dc_Loaded;
                    dialog.ShowInTaskbar = false;
                }
                // Closing with OK and no selection shows an error and cancels the close, so the
                // dialog stays open. Any other result closes the dialog without touching
                // QualityDesc.
                dialogContent.Closing += (o, ve) =>
                {
                    if (dialogContent.Result == DialogResult.OK)
                    {
                        if (selCatalogViewModel.SelCatalog == null)
                        {
                            ClientRuntime.MessageService.ShowError("请选择快码。".L10N());
                            ve.Cancel = true;
                            return;
                        }
                        else
                        {
                            uiModel.QualityDesc = selCatalogViewModel.SelCatalog?.Name;
                        }
                    }
                };
            });
        }

        private void LotBtn_Click(object sender, RoutedEventArgs e)
        {
            var uiModel = this.DataContext as PrintSmallLabelViewModel;
            if (uiModel == null) throw new ValidationException("数据异常，请重新打开页面。".L10N());
            // The selector starts from a copy of the current ProductLots. It pages lot rows by the
            // SilkWOProdNote's ProductionNoteId and validates the picked rows through
            // ValidationAction. The result is turned into a new observable collection.
            IManagedProperty[] editableProperties =
            {
                FeedRecordDtlLotViewModel.ProductCodeProperty,
                FeedRecordDtlLotViewModel.ProductLotProperty,
                FeedRecordDtlLotViewModel.ColorMasterBatchProperty,
                FeedRecordDtlLotViewModel.WorkGroupIdProperty,
                FeedRecordDtlLotViewModel.MachineProperty
            };

            // This list differs from editableProperties: it holds WorkGroup where that list holds
            // WorkGroupId, and it alone includes ProductName.
            IManagedProperty[] showProperties =
            {
                FeedRecordDtlLotViewModel.ProductCodeProperty,
                FeedRecordDtlLotViewModel.ProductNameProperty,
                FeedRecordDtlLotViewModel.ColorMasterBatchProperty,
                FeedRecordDtlLotViewModel.ProductLotProperty,
                FeedRecordDtlLotViewModel.WorkGroupProperty,
                FeedRecordDtlLotViewModel.MachineProperty
            };
            //选择批号
            uiModel.ProductLots = DataEntitySelector.MultipleSelectOperation(uiModel.ProductLots.ToList(), "批次选择".L10N(), true, true, (pagingInfo) => AppRuntime.Service.Resolve<ProductFeedRecordController>().GetFeedRecordDtlLotViewModels(uiModel.DataContext.SilkWOProdNote.ProductionNoteId, pagingInfo), selDataEntityList => ValidationAction(selDataEntityList), FeedRecordDtlLotViewModel.ProductLotProperty, editableProperties, showProperties).ToObservableCollection();
        }

        /// <summary>
        /// Groups the selection by ProductCode and returns the error text if any group has more
        /// than one row, otherwise an empty string. For example, rows with codes A, A, B fail,
        /// while A, B or an empty list pass.
        /// </summary>
        private string ValidationAction(List<FeedRecordDtlLotViewModel> selDataEntityList)
        {
            return selDataEntityList.GroupBy(p => p.ProductCode).Any(g => g.Count() > 1) ? "一个料号只能选择一个批次号".L10N() : string.Empty;
        }

        /// <summary>
        /// Runs when the quick-code dialog loads. It finds the DevExpress XPFItemsControl in the
        /// dialog's logical tree and sets each SimpleButton among its items to 50 high and 120
        /// wide; other items are left as they are.
        /// </summary>
        private void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            var dc = sender as DialogContent;
            var items = dc.GetLogicalChild<DevExpress.Xpf.Core.XPFItemsControl>();
            foreach (var item in items.Items)
            {
                var box = item as DevExpress.Xpf.Core.SimpleButton;
                if (box != null)
                {
                    box.Height = 50;
                    box.Width = 120;
                }
            }
        }
        #endregion
    }
}

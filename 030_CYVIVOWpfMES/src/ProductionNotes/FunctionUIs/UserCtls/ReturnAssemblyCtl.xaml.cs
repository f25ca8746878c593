/*
 * Buttons on this control open modal pickers and copy the chosen values into the
 * MaterialReturnViewModel held in DataContext. The item and lot buttons go through
 * ShowSelAssemblysWin, which shows a feed-record picker built from that view model's DataContext.
 * The four assist buttons go through ShowSelAssistsWin with an AssistType, which first loads the
 * matching assist weights for the production note's process. Each picker checks the selection in
 * its Closing handler and only then runs the caller's callback. So the fields are written while
 * the dialog is closing, and a rejected close leaves them untouched. Dc_Loaded resizes the buttons
 * of either dialog once it has loaded.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items.AssistWeights;
using CYVIVO.Items.AuxWeights;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.Workbench;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static CYVIVO.View.Workbench.WorkbenchExtension;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls
{
    /// <summary>
    /// ReturnAssemblyCtl.xaml 的交互逻辑
    /// </summary>
    public partial class ReturnAssemblyCtl : UserControl
    {
        public ReturnAssemblyCtl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the picked feed record's Component and the picked detail's LotNo and ProductLot;
        /// lotBtn_Click writes exactly the same three fields.
        /// </summary>
        private void itemBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowSelAssemblysWin((uiModel, selModel) =>
            {
                uiModel.Component = selModel.SelProdFeedRecordData.Component;
                uiModel.Lot = selModel.SelProdFeedRecordDtlData.LotNo;
                uiModel.ProductLot = selModel.SelProdFeedRecordDtlData.ProductLot;
            });
        }

        private void lotBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowSelAssemblysWin((uiModel, selModel) =>
            {
                uiModel.Component = selModel.SelProdFeedRecordData.Component;
                uiModel.Lot = selModel.SelProdFeedRecordDtlData.LotNo;
                uiModel.ProductLot = selModel.SelProdFeedRecordDtlData.ProductLot;
            });
        }

        /// <summary>
        /// Stores both the chosen AssistWeight and its Weight; the partition handler does the same,
        /// while the ingot cylinder and stretch film handlers store only the chosen entry.
        /// </summary>
        private void fixtureBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowSelAssistsWin(AssistType.Fixture, (uiModel, selModel) =>
            {
                uiModel.FixtureType = selModel.SelAssistWeight;
                uiModel.FixtureWeight = selModel.SelAssistWeight.Weight;
            });
        }

        private void ingotCylinderBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowSelAssistsWin(AssistType.IngotCylinder, (uiModel, selModel) => 
            {
                uiModel.IngotCylinderType = selModel.SelAssistWeight;
            });
        }

        private void partitionBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowSelAssistsWin(AssistType.Partition, (uiModel, selModel) =>
            {   
                uiModel.PartitionType = selModel.SelAssistWeight;
                uiModel.PartitionWeight = selModel.SelAssistWeight.Weight;
            });
        }

        private void stretchFilmBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowSelAssistsWin(AssistType.StretchFilm, (uiModel, selModel) =>
            {
                uiModel.StretchFilmType = selModel.SelAssistWeight;
            });
        }

        /// <summary>
        /// Throws ValidationException when DataContext is not a MaterialReturnViewModel, before any
        /// data is loaded or any dialog is shown.
        /// </summary>
        private void ShowSelAssistsWin(AssistType assistType, Action<MaterialReturnViewModel, SelAssistViewModel> action)
        {
            var uiModel = this.DataContext as MaterialReturnViewModel;
            if (uiModel == null) throw new ValidationException("数据异常，请重新打开页面。".L10N());
            // Candidates are filtered by assistType and the production note's ProcessId, and the
            // result is copied into the picker view model once, before the dialog opens.
            EntityList<AssistWeight> payAssistWeights = AppRuntime.Service.Resolve<AssistWeightController>()
                .GetAssistWeights(assistType, uiModel.DataContext.SilkWOProdNote.ProductionNote.ProcessId.Value);
            ModuleMeta module = CommonModel.Modules.FindModule(typeof(MainViewModel));
            var selAssistViewModel = new SelAssistViewModel()
            {
                AssistWeightItems = payAssistWeights.ToList()
            };
            var selCatalogctl = new SelAssistCtl();
            selCatalogctl.DataContext = selAssistViewModel;
            // A new GUID in "N" format (32 hex digits, no hyphens) is used as the dialog key on
            // every call.
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString("N"), selCatalogctl, v =>
            {
                v.Title = "辅材选择".L10N();
                v.Width = 400;
                v.Height = 400;
                // The default commands are removed and a single submit command is added in their
                // place.
                v.Commands.Clear();
                v.Commands.Add("提交".L10N());

                if (v is DialogContent dc)
                {
                    dc.Loaded += Dc_Loaded;

                    //让辅材窗口不显示在点击按钮的任务栏上
                    dc.ShowInTaskbar = false;
                }

                // Validation sits in Closing so that setting ve.Cancel keeps the dialog open; the
                // return value of ShowDialog is not used here.
                v.Closing += (o, ve) =>
                    {
                        // Result -1 asks before discarding, and answering no cancels the close;
                        // any result other than -1 or 0 closes with no prompt and no callback.
                        if (v.Result == -1)
                        {
                            if (ClientRuntime.MessageService.AskQuestion("数据未提交，是否退出？".L10N()) == false)
                                ve.Cancel = true;
                            return;
                        }
                        else if (v.Result == 0)
                        {
                            // With result 0 and nothing selected, an error is shown and the dialog
                            // stays open; with a selection, the callback writes into uiModel.
                            if (selAssistViewModel.SelAssistWeight == null)
                            {
                                ClientRuntime.MessageService.ShowError("请选择辅材。".L10N());
                                ve.Cancel = true;
                            }
                            else
                            {
                                action(uiModel, selAssistViewModel);
                            }
                        }
                    };
            });
        }

        /// <summary>
        /// Opens the feed-record picker for the current note. The action runs only on result 0 with
        /// a component and a lot detail selected; any other result closes without prompting.
        /// </summary>
        private void ShowSelAssemblysWin(Action<MaterialReturnViewModel, SelPrdFeedRecordViewModel> action)
        {
            var uiModel = this.DataContext as MaterialReturnViewModel;
            if (uiModel == null) throw new ValidationException("数据异常，请重新打开页面。".L10N());
            ModuleMeta module = CommonModel.Modules.FindModule(typeof(MainViewModel));
            // The picker view model is built from uiModel.DataContext, the same object
            // ShowSelAssistsWin reads the production note from.
            var selFeedRecordViewModel = new SelPrdFeedRecordViewModel(uiModel.DataContext);
            var selCatalogctl = new SelPrdFeedRecordCtl();
            selCatalogctl.DataContext = selFeedRecordViewModel;
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString("N"), selCatalogctl, v =>
            {
                v.Title = "退料组件选择".L10N();
                v.Width = 1000;
                v.Height = 600;
                if (v is DialogContent dc)
                {
                    dc.Loaded += Dc_Loaded;

                    //让选择物料和组件窗口不显示在点击按钮的任务栏上
                    dc.ShowInTaskbar = false;
                }
                v.Closing += (o, ve) =>

                {
                    // The two checks are independent: with neither selected, both errors are
                    // shown; with only a detail selected, the component check cancels the close
                    // and the else-if keeps the callback from running.
                    if (v.Result == 0)
                    {
                        if (selFeedRecordViewModel.SelProdFeedRecordData == null)
                        {
                            ClientRuntime.MessageService.ShowError("请选择组件。".L10N());
                            ve.Cancel = true;
                        }
                        if (selFeedRecordViewModel.SelProdFeedRecordDtlData == null)
                        {
                            ClientRuntime.MessageService.ShowError("请选择批次。".L10N());
                            ve.Cancel = true;
                        }
                        else if (selFeedRecordViewModel.SelProdFeedRecordData != null)
                        {
                            action(uiModel, selFeedRecordViewModel);
                        }
                    }
                };
            });
        }

        #region 调整按钮大小防止Button显示文字为空

        /// <summary>
        /// Finds the XPFItemsControl through GetLogicalChild and sets every SimpleButton item in it
        /// to 120 wide by 50 high; any other item types are left alone.
        /// </summary>
        private void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            DialogContent dialogContent = sender as DialogContent;
            var control = dialogContent.GetLogicalChild<DevExpress.Xpf.Core.XPFItemsControl>();
            foreach (var item in control.Items)
            {
                if (item is DevExpress.Xpf.Core.SimpleButton simpleButton)
                {
                    simpleButton.Height = 50;
                    simpleButton.Width = 120;
                }
            }

        }
        #endregion
    }
}

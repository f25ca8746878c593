/*
 * Code-behind for the cost-center return input panel that fills the panel's
 * CostCenterAsnReturnViewModel from selection dialogs. The fixture button opens a dialog listing
 * the assist weights available to the current process. When that dialog closes with OK, a callback
 * copies the chosen fixture and its weight into the view model. The item-code button opens a paged
 * entity selector filtered by the view model's inbound type. Both handlers need the DataContext to
 * be the return view model and throw a validation error otherwise.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using CYVIVO.Domain.Validation;
using CYVIVO.Items.AssistWeights;
using CYVIVO.Items.ItemInbounds;
using CYVIVO.Items.ItemInbounds.Enums;
using CYVIVO.MetaModel;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.Workbench;

namespace CYVIVO.Wpf.MES.ProductionNotes.CostCenterAsnReturns
{
    /// <summary>
    /// CostCenterAsnAssemblyCtl.xaml 的交互逻辑
    /// </summary>
    public partial class CostCenterAsnAssemblyCtl : UserControl
    {
        public CostCenterAsnAssemblyCtl()
        {
            InitializeComponent();
            // The combo box is filled with the display labels of every InboundType value, in enum
            // declaration order.
            inboundTypecbx.ItemsSource = Enum.GetValues(typeof(InboundType)).Cast<InboundType>()
                .Select(p => p.ToLabel());
        }

        private void fixtureBtn_Click(object sender, RoutedEventArgs e)
        {
            // The callback runs only after the dialog closes with OK and a weight is selected, so
            // the fixture type and tare weight are always set together.
            ShowSelAssistsWin(AssistType.Fixture, (uiModel, selModel) =>
            {
                uiModel.FixtureType = selModel.SelAssistWeight;
                uiModel.FixtureWeight = selModel.SelAssistWeight.Weight;
            });
        }

        /// <summary>
        /// 显示选择辅材信息
        /// </summary>
        private void ShowSelAssistsWin(AssistType assistType, Action<CostCenterAsnReturnViewModel, SelAssistViewModel> action)
        {
            // The view model is captured here and handed to the callback later, so the callback
            // updates the same instance even if DataContext changes while the dialog is open.
            if(!(this.DataContext is CostCenterAsnReturnViewModel uiModel)) throw new ValidationException("数据异常，请重新打开页面。".L10N());
            //当前工序下可用的辅材权重
            var items = AppRuntime.Service.Resolve<AssistWeightController>().GetAssistWeights(assistType, uiModel.ProcessId);
            var moduleMeta= CommonModel.Modules.FindModule(typeof(MainViewModel));
            var model = new SelAssistViewModel()
            {
                AssistWeightItems = items.ToList()
            };
            var ctl = new SelAssistCtl {DataContext = model};
            // A fresh GUID is used as the dialog key, so every click opens its own dialog.
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString("N"), ctl, v =>
            {
                v.Title = "辅材选择".L10N();
                v.Width = 400;
                v.Height = 400;
                if (v is Workbench.DialogContent dc)
                {
                    // Dc_Loaded runs once the dialog content is loaded and resizes its buttons.
                    dc.Loaded += Dc_Loaded;
                    dc.ShowInTaskbar = false;
                }
                v.Closing += (o, ve) =>
                {
                    // Closing with anything other than OK skips the check and the callback, so
                    // cancelling leaves the view model unchanged.
                    if (v.Result != DialogResult.OK) return;
                    if (model.SelAssistWeight == null)
                    {
                        ClientRuntime.MessageService.ShowError("请选择辅材。".L10N());
                        // Cancelling the close keeps the dialog open after the error, so the user
                        // must pick an item or dismiss the dialog another way.
                        ve.Cancel = true;
                        return;
                    }
                    action(uiModel, model);
                };
            });
        }

        private void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            var itemsControl = (sender as DialogContent).GetLogicalChild<XPFItemsControl>();
            // Items that are not SimpleButton are skipped, and each button gets a fixed 120×50
            // size.
            foreach (var item in itemsControl.Items)
            {
                if(!(item is SimpleButton sb)) continue;
                sb.Height = 50;
                sb.Width = 120;
            }
        }
        /// <summary>
        /// 选择组件料号
        /// </summary>
        private void itemCodeeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!(this.DataContext is CostCenterAsnReturnViewModel uiModel))
                throw new ValidationException("数据异常，请重新打开页面。".L10N());
            // The current selection is passed in and the result is written back. Both loaders read
            // uiModel.InboundType when they run, so the list always matches the current inbound
            // type.
            uiModel.SelItemInbound = DataEntitySelector.SelectOperation<ItemInbound>(uiModel.SelItemInbound, "组件料号选择".L10N(), true,
                () => AppRuntime.Service.Resolve<ItemInboundController>().GetItemInbounds(uiModel.InboundType), pagingInfo => AppRuntime.Service.Resolve<ItemInboundController>().GetItemInbounds(uiModel.InboundType, pagingInfo),
                ItemInbound.ItemCodeProperty, ItemInbound.ItemNameProperty);
        }

    }
}

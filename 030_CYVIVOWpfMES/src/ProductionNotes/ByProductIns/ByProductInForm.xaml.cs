/*
 * Code-behind for a WPF control that splits an entered by-product weight across silk work orders.
 * It works on the ByProductInViewModel taken from DataContext. Clicking a work order checks the
 * entered weight and toggles the order in the selected list, then spreads the net weight over the
 * selection, giving the remainder to the last order. Clicking a selected order opens a numeric
 * keypad dialog that overrides that order's weight. The fixture button opens an assist-material
 * picker that writes the chosen fixture and its weight back. Each handler that changes weights
 * recomputes AssignedWeight as the sum of the per-order weights.
 */
using DevExpress.Xpf.Core;
using CYVIVO.Domain.Validation;
using CYVIVO.Items.AssistWeights;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.Controls;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.Workbench;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CYVIVO.Wpf.MES.ProductionNotes.ByProductIns
{
    /// <summary>
    /// ByProductInForm.xaml 的交互逻辑
    /// </summary>
    public partial class ByProductInForm : UserControl
    {
        public ByProductInForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 批次选择按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWo_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = sender as ToggleButton;
            ByProductInViewModel viewModel = DataContext as ByProductInViewModel;
            if (viewModel == null)
            {
                // The toggle is unchecked before each throw so a rejected click does not leave the
                // button looking pressed.
                btn.IsChecked = false;
                throw new ValidationException("数据异常，请重新打开页面。".L10N());
            }
            if (viewModel.EnterWeight <= 0)
            {
                btn.IsChecked = false;
                throw new ValidationException("录入重量必须大于0。".L10N());
            }
            // The net weight is EnterWeight minus FixtureWeight, so it must be positive before
            // anything is assigned.
            if (viewModel.EnterWeight <= viewModel.FixtureWeight)
            {
                btn.IsChecked = false;
                throw new ValidationException("录入重量必须大于工装重量。".L10N());
            }
            //选中的批次已在已选列表中则移除，否则加入
            if (lbxWo.SelectedItem != null)
            {
                if (lbxWo.SelectedItem is SilkWorkOrder selectedWo)
                {
                    // Orders are matched by Id rather than by reference, so an order with the same
                    // Id is found and removed even if it is a different object instance.
                    var index = -1;
                    for (var i = 0; i < viewModel.SelectedWorkOrderList.Count; i++)
                    {
                        var wo = viewModel.SelectedWorkOrderList[i];
                        if (wo.Id == selectedWo.Id)
                        {
                            index = i;
                            break;
                        }
                    }
                    if (index > -1)
                    {
                        viewModel.SelectedWorkOrderList.RemoveAt(index);
                    }
                    else
                    {
                        viewModel.SelectedWorkOrderList.Add(selectedWo);
                    }
                    viewModel.RefreshSelListLayout();
                }
            }
            // If the last order was just removed, the list is empty and no split runs, so
            // AssignedWeight below becomes 0.
            if (viewModel.SelectedWorkOrderList.Count > 0)
            {
                // Example: EnterWeight 10.6 and FixtureWeight 0.5 give a net of 10.1, which rounds
                // to 10. With 3 orders the average is 3 and the remainder is 1, so the orders get
                // 3, 3 and 4, which sum to 10. Every order is reassigned here, so keypad overrides
                // are lost whenever the selection changes.
                var avgWeight = (int)(Math.Round(viewModel.EnterWeight - viewModel.FixtureWeight) / viewModel.SelectedWorkOrderList.Count);
                var remainingWeight = (int)(Math.Round(viewModel.EnterWeight - viewModel.FixtureWeight) % viewModel.SelectedWorkOrderList.Count);
                for (var i = 0; i < viewModel.SelectedWorkOrderList.Count; i++)
                {
                    //最后一个工单分配剩余的重量
                    if (i == viewModel.SelectedWorkOrderList.Count - 1)
                        viewModel.SelectedWorkOrderList[i].AssignWeight = avgWeight + remainingWeight;
                    else
                        viewModel.SelectedWorkOrderList[i].AssignWeight = avgWeight;
                }
            }
            viewModel.AssignedWeight = viewModel.SelectedWorkOrderList.Sum(p => p.AssignWeight);
        }
        /// <summary>
        /// 已选批次事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectedWo_Click(object sender, RoutedEventArgs e)
        {
            ByProductInViewModel viewModel = DataContext as ByProductInViewModel;
            if (viewModel == null)
                throw new ValidationException("数据异常，请重新打开页面。".L10N());
            //获取选中的工单
            if (lbxSelectedWo.SelectedItem != null)
            {
                if (lbxSelectedWo.SelectedItem is SilkWorkOrder selectedWo)
                {
                    // The keypad control is kept in a local so its Value and HasError can be read
                    // after the dialog closes.
                    var calculator = new NumericKeyboardCtl();
                    var win = ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), calculator, w =>
                    {
                        w.Width = 400;
                        w.Height = 400;
                        if (w is DialogContent dc)
                        {
                            dc.Loaded += Dc_Loaded;
                            dc.ShowInTaskbar = false;
                        }

                        // Closing is cancelled while the keypad reports an error, so the dialog
                        // stays open until a valid number is entered.
                        w.Closing += (s, args) =>
                        {
                            args.Cancel = calculator.HasError;
                        };
                    });
                    // Only a dialog result of 0 applies the keypad value. Any other result keeps
                    // the order's previous AssignWeight.
                    if (win == 0)
                    {
                        selectedWo.AssignWeight = Convert.ToDecimal(calculator.Value);
                    }
                    // The total is recomputed on both paths, so it always reflects the current
                    // per-order weights.
                    viewModel.AssignedWeight = viewModel.SelectedWorkOrderList.Sum(p => p.AssignWeight);
                }
            }
        }
        private void fixtureBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowSelAssistsWin(AssistType.Fixture, (uiModel, selectedAssistModel) =>
            {
                uiModel.FixtureType = selectedAssistModel.SelAssistWeight;
                uiModel.FixtureWeight = selectedAssistModel.SelAssistWeight.Weight;
            });
        }

        /// <summary>
        /// Loads the assist weights for the given type and the view model's ProcessId and shows
        /// them in a picker dialog. On a close with result 0 it runs the action only if an item was
        /// selected. Otherwise it shows an error and cancels the close, so the user must pick
        /// something or leave another way.
        /// </summary>
        private void ShowSelAssistsWin(AssistType assistType, Action<ByProductInViewModel, SelAssistViewModel> action)
        {
            ByProductInViewModel uiModel = DataContext as ByProductInViewModel;
            if (uiModel == null)
                throw new ValidationException("数据异常，请重新打开页面。".L10N());
            var assistWeights = AppRuntime.Service.Resolve<AssistWeightController>().GetAssistWeights(assistType, uiModel.ProcessId);
            var module = CommonModel.Modules.FindModule(typeof(MainViewModel));
            var model = new SelAssistViewModel() { AssistWeightItems = assistWeights.ToList() };
            var selAssist = new SelAssistCtl();
            selAssist.DataContext = model;
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString("N"), selAssist, v =>
            {
                v.Title = "辅材选择".L10N();
                v.Width = 400;
                v.Height = 400;
                if (v is DialogContent dc)
                {
                    dc.Loaded += Dc_Loaded;
                    dc.ShowInTaskbar = false;
                }

                v.Closing += (o, ve) =>
                {
                    if (v.Result == 0)
                    {
                        if (model.SelAssistWeight == null)
                        {
                            ClientRuntime.MessageService.ShowError("请选择辅材。".L10N());
                            ve.Cancel = true;
                        }
                        else
                            action(uiModel, model);
                    }
                };
            });
        }

        /// <summary>
        /// Shared Loaded handler for both dialogs. It finds the dialog's items control and resizes
        /// every SimpleButton in it to 120 by 50.
        /// </summary>
        private static void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is DialogContent content)
            {
                var itemsControl = content.GetLogicalChild<XPFItemsControl>();
                foreach (var item in itemsControl.Items)
                {
                    if (item is SimpleButton btn)
                    {
                        btn.Height = 50;
                        btn.Width = 120;
                    }
                }
            }
        }
    }
}

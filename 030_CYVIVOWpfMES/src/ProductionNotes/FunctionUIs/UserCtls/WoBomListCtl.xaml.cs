/*
 * Lets the user set the quantity of the selected work-order assembly row through a numeric keypad
 * dialog. For processes other than 单晶拉晶, it then recomputes the report quantity as the sum of all
 * rows' Qty. DataContext must be a PlDistrPRTReportViewModel, or the click throws
 * ValidationException. Dc_Loaded enlarges the keypad dialog's buttons.
 */
using DevExpress.Xpf.Core;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.SilkWorkOrders.ViewModels;
using CYVIVO.Services;
using CYVIVO.Wpf.MES.Controls;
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
    /// WoBomListCtl.xaml 的交互逻辑
    /// </summary>
    public partial class WoBomListCtl : UserControl
    {

        public WoBomListCtl()
        {
            InitializeComponent();
        }

        private void btnWoBom_Click(object sender, RoutedEventArgs e)
        {
            var uiModel = this.DataContext as PlDistrPRTReportViewModel;
            if (uiModel == null) throw new ValidationException("数据异常，请重新打开页面。".L10N());

            // If nothing is selected, or the selected item is not a WoAssemblyViewModel, the click
            // does nothing.
            if (lbxSelectedWoBom.SelectedItem != null)
            {
                var woAssemblyViewModel = lbxSelectedWoBom.SelectedItem as WoAssemblyViewModel;

                if (woAssemblyViewModel != null)
                {
                    NumericKeyboardCtl calculator = new NumericKeyboardCtl();

                    var result = ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), calculator, w =>
                    {
                        w.Width = 400;
                        w.Height = 400;
                        if (w is DialogContent dc)
                        {
                            dc.Loaded += Dc_Loaded;

                            //让数量键盘输入窗口不显示在点击按钮的任务栏上
                            dc.ShowInTaskbar = false;
                        }

                        // While the keypad reports HasError, every close attempt is cancelled, so
                        // the dialog closes only once its input passes the keypad's own check.
                        w.Closing += (s, args) =>
                        {
                            args.Cancel = calculator.HasError;
                        };
                    });
                    // Only result 0 writes the value back; for example, a keypad Value of 12.5
                    // sets the row's Qty to 12.5m.
                    if (result == 0)
                    {
                        woAssemblyViewModel.Qty = Convert.ToDecimal(calculator.Value);
                    }

                    // The total is recomputed even when the keypad was dismissed; for example,
                    // rows with Qty 3, 4.5 and 2 give UIReportQty 9.5. For 单晶拉晶, UIReportQty is
                    // left as it was.
                    if (((Process)uiModel.DataContext.SilkWOProdNote.ProductionNote.Process).PrimaryName != ProcessNameEnum.单晶拉晶)
                    {
                        uiModel.UIReportQty = uiModel.WoAssemblyList.Sum(p => p.Qty);
                    }
                }
            }
        }

        #region 调整按钮大小防止Button显示文字为空

        /// <summary>
        /// Does the same resizing as in ReturnAssemblyCtl, but it is static because it uses no
        /// instance state.
        /// </summary>
        private static void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            DialogContent dialogContent = sender as DialogContent;
            var control = dialogContent.GetLogicalChild<XPFItemsControl>();
            foreach (var item in control.Items)
            {
                if (item is SimpleButton simpleButton)
                {
                    simpleButton.Height = 50;
                    simpleButton.Width = 120;
                }
            }
        }
        #endregion
    }
}

/*
 * Code-behind for a first-article confirmation panel whose view model holds a ProduceConfirm with
 * a list of ProdConfirmDetail items. A click on the qualitative list toggles the selected item's
 * OK/NG result. A click on the quantitative list opens a numeric keyboard dialog for entering its
 * value. Both handlers change the list box's selected item, then copy the change to the entry with
 * the same Id in ProduceConfirm.ProdConfirmDetailList. If the view model is missing, they raise a
 * ValidationException.
 */
using CYVIVO.MES.ProduceConfirms;
using CYVIVO.MES.ProduceConfirms.Enum;
using CYVIVO.Wpf.MES.Controls;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.Workbench;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs
{
    /// <summary>
    /// FirstArticleConfirmForm.xaml 的交互逻辑
    /// </summary>
    public partial class FirstArticleConfirmForm : UserControl
    {
        public FirstArticleConfirmForm()
        {
            this.InitializeComponent();
        }
        //定性选择
        private void btnQualitative_Click(object sender, RoutedEventArgs e)
        {
            FirstArticleConfirmViewModel uiModel = this.DataContext as FirstArticleConfirmViewModel;
            if (uiModel == null)
                throw new Domain.Validation.ValidationException("数据异常，请重新打开页面。".L10N());
            if (lbxQualitative.SelectedItem!=null)
            {
                ProdConfirmDetail p = lbxQualitative.SelectedItem as ProdConfirmDetail;
                if (p != null) {
                    // Cycles the result: an unset result becomes OK, and each later click flips it
                    // between OK and NG, so it never goes back to null.
                    if (p.ConfirmResult == null)
                        p.ConfirmResult = ConfirmResult.OK;
                    else if (p.ConfirmResult == ConfirmResult.OK)
                        p.ConfirmResult = ConfirmResult.NG;
                    else if (p.ConfirmResult == ConfirmResult.NG)
                        p.ConfirmResult = ConfirmResult.OK;

                    // Writes the new result onto the view model's detail entry matched by Id, so
                    // ProduceConfirm holds it even if the list box item is a separate object.
                    uiModel.ProduceConfirm.ProdConfirmDetailList.FirstOrDefault(d => d.Id == p.Id).ConfirmResult = p.ConfirmResult;
                }
            }
        }
        //定量选择
        private void btnQuantitative_Click(object sender, RoutedEventArgs e)
        {
            FirstArticleConfirmViewModel uiModel = this.DataContext as FirstArticleConfirmViewModel;
            if (uiModel == null)
                throw new Domain.Validation.ValidationException("数据异常，请重新打开页面。".L10N());
            if (lbxQuantitative.SelectedItem!=null)
            {
                ProdConfirmDetail p = lbxQuantitative.SelectedItem as ProdConfirmDetail;
                if (p!=null)
                {
                    // A null value is set to 0 before the dialog opens, so it stays 0 even when
                    // the dialog is not confirmed with OK.
                    if (p.ConfirmValue == null)
                        p.ConfirmValue = 0;
                    var calculator = new NumericKeyboardCtl();
                    // Each dialog is keyed by a fresh GUID, and the callback configures the window
                    // before it is shown, including a 400 by 400 size.
                    var res = ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), calculator, w =>
                    {
                        w.Width = 400;
                        w.Height = 400;
                        System.Windows.Window window = w as System.Windows.Window;
                        var temp = w as DialogContent;
                        if (temp != null)
                        {
                            // Button resizing is hooked up only when the window is a
                            // DialogContent.
                            temp.Loaded += Dc_Loaded;
                            window.ShowInTaskbar = false;
                        }
                        w.Closing += (s, args) =>
                            {
                                // Keeps the dialog open while the keyboard control reports an
                                // error in its input.
                                args.Cancel = calculator.HasError;
                            };
                    });
                    if (res == CYVIVO.Wpf.DialogResult.OK) {
                        p.ConfirmValue = Convert.ToDecimal(calculator.Value);
                    }

                    uiModel.ProduceConfirm.ProdConfirmDetailList.FirstOrDefault(d => d.Id == p.Id).ConfirmValue = p.ConfirmValue;
                }

            }
        }

        /// <summary>
        /// Sets every SimpleButton found in the dialog's bottom items control to 120 wide and 50
        /// high.
        /// </summary>
        private static void Dc_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var dialogContent = sender as DialogContent;
            var ctlBottom = dialogContent.GetLogicalChild<DevExpress.Xpf.Core.XPFItemsControl>();
            foreach (var p in ctlBottom.Items)
            {
                var button = p as DevExpress.Xpf.Core.SimpleButton;
                if (button != null)
                {
                    button.Height = 50;
                    button.Width = 120;
                }
            }
        }
    }
}

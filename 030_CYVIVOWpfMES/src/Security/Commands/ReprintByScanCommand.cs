/*
 * Opens a small dialog where the user scans a host code and ticks which labels to reprint. On OK,
 * the command resolves the security record for that code and checks that the chosen templates are
 * enabled for its work order. It then prints through the security view model the detail view
 * currently shows, or through a fresh one. The dialog stays open after each success or failure so
 * scanning can go on. A one-shot timer and a breadth-first visual-tree search put the cursor in
 * the first visible, enabled text box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.MES.Security.V2;


namespace CYVIVO.Wpf.MES.Security.Commands
{
    /// <summary>
    /// 补打防伪
    /// </summary>
    [CommandAttribute(ImageName = "PrintData", Label = "补打", ToolTip = "补打", GroupType = CommandGroupType.Export)]
    class ReprintByScanCommand : DetailViewCommand
    {
        /// <summary>
        /// Holds the record found by the latest scan; it is overwritten on each OK press and, being
        /// a field, is kept between dialog openings.
        /// </summary>
        private WOSecurity security = null;
        public override void Execute(DetailLogicalView view)
        {
            DetailsUITemplate template = new DetailsUITemplate(typeof(ReprintByScanViewModel), "DetailsView", view.ModuleKey);
            var result = template.CreateUI();
            ReprintByScanViewModel vm = new ReprintByScanViewModel();
            SecurityViewModel currentVm = view.Current as SecurityViewModel;
            // Each as-cast yields null when the current item is not of that type; the print branch
            // below tries the V2 model first.
            V2.SecurityV2ViewModel currentVmV2 = view.Current as V2.SecurityV2ViewModel;
            result.MainView.Data = vm;

            ClientRuntime.Workbench.ShowDialog(result, w =>
            {
                w.Title = "补打".L10N();
                w.Width = 480;
                w.Height = 80;
                // The timer stops itself on its first tick, so focus is set once, 150 ms after the
                // dialog is configured; if no text box exists yet, nothing gets focus.
                System.Windows.Threading.DispatcherTimer focusTimer = new System.Windows.Threading.DispatcherTimer();
                focusTimer.Interval = TimeSpan.FromMilliseconds(150);
                focusTimer.Tick += (sender, args) =>
                {
                    focusTimer.Stop();
                    SetFocusToBarcodeInput(w);
                };
                focusTimer.Start();
                w.Closing += (s, e) =>
                {
                    // Only an OK result reaches printing; any other result lets the window close
                    // normally.
                    if (w.Result == DialogResult.OK)
                    {
                        try
                        {
                            // An empty scan raises a ValidationException, which the catch below
                            // shows while keeping the window open.
                            if (!vm.Label.IsNotEmpty())
                            {
                                throw new ValidationException("请扫描条码");
                            }
                            //处理扫码打印
                            security = AppRuntime.Service.Resolve<WOSecurityController>().GetByHostCodeStr(vm.Label, createNew: true);
                            // Even with createNew set, a null result is treated as an uncollected
                            // code and rejected.
                            if (security == null) throw new ValidationException($"未找到主机号【{vm.Label}】的防伪记录，请确认已采集过该条码");

                            // Only the bottom, outer-package and product-certificate choices are
                            // checked for enabled templates; the warranty-card flag goes straight
                            // to Print.
                            List<SecurityViewModel.PrintType> printTypes = new List<SecurityViewModel.PrintType>();
                            if (vm.BottomBarcode) printTypes.Add(SecurityViewModel.PrintType.Bottom);
                            if (vm.OutPackageBarcode) printTypes.Add(SecurityViewModel.PrintType.OutPackage);
                            if (vm.ProductCertBarcode) printTypes.Add(SecurityViewModel.PrintType.ProductCert);

                            // A throwaway view model runs the template check; a missing work order
                            // id becomes its type's default, and any exception stops printing
                            // before a label is sent.
                            new SecurityViewModel().ValidationTemplateEnable(security.WorkOrderId.GetValueOrDefault(), printTypes.ToArray());

                            // Printing goes through the V2 model when present, else the V1 model,
                            // else a new SecurityViewModel.
                            if (currentVmV2 != null)
                            {
                                currentVmV2.Print(security, vm.BottomBarcode, vm.OutPackageBarcode, vm.ProductCertBarcode, vm.WarrantyCard);
                            }
                            else if (currentVm != null)
                            {
                                currentVm.Print(security, vm.BottomBarcode, vm.OutPackageBarcode, vm.ProductCertBarcode, vm.WarrantyCard);
                            }
                            else
                            {
                                SecurityViewModel securityViewModel = new SecurityViewModel();
                                securityViewModel.Print(security, vm.BottomBarcode, vm.OutPackageBarcode, vm.ProductCertBarcode, vm.WarrantyCard);
                            }

                            ClientRuntime.MessageService.ShowMessage("打印成功".L10N(), "操作提示".L10N());
                            // 打印成功后，将光标再次置入条码输入框，方便继续扫描
                            SetFocusToBarcodeInput(w);
                            // 取消默认的关闭操作，让窗口保持打开状态
                            e.Cancel = true;
                        }
                        catch (Exception ex)
                        {
                            // Failures also cancel the close, so the user can correct the scan and
                            // press OK again.
                            ClientRuntime.MessageService.ShowException(ex);
                            e.Cancel = true;
                        }
                    }
                };
            });
        }

        private void SetFocusToBarcodeInput(object window)
        {
            var firstTextBox = FindFirstTextBox(window);
            if (firstTextBox != null)
            {
                FocusAndSelectTextBox(firstTextBox);
            }
        }

        /// <summary>
        /// Breadth-first search over visual children: it returns the shallowest visible, enabled
        /// TextBox, taking the first in child order among equals. Children of non-matching text
        /// boxes are still searched. A non-DependencyObject input or a tree with no match yields
        /// null.
        /// </summary>
        private object FindFirstTextBox(object parent)
        {
            var dependencyObject = parent as System.Windows.DependencyObject;
            if (dependencyObject == null) return null;

            var queue = new System.Collections.Generic.Queue<System.Windows.DependencyObject>();
            queue.Enqueue(dependencyObject);

            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                var textBox = current as System.Windows.Controls.TextBox;
                if (textBox != null && textBox.IsVisible && textBox.IsEnabled)
                {
                    return textBox;
                }

                // Only the visual tree is walked, so content that has not been rendered yet is not
                // found.
                int count = System.Windows.Media.VisualTreeHelper.GetChildrenCount(current);
                for (int i = 0; i < count; i++)
                {
                    var child = System.Windows.Media.VisualTreeHelper.GetChild(current, i);
                    queue.Enqueue(child);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true once focus and select-all have been applied; any exception is swallowed as
        /// false, and the caller ignores the result.
        /// </summary>
        private bool FocusAndSelectTextBox(object textBox)
        {
            try
            {
                var tb = textBox as System.Windows.Controls.TextBox;
                if (tb != null)
                {
                    tb.Focus();
                    tb.SelectAll();
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

    }
}

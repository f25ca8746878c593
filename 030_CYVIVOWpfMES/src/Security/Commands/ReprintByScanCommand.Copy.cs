/*
 * Opens a reprint dialog driven by barcode scans: a small details dialog bound to a
 * ReprintByScanViewModel stays open, and each OK looks up the scanned security record, calls
 * ValidationTemplateEnable for the ticked label types, prints, then refocuses the barcode box for
 * the next scan. Closing with OK is always cancelled, so the dialog ends only with another result.
 * Focus is placed by a breadth-first search of the window's visual tree for the first visible,
 * enabled TextBox.
 */
using System;
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using ViewModel = CYVIVO.Wpf.MES.Security.SecurityViewModel;

namespace CYVIVO.Wpf.MES.Security.Commands
{
    [Command(ImageName = "PrintData",
    Label = "补打",
    ToolTip = "补打",
    GroupType = GroupType.CrudImform)]
    class ReprintByScanCommand : DetailViewCommand
    {
        /// <summary>
        /// Holds the record found by the latest scan; kept between dialog closings of this command
        /// instance.
        /// </summary>
        CYVIVO.MES.WOSecuritys.WOSecurity security = null;

        public override void Execute(DetailLogicalView view)
        {
            var uiTemplate = new DetailsUITemplate(typeof(ReprintByScanViewModel),
    UIViewType.DetailsView, view.ModuleKey);
            var content = uiTemplate.CreateUI();

            var entity = new ReprintByScanViewModel();
            // One view model serves every print made during this dialog session.
            var vm = new ViewModel();
            content.MainView.Data = entity;
            ClientRuntime.Workbench.ShowDialog(content, w =>
            {
                w.Title = "补打".L10N();
                w.Width = 480;
                w.Height = 80;

                // 延迟聚焦到条码输入框
                var focusTimer = new System.Windows.Threading.DispatcherTimer
                {
                    Interval = System.TimeSpan.FromMilliseconds(150)
                };
                // One-shot timer: it stops on its first tick, so focus is set once, about 150 ms
                // after setup, when the dialog's visual tree has had time to be built.
                focusTimer.Tick += (sender, args) =>
                {
                    focusTimer.Stop();
                    SetFocusToBarcodeInput(w);
                };
                focusTimer.Start();

                w.Closing += (s, e) =>
                {
                    // Only OK triggers printing; any other result lets the window close normally.
                    if (w.Result == DialogResult.OK)
                    {
                        try
                        {
                            // An empty scan raises a validation error, which the catch below shows
                            // while the dialog stays open.
                            if (!entity.Label.IsNotEmpty())
                            {
                                throw new CYVIVO.Domain.Validation.ValidationException("请扫描条码");
                            }
                            // The record found here is stored in the field, and its WorkOrderId
                            // drives the template check below.
                            security = AppRuntime.Service.Resolve<WOSecurityController>().GetByHostCodeStr(entity.Label, true);
                            // Each ticked checkbox maps to a print type, e.g. Bottom and
                            // ProductCert ticked gives [Bottom, ProductCert]; the warranty card
                            // flag is not mapped here and goes only to Print.
                            List<ViewModel.PrintType> printTypes = new List<ViewModel.PrintType>();
                            if (entity.BottomBarcode) printTypes.Add(ViewModel.PrintType.Bottom);
                            if (entity.OutPackageBarcode) printTypes.Add(ViewModel.PrintType.OutPackage);
                            if (entity.ProductCertBarcode) printTypes.Add(ViewModel.PrintType.ProductCert);

                            // A missing WorkOrderId becomes 0 through GetValueOrDefault before the
                            // template check.
                            vm.ValidationTemplateEnable(security.WorkOrderId.GetValueOrDefault(), printTypes.ToArray());
                            vm.Print(security, entity.BottomBarcode, entity.OutPackageBarcode, entity.ProductCertBarcode, entity.WarrantyCard);
                            ClientRuntime.MessageService.ShowMessage("打印成功".L10N(), "操作提示".L10N());
                            // After a successful print the text box is refocused and selected and
                            // closing is cancelled, so the next scan overwrites the previous
                            // barcode.
                            SetFocusToBarcodeInput(w);
                            e.Cancel = true;
                        }
                        catch (Exception ex)
                        {
                            // Any failure, including the empty-scan check, is shown and the dialog
                            // stays open.
                            ClientRuntime.MessageService.ShowException(ex);
                            e.Cancel = true;
                        }
                    }
                };
            });
        }
        bool isPrint = false;
        private void W_Closed(object sender, EventArgs e)
        {
            if (!isPrint) return;
            var entity = new PrintSecurityViewModel();
            var uiTemplate = new DetailsUITemplate(entity.GetType(),
                    UIViewType.DetailsView, null);
            var content = uiTemplate.CreateUI();
            content.MainView.Data = entity;
            ClientRuntime.Workbench.ShowDialog(content, x =>
            {
                x.Title = "补打".L10N();
                x.Width = 480;
                x.Height = 280;
                x.Closing += (st, eo) =>
                {
                 if (x.Result == DialogResult.OK)
                 {
                     try
                     {
                         ViewModel vm = new ViewModel();

                         vm.Print(security, entity.BottomBarcode, entity.OutPackageBarcode, entity.ProductCertBarcode, entity.WarrantyCard);
                         ClientRuntime.MessageService.ShowMessage("打印成功".L10N(), 
                             "操作提示".L10N());
                     }
                     catch (Exception ex)
                     {
                         ClientRuntime.MessageService.ShowException(ex);
                            eo.Cancel = true;
                        }
                 }
                };
            });
        }
        /// <summary>
        /// 设置焦点到条码输入框
        /// </summary>
        /// <param name="window">窗口对象</param>
        private void SetFocusToBarcodeInput(object window)
        {
            // 获取对话框中的第一个输入控件（条码输入框）
            var textBox = FindFirstTextBox(window);
            if (textBox != null)
            {
                FocusAndSelectTextBox(textBox);
            }
        }

        /// <summary>
        /// 查找第一个 TextBox 控件
        /// </summary>
        /// <param name="parent">父控件</param>
        /// <returns>找到的 TextBox</returns>
        private object FindFirstTextBox(object parent)
        {
            // Input that is not a DependencyObject yields null, since the visual tree cannot be
            // walked from it.
            var dependencyObj = parent as System.Windows.DependencyObject;
            if (dependencyObj == null) return null;

            // BFS 查找第一个 TextBox
            var queue = new System.Collections.Generic.Queue<System.Windows.DependencyObject>();
            // A queue gives level order, so the shallowest matching TextBox wins, and among
            // siblings the one with the lowest child index; e.g. a visible box two levels down is
            // found before one four levels down.
            queue.Enqueue(dependencyObj);

            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                
                var textBoxObj = current as System.Windows.Controls.TextBox;
                // A hidden or disabled TextBox is skipped, but its children are still searched.
                if (textBoxObj != null && textBoxObj.IsVisible && textBoxObj.IsEnabled)
                {
                    return textBoxObj;
                }

                // 遍历子元素
                int childCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(current);
                for (int i = 0; i < childCount; i++)
                {
                    var child = System.Windows.Media.VisualTreeHelper.GetChild(current, i);
                    queue.Enqueue(child);
                }
            }

            return null;
        }

        /// <summary>
        /// 使控件获得焦点并全选文本
        /// </summary>
        /// <param name="textBox">要获得焦点的文本框</param>
        /// <returns>是否成功</returns>
        private bool FocusAndSelectTextBox(object textBox)
        {
            try
            {
                var textBoxCtrl = textBox as System.Windows.Controls.TextBox;
                if (textBoxCtrl != null)
                {
                    textBoxCtrl.Focus();
                    // Selecting all text lets the next scan replace the old barcode instead of
                    // appending to it.
                    textBoxCtrl.SelectAll();
                    return true;
                }
                return false;
            }
            catch
            {
                // Any exception from focusing is swallowed and reported as false.
                return false;
            }
        }
    }
}

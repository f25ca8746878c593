/*
 * Shows a modal switch-process dialog in which the user picks a Process, with primaryNames handed
 * to ProcessSelectorViewModel. It returns the chosen Process read from the view model once
 * ShowDialog returns. On OK, a missing selection shows a message and cancels the close, keeping
 * the dialog open. Any other result resets SelProcess to currentProcess, so the caller gets its
 * input back. Dc_Loaded sizes the dialog buttons to 120 by 50 when the content loads.
 */
using DevExpress.Xpf.Core;
using CYVIVO.Tech.Processs;
using CYVIVO.Wpf.Controls;
using CYVIVO.Wpf.MES.Controls;
using CYVIVO.Wpf.Workbench;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes
{
    public static class ProcessSelector
    {
        public static Process SelectOperation(Process currentProcess, List<CYVIVO.Core.Processs.Enums.ProcessNameEnum> primaryNames)        
        {
            ProcessSelectorControl control = new ProcessSelectorControl();
            ProcessSelectorViewModel vm = new ProcessSelectorViewModel(currentProcess, primaryNames);
            control.DataContext = vm;

            // Each call uses a new GUID as the dialog key; the window opens at 1000 by 500 with a
            // 400 by 350 minimum.
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), control, w =>
            {
                w.Title = "切换工序".L10N();
                w.Height = 500;
                w.Width = 1000;
                w.MinHeight = 350;
                w.MinWidth = 400;

                var dc = w as DialogContent;
                if (dc != null)
                {
                    dc.Loaded += Dc_Loaded;
                    dc.ShowInTaskbar = false;
                }
                w.Closing += (sender, e) =>
                {
                    if (w.Result == DialogResult.OK)
                    {
                        if (vm.SelProcess == null)
                        {
                            ClientRuntime.MessageService.ShowMessage("工序不能为空;".L10N());
                            e.Cancel = true;
                        }
                    }
                    else
                        vm.SelProcess = currentProcess;
                };
            });

            return vm.SelProcess;
        }

        /// <summary>
        /// Only SimpleButton items in the dialog's XPFItemsControl are resized; anything else in
        /// its Items is left alone.
        /// </summary>
        private static void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            DialogContent dc = sender as DialogContent;
            XPFItemsControl control = dc.GetLogicalChild<XPFItemsControl>();
            foreach (var item in control.Items) 
            {
                var button = item as SimpleButton;
                if(button != null)
                {
                    button.Height = 50;
                    button.Width = 120;
                }             
            }         
        }
    }
}

/*
 * Shows a modal switch-work-unit dialog for choosing a machine resource and a process, and writes
 * the accepted pair into the Workstation passed in instead of returning it. SelProcessViewModel
 * receives the workstation and primaryNames. On OK the Closing handler checks SelResource and
 * SelProcess, gathers one message per missing choice and cancels the close if either is missing. A
 * non-OK close leaves the workstation as it was. Dc_Loaded resizes the dialog buttons once loaded.
 */
using DevExpress.Xpf.Core;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.UserCtls;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.Wpf.Workbench;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace CYVIVO.Wpf.MES.ProductionNotes
{
    public static class ProdNoteWorkstationSelector
    {
       
        /// <summary>
        /// The outcome can be seen only through workstation.Resource and workstation.Process, since
        /// the method returns nothing.
        /// </summary>
        public static void SelectOperation(Workstation workstation,List<ProcessNameEnum> primaryNames)
        {
            SelProcessCtl selProcessCtl=new SelProcessCtl();
            SelProcessViewModel sp=new SelProcessViewModel(workstation,primaryNames);
            selProcessCtl.DataContext = sp;

            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), selProcessCtl, w =>
            {

                w.Title = "切换工作单元".L10N();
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
                        // Both checks always run, so with nothing chosen the user sees both
                        // messages together in one box.
                        bool isError = false;
                        StringBuilder sb = new StringBuilder();
                        if (sp.SelResource == null)
                        {
                            isError = true;
                            sb.Append("机台号不能为空;".L10N());
                        }
                        if (sp.SelProcess == null)
                        {
                            isError = true;
                            sb.Append("工序不能为空;".L10N());
                        }
                        // These are assigned only when both choices are present, so a rejected OK
                        // leaves workstation untouched.
                        if (!isError)
                        {
                            workstation.Resource = sp.SelResource;
                            workstation.Process = sp.SelProcess;
                        }

                        if (isError)
                        {
                            // TrimEnd drops only trailing semicolons. With both choices missing
                            // and untranslated texts, the message reads as two ';'-terminated
                            // parts joined together, and only the final ';' is removed.
                            ClientRuntime.MessageService.ShowMessage(sb.ToString().TrimEnd(';'));
                            e.Cancel = true;
                        }
                    }
                };
            });

        }

        /// <summary>
        /// Sets every SimpleButton in the dialog's XPFItemsControl to 120 by 50 once the dialog
        /// content has loaded.
        /// </summary>
        private static void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            DialogContent dc = sender as DialogContent;
            XPFItemsControl control = dc.GetLogicalChild<XPFItemsControl>();
            foreach (var item in control.Items)
            {
                var button = item as SimpleButton;
                if (button != null)
                {
                    button.Height = 50;
                    button.Width = 120;
                }
            }
        }
    }
}

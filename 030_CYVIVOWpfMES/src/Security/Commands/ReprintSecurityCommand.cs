/*
 * List command, enabled only with exactly one selected row, that opens a print-options dialog. On
 * OK it reprints each selected WOSecurity through the main view's current security view model,
 * trying V2 before V1. One success message follows the loop. An exception is shown and keeps the
 * dialog open.
 */
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Wpf.MES.Security.Commands
{
    /// <summary>
    /// 补打防伪
    /// </summary>
    [CommandAttribute(ImageName = "PrintData", Label = "补打", ToolTip = "补打", GroupType = CommandGroupType.Export)]
    public class ReprintSecurityCommand : ListViewCommand
    {
        /// <summary>
        /// Zero or several selected rows disable the command.
        /// </summary>
        public override bool CanExecute(ListLogicalView view)
        {
            if (view.SelectedEntities.Count == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 打印防伪的条码
        /// </summary>
        /// <param name="view"></param>
        public override void Execute(ListLogicalView view)
        {
            // OfType drops selected rows that are not WOSecurity; when none remain, the method
            // returns without opening a dialog.
            List<WOSecurity> barcodes = view.SelectedEntities.OfType<WOSecurity>().ToList();
            if (!barcodes.Any())
                return;
            PrintSecurityViewModel vm = new PrintSecurityViewModel();
            DetailsUITemplate template = new DetailsUITemplate(vm.GetType(), "DetailsView");
            var result = template.CreateUI();
            result.MainView.Data = vm;
            //获取当前的ViewModel
            var mainView = view.Relations.FirstOrDefault(p => p.SurrounderType == "mainView")?.View;
            // When the relation is missing, the null-conditional chain leaves currentVM null.
            var currentVM = mainView?.Current;

            ClientRuntime.Workbench.ShowDialog(result, w =>
            {
                w.Title = "补打".L10N();
                w.Width = 480;
                w.Height = 280;
                w.Closing += (s, e) =>
                {
                    if (w.Result == DialogResult.OK)
                    {
                        try
                        {
                            // On success the dialog closes normally; an exception cancels the
                            // close so the user can retry.
                            ReprintBarcode(barcodes, vm, currentVM);
                        }
                        catch (Exception ex)
                        {
                            ClientRuntime.MessageService.ShowException(ex);
                            e.Cancel = true;
                        }
                    }
                };
            });
        }

        /// <summary>
        /// 补打防伪条码
        /// </summary>
        /// <param name="list">防伪码列表</param>
        /// <param name="entity">补打条码设置</param>
        /// <param name="currentVM">当前的ViewModel</param>
        internal static void ReprintBarcode(List<WOSecurity> list, PrintSecurityViewModel entity, CYVIVO.Domain.Entity currentVM)
        {
            // A currentVM that is null or neither model type prints nothing for every item. An
            // exception midway leaves earlier items printed and skips the success message.
            foreach (var item in list)
            {
                if (currentVM is CYVIVO.Wpf.MES.Security.V2.SecurityV2ViewModel vm2)
                {
                    vm2.Print(item, entity.BottomBarcode, entity.OutPackageBarcode, entity.ProductCertBarcode, entity.WarrantyCard);
                }
                else if (currentVM is SecurityViewModel vm1)
                {
                    vm1.Print(item, entity.BottomBarcode, entity.OutPackageBarcode, entity.ProductCertBarcode, entity.WarrantyCard);
                }
            }
            ClientRuntime.MessageService.ShowMessage("打印成功".L10N(), "操作提示".L10N());
        }


    }
}

/*
 * Lets a user with the view-file permission pick one of the production note's files from a paged
 * selection list and preview it as a PDF. Execute gets the selection, DownloadProdNoteFile fetches
 * the bytes through AttachmentController and writes them to a fixed local file, and ShowPreviewWin
 * opens that file in a PDF viewer inside a modal dialog. Dc_Loaded resizes that dialog's buttons.
 * Nothing happens when the selection returns null.
 */
using DevExpress.Xpf.Core;
using CYVIVO.Common.Attachments;
using CYVIVO.ESop.ProdNoteFiles;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using CYVIVO.Wpf.Workbench;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    /// <summary>
    /// 查看生产通知单文件
    /// </summary>
    public class ViewProdNoteFilesCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// 检查是否有权限执行该命令。
        /// </summary>
        public bool CanExecute(object parameter)
        {
            var moduleKey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainViewModel));
            if (!PermissionService.HasCommand(moduleKey, moduleKey, "查看通知单文件")) return false;
            return true;
        }

        /// <summary>
        /// 选择通知单文件并以.pdf文件预览
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            var uiModel = parameter as BaseProcessViewModel;
            if (uiModel == null) throw new Domain.Validation.ValidationException("界面数据异常，请重新打开页面。".L10N());
            // The selector calls the loader with its own pagingInfo, and each call asks the
            // controller for this production note's files. Code and FileName are the properties
            // passed for display.
            var selectedFile = DataEntitySelector.SelectListOperation("查看通知单文件".L10N(), true,
                pagingInfo => AppRuntime.Service.Resolve<SilkWorkOrderController>().GetProdNoteFiles(uiModel.SilkWOProdNote.ProductionNoteId, pagingInfo),
                 ProdNoteFile.CodeProperty, ProdNoteFile.FileNameProperty);
            if (selectedFile != null)
            {

                var fullLocalPath = DownloadProdNoteFile(selectedFile);
                ShowPreviewWin(fullLocalPath, selectedFile.FileName);
            }
        }

        private string DownloadProdNoteFile(ProdNoteFile prodNoteFile)
        {
            // A missing name or path, or a null or empty download, each raise a validation error
            // before anything is written to disk.
            if (prodNoteFile.FileName.IsNullOrEmpty()) throw new Domain.Validation.ValidationException("文件名为空。".L10N());
            if (prodNoteFile.FilePath.IsNullOrEmpty()) throw new Domain.Validation.ValidationException("文件路径为空。".L10N());

            var service = AppRuntime.Service.Resolve<AttachmentController>();
            var content = service.FileDownload(prodNoteFile.FilePath, prodNoteFile.FileName);
            if (content == null || content.Length == 0) throw new Domain.Validation.ValidationException("文件下载失败，附件数据异常。".L10N());

            // Files go to a ProdNoteFile folder under the application's base directory, created on
            // first use. Every download overwrites the same tmp.pdf, whatever the source file's
            // name, so only one preview file exists at a time.
            string localPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"ProdNoteFile");
            if (!Directory.Exists(localPath)) Directory.CreateDirectory(localPath);

            var fullLocalPath = Path.Combine(localPath, @"tmp.pdf");
            var file = new FileStream(fullLocalPath, FileMode.Create);
            file.Write(content, 0, content.Length);
            file.Close();

            return fullLocalPath;
        }

        /// <summary>
        /// 仅能查看.pdf文件
        /// </summary>
        /// <param name="fullLocalPath"></param>
        /// <param name="fileName"></param>
        private void ShowPreviewWin(string fullLocalPath, string fileName)
        {
            var ctl = new PdfFilePreviewCtl();
            // The document is opened before the dialog is shown, which relies on
            // DownloadProdNoteFile having already written and closed the file.
            ctl.pdfViewerCtl.OpenDocument(fullLocalPath);
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), ctl, w =>
            {
                w.Title = "通知单文件 - ".L10N() + fileName;
                w.Height = 800;
                w.Width = 1200;
                w.MinHeight = 800;
                w.MinWidth = 1200;
                // With WindowStyle.None the window has no title bar or close box, and the default
                // commands are replaced by the single 关闭 command.
                w.WindowStyle = WindowStyle.None;
                w.Commands.Clear();
                w.Commands.Add("关闭");
                if (w is DialogContent dc)
                {
                    dc.Loaded += Dc_Loaded;
                    dc.ShowInTaskbar = false;
                }
            });
        }
        private void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            var dialogContent = sender as DialogContent;
            // Sets every SimpleButton in the dialog's XPFItemsControl to 120 by 50, the same sizes
            // used in the die-head dialog.
            var btns = dialogContent.GetLogicalChild<XPFItemsControl>();
            foreach (var item in btns.Items)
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

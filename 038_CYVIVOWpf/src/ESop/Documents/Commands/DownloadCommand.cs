/*
 * Opens the file behind the current list row. Files from the document platform are opened in a
 * browser preview after a login handshake. Word documents are saved to a path the user picks. Any
 * other file is cached in a temp folder and opened with the default program. Properties are read
 * by name through reflection, so each row type must expose FilePath and, depending on the branch
 * taken, SourceSystem, DocumentType, FileName, FileExtesion or Md5.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Utils;
using CYVIVO.Domain;
using CYVIVO.ESop.Documents;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Dashboard;
using CYVIVO.Wpf.ESOP.Common;
using Document = CYVIVO.ESop.Documents.Document;

namespace CYVIVO.Wpf.ESop.Documents.Commands
{
    [Command(ImageName = "FileEye", Label = "查看文件", ToolTip = "查看文件", GroupType = 30)]
    public class DownloadCommand : ListViewCommand
    {
        /// <summary>
        /// 下载文件
        /// </summary>
        public override bool CanExecute(ListLogicalView view)
        {
            // The command is available only for a saved row that has a file path. Rows with
            // PersistenceStatus.New always return false.
            if (view.Current == null) return false;
            var type = view.Current.GetType();
            var property = type.GetProperty("FilePath");
            var filePath = (string) property.GetValue(view.Current, null);

            return view.Current.PersistenceStatus != PersistenceStatus.New &&
                   !filePath.IsNullOrEmpty();
        }

        public override void Execute(ListLogicalView view)
        {
            var type = view.Current.GetType();
            if (type.GetProperty("SourceSystem")?.GetValue(view.Current, null) as SourceSystem? ==
                SourceSystem.DocPlatform)
            {
                // For the document platform branch, FilePath holds a file key, not a path, and
                // that key is passed to the preview URL.
                type.GetProperty("SourceSystem").GetValue(view.Current, null);
                var property = type.GetProperty("FilePath");
                var fileKey = (string) property.GetValue(view.Current, null);
                if (!fileKey.IsNullOrEmpty())
                {
                    var baseUrl = AppRuntime.Config.Get<string>("Doc:BaseUrl");
                    // The login URL is opened first. After a one-second wait, the preview URL is
                    // opened, and both go to the system's default URL handler.
                    LoginDocSystem(baseUrl);
                    Thread.Sleep(1000);
                    Process.Start(baseUrl + "previewopen?filekey=" + fileKey);
                }
            }
            else
            {
                var property = type.GetProperty("FilePath");
                var filePath = (string) property.GetValue(view.Current, null);

                // This branch is taken only when the row's type is exactly Document, the
                // DocumentType is Word and the path is not empty. Any other case falls through to
                // the open-in-place branch.
                if (type == typeof(Document) &&
                    type.GetProperty("DocumentType")
                        ?.GetValue(view.Current, null) as DocumentType? == DocumentType.Word &&
                    filePath.IsNotEmpty())
                {
                    var name =  type.GetProperty("FileName")?.GetValue(view.Current, null).ToString();
                    var extension =type.GetProperty("FileExtesion")?.GetValue(view.Current, null).ToString();

                    var saveFileDialog =
                        new SaveFileDialog
                        {
                            Title = "另存为",
                            FileName = name,
                            Filter = "所有文件|*.*",
                            DefaultExt = Path.GetExtension(extension) //设置文件类型
                        };

                    if (saveFileDialog.ShowDialog() == true)
                    {
                        var fileName = Path.GetFileName(filePath);
                        // The whole file arrives as one byte array from AttachmentController.
                        // FileMode.Create then overwrites any existing file at the chosen path.
                        var fileBytyes = AppRuntime.Service.Resolve<AttachmentController>().FileDownload(filePath, fileName);
                        var localFile = saveFileDialog.FileName;
                        using (var fs = new FileStream(localFile, FileMode.Create))
                        {
                            fs.Write(fileBytyes, 0, fileBytyes.Length);
                        }
                    }
                }
                else
                {
                    if (!filePath.IsNullOrEmpty())
                    {
                        var fileName = Path.GetFileName(filePath);
                        var localDir = AppRuntime.Service.Resolve<DocumentCollectionController>().GetESopDir();
                        // Files are cached under the system temp path in the subfolder named by
                        // GetESopDir. CreateDirectory makes the folder if it does not exist.
                        var tempFile = Path.Combine(Path.GetTempPath(), localDir);
                        Directory.CreateDirectory(tempFile);

                        var localFile = Path.Combine(tempFile, fileName);
                        // A cached copy is reused only when its computed hash equals the row's Md5
                        // value. A missing file or a mismatch leads to a new download.
                        if (File.Exists(localFile))
                        {
                            var md5 = FileHelper.ComputeHash(new FileInfo(localFile));
                            var str = type.GetProperty("Md5");
                            var md5Value = (string) str.GetValue(view.Current, null);
                            if (md5Value == md5)
                            {
                                Process.Start(localFile);

                                return;
                            }
                        }


                        // After the download, the file is opened at localFile, the path built from
                        // the same temp folder and file name.
                        DownloadHelper.FileDownload(filePath, tempFile);

                        Process.Start(localFile);
                    }
                }
            }
        }

        /// <summary>
        /// 登录用户
        /// </summary>
        /// <param name="baseUrl"></param>
        private void LoginDocSystem(string baseUrl)
        {
            // Returns early only when Identity reports that the user is not authenticated.
            if (AppRuntime.Identity?.IsAuthenticated == false) return;


            var identity = RF.GetById<CYVIVO.Resources.Employees.Employee>(AppRuntime.IdentityId);
            var userName = identity.Name;

            var interfaceUrl = baseUrl + "lgInterface?opr=getuserurl&p=YOUR_DOC_APP_ID&u=" + userName;
            var request = (HttpWebRequest) WebRequest.Create(interfaceUrl);
            request.Method = "GET";
            string sn;
            using (var response = (HttpWebResponse) request.GetResponse())
            {
                using (var sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
                {
                    // The whole response body, read as UTF-8, is used as the sn parameter of the
                    // login URL.
                    sn = sr.ReadToEnd();
                }
            }

            //ip:8091/lgInterface?opr=login&sn=
            var loginUrl = baseUrl + "lgInterface?opr=login&sn=" + sn;

            Process.Start(loginUrl);
        }
    }
}

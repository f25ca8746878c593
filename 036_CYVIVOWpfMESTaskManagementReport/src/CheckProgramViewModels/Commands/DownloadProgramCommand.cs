/*
 * List-view command that downloads the program file of one selected BOM row from FTP to the user's
 * desktop. CanExecute enables it only when exactly one entity is selected and every selected BOM
 * row has a program file name. Execute shows a small Windows Forms loading window and picks an
 * unused file name on the desktop. It then gets the FTP settings from ProgramfileController and
 * streams the file through DownloadStreamAsync, which builds the address with GetFtpUrl.
 * Afterwards it reports the download to the controller and marks the row confirmed and not red.
 * Any exception becomes an error message, and the finally block closes the loading window.
 */
using CYVIVO.MES.Programfiles.ViewModels;
using CYVIVO.Services;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Xpf.Grid;
using System.Windows.Media;
using CYVIVO.Wpf;
using CYVIVO.MES.Programfiles;
using MessageBox = System.Windows.MessageBox;


namespace CYVIVO.Wpf.MES.TaskManagement.Reports.CheckProgramViewModels.Commands
{
    [Command(ImageName = "ArrowWithCircleDown", Label = "下载程序", ToolTip = "下载程序", GroupType = CommandGroupType.Data)]
    public class DownloadProgramCommand : Wpf.Command.ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            // 获取所有选中的 CheckProgramBomViewModel
            var selectedItems = view.SelectedEntities
                .OfType<CheckProgramBomViewModel>()
                .ToList();

            // 判断视图中是否有满足条件的行
            if (view.SelectedEntities.Count == 1 && selectedItems.All(p => !string.IsNullOrEmpty(p.ProgramfileName)))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// As async void, the method returns to its caller at the first await that does not
        /// complete at once. The loading window stays open until the finally block runs.
        /// </summary>
        public override async void Execute(ListLogicalView view)
        {
            var model = view.SelectedEntities
                .OfType<CheckProgramBomViewModel>()
                .FirstOrDefault();

            if (model == null) return;

            // 显示加载窗口
            var loadingForm = new System.Windows.Forms.Form
            {
                Width = 300,
                Height = 150,
                FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle,
                StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen,
                TopMost = true
            };
            var label = new System.Windows.Forms.Label
            {
                Text = "正在下载，请稍候...".L10N(),
                Dock = System.Windows.Forms.DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter
            };
            loadingForm.Controls.Add(label);
            // DoEvents lets the new form paint before the work below continues on the UI thread.
            loadingForm.Show();
            System.Windows.Forms.Application.DoEvents();

            try
            {
                // If FilePath or ProgramfileName is empty, nothing is downloaded and no message is
                // shown. The loading window just opens and closes.
                if (model.FilePath.IsNotEmpty() && model.ProgramfileName.IsNotEmpty())
                {
                    // 建议写固定桌面路径
                    var desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    // 获取文件名和扩展名
                    string fileName = model.ProgramfileName;
                    string name = Path.GetFileNameWithoutExtension(fileName);
                    string ext = Path.GetExtension(fileName);
                    // Existing files are never overwritten. For prog.nc, if that file exists the
                    // loop tries prog_1.nc, then prog_2.nc, and so on until a name is free.
                    string savePath = Path.Combine(desktop, fileName);
                    int counter = 1;

                    while (File.Exists(savePath))
                    {
                        savePath = Path.Combine(desktop, $"{name}_{counter}{ext}");
                        counter++;
                    }
                    var service = AppRuntime.Service.Resolve<ProgramfileController>();
                    var ftp = service.GetFtpData();
                    // The blocking FTP request runs on a worker thread through Task.Run. The
                    // response is then copied asynchronously into the new desktop file, and both
                    // using blocks dispose their streams.
                    using (Stream stream = await Task.Run(() => DownloadStreamAsync(model.FilePath, model.ProgramfileName,ftp.Url,ftp.User,ftp.Password)))
                    using (FileStream fileStream = File.Create(savePath))
                    {
                        await stream.CopyToAsync(fileStream);
                    }
                    // The controller is told about the download only after the file is fully
                    // written. A failure earlier leaves the row's status and highlight unchanged,
                    // although a partly written file may remain.
                    service.DownloadProgram(model);
                    model.ConfirmStatus = ConfirmStatus.Confirm;
                    model.IsHighlightRed = false;
                    TableView tableView = ((GridControl)view.Control).View as TableView;
                    var conditionItemCode = SetFormatCondition("ItemCode");
                    var conditionItemName = SetFormatCondition("ItemName");
                    var conditionSpecificationModel = SetFormatCondition("SpecificationModel");
                    var conditionProgramfileName = SetFormatCondition("ProgramfileName");
                    var conditionConfirmStatus = SetFormatCondition("ConfirmStatus");

                    tableView.FormatConditions.Add(conditionItemCode);
                    tableView.FormatConditions.Add(conditionItemName);
                    tableView.FormatConditions.Add(conditionSpecificationModel);
                    tableView.FormatConditions.Add(conditionProgramfileName);
                    tableView.FormatConditions.Add(conditionConfirmStatus);
                    ClientRuntime.MessageService.ShowInstantMessage("下载成功".L10N(), "操作提示".L10N());
                }


            }
            catch (Exception ex)
            {

                // If the FTP request failed, ex is the wrapper thrown by DownloadStreamAsync, so
                // the message contains the remote path and file name.
                string errMsg = ("下载失败：" + ex.Message).L10N();
                Wpf.ClientRuntime.MessageService.ShowError(errMsg);
            }
            finally
            {
                // 关闭loading窗口
                loadingForm.Close();
                loadingForm.Dispose();
            }

        }
        /// <summary>
        /// Opens a binary, passive-mode FTP download and returns the response stream, which the
        /// caller disposes. Any failure while building the request or getting the response is
        /// thrown again, wrapped with the remote path and file name, with the original as its inner
        /// exception.
        /// </summary>
        private Stream DownloadStreamAsync(string filePath, string fileName, string url, string user, string password)
        {
            try
            {
                var cninnfo = (FtpWebRequest)WebRequest.Create(GetFtpUrl(filePath, fileName, url));
                cninnfo.Credentials = new NetworkCredential(user, password);
                cninnfo.Method = WebRequestMethods.Ftp.DownloadFile;
                cninnfo.UseBinary = true;
                //禁止ftp连接对后续请求重用
                cninnfo.KeepAlive = false;
                // Both timeouts are in milliseconds, so a slow transfer can block the worker
                // thread for up to 20 minutes per wait.
                cninnfo.Timeout = 1200000;// 1200秒
                cninnfo.ReadWriteTimeout = 1200000;
                //使用被动模式
                cninnfo.UsePassive = true;
                // GetResponse blocks the calling thread until the server answers or the timeout
                // above runs out.
                FtpWebResponse rpd = (FtpWebResponse)cninnfo.GetResponse();
                return rpd.GetResponseStream();
            }
            catch (Exception ex)
            {
                throw new Exception("FTP文件下载失败: " + filePath + "/" + fileName, ex);
            }
        }


        private string GetFtpUrl(string filePath, string fileName, string baseUrl)
        {
            // 确保 baseUrl 以 ftp:// 开头，并以 / 结尾
            if (!baseUrl.StartsWith("ftp://"))
                baseUrl = "ftp://" + baseUrl;
            if (!baseUrl.EndsWith("/"))
                baseUrl += "/";

            // 去除 filePath 开头的斜杠
            filePath = (filePath ?? "").TrimStart('/');

            // 如果 filePath 为空，直接拼接文件名
            if (string.IsNullOrEmpty(filePath))
                return baseUrl + (fileName ?? "");

            // 组合 FTP 完整 URL
            return baseUrl + filePath + "/" + (fileName ?? "");
        }
        /// <summary>
        /// 设置红色字体
        /// </summary>
        /// <param name="fieldName">字段名</param>
        private FormatCondition SetFormatCondition(string fieldName)
        {
            // Same rule as in the other two copies: red text in this column only while the row's
            // IsHighlightRed is true.
            var condition = new FormatCondition
            {
                FieldName = fieldName,
                ValueRule = DevExpress.Xpf.Core.ConditionalFormatting.ConditionRule.Expression,
                Expression = "[IsHighlightRed] == true",
                ApplyToRow = false,
                Format = new DevExpress.Xpf.Core.ConditionalFormatting.Format
                {
                    Foreground = Brushes.Red
                }
            };
            return condition;
        }
    }
}

/*
 * Supports BarTender label templates (.btw): it copies an embedded blank template to disk, starts
 * the BarTender executable to design or print a template, and finds that executable from a saved
 * setting or a file dialog. ShowDesigner and Print both call ValidateFilePath and GetBarTenderPath
 * before starting a process, and Print also writes the data file through GenerateDataFile first.
 * Both subscribe to Exited with EnableRaisingEvents set, so the caller's callback runs on the UI
 * thread after BarTender closes. Settings.Default.BarTender is state shared by GetBarTenderPath
 * and ValidationBartenderExe, which both read, write and save it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Collections.Generic;
using CYVIVO.Common.Prints;
using CYVIVO;
using CYVIVO.Domain.Validation;
using Microsoft.Win32;
using CYVIVO.Common.Properties;

namespace CYVIVO.Wpf.Common.Prints
{
    public class BarTenderReport : Report
    {
        /// <summary>
        /// Report lookups by extension, such as ReportFactory.GetReportByExtension, match against
        /// this value.
        /// </summary>
        public override string Extension { get { return ".btw"; } }

        public override string GenerateNewTemplate(IPrintable printable, string fileName)
        {
            // The name must equal the embedded resource's fully qualified manifest name; if it
            // does not, the stream is null and the exception below is thrown.
            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CYVIVO.Wpf.Common.Prints.Reports.Template.btw");

            if (stream == null) throw new ValidationException("未找到空白模板".L10N());

            // A new template always gets version 0 and is placed in the folder returned by the
            // base class's GetPath.
            var path = Path.Combine(GetPath(), GetFileNameWithVersion(fileName, 0));

            // The whole resource is held in memory at once, sized from the stream length.
            var buffer = new byte[stream.Length];

            stream.Read(buffer, 0, buffer.Length);

            // FileMode.Create overwrites any existing file at this path.
            using (var fileStream = new FileStream(path, FileMode.Create))
            {
                fileStream.Write(buffer, 0, buffer.Length);
                fileStream.Flush();
            }

            stream.Close();

            return path;
        }

        public override void ShowDesigner(string filePath, Action completeCallBack)
        {
            ValidateFilePath(filePath);
            var barTenderPath = GetBarTenderPath();

            var process = new Process();

            // Exited is only raised when this is set, so without it the upload question would
            // never be asked.
            process.EnableRaisingEvents = true;

            process.Exited += (s,e)=>{
                // Exited is raised off the UI thread, so the question dialog is marshalled to the
                // application dispatcher; completeCallBack runs only if the user answers yes.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ClientRuntime.MessageService.AskQuestion("是否上传设计文档".L10N(), null))
                    {
                        completeCallBack();
                    }
                });
            };

            // The path is wrapped in quotes so that a path containing spaces stays one argument.
            var argument = string.Format("/F=\"{0}\"", filePath);

            // Here the executable path is quoted by hand, unlike in Print, which passes it bare.
            var startInfo = new ProcessStartInfo()
            {
                FileName = "\""+barTenderPath + "\"",
                Arguments = argument,
            };

            process.StartInfo = startInfo;

            try
            {
                process.Start();
            }
            catch (Exception ex)
            {
                // Any start failure, such as a missing executable, reaches the caller as a
                // ValidationException with the original message.
                throw new ValidationException(ex.Message);
            }
        }

        /// <summary>
        /// With no saved path, it asks for an .exe, saves it and checks it; if the dialog is
        /// cancelled the empty setting is returned. With a saved path, it throws if that file no
        /// longer exists.
        /// </summary>
        protected virtual string GetBarTenderPath()
        {
            if (Settings.Default.BarTender.IsNullOrEmpty())
            {
                var dialog = new OpenFileDialog() { Title = "选择BarTender打印程序".L10N(), Filter = "BarTender程序文件|*.exe", };
                if (dialog.ShowDialog() == true)
                {
                    Settings.Default.BarTender = dialog.FileName;

                    if (!File.Exists(Settings.Default.BarTender))
                        throw new ValidationException("该路径找不到相应的Bartender打印程序，请重新配置路径".L10N());

                    Settings.Default.Save();

                    // A failed check clears the setting, so the recursive call opens the dialog
                    // again; its return value is discarded, and this call returns whatever the
                    // setting holds afterwards.
                    if (!ValidationBartenderExe())
                    {
                        GetBarTenderPath();
                    }
                }
            }
            else
            {
                if (!File.Exists(Settings.Default.BarTender))
                    throw new ValidationException("该路径找不到相应的Bartender打印程序，请重新配置路径".L10N());
            }

            return Settings.Default.BarTender;
        }

        /// <summary>
        /// Returns false for a blank setting, or for a path with no file-name part (for example one
        /// ending in a separator), and in that second case it also shows a message and clears and
        /// saves the setting.
        /// </summary>
        private bool ValidationBartenderExe()
        {
            if (Settings.Default.BarTender.IsNullOrWhiteSpace())
            {
                return false;
            }

            if (Path.GetFileName(Settings.Default.BarTender).IsNullOrWhiteSpace())
            {
                ClientRuntime.MessageService.ShowMessage("选择exe运行程序！", "提示".L10N());
                Settings.Default.BarTender = "";
                Settings.Default.Save();
                return false;
            }

            return true;
        }

        public override void Print(IPrintable printable, string filePath, string printerName, Func<IEnumerable<object>> datas, Action completeCallBack, short copies = 1)
        {
            ValidateFilePath(filePath);

            ValidatePrinter(printerName);

            var barTenderPath = GetBarTenderPath();

            // Reached when the user cancels the dialog and no path was saved before.
            if (barTenderPath.IsNullOrEmpty()) throw new ValidationException("未找到：{0} 的路径".L10nFormat("bartend.exe"));

            // The data delegate is evaluated once, and the data file is written before BarTender
            // starts so that the print job can read it.
            GenerateDataFile(printable, datas());

            // The dialog and the process are created on the main thread because the dialog is a UI
            // element.
            ClientRuntime.MainThread.InvokeIfRequired(() =>
            {
                var dialog = new WaitingDialog();

                var process = new Process();

                process.EnableRaisingEvents = true;

                process.Exited += (s, e) =>
                {
                    // Exited is raised off the UI thread, so closing the dialog and running the
                    // callback go through the dialog's dispatcher.
                    dialog.Dispatcher.Invoke(() =>
                    {
                        dialog.Close();
                        completeCallBack();
                    });
                };

                // For example, file C:\t\a.btw, printer P1 and copies 2 give /AF="C:\t\a.btw"
                // /PRN="P1" /P /X /C=2.
                var argument = string.Format("/AF=\"{0}\" /PRN=\"{1}\" /P /X /C={2}", filePath, printerName, copies);

                var startInfo = new ProcessStartInfo()
                {
                    FileName = barTenderPath,
                    Arguments = argument,
                };

                process.StartInfo = startInfo;

                process.Start();

                // ShowDialog blocks inside the invoke until the Exited handler closes the dialog.
                dialog.ShowDialog();
            });
        }
    }
}

/*
 * Runs BarTender print jobs from a template file and a data file. PrintByBarTender starts a
 * throwaway engine for each call. PrintByBarTenderCached reuses the calling thread's engine from
 * BarTenderEngineCache. Both delegate to PrintWithEngine, which opens the format, sets the printer
 * and data source, prints, logs any failure messages and closes the format without saving.
 */
using Seagull.BarTender.Print;
using static CYVIVO.AppRuntime;
using CYVIVO.Domain;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WOSecuritys;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CYVIVO.Wpf.MES.Security
{
    public partial class PrintTemplateHelper
    {
        public static bool PrintByBarTender(string filePath, string dataPath, string printerName)
        {
            // The using block disposes the engine even when PrintWithEngine throws, although Stop
            // is skipped in that case.
            using (var btEngine = new Engine(true))
            {
                btEngine.Start();
                var isSuccess = PrintWithEngine(btEngine, filePath, dataPath, printerName);
                btEngine.Stop();
                return isSuccess;
            }
        }

        /// <summary>
        /// 使用当前线程缓存的 BarTender 引擎打印：避免 Start/Stop 重启引擎；
        /// 引擎异常时重置缓存并抛出，下次调用惰性重建。
        /// 注意：引擎线程私有 —— 调用方与引擎须在同一线程。
        /// </summary>
        public static bool PrintByBarTenderCached(string filePath, string dataPath, string printerName)
        {
            var btEngine = BarTenderEngineCache.Get();
            bool isSuccess;
            try
            {
                // Only an exception resets the cached engine. A false result from a print the
                // engine reported as failed keeps the engine for the next call.
                isSuccess = PrintWithEngine(btEngine, filePath, dataPath, printerName);
            }
            catch
            {
                // 引擎可能已失效：释放后由下次调用惰性重建
                BarTenderEngineCache.Reset();
                throw;
            }

            if (!isSuccess)
            {
                Logger.Error($"[BarTender] 打印失败：打印机={printerName}，模板={Path.GetFileName(filePath)}");
            }
            return isSuccess;
        }

        private static bool PrintWithEngine(Engine btEngine, string filePath, string dataPath, string printerName)
        {
            LabelFormatDocument? btFormat = null;
            try
            {
                btFormat = btEngine.Documents.Open(filePath);
                btFormat.PrintSetup.PrinterName = printerName;
                foreach (var dataSource in btFormat.DatabaseConnections)
                {
                    // Each text-file database connection is pointed at dataPath, so the template
                    // reads this job's data rather than the path saved in the file.
                    if (dataSource is Seagull.BarTender.Print.Database.TextFile tf)
                        tf.FileName = dataPath;
                }

                // The returned format replaces `btFormat`, so the finally block closes whichever
                // format is current after this call.
                btFormat = PullDataFromCsv(dataPath, btFormat);
                Seagull.BarTender.Print.Messages messages;
                var result = btFormat.Print("BarTender打印作业", out messages);
                // Result.Success == 0
                if (result != Result.Success)
                {
                    // Engine messages are joined with a full-width semicolon, for example
                    // "msgA；msgB；", and written to both the debug output and the logger.
                    var reason = new System.Text.StringBuilder();
                    if (messages != null)
                    {
                        foreach (var msg in messages)
                            reason.Append(msg.Text).Append('；');
                    }
                    var msg_ = $"[BarTender] 打印{result}：打印机={printerName}，{reason}";
                    System.Diagnostics.Debug.WriteLine(msg_);
                    Logger.Error(msg_);
                    return false;
                }
                return true;
            }
            finally
            {
                if (btFormat != null)
                {
                    // Open 打开的模板文件句柄必须显式关闭，否则模板文件会一直被占用
                    try { btFormat.Close(SaveOptions.DoNotSaveChanges); }
                    catch (Exception ex)
                    {
                        // A failed close is only logged, so it cannot hide the print result or an
                        // exception already in flight.
                        Logger.Warn($"[BarTender] 关闭模板失败：{Path.GetFileName(filePath)}，{ex.Message}");
                    }
                }
            }
        }

    }
}

using Seagull.BarTender.Print;
using CYVIVO.AppRuntime;
using CYVIVO.Domain;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.Statistics.QualityStatistics;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Wpf.MES.Statistics.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace CYVIVO.Wpf.MES.Security
{
    public class PrintTemplateHelper
    {
        /// <summary>
        /// Files other than .btw are treated as Stimulsoft XML and may be rewritten in place. The
        /// result is always false.
        /// </summary>
        public static bool SupplementPrintTemplate(string filePath, char separator = '|')
        {
            var isUpdate = false;
            if (!Path.GetExtension(filePath).Equals(".btw", StringComparison.OrdinalIgnoreCase))
            {
                PrintByXml(filePath, separator);
            }
            return isUpdate;
        }

        private static void PrintByXml(string filePath, char separator = '|')
        {
            var doc = XDocument.Load(filePath);
            // A data source is added only when the first Databases element exists and is empty.
            // Templates that already define one are left untouched, so repeat calls write the file
            // at most once.
            var databaseElement = doc.Descendants("Databases").FirstOrDefault();
            if (databaseElement != null && databaseElement.Elements().Count() == 0)
            {
                // The added source is a Stimulsoft CSV database named data that uses the caller's
                // separator. The data file must be split with the same character.
                var data = new XElement("data", new XAttribute("Ref", "-1"), new XAttribute("type", "Stimulsoft.Report.Dictionary.StiCsvDatabase"), new XAttribute("isKey", "true"), new XElement("Alias", "data"), new XElement("Key"), new XElement("Name", "data"),
                    new XElement("PathData", @"E:\...\Templates"),
                    new XElement("Separator", separator));

                databaseElement.Add(data);
                // count is kept at 1 to match the single child just added.
                databaseElement.SetAttributeValue("count", "1");
                doc.Save(filePath);
            }
        }

        public static bool PrintByBarTender(string filePath, string dataPath, string printerName)
        {
            // Starts and stops an engine on every call. If printing throws, Stop is skipped, but
            // the using block still disposes the engine.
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
                isSuccess = PrintWithEngine(btEngine, filePath, dataPath, printerName);
            }
            catch
            {
                // 引擎可能已失效：释放后由下次调用惰性重建
                BarTenderEngineCache.Reset();
                throw;
            }

            // A false result leaves the cached engine in place. Only an exception resets it.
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
                // Text-file connections in the template are pointed at the given data file. Other
                // connection types are left unchanged.
                foreach (var dataSource in btFormat.DatabaseConnections)
                {
                    if (dataSource is Seagull.BarTender.Print.Database.TextFile tf)
                        tf.FileName = dataPath;
                }

                // Substrings are also filled directly from the CSV by header name.
                btFormat = PullDataFromCsv(dataPath, btFormat);
                Messages messages;
                var result = btFormat.Print("BarTender打印作业", out messages);
                // Result.Success == 0
                if (result != Result.Success)
                {
                    // Engine messages are joined into the log line so the cause of a failed job is
                    // recorded. Failure is reported as false, not thrown.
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
                        Logger.Warn($"[BarTender] 关闭模板失败：{Path.GetFileName(filePath)}，{ex.Message}");
                    }
                }
            }
        }

        /// <summary>
        /// 从csv数据文件取数，按表头名填充模板中同名的子字符串
        /// </summary>
        private static LabelFormatDocument PullDataFromCsv(string dataPath, LabelFormatDocument format)
        {
            var lines = File.ReadAllLines(dataPath);
            var header = lines[0].Split('|');
            var hashtable = new System.Collections.Generic.Dictionary<string, string>();
            for (int i = 1; i < lines.Length; i++)
            {
                var values = lines[i].Split('|');
                // Short rows set only the columns they have. Values beyond the header length are
                // ignored.
                for (int j = 0; j < header.Length && j < values.Length; j++)
                {
                    hashtable[header[j]] = values[j];
                }
            }
            foreach (SubString subString in format.SubStrings)
            {
                // Substrings with no matching header keep the template's own value.
                if (subString != null && hashtable.TryGetValue(subString.Name, out var value))
                {
                    subString.Value = value;
                }
            }
            return format;
        }
    }
}

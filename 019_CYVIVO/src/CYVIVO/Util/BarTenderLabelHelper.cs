/*
 * Prepares and renders BarTender label data. GenerationCsvFile writes the printable's header and
 * rows to data.csv in a fresh folder from GetPath, with optional column overrides applied by
 * BatchUpdateValues. ExportLabelToImage posts a template and such a data file to a print service
 * and returns the Base64 image from its JSON reply. BatchUpdateValues splits on '|', so overrides
 * hit the right columns only when the printable's separator is '|'.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using CYVIVO.Common.Prints;
using System.Collections.Generic;

namespace CYVIVO.Util
{
    /// <summary>
    /// BarTender
    /// </summary>
    public class BarTenderLabelHelper
    {
        /// <summary>
        /// 导出图片
        /// </summary>
        /// <param name="postUrl"></param>
        /// <param name="filePath"></param>
        /// <param name="dataPath"></param>
        /// <returns></returns>
        public static string ExportLabelToImage(string postUrl, string filePath, string dataPath)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                using (MultipartFormDataContent formData = new MultipartFormDataContent())
                {
                    // 添加 BTW 文件
                    using (FileStream btwFile = File.OpenRead(filePath))
                    {
                        // The template goes under the form field "btwfile" and the data under
                        // "csvfile". Both streams stay open while the request is sent and read,
                        // because that happens inside their using blocks.
                        formData.Add(new StreamContent(btwFile), "btwfile", Path.GetFileName(filePath));

                        // 添加数据文件
                        using (FileStream dataFile = File.OpenRead(dataPath))
                        {
                            formData.Add(new StreamContent(dataFile), "csvfile", Path.GetFileName(dataPath));

                            // Blocks on the async calls with .Result. The reply must be JSON, or
                            // JObject.Parse throws.
                            HttpResponseMessage response = httpClient.PostAsync(postUrl, formData).Result;
                            string content = response.Content.ReadAsStringAsync().Result;
                            var json = JObject.Parse(content);
                            // Returns null when the reply has no Base64Image property.
                            return json["Base64Image"]?.ToString();
                        }
                    }
                }
            }
        }

        public static string GenerationCsvFile(IPrintable printable, IEnumerable<object> datas, Action<Dictionary<string, string>> action = null)
        {
            if (printable == null)
            {
                throw new ArgumentNullException(nameof(printable));
            }
            if (datas == null)
            {
                throw new ArgumentNullException(nameof(datas));
            }
            string body = string.Empty;
            var keys = printable.GetPropertys(null);
            foreach (var data in datas)
            {
                body += printable.ConverterData(data);
                body = body.TrimEnd(printable.Separator);
                body += "\n";
            }
            var header = string.Empty;
            keys.ForEach(d =>
            {
                header += d + printable.Separator;
            });
            header = header.TrimEnd(printable.Separator);
            header += "\n";

            var updates = new Dictionary<string, string>();
                // The caller fills this dictionary with column-name and value pairs, and each
                // value overwrites that column in every row.
                action?.Invoke(updates);
            // Only the body is rewritten, and the header is written unchanged in front of it. The
            // rewritten body has no trailing newline.
            body = BatchUpdateValues(header, body, updates);
            var path = GetPath();

            string filePath = Path.Combine(path, "data.csv");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            File.WriteAllText(filePath, header + body, Encoding.UTF8);

            return filePath;
        }

        public static string GetPath()
        {
            // Each call makes a new folder under the app's Templates directory, grouped by today's
            // date and named by a GUID, so separate exports do not overwrite each other's
            // data.csv.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", DateTime.Today.ToString("yyyy-MM-dd"), Guid.NewGuid().ToString("N"));
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public static string BatchUpdateValues(string header, string values, Dictionary<string, string> updates)
        {
            // Example: header "Code|Name|Qty", body "A1|Bolt|5\nA2|Nut|8" and updates {"name":
            // "Washer"} match column 1 case-insensitively, giving "A1|Washer|5\nA2|Washer|8".
            // Trimming drops the final newline so that no empty row is produced.
            string[] keys = header.Trim().Split('|');
            string[] rows = values.Trim().Split('\n');

            for (int r = 0; r < rows.Length; r++)
            {
                string[] items = rows[r].Split('|');
                foreach (var update in updates)
                {
                    int index = -1;
                    for (int i = 0; i < keys.Length; i++)
                    {
                        if (keys[i].Equals(update.Key, StringComparison.OrdinalIgnoreCase))
                        {
                            index = i;
                            break;
                        }
                    }
                    if (index != -1)
                    {
                        if (index >= items.Length)
                        {
                            // A short row is padded up to the target column. The new slots are
                            // null and join as empty text.
                            Array.Resize(ref items, index + 1);
                        }
                        items[index] = update.Value;
                    }
                }
                rows[r] = string.Join("|", items);
            }

            return string.Join("\n", rows);
        }
    }
}

/*
 * Stores the operator's manual order of inspection items, keyed by work-order model or item plus
 * process, in a JSON file beside the serial-port settings. Callers build the dimension key with
 * BuildKey and the item keys with BuildItemKey. Load returns an empty object when the file is
 * missing or unreadable. GetOrder merges the stored order with the items present now, SetOrder
 * replaces the order in memory, and Save writes the whole object to the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.Wpf.MES.TaskManagement.Reports;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    #region 串口配置

    /// <summary>
    /// 数据项顺序配置（与串口配置共用同一配置文件夹）
    /// 报文不传顺序、也不传设备类型，必须按「工单物料 + 工序 + 项目类别 + 项目名称」的组合维度记忆各自的顺序。
    /// 同一设备只要工单/物料/工序不同，每种组合都独立一套顺序，互不牵连。
    /// </summary>
    public class InspectionItemOrderSettings
    {
        private const string FileName = "InspectionItemOrder.json";

        /// <summary>配置文件完整路径（与串口配置同目录）</summary>
        public static string FilePath
        {
            get
            {
                // The folder comes from the serial-port settings path, so moving that file also
                // moves this one.
                string folder = Path.GetDirectoryName(InspectionSerialPortSettings.FilePath);
                return Path.Combine(folder, FileName);
            }
        }

        /// <summary>
        /// 顺序映射：key = 工单物料 + 工序（见 BuildKey），value = 该维度下已记忆的数据项标识列表（见 BuildItemKey）
        /// </summary>
        public Dictionary<string, List<string>> Orders { get; set; }

        public InspectionItemOrderSettings()
        {
            this.Orders = new Dictionary<string, List<string>>();
        }

        /// <summary>构造【工单物料 + 工序】维度的键</summary>
        public static string BuildKey(double? modelId, double? itemId, double? processId)
        {
            // A positive modelId wins over itemId. For example, (12, 7, 3) gives "M12|P3", and
            // (null, 7, null) gives "I7|P0". A modelId of 0 falls back to the item.
            string source = (modelId != null && modelId.Value > 0) ? ("M" + modelId.Value) : ("I" + (itemId ?? 0));
            return source + "|P" + (processId ?? 0);
        }

        /// <summary>构造数据项的唯一标识（项目类别 + 分隔符 + 项目名称）</summary>
        public static string BuildItemKey(string category, string name)
        {
            // A null part becomes empty, so ("Visual", null) gives "Visual|".
            return (category ?? String.Empty) + "|" + (name ?? String.Empty);
        }

        /// <summary>从配置目录加载，没有或损坏则返回空配置</summary>
        public static InspectionItemOrderSettings Load()
        {
            // Any failure, including an I/O error or malformed JSON, yields empty settings. A
            // damaged file is therefore ignored, and the next Save overwrites it.
            try
            {
                string path = InspectionItemOrderSettings.FilePath;
                if (!File.Exists(path))
                    return new InspectionItemOrderSettings();

                string json = File.ReadAllText(path);
                var settings = JsonConvert.DeserializeObject<InspectionItemOrderSettings>(json);
                if (settings == null)
                    return new InspectionItemOrderSettings();
                // JSON with a null or missing Orders value leaves the dictionary null. It is
                // replaced so that GetOrder and SetOrder can index it.
                if (settings.Orders == null)
                    settings.Orders = new Dictionary<string, List<string>>();
                return settings;
            }
            catch (Exception)
            {
                return new InspectionItemOrderSettings();
            }
        }

        /// <summary>保存到配置目录</summary>
        public void Save()
        {
            string path = InspectionItemOrderSettings.FilePath;
            string folder = Path.GetDirectoryName(path);
            // Save catches nothing, so I/O errors from creating the folder or writing the file
            // reach the caller.
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        /// <summary>
        /// 取得某维度当前的顺序：以已记忆的顺序为基础，与当前批次合并
        /// （已记忆但当前批次没有的项丢弃、当前批次新增的项追加在末尾）。无记忆时直接按当前批次原样返回。
        /// </summary>
        public List<string> GetOrder(string key, IList<string> currentItemKeys)
        {
            List<string> saved;
            // With no stored order, or an empty one, a copy of the current list is returned in its
            // given order.
            if (!this.Orders.TryGetValue(key, out saved) || saved == null || saved.Count == 0)
                return new List<string>(currentItemKeys);

            var existed = new HashSet<string>(currentItemKeys);
            // Example: stored [B, X, A] and current [A, B, C]. X is dropped, giving [B, A], and
            // the new C is appended, giving [B, A, C]. Distinct removes repeats in the stored
            // list.
            var result = saved.Where(k => existed.Contains(k)).Distinct().ToList();
            result.AddRange(currentItemKeys.Where(k => !result.Contains(k)));
            return result;
        }

        /// <summary>记录某维度下数据项的人工顺序</summary>
        public void SetOrder(string key, IEnumerable<string> itemKeys)
        {
            // This overwrites the whole list for the key in memory only; it does not persist until
            // Save is called.
            this.Orders[key] = itemKeys.ToList();
        }
    }

    #endregion
}

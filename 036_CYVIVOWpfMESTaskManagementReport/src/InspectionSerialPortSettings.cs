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
    /// 检测仪器串口配置（该配置属于电脑而非工单数据，持久化到本机公共应用数据目录，实现上位机内独立配置）
    /// </summary>
    public class InspectionSerialPortSettings
    {
        /// <summary>
        /// This folder under the common application data directory is shared with
        /// InspectionItemOrderSettings.
        /// </summary>
        private const string FolderName = "SMOM";
        private const string FileName = "InspectionSerialPort.json";

        /// <summary>配置文件完整路径（公共应用数据目录下，当前机器上所有用户共享）</summary>
        public static string FilePath
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), FolderName);
                return Path.Combine(folder, FileName);
            }
        }

        /// <summary>串口号，如 COM3</summary>
        public string PortName { get; set; }

        /// <summary>波特率</summary>
        public int BaudRate { get; set; }

        /// <summary>数据位</summary>
        public int DataBits { get; set; }

        /// <summary>校验位</summary>
        public SerialParity Parity { get; set; }

        /// <summary>停止位</summary>
        public SerialStopBits StopBits { get; set; }

        /// <summary>握手（流控）</summary>
        public SerialHandshake Handshake { get; set; }

        /// <summary>
        /// Defaults are COM3, 9600 baud, 8 data bits, no parity, one stop bit and no handshake.
        /// Normalize falls back to these field by field.
        /// </summary>
        public InspectionSerialPortSettings()
        {
            this.PortName = "COM3";
            this.BaudRate = 9600;
            this.DataBits = 8;
            this.Parity = SerialParity.None;
            this.StopBits = SerialStopBits.One;
            this.Handshake = SerialHandshake.None;
        }

        /// <summary>从配置目录加载配置，没有或损坏则返回默认值</summary>
        public static InspectionSerialPortSettings Load()
        {
            try
            {
                string path = InspectionSerialPortSettings.FilePath;
                if (!File.Exists(path))
                    return new InspectionSerialPortSettings();

                string json = File.ReadAllText(path);
                var settings = JsonConvert.DeserializeObject<InspectionSerialPortSettings>(json);
                // Json.NET builds the object through the parameterless constructor, so fields
                // absent from the file keep their defaults. A file holding only "null"
                // deserializes to null and also yields defaults.
                return settings == null ? new InspectionSerialPortSettings() : settings.Normalize();
            }
            catch (Exception)
            {
                // Any read or parse error gives defaults silently. Save, by contrast, lets IO
                // errors reach the caller.
                return new InspectionSerialPortSettings();
            }
        }

        /// <summary>保存配置到配置目录</summary>
        public void Save()
        {
            string path = InspectionSerialPortSettings.FilePath;
            string folder = Path.GetDirectoryName(path);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            string json = JsonConvert.SerializeObject(this, Formatting.Indented);
            // Overwrites the whole file.
            File.WriteAllText(path, json);
        }

        /// <summary>确保取值落在合法范围内，非法值回退到默认值</summary>
        private InspectionSerialPortSettings Normalize()
        {
            var defaults = new InspectionSerialPortSettings();
            if (String.IsNullOrWhiteSpace(this.PortName))
                this.PortName = defaults.PortName;
            if (this.BaudRate <= 0)
                this.BaudRate = defaults.BaudRate;
            // 5 to 8 is the data-bit range SerialPort accepts.
            if (this.DataBits < 5 || this.DataBits > 8)
                this.DataBits = defaults.DataBits;
            // Json.NET accepts plain numbers for enums, so a value outside the declared members
            // can arrive here.
            if (!Enum.IsDefined(typeof(SerialParity), this.Parity))
                this.Parity = defaults.Parity;
            if (!Enum.IsDefined(typeof(SerialStopBits), this.StopBits))
                this.StopBits = defaults.StopBits;
            if (!Enum.IsDefined(typeof(SerialHandshake), this.Handshake))
                this.Handshake = defaults.Handshake;
            return this;
        }
    }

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
            // A positive model id takes precedence over the item id. Example: (12, 7, 5) gives
            // "M12|P5"; (null, 7, null) gives "I7|P0".
            string source = (modelId != null && modelId.Value > 0) ? ("M" + modelId.Value) : ("I" + (itemId ?? 0));
            return source + "|P" + (processId ?? 0);
        }

        /// <summary>构造数据项的唯一标识（项目类别 + 分隔符 + 项目名称）</summary>
        public static string BuildItemKey(string category, string name)
        {
            // Nulls become empty strings. ("Size", "Length") gives "Size|Length", and (null, "A")
            // gives the same key as ("", "A").
            return (category ?? String.Empty) + "|" + (name ?? String.Empty);
        }

        /// <summary>从配置目录加载，没有或损坏则返回空配置</summary>
        public static InspectionItemOrderSettings Load()
        {
            try
            {
                string path = InspectionItemOrderSettings.FilePath;
                if (!File.Exists(path))
                    return new InspectionItemOrderSettings();

                string json = File.ReadAllText(path);
                var settings = JsonConvert.DeserializeObject<InspectionItemOrderSettings>(json);
                if (settings == null)
                    return new InspectionItemOrderSettings();
                // A file with "Orders": null would otherwise leave callers indexing a null
                // dictionary.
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
            // Example: saved [A, B, C] and current [C, D, A] give [A, C, D]. An empty saved list
            // counts as no memory. The result is always a new list, never the stored one.
            List<string> saved;
            if (!this.Orders.TryGetValue(key, out saved) || saved == null || saved.Count == 0)
                return new List<string>(currentItemKeys);

            var existed = new HashSet<string>(currentItemKeys);
            var result = saved.Where(k => existed.Contains(k)).Distinct().ToList();
            result.AddRange(currentItemKeys.Where(k => !result.Contains(k)));
            return result;
        }

        /// <summary>记录某维度下数据项的人工顺序</summary>
        public void SetOrder(string key, IEnumerable<string> itemKeys)
        {
            // Stores a copy and replaces the previous order. Nothing is written to disk until
            // Save.
            this.Orders[key] = itemKeys.ToList();
        }
    }

    #endregion
}

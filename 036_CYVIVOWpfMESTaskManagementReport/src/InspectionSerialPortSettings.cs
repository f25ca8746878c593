/*
 * Holds the inspection instrument's serial port parameters and keeps them as indented JSON in a
 * SMOM folder under the common application data directory. The three enums share their numeric
 * values with System.IO.Ports Parity, StopBits and Handshake, so the listener can cast them
 * directly; SerialStopBits has no zero member. Load never throws: a missing, unreadable or null
 * file gives defaults, and a file that reads correctly goes through Normalize. Save writes the
 * current values and lets IO errors reach the caller.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 串口奇偶校验（与 System.IO.Ports.Parity 值对应，便于界面直接绑定枚举）
    /// </summary>
    public enum SerialParity
    {
        /// <summary>无校验 None</summary>
        [Label("无校验 None")]
        None = 0,

        /// <summary>奇校验 Odd</summary>
        [Label("奇校验 Odd")]
        Odd = 1,

        /// <summary>偶校验 Even</summary>
        [Label("偶校验 Even")]
        Even = 2,

        /// <summary>标记 Mark</summary>
        [Label("标记 Mark")]
        Mark = 3,

        /// <summary>空格 Space</summary>
        [Label("空格 Space")]
        Space = 4
    }

    /// <summary>
    /// 串口停止位（与 System.IO.Ports.StopBits 值对应）
    /// </summary>
    public enum SerialStopBits
    {
        /// <summary>1</summary>
        [Label("1")]
        One = 1,

        /// <summary>2</summary>
        [Label("2")]
        Two = 2,

        /// <summary>1.5</summary>
        [Label("1.5")]
        OnePointFive = 3
    }

    /// <summary>
    /// 串口握手协议（与 System.IO.Ports.Handshake 值对应）
    /// </summary>
    public enum SerialHandshake
    {
        /// <summary>无 None</summary>
        [Label("无 None")]
        None = 0,

        /// <summary>软件 XON/XOFF</summary>
        [Label("软件 XON/XOFF")]
        XOnXOff = 1,

        /// <summary>硬件 RTS</summary>
        [Label("硬件 RTS")]
        RequestToSend = 2,

        /// <summary>硬件+软件 RTS/XON</summary>
        [Label("硬件+软件 RTS/XON")]
        RequestToSendXOnXOff = 3
    }

    /// <summary>
    /// 检测仪器串口参数，持久化到公共应用数据目录下的
    /// %ProgramData%\SMOM\InspectionSerialPort.json
    /// </summary>
    public class InspectionSerialPortSettings
    {
        private const string FolderName = "SMOM";
        private const string FileName = "InspectionSerialPort.json";

        /// <summary>
        /// 配置文件完整路径
        /// </summary>
        public static string FilePath
        {
            // Rebuilt on each access from the machine-wide application data folder, not a per-user
            // one.
            get
            {
                var appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                var folderPath = Path.Combine(appDataPath, FolderName);
                return Path.Combine(folderPath, FileName);
            }
        }

        /// <summary>
        /// Defaults are COM3, 9600 baud, 8 data bits, no parity, one stop bit and no handshake.
        /// Load and Normalize reuse them as fallbacks.
        /// </summary>
        public InspectionSerialPortSettings()
        {
            PortName = "COM3";
            BaudRate = 9600;
            DataBits = 8;
            Parity = SerialParity.None;
            StopBits = SerialStopBits.One;
            Handshake = SerialHandshake.None;
        }

        /// <summary>串口 COM</summary>
        public string PortName { get; set; }

        /// <summary>波特率 bps</summary>
        public int BaudRate { get; set; }

        /// <summary>数据位 bits</summary>
        public int DataBits { get; set; }

        /// <summary>奇偶校验</summary>
        public SerialParity Parity { get; set; }

        /// <summary>停止位</summary>
        public SerialStopBits StopBits { get; set; }

        /// <summary>握手</summary>
        public SerialHandshake Handshake { get; set; }

        /// <summary>
        /// 加载本地串口配置，配置文件不存在或读取失败时返回默认配置
        /// </summary>
        public static InspectionSerialPortSettings Load()
        {
            try
            {
                var path = FilePath;
                if (!File.Exists(path))
                    return new InspectionSerialPortSettings();
                // Json.NET runs the constructor before filling fields, so a property missing from
                // the file keeps its default.
                var settings = JsonConvert.DeserializeObject<InspectionSerialPortSettings>(File.ReadAllText(path));
                // A file holding JSON null deserializes to null and falls back to defaults.
                return settings == null ? new InspectionSerialPortSettings() : settings.Normalize();
            }
            catch (Exception)
            {
                // Malformed JSON or an access error also ends here with defaults, so these errors
                // never reach the caller.
                return new InspectionSerialPortSettings();
            }
        }

        /// <summary>
        /// 保存串口配置到本地
        /// </summary>
        public void Save()
        {
            var path = FilePath;
            var dir = Path.GetDirectoryName(path);
            // The SMOM folder is created on the first save.
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            // Serialized with default settings, so enum fields are written as numbers, for example
            // "Parity": 0.
            File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        /// <summary>
        /// 对加载出的配置做兜底，确保必要字段合法
        /// </summary>
        private InspectionSerialPortSettings Normalize()
        {
            // Each field is checked on its own: only invalid ones take the default, and the rest
            // are kept.
            var defaults = new InspectionSerialPortSettings();
            if (string.IsNullOrWhiteSpace(PortName))
                PortName = defaults.PortName;
            if (BaudRate <= 0)
                BaudRate = defaults.BaudRate;
            // Data bits outside 5 to 8 fall back to 8, so a stored 9 becomes 8 while 7 stays.
            if (DataBits < 5 || DataBits > 8)
                DataBits = defaults.DataBits;
            // Enum.IsDefined catches numbers that have no member. A stored StopBits of 0 becomes
            // One, and a Parity of 7 becomes None.
            if (!Enum.IsDefined(typeof(SerialParity), Parity))
                Parity = defaults.Parity;
            if (!Enum.IsDefined(typeof(SerialStopBits), StopBits))
                StopBits = defaults.StopBits;
            if (!Enum.IsDefined(typeof(SerialHandshake), Handshake))
                Handshake = defaults.Handshake;
            // Returns the same instance, now corrected in place.
            return this;
        }
    }
}

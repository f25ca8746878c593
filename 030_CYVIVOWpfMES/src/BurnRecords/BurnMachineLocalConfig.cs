/*
 * Persists one burn machine IP and port as indented JSON in the current user's roaming
 * application-data folder. Load and Save use the same file. Both catch I/O and JSON errors and
 * only log a warning, so callers see either null from Load or nothing happening from Save.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace CYVIVO.Wpf.MES.BurnRecords
{
    public static class BurnMachineLocalConfig
    {
        private static readonly string ConfigDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "CYVIVO.MOM",
            "BurnMachine");
        private static readonly string ConfigFile = Path.Combine(ConfigDirectory, "machine_address.json");

        /// <summary>
        /// Returns null when the file is missing, unreadable or not valid JSON, so callers must
        /// treat null as having no saved address.
        /// </summary>
        public static BurnMachineAddress Load()
        {
            try
            {
                if (!File.Exists(ConfigFile))
                    return null;
                var json = File.ReadAllText(ConfigFile);
                return JsonConvert.DeserializeObject<BurnMachineAddress>(json);
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Warn("读取烧录机本地配置失败：" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Creates the folder on first save and overwrites the whole file each time. LastModified
        /// is stamped with local time.
        /// </summary>
        public static void Save(string ip, int port)
        {
            try
            {
                if (!Directory.Exists(ConfigDirectory))
                    Directory.CreateDirectory(ConfigDirectory);

                var model = new BurnMachineAddress
                {
                    Ip = ip,
                    Port = port,
                    LastModified = DateTime.Now
                };

                var json = JsonConvert.SerializeObject(model, Formatting.Indented);
                File.WriteAllText(ConfigFile, json);
            }
            catch (Exception ex)
            {
                AppRuntime.Logger.Warn("保存烧录机本地配置失败：" + ex.Message);
            }
        }
    }

    public class BurnMachineAddress
    {
        public string Ip { get; set; }
        public int Port { get; set; }
        public DateTime LastModified { get; set; }
    }
}

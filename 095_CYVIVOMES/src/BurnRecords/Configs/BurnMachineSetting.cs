/*
 * Merges the global and per-station burn machine configs into one plain setting object. The global
 * values come first, and then any station value that is set replaces its field.
 */
using CYVIVO.MES.WIP.Configs;
using CYVIVO.Common.Configs;

namespace CYVIVO.MES.BurnRecords.Configs
{
    public class BurnMachineSetting
    {
        public string Ip { get; set; }
        public int Port { get; set; }
        public int TimeoutSeconds { get; set; }
        public int BurnResultWaitMinutes { get; set; }
        /// <summary>
        /// Usable only with a non-blank IP and a positive port, so an IP of "" or a port of 0 gives
        /// false.
        /// </summary>
        public bool IsAvailable => !string.IsNullOrWhiteSpace(Ip) && Port > 0;
    }

    public static class BurnMachineSettingReader
    {
        /// <summary>
        /// A missing global config gives an empty IP, port 0, a 5 second timeout and a 10 minute
        /// wait, and the same timeout and wait apply when the stored ones are not positive.
        /// </summary>
        public static BurnMachineSetting Read(System.Type scopeType, ResourceStation station)
        {
            var globalValue = ConfigService.GetConfig(new BurnMachineGlobalConfig());
            var result = new BurnMachineSetting
            {
                Ip = globalValue == null ? string.Empty : globalValue.Ip,
                Port = globalValue == null ? 0 : globalValue.Port,
                TimeoutSeconds = globalValue != null && globalValue.TimeoutSeconds > 0
                    ? globalValue.TimeoutSeconds
                    : 5,
                BurnResultWaitMinutes = globalValue != null && globalValue.BurnResultWaitMinutes > 0
                    ? globalValue.BurnResultWaitMinutes
                    : 10
            };
            // Without a station, the global-derived values are returned unchanged.
            if (station == null)
                return result;

            var config = ConfigService.GetConfig(new BurnMachineConfig(), scopeType, station);
            if (config == null)
                return result;
            // Fields are overridden one at a time: a station with only port 9000 set keeps the
            // global IP and uses 9000.
            if (!string.IsNullOrWhiteSpace(config.Ip))
                result.Ip = config.Ip;
            if (config.Port > 0)
                result.Port = config.Port;
            return result;
        }
    }
}

/*
 * Reads the current SMDC/SCADA address settings through ConfigService.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Equipments.DeviceControls.Configs;

namespace CYVIVO.Equipments.DeviceControls
{
    /// <summary>
    /// 设备控制（SMDC/SCADA 接口）
    /// </summary>
    public class DeviceControlController : DomainController
    {
        /// <summary>
        /// 取 SMDC 接口地址的全局配置
        /// </summary>
        public virtual SmdcApiConfigValue GetSmdcApiUrl()
        {
            // Each call builds a new SmdcApiConfig to name the config being read; its DefaultValue
            // has every address empty.
            return ConfigService.GetConfig<SmdcApiConfigValue>(new SmdcApiConfig());
        }
    }
}

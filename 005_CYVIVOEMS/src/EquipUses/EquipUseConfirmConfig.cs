/*
 * Declares the equipment-use configuration module, whose value type is EquipUseConfirmConfigValue
 * and whose default is one shared instance.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.EMS.EquipUses
{
    // config管理界面右键中可以添加配置项
    [DisplayName("设备使用管理配置")]
    [Description("用于配置设备使用管理")]
    public class EquipUseConfirmConfig : ModuleConfig<EquipUseConfirmConfigValue>
    {
        /// <summary>
        /// Created once with the config object, so each read of DefaultValue returns this same
        /// instance.
        /// </summary>
        private readonly EquipUseConfirmConfigValue defaultValue = new EquipUseConfirmConfigValue();
        public override EquipUseConfirmConfigValue DefaultValue
        {
            get
            {
                return defaultValue;
            }
        }
    }
}

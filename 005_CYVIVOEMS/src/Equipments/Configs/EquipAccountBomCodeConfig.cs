/*
 * Registers a module setting whose value picks the number rule used to generate BOM codes for
 * equipment models, with no rule chosen by default.
 */
using System.ComponentModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.EMS.Equipments.Configs
{
    [DisplayName("设备型号BOM编码生成规则")]
    [Description("用于设备型号BOM编码生成的具体规则,具体规则详细请在配置项中进行配置")]
    public class EquipAccountBomCodeConfig : ModuleConfig<EquipAccountBomCodeConfigValue>
    {
        /// <summary>
        /// Built once per config instance and handed back by DefaultValue on every read.
        /// </summary>
        private readonly EquipAccountBomCodeConfigValue defaultValue = new EquipAccountBomCodeConfigValue { NumberRule = null };
        public override EquipAccountBomCodeConfigValue DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
        }
    }
}

/*
 * Registers the module setting that chooses the number rule for generating equipment account
 * codes, defaulting to no rule.
 */
using System.ComponentModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.EMS.Equipments.Configs
{
    [DisplayName("设备台账设备编码生成规则")]
    [Description("用于设备编码生成的具体规则,具体规则详细请在配置项中进行配置")]
    public class EquipCodeConfig : ModuleConfig<EquipCodeConfigValue>
    {
        /// <summary>
        /// One default object per config instance, returned unchanged by DefaultValue.
        /// </summary>
        private readonly EquipCodeConfigValue defaultValue = new EquipCodeConfigValue { NumberRule = null };
        public override EquipCodeConfigValue DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
        }
    }
}

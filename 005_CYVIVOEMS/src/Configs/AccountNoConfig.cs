/*
 * Module config for equipment account number generation. DefaultValue always returns the one
 * AccountNoConfigValue created with this config object.
 */
using CYVIVO.Common.Configs;
using CYVIVO.ManagedProperty;
using System.ComponentModel;

namespace CYVIVO.EMS.Configs
{
    [DisplayName("设备台账编码配置")]
    [Description("用于配置设备台账编码的生成规则")]
    public class AccountNoConfig : ModuleConfig<AccountNoConfigValue>
    {
        private readonly AccountNoConfigValue defaultValue = new AccountNoConfigValue();

        public override AccountNoConfigValue DefaultValue => defaultValue;
    }
}

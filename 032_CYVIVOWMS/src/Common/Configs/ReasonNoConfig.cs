/*
 * Registers the transaction reason number rule as a module configuration. Its default value has no
 * number rule, so the format is configured in the number rules.
 */
using System.ComponentModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.Common.Configs
{
    #region 事务原因编码配置

    /// <summary>
    /// 事务原因编码生成规则
    /// </summary>
    [DisplayName("事务原因编码生成规则")]
    [Description("事务原因编码生成规则,具体规则详细请在编码规则进行配置")]
    class ReasonNoConfig : ModuleConfig<ReasonNoConfigValue>
    {
        public override ReasonNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
        /// <summary>
        /// This single instance is returned on every DefaultValue read of this config object.
        /// </summary>
        private readonly ReasonNoConfigValue defaultValue = new ReasonNoConfigValue { ReasonNoRule = null };
    }
    #endregion
}

/*
 * Registers the configuration for fixture task document number rules. Its default value explicitly
 * sets NumberRule to null, leaving the rule to be set in the configuration item.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.EMS.Fixtures.Configs
{
    [DisplayName("工装任务单据号编码规则")]
    [Description("用于工装任务单据号生成的具体规则,具体规则详细请在配置项中进行配置")]
    public class FixtureTaskNoConfig : ModuleConfig<FixtureTaskNoConfigValue>
    {
        public override FixtureTaskNoConfigValue DefaultValue => defaultValue;
        private readonly FixtureTaskNoConfigValue defaultValue = new FixtureTaskNoConfigValue()
        {
            NumberRule = null,
        };
    }
}

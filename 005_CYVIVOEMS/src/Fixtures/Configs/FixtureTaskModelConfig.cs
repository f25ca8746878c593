/*
 * Registers a module configuration whose value is a FixtureTaskModelConfigValue; its default value
 * sets nothing, so ModelType starts unassigned.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.EMS.Fixtures.Configs
{
    [DisplayName("工装设备型号类型")]
    [Description("工装设备型号类型")]
    public class FixtureTaskModelConfig : ModuleConfig<FixtureTaskModelConfigValue>
    {
        public override FixtureTaskModelConfigValue DefaultValue => defaultValue;
        private readonly FixtureTaskModelConfigValue defaultValue = new FixtureTaskModelConfigValue()
        {
        };
    }
}

/*
 * Registers a module configuration whose value is a FixtureTaskCarConfigValue; its default value
 * sets nothing, so BoxType starts unassigned.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.EMS.Fixtures.Configs
{
    [DisplayName("工装车周转箱类型")]
    [Description("工装车周转箱类型")]
    public class FixtureTaskCarConfig : ModuleConfig<FixtureTaskCarConfigValue>
    {
        public override FixtureTaskCarConfigValue DefaultValue => defaultValue;
        private readonly FixtureTaskCarConfigValue defaultValue = new FixtureTaskCarConfigValue()
        {
        };
    }
}

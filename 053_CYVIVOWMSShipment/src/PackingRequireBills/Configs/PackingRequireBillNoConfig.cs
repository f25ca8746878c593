/*
 * Registers the module setting that selects the numbering rule for packing requirement bill
 * numbers; its shared default value leaves PackingNoRule null, so no rule is chosen until one is
 * configured.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment.PackingRequireBills.Configs
{
    [DisplayName("装箱需求单号生成规则配置")]
    [Description("用于选择装箱需求单号生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class PackingRequireBillNoConfig : ModuleConfig<PackingRequireBillNoConfigValue>
    {
        public override PackingRequireBillNoConfigValue DefaultValue => defaultValue;

        private readonly PackingRequireBillNoConfigValue defaultValue = new PackingRequireBillNoConfigValue { PackingNoRule = null };
    }
}

/*
 * Module configuration that selects the number rule used to generate tail-box processing numbers.
 * Its default leaves the rule unset, so TailBoxNoConfigValue.Display shows "NIL" until a rule is
 * chosen.
 */
using System.ComponentModel;
using CYVIVO.Common.Configs;
namespace CYVIVO.WMS.Shipment.TailBoxs.Configs
{
    [DisplayName("尾箱处理单号生成规则配置")]
    [Description("用于选择尾箱处理单号生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class TailBoxNoConfig : ModuleConfig<TailBoxNoConfigValue>
    {
        private readonly TailBoxNoConfigValue defaultValue = new TailBoxNoConfigValue()
        {
            PackingNoRule = null,

        };

        public override TailBoxNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
}

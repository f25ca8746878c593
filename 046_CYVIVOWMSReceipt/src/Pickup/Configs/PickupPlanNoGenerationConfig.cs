/*
 * Registers the module setting for delivery plan number generation; its value type holds the
 * chosen number rule, and the default is null.
 */
using System.ComponentModel;
using CYVIVO.Domain.Query;
using CYVIVO.Common.Configs;
using CYVIVO.Services;
using CYVIVO.Common.NumberRules;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt.Pickup.Configs
{
    [DisplayName("送货计划单号生成规则")]
    [Description("送货计划单号生成规则")]
    public class PickupPlanNoGenerationConfig : ModuleConfig<PickupPlanNoGenerationConfigValue>
    {
        public override PickupPlanNoGenerationConfigValue DefaultValue => null;
    }
}

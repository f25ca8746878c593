/*
 * Maps these rule rows to table MSA_RULE_REPEAT and enables phantoms for them.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.MSA.JudgeRules
{
    class MsaRuleRepeatabilityConfig : EntityConfig<MsaRuleRepeatability>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_RULE_REPEAT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

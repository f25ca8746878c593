/*
 * Maps OffsetRule to the APS_OFFSET_RULE table with all of its properties, sets the Remark column
 * length to 800 and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.AdvancePlan.OffsetRules
{
    internal class OffsetRuleConfig : EntityConfig<OffsetRule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable(@"APS_OFFSET_RULE").MapAllProperties();
            Meta.Property(OffsetRule.RemarkProperty).ColumnMeta.HasLength(800);
            Meta.EnablePhantoms();
        }
    }
}

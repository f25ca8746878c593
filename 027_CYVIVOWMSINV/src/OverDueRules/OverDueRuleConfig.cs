/*
 * Maps OverDueRule to the OVER_DUE_RULE table with all its properties and enables phantoms for
 * that entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.INV.OverDueRules
{
    internal class OverDueRuleConfig : EntityConfig<OverDueRule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("OVER_DUE_RULE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

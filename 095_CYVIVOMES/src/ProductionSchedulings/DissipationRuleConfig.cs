/*
 * Maps DissipationRule onto the ZENNOTIA_DISSIPATION_RULE table with every property as a column,
 * limits Description to 200 characters, and sets the DisableInvOrg, DisableDataSync and
 * EnablePhantoms options.
 */
using CYVIVO.MetaModel;
using CYVIVO;

namespace CYVIVO.MES.ProductionSchedulings
{
    internal class DissipationRuleConfig : EntityConfig<DissipationRule>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("ZENNOTIA_DISSIPATION_RULE")
                      .MapAllProperties();

            this.Meta.Property(DissipationRule.DescriptionProperty).ColumnMeta.HasLength(200);
            this.Meta.DisableInvOrg();
            this.Meta.DisableDataSync();
            this.Meta.EnablePhantoms();
        }

    }
}

/*
 * Maps AssociatedPlan onto table ZENNOTIA_ASSOCIATED_PLAN with all its registered properties,
 * calls DisableInvOrg and DisableDataSync, and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    internal class AssociatedPlanConfig : EntityConfig<AssociatedPlan>
    {
        protected override void ConfigMeta()
        {
            var entity = this.Meta;

            entity.MapTable("ZENNOTIA_ASSOCIATED_PLAN").MapAllProperties();

            entity.DisableInvOrg();
            entity.DisableDataSync();
            entity.EnablePhantoms();
        }
    }
}

/*
 * Maps QualityControlPlan, with all its properties, to table FMEA_QLT_CTRL_PLAN and enables
 * phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.QualityControlPlans
{
    internal class QualityControlPlanConfig : EntityConfig<QualityControlPlan>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("FMEA_QLT_CTRL_PLAN").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}

/*
 * Maps every registered ArrivalPlan property to the Arrival_Plan table and enables phantoms for
 * this entity.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt.ArrivalPlans
{
    internal class ArrivalPlanConfig : EntityConfig<ArrivalPlan>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("Arrival_Plan").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

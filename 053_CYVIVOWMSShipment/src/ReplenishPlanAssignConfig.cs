/*
 * Maps the ReplenishPlanAssign entity to the REPLENISH_PLAN_ASSIGN table: all properties are
 * mapped first, then five quantity properties are excluded from column mapping.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Shipment
{
    internal class ReplenishPlanAssignConfig : EntityConfig<ReplenishPlanAssign>
    {
        /// <summary>   Configuration metadata. Map <see cref="ReplenishPlanAssign"/> to the REPLENISH_PLAN_ASSIGN table.    </summary>
        ///
        /// <seealso cref="CYVIVO.MetaModel.EntityConfig{TEntityMod}.ConfigMeta"/>
        protected override void ConfigMeta()
        {
            // The exclusions below come after this call so that they narrow the blanket mapping.
            Meta.MapTable("REPLENISH_PLAN_ASSIGN").MapAllProperties();

            Meta.EnablePhantoms();
            // These five quantity properties stay on the entity but have no table column.
            Meta.Property(ReplenishPlanAssign.AssignQtyFirstProperty).DontMapColumn();
            Meta.Property(ReplenishPlanAssign.AssignQtySecondProperty).DontMapColumn();
            Meta.Property(ReplenishPlanAssign.ActualQtyFirstProperty).DontMapColumn();
            Meta.Property(ReplenishPlanAssign.ActualQtySecondProperty).DontMapColumn();
            Meta.Property(ReplenishPlanAssign.AssignQtyExtProperty).DontMapColumn();
        }
    }
}

/*
 * Maps ReplenishPlanDetail onto the REPLENISH_PLAN_DTL table, maps all its properties as columns,
 * then makes the listed exceptions and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.Common;

namespace CYVIVO.WMS.Shipment
{
    class ReplenishPlanDetailConfig : EntityConfig<ReplenishPlanDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("REPLENISH_PLAN_DTL").MapAllProperties();
            // The two quantity properties are excluded here so they get no column and are not
            // persisted.
            Meta.Property(ReplenishPlanDetail.QtyExtProperty).DontMapColumn(); 
            Meta.Property(ReplenishPlanDetail.ConfirmQtyExtProperty).DontMapColumn();
            Meta.Property(ReplenishPlanDetail.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(ReplenishPlanDetail.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Maps the intention order item entity to table APS_INT_ORDER_ITEM with all its properties, and
 * enables phantoms for it.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    internal class IntentionOrderItemConfig: EntityConfig<IntentionOrderItem>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_INT_ORDER_ITEM")
                .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

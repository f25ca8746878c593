/*
 * Maps IntentionOrder to the APS_INT_ORDER table with all its properties, limits the Code and
 * SaleNo columns to 160 characters, and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.AdvancePlan.IntentionOrders
{
    class IntentionOrderConfig : EntityConfig<IntentionOrder>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_INT_ORDER").MapAllProperties();
            Meta.Property(IntentionOrder.CodeProperty).ColumnMeta.HasLength(160);
            Meta.Property(IntentionOrder.SaleNoProperty).ColumnMeta.HasLength(160);

            Meta.EnablePhantoms();
        }
    }
}

/*
 * Maps LawnWorkOrder onto table WO with all its properties, keeps two WorkOrder properties out of
 * the columns and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.LawnWorkOrders
{
    class LawnWorkOrderConfig : EntityConfig<LawnWorkOrder>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WO").MapAllProperties();

            // These two properties have no column in WO, so they are not read from or written to
            // the table.
            Meta.Property(WorkOrder.IsNotTriggerSumbitProperty).DontMapColumn();

            Meta.Property(WorkOrder.IsReGenerateTaskProperty).DontMapColumn();

            Meta.EnablePhantoms();
        }
    }
}

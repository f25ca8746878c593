/*
 * Maps the alternative entity to table WO_BOM_ALT with all properties, enables phantoms, and
 * indexes the parent BOM id used by lookups.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.WorkOrders
{
    internal class WorkOrderBomAlternativeConfig : EntityConfig<WorkOrderBomAlternative>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WO_BOM_ALT").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.Property(WorkOrderBomAlternative.WorkOrderBomIdProperty).ColumnMeta.HasIndex();
        }
    }
}

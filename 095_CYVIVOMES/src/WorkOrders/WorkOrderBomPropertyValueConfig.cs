/*
 * Maps property values to table WO_BOM_PROP_VAL with all properties, enables phantoms, and indexes
 * BomId, the column lookups filter on.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.WorkOrders
{
    internal class WorkOrderBomPropertyValueConfig : EntityConfig<WorkOrderBomPropertyValue>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WO_BOM_PROP_VAL").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.Property(WorkOrderBomPropertyValue.BomIdProperty).ColumnMeta.HasIndex();
        }
    }
}

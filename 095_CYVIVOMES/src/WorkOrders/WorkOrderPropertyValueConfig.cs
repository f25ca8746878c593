/*
 * Maps WorkOrderPropertyValue to table WO_PROP_VAL with every property as a column, enables
 * phantoms, and indexes the WorkOrderId column.
 */
using CYVIVO.MetaModel;
using CYVIVO.CSM;
using CYVIVO.Items;

namespace CYVIVO.MES.WorkOrders
{
    class WorkOrderPropertyValueConfig : EntityConfig<WorkOrderPropertyValue>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WO_PROP_VAL").MapAllProperties();
            Meta.EnablePhantoms();

            Meta.Property(WorkOrderPropertyValue.WorkOrderIdProperty).ColumnMeta.HasIndex();
        }
    }
}

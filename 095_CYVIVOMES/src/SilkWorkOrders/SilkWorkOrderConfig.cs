/*
 * Maps SilkWorkOrder onto the WO table, storing every property except two inherited WorkOrder
 * flags and the in-memory AssignWeight and IsCheckedDontMap, then enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.SilkWorkOrders
{
    public class SilkWorkOrderConfig : EntityConfig<SilkWorkOrder>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WO")
               .MapAllProperties()
               .DontMapColumn(Meta.Property(WorkOrder.IsNotTriggerSumbitProperty))
               .DontMapColumn(Meta.Property(WorkOrder.IsReGenerateTaskProperty))
               .DontMapColumn(Meta.Property(SilkWorkOrder.AssignWeightProperty))
               .DontMapColumn(Meta.Property(SilkWorkOrder.IsCheckedDontMapProperty));
            Meta.EnablePhantoms();
        }
    }
}

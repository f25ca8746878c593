/*
 * Maps WorkProcessOrderTask to table WORK_ORDER_TASK, mapping every property to a column, and
 * enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MES.WorkOrders.WorkOrderTasks
{
    class WorkOrderTaskyConfig : EntityConfig<WorkProcessOrderTask>
    {
        protected override void ConfigMeta()
        {

            Meta.MapTable("WORK_ORDER_TASK").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}

/*
 * Maps WorkOrderProcessStepRelation to table MES_WO_PRO_STEP_REL with every registered property as
 * a column, then calls EnablePhantoms and EnableInvOrg on its metadata.
 */
namespace CYVIVO.MES.WorkOrders
{
    using CYVIVO.MetaModel;

    public class WorkOrderProcessStepRelationConfig : EntityConfig<WorkOrderProcessStepRelation>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("MES_WO_PRO_STEP_REL").MapAllProperties();
            this.Meta.EnablePhantoms();
            this.Meta.EnableInvOrg();
        }
    }
}

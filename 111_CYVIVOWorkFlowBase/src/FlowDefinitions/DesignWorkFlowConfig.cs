/*
 * Maps FlowDefinition to the WF_DEF table with every property as a column, and turns on the
 * phantom and InvOrg markers.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WorkFlow.Base.FlowDefinitions
{
    internal class DesignWorkFlowConfig : EntityConfig<FlowDefinition>
    {
        protected override void ConfigMeta()
        {
            //Table
            this.Meta.MapTable("WF_DEF").MapAllProperties();
            // Category config JSON and its display text can be long, so both columns use MAX
            // length.
            this.Meta.Property(FlowDefinition.CategoryConfigProperty).ColumnMeta.HasLength("MAX");
            this.Meta.Property(FlowDefinition.CategoryConfigDisplayProperty).ColumnMeta.HasLength("MAX");
            // 增加标记
            this.Meta.EnablePhantoms();
            this.Meta.EnableInvOrg();
        }
    }
}

/*
 * Maps WorkFlowTaskAttachment to the BD_ATTACHMENT table with all properties as columns, and
 * widens the path and name columns.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WorkFlow.Base.FlowInstances
{
    /// <summary>
    /// 待办任务附件配置
    /// </summary>
    internal class WorkFlowTaskAttachmentConfig : EntityConfig<WorkFlowTaskAttachment>
    {
        protected override void ConfigMeta()
        {
            //Table
            this.Meta.MapTable("BD_ATTACHMENT").MapAllProperties();
            //Columns
            this.Meta.Property(WorkFlowTaskAttachment.FilePathProperty).ColumnMeta.HasLength(2000);
            this.Meta.Property(WorkFlowTaskAttachment.FileNameProperty).ColumnMeta.HasLength(240);
            // Rows written by this entity carry the FlowTask discriminator value.
            this.Meta.EnableDiscriminator("FlowTask");
            this.Meta.EnablePhantoms();
            // Unlike FlowDefinition, these rows are not marked with InvOrg.
            this.Meta.DisableInvOrg();
        }
    }
}

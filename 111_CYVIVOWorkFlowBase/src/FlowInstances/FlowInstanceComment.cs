/*
 * Defines the attachment entity that hangs off a FlowTask as a child, along with its repository
 * and metadata configuration. The entity inherits its attachment fields from Attachment<FlowTask>
 * and adds only ActivityId. FlowTaskAttachmentConfig first applies the base attachment mapping,
 * then leaves ActivityId out of the column mapping, enables a discriminator with the value
 * "FlowTask" and calls DisableInvOrg.
 */
namespace CYVIVO.WorkFlow.Base.FlowInstances
{
    using System;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Domain;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using System.Linq.Expressions;
    using CYVIVO.Common.Attachments;

    /// <summary>
    /// 任务附件
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("任务附件")]
    public class FlowTaskAttachment : Attachment<FlowTask>
    {

        #region 节点

        /// <summary>
        /// Gets ActivityIdProperty
        /// </summary>
        [Label("节点")]
        public static readonly Property<string> ActivityIdProperty = P<FlowTaskAttachment>.Register(e => e.ActivityId);
        /// <summary>
        /// 节点
        /// </summary>
        public string ActivityId
        {
            // ActivityId is excluded from column mapping in FlowTaskAttachmentConfig, so this
            // value is not stored through a column by that mapping.
            get { return this.GetProperty(ActivityIdProperty); }
            set { this.SetProperty(ActivityIdProperty, value); }
        }
        #endregion

    }
    /// <summary>
    /// Loading and saving go through WorkFlowCommonEntityDataProvider, as set by the DataProvider
    /// attribute.
    /// </summary>
    [DataProvider(typeof(WorkFlowCommonEntityDataProvider))]
    public class FlowTaskAttachmentRepository : AttachmentRepository<FlowTaskAttachment>
    {
    }
    internal class FlowTaskAttachmentConfig : AttachmentEntityConfig<FlowTaskAttachment>
    {
        protected override void ConfigMeta()
        {
            // The base attachment mapping must run first, because the lines below adjust the
            // metadata it sets up.
            base.ConfigMeta();

            // Removes the column mapping for ActivityId.
            this.Meta.Property(FlowTaskAttachment.ActivityIdProperty).DontMapColumn();
            Meta.EnableDiscriminator("FlowTask");
            Meta.DisableInvOrg();
        }
    }
}

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.Mappers;


namespace CYVIVO.WMS.Receipt.FinReceipt
{
    /// <summary>
    /// ASN明细附件列表扩展属性。
    /// </summary>
    [CompiledPropertyDeclarer]
    public class FinAsnDetailAttachmentDetailProperty
    {
        #region FinAsnDetailAttachmentDetail

        /// <summary>
        /// FinAsnDetailAttachmentListProperty
        /// </summary>
        public static readonly ListProperty<EntityList<FinAsnDetailAttachment>> FinAsnDetailAttachmentListProperty = P<FinAsnDetail>.RegisterExtensionList<EntityList<FinAsnDetailAttachment>>("FinAsnDetailAttachmentList", typeof(FinAsnDetailAttachmentDetailProperty));
        public static EntityList<FinAsnDetailAttachment> GetFinAsnDetailAttachmentList(FinAsnDetail me)
        {
            return me.GetProperty(FinAsnDetailAttachmentListProperty);
        }

        public static void SetFinAsnDetailAttachmentList(FinAsnDetail me, EntityList<FinAsnDetailAttachment > value)
        {
            me.SetProperty(FinAsnDetailAttachmentListProperty, value, ManagedPropertyChangedSource.ExtensionSeter);
        }

        /// <summary>
        /// 附件列表扩展属性配置（不映射数据库列）。
        /// </summary>
        internal class FinAsnDetailAttachmentDetailPropertyConfig : EntityConfig<FinAsnDetail>
        {
            protected override void ConfigMeta()
            {
                Meta.Property(FinAsnDetailAttachmentDetailProperty.FinAsnDetailAttachmentListProperty).DontMapColumn();
            }
        }


        #endregion
    }
}

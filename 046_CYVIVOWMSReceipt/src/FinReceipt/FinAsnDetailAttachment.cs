/*
 * Defines an attachment entity for receipt ASN details that adds a file type, a full address and a
 * decimal file-type code to the base attachment, each held as a registered managed property. A
 * repository binds the entity to the WMS core data provider. Its config applies the base mapping
 * first and then sets a discriminator value that marks these attachment rows. A separate declarer
 * class registers an extension list of these attachments on FinAsnDetail, with static get and set
 * accessors. The nested config of that class keeps this list from being mapped to a column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using ManagedPropertyObject = CYVIVO.ManagedProperty.ManagedPropertyObject;

namespace CYVIVO.WMS.Receipt.FinReceipt
{
    /// <summary>
    /// ASN附件
    /// </summary>
    [RootEntity]
    [Label("ASN附件")]
    [global::System.Serializable]
    public class FinAsnDetailAttachment : Attachment<FinAsnDetail>
    {

        /// <summary>
        /// 文件类型
        /// </summary>
        [Label("文件类型")]
        public static readonly Property<string> FileTypeProperty = P<FinAsnDetailAttachment>.Register(e => e.FileType);

        /// <summary>
        /// Reads and writes go through FileTypeProperty, so the value is held by the managed
        /// property system and not by a backing field.
        /// </summary>
        public string FileType
        {
            get { return GetProperty(FileTypeProperty); }
            set { SetProperty(FileTypeProperty, value); }
        }

        /// <summary>
        /// 文件地址
        /// </summary>
        [Label("文件地址")]
        public static readonly Property<string> FullAddressProperty = P<FinAsnDetailAttachment>.Register(e => e.FullAddress);

        public string FullAddress
        {
            get { return GetProperty(FullAddressProperty); }
            set { SetProperty(FullAddressProperty, value); }
        }

        /// <summary>
        /// 属性
        /// </summary>
        [Label("属性名")]
        public static readonly Property<decimal> AsnFileTypeProperty = P<FinAsnDetailAttachment>.Register(e => e.AsnFileType);

        public decimal AsnFileType
        {
            get { return GetProperty(AsnFileTypeProperty); }
            set { SetProperty(AsnFileTypeProperty, value); }
        }
    }
    [DataProvider(typeof(WmsCoreEntityDataProvider))]
    public class FinAsnDetailAttachmentRepository : AttachmentRepository<FinAsnDetailAttachment>
    {

    }
    internal class FinAsnDetailAttachmentConfig : AttachmentEntityConfig<FinAsnDetailAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // base.ConfigMeta runs first so the inherited attachment mapping is in place before
            // the "AsnDetail" discriminator is added.
            Meta.EnableDiscriminator("AsnDetail");
        }
    }
    [CompiledPropertyDeclarer]
    public class FinAsnDetailAttachmentDetailProperty
    {
        public static EntityList<FinAsnDetailAttachment> GetFinAsnDetailAttachmentList(FinAsnDetail me)
        {
            return me.GetProperty(FinAsnDetailAttachmentListProperty);
        }

        public static void SetFinAsnDetailAttachmentList(FinAsnDetail me, EntityList<FinAsnDetailAttachment> value)
        {
            me.SetProperty(FinAsnDetailAttachmentListProperty, value);
        }

        /// <summary>
        /// The list is registered on FinAsnDetail as an extension, so the detail entity gains it
        /// without declaring it. The static Get and Set methods above are its only accessors here.
        /// </summary>
        public static readonly ListProperty<EntityList<FinAsnDetailAttachment>> FinAsnDetailAttachmentListProperty
            = P<FinAsnDetail>.RegisterExtensionList<EntityList<FinAsnDetailAttachment>>("FinAsnDetailAttachmentList",
                typeof(FinAsnDetailAttachmentDetailProperty));

        internal class FinAsnDetailAttachmentDetailPropertyConfig : EntityConfig<FinAsnDetail>
        {
            protected override void ConfigMeta()
            {
                // DontMapColumn keeps the extension list from being treated as a column of
                // FinAsnDetail.
                Meta.Property(FinAsnDetailAttachmentDetailProperty.FinAsnDetailAttachmentListProperty).DontMapColumn();
            }
        }
    }
}

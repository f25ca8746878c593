/*
 * Declares the attachment child of EquipUsageRecord, a repository bound to
 * EquipmentEntityDataProvider, and a config that maps the attachment to EMS_EQUIP_RECORD_ATT.
 */
namespace CYVIVO.Equipments.EquipUsageRecords {
    using CYVIVO.Common.Attachments;
    using Domain;
    using MetaModel;
    using ObjectModel;
    using System;

    /// <summary>
    /// 附件资料
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("附件资料")]
    public class EquipUsageRecordAttachment : Attachment<EquipUsageRecord> {
    }

    [DataProvider(typeof(EquipmentEntityDataProvider))]
    public class EquipUsageRecordAttachmentRepository : AttachmentRepository<EquipUsageRecordAttachment> {}


    internal class EquipUsageRecordAttachmentConfig : AttachmentEntityConfig<EquipUsageRecordAttachment> {
        /// <summary>
        /// 映射Meta
        /// </summary>
        protected override void ConfigMeta() {
            // The base attachment setup runs first, and the discriminator value passed afterwards
            // is the parent's own table name, EMS_EQUIP_RECORD.
            base.ConfigMeta();

            this.Meta.MapTable("EMS_EQUIP_RECORD_ATT").MapAllProperties();
            this.Meta.EnableDiscriminator("EMS_EQUIP_RECORD");
        }
    }
}

/*
 * Defines the stored entity that links IQC bill detail lines to defect codes, and an attachment
 * entity owned by IqcBill with its repository. Each entity has a config class that sets up its
 * table mapping. The link entity's config maps every property to its table, enables phantoms and
 * indexes the year, month and day properties together. The attachment config keeps the base
 * attachment mapping and adds a discriminator.
 */
using System;
using CYVIVO.IQC.Common;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;

namespace CYVIVO.IQC.IqcBills
{
    [Serializable]
    [RootEntity]
    [Label("来料检验项目明细与缺陷代码关系表")]
    public class DefectsInIqcBillDetails : DefectsInIqcDetails
    {
        public DefectsInIqcBillDetails()
            : base()
        {
        }
    }

    class DefectsToIqcBillDetailConfig : EntityConfig<DefectsInIqcBillDetails>
    {
        protected override void ConfigMeta()
        {
            // Every property of the entity is mapped to this table, so a new property gets a
            // column without further config.
            Meta.MapTable("IQC_DEFECT_IN_IQC_BILL_DTL").MapAllProperties();

            Meta.EnablePhantoms();
            // These three properties form one index group, which serves queries that filter by
            // date parts.
            Meta.IndexGroupOnProperties(
                DefectsInBillDetails.YearProperty,
                DefectsInBillDetails.MonthProperty,
                DefectsInBillDetails.DayProperty
            );
        }
    }

    /// <summary>
    /// IQC检验单附件
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("FileName")]
    [Label("IQC检验单附件")]
    public class IqcAttachment : CYVIVO.Common.Attachments.Attachment<IqcBill>
    {
        public IqcAttachment() : base() { }
    }
    [DataProvider(typeof(IqcEntityDataProvider))]
    public class IqcAttachmentRepository : CYVIVO.Common.Attachments.AttachmentRepository<IqcAttachment>
    {
    }
    class IqcBillAttachmentConfig : CYVIVO.Common.Attachments.AttachmentEntityConfig<IqcAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // The base mapping runs first, and the discriminator value "IqcBill" is then added on
            // top of it.
            this.Meta.EnableDiscriminator("IqcBill");
        }
    }
}

/*
 * Defines the lawn version of the abnormal-debug notice as a root entity on top of
 * DebugNoticeBase. It adds a volume number, model, product reference, silk name, and two child
 * lists: progress details and attachments. Read-only view properties reach through the Item and
 * Process references for the product code, the product name and the process's primary-name flag.
 * LawnDebugNoticeConfig maps the entity to its table, gives five analysis text columns a length of
 * 500, and requires a debug number that is present and unique. Attachments use the generic
 * attachment entity and config, tagged with their own discriminator value.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.ApiModels;
using CYVIVO.Core.Lib.Extent;
using CYVIVO.Core.Processs;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.MES.Andons;
using CYVIVO.Items;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MetaModel;
using CYVIVO.Api;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;
using System.Linq.Expressions;
using CYVIVO.QMS.DebugNotices;
using CYVIVO.QMS.DebugNotices.Datas;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.LawnDebugNotices
{
    /// <summary>
    /// 异常调试单
    /// </summary>
    [Serializable()]
    [CYVIVO.Domain.RootEntity]
    [EntityWithConfig(typeof(NoConfig), "草坪异常调试通知单号配置项", "草坪异常调试通知单号配置规则")]
    [Label("异常调试通知单-草坪")]
    [ConditionQueryType(typeof(LawnDebugNoticeCriteria))]
    [DisplayMember("DebugNo")]
    public class LawnDebugNotice : DebugNoticeBase
    {
        /// <summary>
        /// Stored as a managed property rather than a field, so reads and writes go through
        /// GetProperty and SetProperty and take part in the framework's mapping.
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoProperty = P<LawnDebugNotice>.Register(e => e.VolumeNo);
        /// <summary>
        /// 卷号
        /// </summary>
        public string VolumeNo
        {
            get { return this.GetProperty(VolumeNoProperty); }
            set { this.SetProperty(VolumeNoProperty, value); }
        }

        [Label("产品型号")]
        public static readonly Property<string> LawnModelProperty = P<LawnDebugNotice>.Register(e => e.LawnModel);
        /// <summary>
        /// 产品型号
        /// </summary>
        public string LawnModel
        {
            get { return this.GetProperty(LawnModelProperty); }
            set { this.SetProperty(LawnModelProperty, value); }
        }

        /// <summary>
        /// The product link is split into a nullable id property and an entity property resolved
        /// from that id, so either side can be set.
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<LawnDebugNotice>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public static readonly RefEntityProperty<Item> ItemProperty = P<LawnDebugNotice>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 产品Id
        /// </summary>
        public double? ItemId
        {
            // Ids in this model are doubles, so the nullable reference id is cast to double? on
            // the way out.
            get { return (double?)this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }

        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<LawnDebugNotice>.Register(e => e.SilkName);
        /// <summary>
        /// 草丝名称
        /// </summary>
        public string SilkName
        {
            get { return this.GetProperty(SilkNameProperty); }
            set { this.SetProperty(SilkNameProperty, value); }
        }

        /// <summary>
        /// Progress entries; the list is fetched lazily on first access through GetLazyList rather
        /// than with the notice.
        /// </summary>
        [Label("调机进度")]
        public static readonly ListProperty<EntityList<LawnDebugNoticeDetail>> DetailListProperty = P<LawnDebugNotice>.RegisterList(e => e.DetailList);
        public EntityList<LawnDebugNoticeDetail> DetailList
        {
            get { return GetLazyList<EntityList<LawnDebugNoticeDetail>>(DetailListProperty); }
        }

        [Label("附件")]
        public static readonly ListProperty<EntityList<LawnDebugNoticeAttachment>> LawnDebugNoticeAttachmentListProperty = P<LawnDebugNotice>.RegisterList(e => e.LawnDebugNoticeAttachmentList);

        /// <summary>
        /// 附件
        /// </summary>
        public EntityList<LawnDebugNoticeAttachment> LawnDebugNoticeAttachmentList
        {
            get { return GetLazyList<EntityList<LawnDebugNoticeAttachment>>(LawnDebugNoticeAttachmentListProperty); }
        }

        /// <summary>
        /// Exposes the lawn-specific detail list to the base class under its generic Details
        /// member, so shared code sees these progress entries.
        /// </summary>
        public override EntityList Details => DetailList;

        /// <summary>
        /// View property with no setter: its value is read through the Item reference's Code. The
        /// controller's queries request view properties when they load.
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty
    = P<LawnDebugNotice>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 产品编码
        /// </summary>
        public string ItemCode { get { return this.GetProperty(ItemCodeProperty); } }

        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty
            = P<LawnDebugNotice>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName { get { return this.GetProperty(ItemNameProperty); } }

        /// <summary>
        /// Reads the primary-name flag of the notice's process through the Process reference, which
        /// comes from the base class.
        /// </summary>
        [Label("工序名字标识")]
        public static readonly Property<ProcessNameEnum> PrimaryNameViewProperty
            = P<LawnDebugNotice>.RegisterView(e => e.PrimaryNameView, p => p.Process.PrimaryName);

        /// <summary>
        /// 工序名字标识
        /// </summary>
        public ProcessNameEnum PrimaryNameView { get { return this.GetProperty(PrimaryNameViewProperty); } }
    }

    /// <summary>
    /// Table mapping and validation rules for the lawn notice.
    /// </summary>
    class LawnDebugNoticeConfig : EntityConfig<LawnDebugNotice>
    {
        protected override void ConfigMeta()
        {
            // All properties are mapped first. The next five lines then set the free-text analysis
            // columns to a length of 500.
            this.Meta.MapTable("QMS_Lawn_Debug").MapAllProperties();
            this.Meta.Property(p => p.PhDescription).MapColumn().HasLength(500);
            this.Meta.Property(p => p.ProductAnalysis).MapColumn().HasLength(500);
            this.Meta.Property(p => p.ProcessAnalysis).MapColumn().HasLength(500);
            this.Meta.Property(p => p.PreservatAnalysis).MapColumn().HasLength(500);
            this.Meta.Property(p => p.ImproveEffect).MapColumn().HasLength(500);
            this.Meta.EnablePhantoms();
        }
        /// <summary>
        /// Base validations are kept, then the debug number must be non-empty and must not repeat
        /// across notices; the duplicate message is localized through L10N.
        /// </summary>
        protected override void AddValidations(CYVIVO.MetaModel.IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            rules.Add(LawnDebugNotice.DebugNoProperty, new RequiredRule());
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { LawnDebugNotice.DebugNoProperty },
                MessageBuilder = e => "调试单号不能重复".L10N(),
            });

        }
    }

    /// <summary>
    /// 异常调试-草坪附件
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("附件")]
    public class LawnDebugNoticeAttachment : Attachment<LawnDebugNotice>
    {
    }

    /// <summary>
    /// The attachment repository reads and writes through the QMS data provider.
    /// </summary>
    [DataProvider(typeof(QmsEntityDataProvider))]
    public class LawnDebugNoticeAttachmentRepository : AttachmentRepository<LawnDebugNoticeAttachment>
    {
    }

    class LawnDebugNoticeAttachmentConfig : AttachmentEntityConfig<LawnDebugNoticeAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // Attachment rows of this kind carry this discriminator value, which tells them apart
            // from other attachment kinds handled by the same base config.
            this.Meta.EnableDiscriminator("LAWN_DEBUG_NOTE");
        }
    }
}

/*
 * Models the standard document root entity, its query criteria and an attachment-deletion rule.
 * StandardDocument adds references to a quality category and an item, two child lists (attachments
 * and borrow/return records) and read-only view properties projected from those references.
 * StandardDocumentConfig maps it to QMS_STD_DOC and adds a cross-field rule that ties the required
 * reference to DocType and, for documents marked necessary, demands a name, a version and an
 * attachment, checking stored attachments through StandardsDocController. StandardDocumentCriteria
 * carries filter values and hands itself to the same controller to fetch results.
 * StandardsDocumentAttachmentRule blocks removing a necessary document's last attachment.
 */
using CYVIVO.Items;
using CYVIVO.Tech;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.Linq;
using System.ComponentModel;

using CYVIVO.WorkBenchCommon;
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Core;
using CYVIVO.Equipments;
using System.Text.RegularExpressions;
using CYVIVO.QMS.Standards;
using CYVIVO.Common.Configs;
using CYVIVO.QMS.Configs;
using CYVIVO.Common.Prints;

namespace CYVIVO.QMS.StandardDocuments
{
    /// <summary>
    /// DocNo, DocType, DocName, Version and IsNecessary are not declared here and come from
    /// StandardDocumentBase; DocNo is the display member.
    /// </summary>
    [RootEntity]
	  [EntityWithConfig(typeof(DocTemplateConfig))]
    [Label("标准文档")]
    [DisplayMember(nameof(DocNo))]
    [Serializable]
    [CriteriaQuery]
    public class StandardDocument : StandardDocumentBase
    {
        [Label("质量分类")]
        public static readonly IRefIdProperty QualityCategoryIdProperty = P<StandardDocument>.RegisterRefId(e => e.QualityCategoryId, ReferenceType.Normal);
		    /// <summary>
		    /// Nullable, so a document may have no quality category; the validation rule demands
		    /// one only when DocType is Sop.
		    /// </summary>
		    public double? QualityCategoryId
        {
            get { return (double?)GetRefNullableId(QualityCategoryIdProperty); }
            set { SetRefNullableId(QualityCategoryIdProperty, value); }
        }

        public static readonly RefEntityProperty<QualityCategory> QualityCategoryProperty = P<StandardDocument>.RegisterRef(e => e.QualityCategory, QualityCategoryIdProperty);
        public QualityCategory QualityCategory
        {
            get { return GetRefEntity(QualityCategoryProperty); }
            set { SetRefEntity(QualityCategoryProperty, value); }
        }

        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<StandardDocument>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
		    /// <summary>
		    /// Nullable as well; validation requires it for every DocType other than Sop.
		    /// </summary>
		    public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<StandardDocument>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Read through GetLazyList; both the necessary-document validation and
        /// StandardsDocumentAttachmentRule use it to tell whether attachments exist.
        /// </summary>
        [Label("附件")]
        public static readonly ListProperty<EntityList<StandardsDocumentAttachment>> DocListProperty = P<StandardDocument>.RegisterList(e => e.DocList);
        public EntityList<StandardsDocumentAttachment> DocList
        {
            get { return GetLazyList(DocListProperty); } 
        }

        [Label("借还记录")]
        public static readonly ListProperty<EntityList<StandardDocRecord>> RecordListProperty = P<StandardDocument>.RegisterList(e => e.RecordList);
        public EntityList<StandardDocRecord> RecordList
        {
            get { return GetLazyList(RecordListProperty); } 
        }

        /// <summary>
        /// Getter-only view value taken along the path QualityCategory.Level.Name of the referenced
        /// category.
        /// </summary>
        [Label("质量分类层级")]
        public static readonly Property<string> QualityCategoryLevelNameProperty=P<StandardDocument>.RegisterView(e => e.QualityCategoryLevelName, p => p.QualityCategory.Level.Name);
        public string QualityCategoryLevelName
        {
            get { return GetProperty(QualityCategoryLevelNameProperty); }
        }

		
		    [Label("质量分类编码")]
        public static readonly Property<string> QualityCategoryCodeProperty=P<StandardDocument>.RegisterView(e => e.QualityCategoryCode, p => p.QualityCategory.Code);
        public string QualityCategoryCode
        {
            get { return GetProperty(QualityCategoryCodeProperty); }
        }

		
		    [Label("质量分类名称")]
        public static readonly Property<string> QualityCategoryNameProperty=P<StandardDocument>.RegisterView(e => e.QualityCategoryName, p => p.QualityCategory.Name);
        public string QualityCategoryName
        {
            get { return GetProperty(QualityCategoryNameProperty); }
        }

		
		    /// <summary>
		    /// The item views follow the same pattern as the quality-category views, reading Name
		    /// and Code off the referenced Item.
		    /// </summary>
		    [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty=P<StandardDocument>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

		
		    [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty=P<StandardDocument>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }
    }

    internal class StandardDocumentConfig : EntityConfig<StandardDocument>
    {
        /// <summary>
        /// Runs the base rules first, then adds one handler rule over the whole entity and one
        /// regex rule on Version.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            
            rules.AddRule(new HandlerRule()
            {
                Handler = (o, e) =>
                {
                    var standardDocument = o.CastTo<StandardDocument>();
                    // Only one of these two checks can apply: Sop needs QualityCategoryId, every
                    // other DocType needs ItemId. Example: a Sop document with an ItemId but no
                    // category breaks on the category, and its item is not required.
                    if(standardDocument.DocType == StandardDocumentType.Sop&&standardDocument.QualityCategoryId==null)
                    {
                        e.BrokenDescription = "文档类型为'作业指导书'时，质量分类不能为空".L10N();
                    }
                    else if(standardDocument.DocType != StandardDocumentType.Sop&&standardDocument.ItemId==null)
                    {
                        e.BrokenDescription = "文档类型为'规格书、图档、模板'时，引用物料编码不能为空".L10N();
                    }
                 
                    // These checks run after the type checks and assign BrokenDescription again
                    // when they also fail.
                    if (standardDocument.IsNecessary == YesNo.Yes)
                    {
                        // An attachment counts if DocList has any item or, because ||
                        // short-circuits, only when DocList is empty, if the controller reports
                        // attachments stored for this document's Id.
                        var isDoc = standardDocument.DocList.Any() ||
                                    AppRuntime.Service.Resolve<StandardsDocController>()
                                        .ExistDocList(standardDocument.Id);
                        // The combined message is used only when name, version and attachment are
                        // all missing; otherwise the first gap in the order name, version,
                        // attachment is reported. Example: name set, version blank, no attachment
                        // gives the version message alone.
                        if (standardDocument.DocName.IsNullOrWhiteSpace()&&!isDoc&&standardDocument.Version.IsNullOrWhiteSpace())
                        {
                            e.BrokenDescription = "当文档为必要文档时，必须输入文档名、文档版本号，必须上传附件".L10N();
                        }
                        else if (standardDocument.DocName.IsNullOrWhiteSpace())
                        {
                            e.BrokenDescription = "当文档为必要文档时，文档名不能为空".L10N();
                        }
                        else if (standardDocument.Version.IsNullOrWhiteSpace())
                        {
                            e.BrokenDescription = "当文档为必要文档时，文档版本号不能为空".L10N();
                        }
                        else if(!isDoc)
                        {
                            e.BrokenDescription = "当文档为必要文档时，必须上传附件".L10N();
                        }
                    }
                        
                }
            }, null);
            
            // Version must be an optional minus sign, digits, then optionally a dot and more
            // digits: "3" and "-1.25" pass, while "v3", ".5", "2." and "1.2.3" fail.
            rules.AddRule(StandardDocument.VersionProperty, new RegexMatchRule()
            {
                Regex = new Regex(@"^(-)?\d+(\.\d+)?$"),
                MessageBuilder = (o) => "版本号只能是数值".L10N()
            }, null);
        }

        /// <summary>
        /// After mapping every property, sets the DocName column length to 2000 and Version to 240.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_STD_DOC")
                .MapAllProperties();
            Meta.Property(StandardDocument.DocNameProperty).ColumnMeta.HasLength(2000);
            Meta.Property(StandardDocument.VersionProperty).ColumnMeta.HasLength(240);
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// Filter object for querying documents; Fetch passes the whole criteria object to
    /// StandardsDocController.GetStandardDocument, so how each value filters is decided by that
    /// method.
    /// </summary>
    [Label("标准文档查询")]
    [QueryEntity]
    [Serializable]
    public class StandardDocumentCriteria : Criteria
    {
        [Label("文档编号")]
        public static readonly Property<string> DocNoProperty = P<StandardDocumentCriteria>.Register(e => e.DocNo);
        public string DocNo
        {
            get { return GetProperty(DocNoProperty); }
            set { SetProperty(DocNoProperty, value); }
        }

        [Label("文档名")]
        public static readonly Property<string> DocNameProperty = P<StandardDocumentCriteria>.Register(e => e.DocName);
        public string DocName
        {
            get { return GetProperty(DocNameProperty); }
            set { SetProperty(DocNameProperty, value); }
        }

        [Label("文档版本")]
        public static readonly Property<string> VersionProperty = P<StandardDocumentCriteria>.Register(e => e.Version);
        public string Version
        {
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }

        [Label("质量分类")]
        public static readonly IRefIdProperty QualityCategoryIdProperty = P<StandardDocumentCriteria>.RegisterRefId(e => e.QualityCategoryId, ReferenceType.Normal);
		    public double? QualityCategoryId
        {
            get { return (double?)GetRefNullableId(QualityCategoryIdProperty); }
            set { SetRefNullableId(QualityCategoryIdProperty, value); }
        }

        public static readonly RefEntityProperty<QualityCategory> QualityCategoryProperty = P<StandardDocumentCriteria>.RegisterRef(e => e.QualityCategory, QualityCategoryIdProperty);
        public QualityCategory QualityCategory
        {
            get { return GetRefEntity(QualityCategoryProperty); }
            set { SetRefEntity(QualityCategoryProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<State?> StateProperty = P<StandardDocumentCriteria>.Register(e => e.State);
        public State? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        [Label("检验类型")]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<StandardDocumentCriteria>.Register(e => e.InspectionType);
        public InspectionType? InspectionType
        {
            get { return GetProperty(InspectionTypeProperty); }
            set { SetProperty(InspectionTypeProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<StandardDocumentCriteria>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
		    public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<StandardDocumentCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("是否必要")]
        public static readonly Property<YesNo?> IsNecessaryProperty = P<StandardDocumentCriteria>.Register(e => e.IsNecessary);
        public YesNo? IsNecessary
        {
            get { return GetProperty(IsNecessaryProperty); }
            set { SetProperty(IsNecessaryProperty, value); }
        }

        [Label("文档类型")]
        public static readonly Property<StandardDocumentType?> DocTypeProperty = P<StandardDocumentCriteria>.Register(e => e.DocType);
        public StandardDocumentType? DocType
        {
            get { return GetProperty(DocTypeProperty); }
            set { SetProperty(DocTypeProperty, value); }
        }

        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<StandardsDocController>().GetStandardDocument(this);
        }
    }
	/// <summary>
	/// The constructor sets Scope to EntityStatusScopes.Delete, limiting this rule to the delete
	/// scope of an attachment.
	/// </summary>
	[DisplayName("附件验证规则")]
	[Description("必要文档，附件不能为空")]
	public class StandardsDocumentAttachmentRule : EntityRule<StandardsDocumentAttachment>
	{
		public StandardsDocumentAttachmentRule()
		{
			Scope = EntityStatusScopes.Delete;
		}
		protected override void Validate(IEntity entity, RuleArgs e)
		{
			var attachment= entity as StandardsDocumentAttachment;
			var owner = attachment.Owner;
			if (owner != null)
			{
				// Count < 2 counts the attachment under deletion among DocList's items: with one
				// item deletion is blocked for a necessary document, with two one would remain and
				// it passes.
				if (owner.IsNecessary == YesNo.Yes && owner.DocList.Count< 2)
					e.BrokenDescription = "必要文档，附件不能为空".L10nFormat(owner.DocNo);
			}
			else
			{
				// An attachment with no owner document is refused, with a message saying the
				// document is not saved and the attachment cannot be deleted.
				e.BrokenDescription = "标准文档未保存，附件不能删除".L10nFormat();
			}
				
		}
	}

}

/*
 * Defines the report document entity and its storage mapping. Each field is a managed property
 * registered on the class, and each CLR accessor reads or writes it through GetProperty and
 * SetProperty. The constructor gives every new instance a fresh Uuid. LastLayout caches the newest
 * layout revision from the lazily loaded LayoutRevisions list. CategoryName is a read-only view of
 * the linked category's Name. DocumentBaseConfig maps the entity to table RPTS_DOCUMENT_BASE,
 * adjusts column names and lengths for a few properties, and requires Name.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using CYVIVO.Documents;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Security;

namespace CYVIVO.ReportServerCore.Documents
{
	/// <summary>
	/// 报表模板
	/// </summary> 
	[Serializable, RootEntity, CriteriaQuery(typeof(CriteriaProvider)), Label("文档")]
	[DisplayMember(nameof(Name))]
	public class DocumentBase : DataEntity
	{
		/// <summary>
		/// Backing cache for LastLayout. It stays null until the first read fills it, and the
		/// setter can replace it directly. Nothing in this class resets it when LayoutRevisions
		/// changes, so a revision added after the first read is not seen until the cache is set
		/// again.
		/// </summary>
		private LayoutRevision lastLayout;



		/// <summary>
		/// 名称
		/// </summary>
		[MaxLength(40), Label("名称")]
		public static readonly Property<string> NameProperty = P<DocumentBase>.Register<string>(e => e.Name);

		/// <summary>
		/// 描述
		/// </summary>
		[MaxLength(1000), Label("描述")]
		public static readonly Property<string> DescriptionProperty = P<DocumentBase>.Register<string>(e => e.Description);

		/// <summary>
		/// 文档类型
		/// </summary>
		[Label("文档类型")]
		public static readonly Property<DocumentType> DocumentTypeProperty = P<DocumentBase>.Register<DocumentType>(e => e.DocumentType);
		
		/// <summary>
		/// 实体类型
		/// </summary>
		[MaxLength(200), Label("实体类型")]
		public static readonly Property<string> EntityTypeProperty = P<DocumentBase>.Register<string>(e => e.EntityType);

		/// <summary>
		/// 布局历史
		/// </summary>
		[Label("布局历史列表")]
		public static readonly ListProperty<EntityList<LayoutRevision>> LayoutRevisionsProperty = P<DocumentBase>.RegisterList<EntityList<LayoutRevision>>(e => e.LayoutRevisions);

		/// <summary>
		/// 类别
		/// </summary>
		[Label("文档分类别")]
		public static readonly IRefIdProperty CategoryIdProperty = P<DocumentBase>.RegisterRefId<double>(e => e.CategoryId, ReferenceType.Normal);

		/// <summary>
		/// Reference to the owning category, bound to CategoryIdProperty, so the Category and
		/// CategoryId accessors work on the same link.
		/// </summary>
		public static readonly RefEntityProperty<DocumentCategory> CategoryProperty = P<DocumentBase>.RegisterRef<DocumentCategory>(e => e.Category, CategoryIdProperty);

		/// <summary>
		/// 来源的组织Id
		/// </summary>
		[Label("来源组织Id")]
		public static readonly Property<int?> SourceInvOrgIdProperty =
			P<DocumentBase>.Register<int?>(e => e.SourceInvOrgId);

		/// <summary>
		/// 来源的文档Id
		/// </summary>
		[Label("来源文档Id")]
		public static readonly Property<double?> SourceDocIdProperty =
			P<DocumentBase>.Register<double?>(e => e.SourceDocId);

		/// <summary>
		/// 来源服务器地址
		/// </summary>
		[MaxLength(100), Label("服务源地址")]
		public static readonly Property<string> ServerSourceProperty =
			P<DocumentBase>.Register<string>(e => e.ServerSource);

		/// <summary>
		/// 来源的文档版本号
		/// </summary>
		[Label("源版本号")]
		public static readonly Property<double?> SourceVersionProperty =
			P<DocumentBase>.Register<double?>(e => e.SourceVersion);

		/// <summary>
		/// 来源的唯一Id
		/// </summary>
		[Label("源唯一ID")]
		public static readonly Property<string> SourceUuidProperty =
			P<DocumentBase>.Register<string>(e => e.SourceUuid);

		/// <summary>
		/// 唯一性编码
		/// </summary>
		[Label("唯一id")]
		public static readonly Property<string> UuidProperty =
			P<DocumentBase>.Register<string>(e => e.Uuid);
		/// <summary>
		/// 同步操作者
		/// </summary>
		[Label("同步操作者")]
		public static readonly Property<double?> SyncOperatorIdProperty = P<DocumentBase>.Register<double?>(e => e.SyncOperatorId);

		/// <summary>
		/// 同步操作者名称
		/// </summary>
		[Label("同步操作者名称")]
		public static readonly Property<string> SyncOperationNameProperty = P<DocumentBase>.Register<string>(e => e.SyncOperationName);

		/// <summary>
		/// 同步操作时间
		/// </summary>
		[Label("同步操作时间")]
		public static readonly Property<DateTime?> SyncOperatorTimeProperty = P<DocumentBase>.Register<DateTime?>(e => e.SyncOperatorTime);
		/// <summary>
		/// 是否模板
		/// </summary>
		[Label("是否模板")]
		public static readonly Property<bool> IsTemplateProperty = P<DocumentBase>.Register(e => e.IsTemplate);

		/// <summary>
		/// 模板名称
		/// </summary>
		[MaxLength(40), Label("模板名称")]
		public static readonly Property<string> TemplateNameProperty = P<DocumentBase>.Register<string>(e => e.TemplateName);

		/// <summary>
		/// 模板说明
		/// </summary>
		[MaxLength(1000), Label("模板说明")]
		public static readonly Property<string> TemplateDescProperty = P<DocumentBase>.Register<string>(e => e.TemplateDesc);

		/// <summary>
		/// 模板操作时间
		/// </summary>
		[Label("模板操作时间")]
		public static readonly Property<DateTime?> TemplateOperationDateProperty = P<DocumentBase>.Register<DateTime?>(e => e.TemplateOperationDate);

		/// <summary>
		/// 模板操作人员
		/// </summary>
		[Label("模板操作人员")]
		public static readonly Property<double?> TemplateOperationUserProperty = P<DocumentBase>.Register<double?>(e => e.TemplateOperationUser);

		/// <summary>
		/// 模板操作人员
		/// </summary>
		[Label("模板操作人员")]
		public static readonly Property<string> TemplateOperationUserNameProperty = P<DocumentBase>.Register<string>(e => e.TemplateOperationUserName);
		/// <summary>
		/// 评分
		/// </summary>
		[Label("模板推荐星数")]
		[MinValue(0)]
		[MaxValue(5)]
		public static readonly Property<int> TemplateRatingProperty = P<DocumentBase>.Register<int>(e => e.TemplateRating, new PropertyMetadata<int>
		{
			MinValue = 0,
			MaxValue = 5
		});

		/// <summary>
		/// 库存组织Id
		/// </summary>
		[Label("库存组织")]
		public static readonly Property<int?> InvOrgIdProperty = P<DocumentBase>.Register<int?>(e => e.InvOrgId);

		/// <summary>
		/// 所属分类
		/// </summary>
		[Label("所属分类别")]
		public static readonly Property<string> CategoryNameProperty =
			P<DocumentBase>.RegisterView<string>(e => e.CategoryName, p => p.Category.Name);

		/// <summary>
		/// 布局存储方式
		/// </summary>
		[Label("布局存储模式")]
		public static readonly Property<LayoutStoreModes> LayoutStoreModeProperty =
			P<DocumentBase>.Register<LayoutStoreModes>(e => e.LayoutStoreMode);

		/// <summary>
		/// 布局
		/// </summary>
		[Label("布局内容")]
		public static readonly Property<byte[]> LayoutContentProperty =
			P<DocumentBase>.Register<byte[]>(e => e.LayoutContent);

		/// <summary>
		/// 预览图
		/// </summary>
		[Label("预览图")]
		public static readonly Property<byte[]> PreviewBytesProperty =
			P<DocumentBase>.Register<byte[]>(e => e.PreviewBytes);

		/// <summary>
		/// 布局的版本
		/// </summary>
		[Label("修订版本号")]
		public static readonly Property<double?> LayoutVersionProperty =
			P<DocumentBase>.Register<double?>(e => e.LayoutVersion);

		/// <summary>
		/// Each constructed instance gets a new Uuid. Guid.ToString("N") yields 32 hex digits with
		/// no hyphens, which fits the 32-character columns that DocumentBaseConfig maps for Uuid
		/// and SourceUuid.
		/// </summary>
		public DocumentBase()
		{
			//生成唯一性序号
			this.Uuid = Guid.NewGuid().ToString("N");
		}

		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}
		public string Description
		{
			get { return GetProperty(DescriptionProperty); }
			set { SetProperty(DescriptionProperty, value); }
		}
		public DocumentType DocumentType
		{
			get { return GetProperty(DocumentTypeProperty); }
			set { SetProperty(DocumentTypeProperty, value); }
		}
		public string EntityType
		{
			get { return GetProperty(EntityTypeProperty); }
			set { SetProperty(EntityTypeProperty, value); }
		}
		/// <summary>
		/// Revisions are fetched through GetLazyList, so the list is read on demand. LastLayout
		/// relies on this list.
		/// </summary>
		public EntityList<LayoutRevision> LayoutRevisions
		{
			get { return GetLazyList(LayoutRevisionsProperty); }
		}
		public double? CategoryId
		{
			// The id was registered with RegisterRefId<double>, so the nullable reference id is
			// cast back to double?. Null means the document has no category.
			get { return (double?)GetRefNullableId(CategoryIdProperty); }
			set { SetRefNullableId(CategoryIdProperty, value); }
		}

		/// <summary>
		/// Reads and writes the referenced DocumentCategory entity. The id exposed by CategoryId is
		/// the same link.
		/// </summary>
		public DocumentCategory Category
		{
			get { return GetRefEntity(CategoryProperty); }
			set { SetRefEntity(CategoryProperty, value); }
		}

		/// <summary>
		/// 来源的组织Id
		/// </summary>
		public int? SourceInvOrgId
		{
			get { return GetProperty(SourceInvOrgIdProperty); }
			set { SetProperty(SourceInvOrgIdProperty, value); }
		}

		/// <summary>
		/// 来源的文档Id
		/// </summary>
		public double? SourceDocId
		{
			get { return GetProperty(SourceDocIdProperty); }
			set { SetProperty(SourceDocIdProperty, value); }
		}

		/// <summary>
		/// 判断该对象是否是新导入
		/// </summary>
		public bool IsNew { get; set; }

		/// <summary>
		/// 服务源地址
		/// </summary>
		public string ServerSource
		{
			get { return GetProperty(ServerSourceProperty); }
			set { SetProperty(ServerSourceProperty, value); }
		}

		/// <summary>
		/// 来源的文档版本号
		/// </summary>
		public double? SourceVersion
		{
			get { return GetProperty(SourceVersionProperty); }
			set { SetProperty(SourceVersionProperty, value); }
		}

		/// <summary>
		/// 来源的唯一Id
		/// </summary>
		public string SourceUuid
		{
			get { return GetProperty(SourceUuidProperty); }
			set
			{ SetProperty(SourceUuidProperty, value); }
		}
		/// <summary>
		/// 唯一性编码
		/// </summary>
		public string Uuid
		{
			get { return GetProperty(UuidProperty); }
			set { SetProperty(UuidProperty, value); }
		}
		/// <summary>
		/// 同步操作者
		/// </summary>
		public double? SyncOperatorId
		{
			get { return GetProperty(SyncOperatorIdProperty); }
			set { SetProperty(SyncOperatorIdProperty, value); }
		}

		/// <summary>
		/// 同步操作者名称
		/// </summary>
		public string SyncOperationName
		{
			get { return GetProperty(SyncOperationNameProperty); }
			set { SetProperty(SyncOperationNameProperty, value); }
		}

		/// <summary>
		/// 同步操作时间
		/// </summary>
		public DateTime? SyncOperatorTime
		{
			get { return GetProperty(SyncOperatorTimeProperty); }
			set { SetProperty(SyncOperatorTimeProperty, value); }
		}
		/// <summary>
		/// Marks the document as a template. The Template* properties below hold that template's
		/// name, description, operator and rating.
		/// </summary>
		public bool IsTemplate
		{
			get { return GetProperty(IsTemplateProperty); }
			set { SetProperty(IsTemplateProperty, value); }
		}
		public string TemplateName
		{
			get { return GetProperty(TemplateNameProperty); }
			set { SetProperty(TemplateNameProperty, value); }
		}
		public string TemplateDesc
		{
			get { return GetProperty(TemplateDescProperty); }
			set { SetProperty(TemplateDescProperty, value); }
		}
		public DateTime? TemplateOperationDate
		{
			get { return GetProperty(TemplateOperationDateProperty); }
			set { SetProperty(TemplateOperationDateProperty, value); }
		}
		public double? TemplateOperationUser
		{
			get { return GetProperty(TemplateOperationUserProperty); }
			set { SetProperty(TemplateOperationUserProperty, value); }
		}
		public string TemplateOperationUserName
		{
			get { return GetProperty(TemplateOperationUserNameProperty); }
			set { SetProperty(TemplateOperationUserNameProperty, value); }
		}
		/// <summary>
		/// TemplateRatingProperty declares a range of 0 to 5 through attributes and metadata. This
		/// setter passes the value straight to SetProperty without clamping it.
		/// </summary>
		public int TemplateRating
		{
			get { return GetProperty(TemplateRatingProperty); }
			set { SetProperty(TemplateRatingProperty, value); }
		}

		/// <summary>
		/// 库存组织Id
		/// </summary>
		public int? InvOrgId
		{
			get { return GetProperty(InvOrgIdProperty); }
			set { SetProperty(InvOrgIdProperty, value); }
		}

		/// <summary>
		/// View property registered with RegisterView from Category.Name. It has no setter, and its
		/// value follows whichever category is referenced.
		/// </summary>
		public string CategoryName
		{
			get { return GetProperty(CategoryNameProperty); }
		}

		/// <summary>
		/// 最新的布局修订
		/// </summary>
		public LayoutRevision LastLayout
		{
			// Computed once and then served from lastLayout until the setter replaces it.
			get
			{
				// Only a null cache triggers a lookup. If no revision matches, the result stays
				// null and the lookup runs again on every read.
				if (lastLayout == null)
				{
					// Sorts by Version descending and takes the first revision whose DocumentId
					// equals this Id. For example, versions 1, 2 and 3 give 3, 2, 1, so version 3
					// is returned. Revisions that belong to another document id are skipped even
					// if they have a higher version.
					lastLayout = LayoutRevisions
						.OrderByDescending(a => a.Version)
						.FirstOrDefault(a => a.DocumentId == this.Id);
				}
				return lastLayout;
			}
			set
			{
				// Overrides the cached revision. Assigning null makes the next read query
				// LayoutRevisions again.
				lastLayout = value;
			}

		}
		public LayoutStoreModes LayoutStoreMode
		{
			get { return GetProperty(LayoutStoreModeProperty); }
			set { SetProperty(LayoutStoreModeProperty, value); }
		}

		/// <summary>
		/// 布局
		/// </summary>
		public byte[] LayoutContent
		{
			get { return GetProperty(LayoutContentProperty); }
			set { SetProperty(LayoutContentProperty, value); }
		}

		public byte[] PreviewBytes
		{
			get { return GetProperty(PreviewBytesProperty); }
			set { SetProperty(PreviewBytesProperty, value); }
		}

		/// <summary>
		/// 布局的版本
		/// </summary>
		public double? LayoutVersion
		{
			// Version number for the layout. This is a separate value from the Version of the
			// items in LayoutRevisions.
			get { return GetProperty(LayoutVersionProperty); }
			set { SetProperty(LayoutVersionProperty, value); }
		}
	}

	/// <summary>
	/// Metadata and validation setup that the framework applies to DocumentBase.
	/// </summary>
	internal class DocumentBaseConfig : EntityConfig<DocumentBase>
	{
		protected override void ConfigMeta()
		{
			// Maps the table and every registered property first. The per-property lines below
			// then change individual columns.
			Meta.MapTable("RPTS_DOCUMENT_BASE").MapAllProperties();
			// Enables phantom handling for this entity through the framework's meta API.
			Meta.EnablePhantoms();
			// InvOrg handling is disabled at the meta level, but the next line still maps InvOrgId
			// as an ordinary column.
			Meta.DisableInvOrg();
			// Stores InvOrgId in the column INV_ORG_ID.
			Meta.Property(DocumentBase.InvOrgIdProperty).MapColumn().HasColumnName("INV_ORG_ID");
			// The Description column is 2000 long, while the property attribute declares MaxLength
			// 1000.
			Meta.Property(DocumentBase.DescriptionProperty).MapColumn().HasLength(2000);
			// TemplateDesc gets the same 2000-length column. Its attribute also says 1000.
			Meta.Property(DocumentBase.TemplateDescProperty).MapColumn().HasLength(2000);
			// 32 characters matches the hyphen-free GUID format that the constructor uses for
			// Uuid.
			Meta.Property(DocumentBase.SourceUuidProperty).MapColumn().HasLength(32);
			// Same 32-character width as SourceUuid, so a copied source Uuid fits.
			Meta.Property(DocumentBase.UuidProperty).MapColumn().HasLength(32);
			// The EntityType column is 500 long, while its attribute declares MaxLength 200.
			Meta.Property(DocumentBase.EntityTypeProperty).MapColumn().HasLength(500);
		}

		protected override void AddValidations(IValidationDeclarer rules)
		{
			// Name must be present. The 40-character limit comes separately from the property
			// attribute.
			rules.Add(DocumentBase.NameProperty, new RequiredRule());
			// Calls the base after adding the local rule, so rules declared by the base are also
			// kept.
			base.AddValidations(rules);
		}
	}
}

/*
 * Defines the document category entity that DocumentBase points to through CategoryId. It is
 * mapped to RPTS_DOCUMENT_CATEGORY. Validation requires a name, rejects duplicate names, and
 * blocks deleting a category that any DocumentBase row still references.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ReportServerCore.Documents
{
	/// <summary>
	/// 文档类别
	/// </summary>
	[Serializable, RootEntity, CriteriaQuery, Label("文档分类别")]
	[DisplayMember(nameof(Name))]
	public class DocumentCategory : DataEntity
	{
		/// <summary>
		/// 名称
		/// </summary>
		[MaxLength(25), Label("名称")]
		public static readonly Property<string> NameProperty =
			P<DocumentCategory>.Register<string>(e => e.Name);

		/// <summary>
		/// 所有文档
		/// </summary>
		[Label("列表")]
		public static readonly ListProperty<EntityList<DocumentBase>> DocumentsProperty =
			P<DocumentCategory>.RegisterList<EntityList<DocumentBase>>(e => e.Documents,
				new ListPropertyMeta()
				{
					HasManyType = HasManyType.FullManaged,
					DataProvider = new ListLoaderProvider(e => (e as DocumentCategory).LoadDocuments())
				});

		/// <summary>
		/// The data provider of DocumentsProperty calls this method. It returns a new empty list on
		/// each call and does not run a query by category.
		/// </summary>
		private EntityList<DocumentBase> LoadDocuments()
		{
			return new EntityList<DocumentBase>();
		}

		/// <summary>
		/// Stamps UpdateBy with the current AppRuntime identity id and UpdateDate with the local
		/// time when the object is built.
		/// </summary>
		public DocumentCategory()
		{
			this.UpdateBy = AppRuntime.IdentityId;
			this.UpdateDate = DateTime.Now;
		}
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}
		public EntityList<DocumentBase> Documents
		{
			get { return GetLazyList(DocumentsProperty); }
		}
	}

	internal class DocumentCategoryConfig : EntityConfig<DocumentCategory>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("RPTS_DOCUMENT_CATEGORY").MapAllProperties();
			// The Name column is 100 long, while the property attribute declares MaxLength 25.
			Meta.Property(DocumentCategory.NameProperty).MapColumn().HasLength(100);
			Meta.EnablePhantoms();
		}

		protected override void AddValidations(IValidationDeclarer rules)
		{
			rules.Add(DocumentCategory.NameProperty, new RequiredRule());
			// Rejects a category whose Name already exists.
			rules.Add(DocumentCategory.NameProperty, new NotDuplicateRule());
			// Runs only in the Deleting scope. It checks DocumentBase.CategoryIdProperty for
			// references and builds a localized message that includes the category's name.
			rules.Add(new NotUsedByReferenceRule
			{
				ReferenceProperty = new ConcreteProperty(DocumentBase.CategoryIdProperty, typeof(DocumentBase)),
				MessageBuilder = (e, i) =>
				{
					var entity = e as DocumentCategory;
					return "无法删除分类：{0}，已经关联了文档。".L10nFormat(entity.Name);
				}
			}, new RuleMeta { Scope = EntityStatusScopes.Deleting });
			base.AddValidations(rules);
		}
	}
}

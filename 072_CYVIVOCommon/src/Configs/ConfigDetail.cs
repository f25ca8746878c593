/*
 * Holds one configuration value for one category under a parent Config. ConfigId is the parent
 * reference. EntityType and TypeName are read-only view properties projected from the parent and
 * have no setters. ConfigDetailConfig maps the entity to BD_CONFIG_DTL with an unbounded Value
 * column and indexes ConfigId for the parent lookups. It also declares the validation rules.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Configs {
	/// <summary>
	/// 配置项明细
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("配置项明细")]
	public class ConfigDetail : DataEntity {

		/// <summary>
		/// 分类 [NVARCHAR(200)]
		/// </summary>
		[Label("分类")]
		[MaxLength(100)]
		public static readonly Property<string> CategoryProperty = P<ConfigDetail>.Register<string>(e => e.Category);
		/// <summary>
		/// 值 [NVARCHAR(MAX)]
		/// </summary>
		[Label("值")]
		[MaxLength(4000)]
		public static readonly Property<string> ValueProperty = P<ConfigDetail>.Register<string>(e => e.Value);
		/// <summary>
		/// 配置项Id
		/// </summary>
		[Label("配置项Id")]
		public static readonly IRefIdProperty ConfigIdProperty = P<ConfigDetail>.RegisterRefId<double>(e => e.ConfigId, ReferenceType.Parent);
		/// <summary>
		/// 配置项
		/// </summary>
		public static readonly RefEntityProperty<Config> ConfigProperty = P<ConfigDetail>.RegisterRef<Config>(e => e.Config, ConfigIdProperty);
		/// <summary>
		/// 实体类型 [VIEW 只读]
		/// </summary>
		[Label("实体类型")]
		public static readonly Property<string> EntityTypeProperty = P<ConfigDetail>.RegisterView<string>(e => e.EntityType, p => p.Config.EntityType);
		/// <summary>
		/// 配置项类型名称 [VIEW 只读]
		/// </summary>
		[Label("配置项类型名称")]
		public static readonly Property<string> TypeNameProperty = P<ConfigDetail>.RegisterView<string>(e => e.TypeName, p => p.Config.TypeName);

		public string Category {
			get { return GetProperty(CategoryProperty); }
			set { SetProperty(CategoryProperty, value); }
		}
		public string Value {
			get { return GetProperty(ValueProperty); }
			set { SetProperty(ValueProperty, value); }
		}

		/// <summary>
		/// The id is registered as a double and exposed as nullable, so a detail with no parent yet
		/// has a null ConfigId.
		/// </summary>
		public double? ConfigId {
			get { return (double?)GetRefNullableId(ConfigIdProperty); }
			set { SetRefNullableId(ConfigIdProperty, value); }
		}
		public Config Config {
			get { return GetRefEntity(ConfigProperty); }
			set { SetRefEntity(ConfigProperty, value); }
		}
		public string EntityType {
			get { return GetProperty(EntityTypeProperty); }
		}
		public string TypeName {
			get { return GetProperty(TypeNameProperty); }
		}
	}

	class ConfigDetailConfig : EntityConfig<ConfigDetail> {
		protected override void ConfigMeta() {
			Meta.MapTable("BD_CONFIG_DTL").MapAllProperties();
			// [NVARCHAR(MAX)]
			Meta.Property(ConfigDetail.ValueProperty).MapColumn().HasLength("MAX");
			// [NVARCHAR(200)]
			Meta.Property(ConfigDetail.CategoryProperty).MapColumn().HasLength(200);
			// [INDEX]
			Meta.Property(ConfigDetail.ConfigIdProperty).ColumnMeta.HasIndex();
			Meta.EnablePhantoms();
		}
		protected override void AddValidations(IValidationDeclarer rules) {
			// Rejects a second detail with the same ConfigId and Category. This keeps at most one
			// value per category, which the single-row lookups in ConfigController depend on.
			rules.Add(new NotDuplicateRule() {
				Properties = { ConfigDetail.ConfigIdProperty, ConfigDetail.CategoryProperty },
				MessageBuilder = e => "类型不能重复".L10N(),
			});
			// Value must be supplied on every detail.
			rules.Add(ConfigDetail.ValueProperty, new RequiredRule() {
				MessageBuilder = e => "值不能为空".L10N(),
			});
		}
	}
}

/*
 * Stores configuration items and resolves their values. Each Config row is keyed by TypeName plus
 * EntityType, where "G" marks global configuration, and owns ConfigDetail rows that each hold one
 * Value per Category. ConfigController looks up configs and resolves a value for a category,
 * falling back to tree parents when the category is an entity. When the cache is enabled, resolved
 * values are stored under "cfg:..." keys and each key is recorded in a "cfgs:<type>:<entityType>"
 * list. The static Submitted handler uses that list to drop every cached value of a config
 * whenever one of its details is submitted.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Configs {
	/// <summary>
	/// 配置项
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("配置项")]
	[DisplayMember(nameof(Config.EntityType))]
	public class Config : DataEntity {
		/// <summary>
		/// 全局配置的实体类型
		/// </summary>
		public const string GlobalType = "G";
		/// <summary>
		/// 实体类型 [NVARCHAR(500)]
		/// </summary>
		[Label("实体类型")]
		[MaxLength(200)]
		public static readonly Property<string> EntityTypeProperty = P<Config>.Register<string>(e => e.EntityType);
		/// <summary>
		/// 配置项类型名称 [NVARCHAR(500)]
		/// </summary>
		[Label("配置项类型名称")]
		[MaxLength(200)]
		public static readonly Property<string> TypeNameProperty = P<Config>.Register<string>(e => e.TypeName);
		/// <summary>
		/// Child details are loaded lazily on first access to ConfigDetailList.
		/// </summary>
		public static readonly ListProperty<EntityList<ConfigDetail>> ConfigDetailListProperty = P<Config>.RegisterList<EntityList<ConfigDetail>>(e => e.ConfigDetailList);

		public string EntityType {
			get { return GetProperty(EntityTypeProperty); }
			set { SetProperty(EntityTypeProperty, value); }
		}

		public string TypeName
		{
			get { return GetProperty(TypeNameProperty); }
			set { SetProperty(TypeNameProperty, value); }
		}
		public EntityList<ConfigDetail> ConfigDetailList { get { return GetLazyList(ConfigDetailListProperty); } }
	}

	/// <summary>
	/// Maps Config to BD_CONFIG with 500-length columns. Both TypeName and EntityType are indexed
	/// because every lookup below filters on them.
	/// </summary>
	class ConfigConfig : EntityConfig<Config> {
		protected override void ConfigMeta() {
			Meta.MapTable("BD_CONFIG").MapAllProperties();
			// [NVARCHAR(500)]
			Meta.Property(Config.TypeNameProperty).MapColumn().HasLength(500);
			// [NVARCHAR(500)]
			Meta.Property(Config.EntityTypeProperty).MapColumn().HasLength(500);
			// [INDEX]
			Meta.Property(Config.TypeNameProperty).ColumnMeta.HasIndex();
			Meta.Property(Config.EntityTypeProperty).ColumnMeta.HasIndex();
			Meta.EnablePhantoms();
		}
	}

	public class ConfigController : DomainController
	{
		static ConfigController()
		{
			// Registered once per process by the static constructor. Every submitted ConfigDetail
			// invalidates the cached values of its parent config.
			RepositoryDataProvider.Submitted += (s, e) =>
			{
				if (CacheService.Cache.IsEnable && e.Entity is ConfigDetail)
				{
					var p = e.Entity as ConfigDetail;
					var cacheKey = "cfgs:" + p.Config.TypeName + ":" + p.Config.EntityType;
					// The list holds every "cfg:..." key that GetValue cached for this TypeName
					// and EntityType. Those keys are removed first, and then the list itself is
					// removed.
					var cacheKeys = CacheService.Cache.GetList(cacheKey);
					if (cacheKeys != null && cacheKeys.Count > 0)
					{
						CacheService.Cache.RemoveAll(cacheKeys);
						CacheService.Cache.RemoveList(cacheKey);
					}
				}
			};
		}

		/// <summary>
		/// Looks only among global configs and returns null when none matches.
		/// </summary>
		public virtual Config Get(string configType)
		{
			var q = Query<Config>();
			return q.Where(p => p.TypeName == configType && p.EntityType == Config.GlobalType).FirstOrDefault();
		}

		public virtual EntityList<Config> GetGlobalConfig()
		{
			var q = Query<Config>();
			return q.Where(p => p.EntityType == Config.GlobalType).ToList();
		}

		/// <summary>
		/// Any EntityType other than "G" counts as module configuration.
		/// </summary>
		public virtual EntityList<Config> GetModuleConfig()
		{
			var q = Query<Config>();
			return q.Where(p => p.EntityType != Config.GlobalType).ToList();
		}

		public virtual Config Get(string configType, string entityType)
		{
			var q = Query<Config>();
			return q.Where(p => p.TypeName == configType && p.EntityType == entityType).FirstOrDefault();
		}

		/// <summary>
		/// With the cache on, the key is built from the arguments. For example, configType "x",
		/// entityType "G" and a category entity with id 5 give "cfg:x:G:5". A missing value is
		/// cached as "", so the cached path returns "" where the uncached path returns null.
		/// </summary>
		public virtual string GetValue(string configType, string entityType, object category)
		{
			string result = null;
			if (CacheService.Cache.IsEnable)
			{
				var cacheKey = "cfg:" + configType + ":" + entityType;
				var cateString = CategoryToString(category);
				if (cateString != null)
				{
					cacheKey = cacheKey + ":" + cateString;
				}

				result = CacheService.Cache.Get<string>(cacheKey);
				if (result == null)
				{
					result = GetValueRecurve(configType, entityType, category) ?? "";
					CacheService.Cache.Set(cacheKey, result);
					// Records the key under the config's list so that the Submitted handler can
					// find and remove it later.
					CacheService.Cache.AddToList("cfgs:" + configType + ":" + entityType, cacheKey);
				}
			}
			else
			{
				result = GetValueRecurve(configType, entityType, category);
			}

			return result;
		}

		/// <summary>
		/// An entity category is matched by its id string and any other category by ToString(). A
		/// null or empty category matches details whose Category is null or "".
		/// </summary>
		private string GetValueRecurve(string configType, string entityType, object category)
		{
			var cateE = category as Entity;
			var cate = cateE != null ? cateE.GetId()?.ToString() : category?.ToString();

			string value;
			if (StringExtension.IsNullOrEmpty(cate))
			{
				value = this.Query<ConfigDetail>().Select(p => p.Value).Where(p => p.Config.TypeName == configType && p.Config.EntityType == entityType && (p.Category == null || p.Category == "")).FirstOrDefault<string>();
			}
			else
			{
				value = this.Query<ConfigDetail>().Select(p => p.Value).Where(p => p.Config.TypeName == configType && p.Config.EntityType == entityType && p.Category == cate).FirstOrDefault<string>();
			}

			// If nothing matches and the category is a tree entity, the parent is loaded from its
			// own repository and the lookup repeats. For example, department 12 with parent 3
			// tries "12" first and then "3". The walk stops at the first value found or at the
			// root.
			if (value == null && cateE != null && cateE.SupportTree && cateE.GetTreePId() != null)
			{
				var p_e = RepositoryFactory.Find(cateE.GetType()).GetById(cateE.GetTreePId());
				value = GetValueRecurve(configType, entityType, p_e);
			}
			return value;
		}

		/// <summary>
		/// The flag picks details with a Category set (module) or with no Category (global). View
		/// properties are loaded eagerly, so EntityType and TypeName come with each detail.
		/// </summary>
		public virtual EntityList<ConfigDetail> GetConfigDetails(bool isModuleConfig = true)
		{
			IEntityQueryer<ConfigDetail> cdQ = this.Query<ConfigDetail>();
			if (isModuleConfig)
			{
				cdQ.Where(p => p.Category != null);
			}
			else
			{
				cdQ.Where(p => p.Category == null);
			}
			return cdQ.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
		}

		/// <summary>
		/// Converts the category the same way GetValueRecurve does. A null category returns null,
		/// so the cache key gets no category suffix.
		/// </summary>
		[IgnoreProxy]
		protected virtual string CategoryToString<C>(C category)
		{
			var cateE = category as Entity;
			if (cateE != null)
			{
				return ((cateE.GetId())?.ToString());
			}

			return category?.ToString();
		}
	}
}

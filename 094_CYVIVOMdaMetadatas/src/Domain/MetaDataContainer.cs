/*
 * The first use of Instance scans every non-dynamic loaded assembly once and builds two lookups.
 * One maps each rule name to its concrete DynamicRule type. The other groups concrete IEntityRule
 * types under the entity type they are declared for. Assemblies loaded after that first use are
 * not scanned.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CYVIVO.Mda.Metadatas.Domain
{
	/// <summary>
	/// 元数据容器：程序中定义的实体规则类型（按实体类型）与动态规则类型（按规则名）
	/// </summary>
	public class MetaDataContainer
	{
		private static readonly Lazy<MetaDataContainer> _instance = new Lazy<MetaDataContainer>(() => new MetaDataContainer());

		/// <summary>
		/// 全局实例（第一次使用时扫描已加载的程序集）
		/// </summary>
		public static MetaDataContainer Instance => _instance.Value;

		private MetaDataContainer()
		{
			this.Rules = new Dictionary<Type, List<Type>>();
			this.DynamicRules = new Dictionary<string, Type>();
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
			{
				foreach (var type in GetTypesSafely(assembly))
				{
					if (type.IsAbstract || type.ContainsGenericParameters) continue;
					if (typeof(DynamicRule).IsAssignableFrom(type))
					{
						// If two types share a rule name, the one scanned later replaces the
						// earlier one. DynamicRule types skip the entity grouping below.
						this.DynamicRules[DynamicRule.GetRuleName(type)] = type;
						continue;
					}
					if (!typeof(IEntityRule).IsAssignableFrom(type)) continue;
					var entityType = GetEntityType(type);
					// Rules whose base chain has none of the three generic rule bases are not
					// registered.
					if (entityType == null) continue;
					if (!this.Rules.TryGetValue(entityType, out var list))
					{
						list = new List<Type>();
						this.Rules.Add(entityType, list);
					}
					list.Add(type);
				}
			}
		}

		/// <summary>
		/// 实体类型 → 为该类型定义的规则类型（EntityRule&lt;T&gt;、PropertyRule&lt;T&gt;、NotDuplicateRule&lt;T&gt; 的子类）
		/// </summary>
		public Dictionary<Type, List<Type>> Rules { get; }

		/// <summary>
		/// 动态规则名（如 Required、MaxLength）→ 动态规则类型
		/// </summary>
		public Dictionary<string, Type> DynamicRules { get; }

		private static Type GetEntityType(Type ruleType)
		{
			// The nearest matching generic base wins. For a class R : PropertyRule<Order>, the
			// entity type is Order.
			for (var t = ruleType.BaseType; t != null; t = t.BaseType)
			{
				if (!t.IsGenericType) continue;
				var def = t.GetGenericTypeDefinition();
				if (def == typeof(EntityRule<>) || def == typeof(PropertyRule<>) || def == typeof(NotDuplicateRule<>))
					return t.GetGenericArguments()[0];
			}
			return null;
		}

		private static IEnumerable<Type> GetTypesSafely(Assembly assembly)
		{
			// If an assembly loads only partly, the types that did load are kept; any other
			// failure skips the whole assembly.
			try { return assembly.GetTypes(); }
			catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
			catch { return Enumerable.Empty<Type>(); }
		}
	}
}

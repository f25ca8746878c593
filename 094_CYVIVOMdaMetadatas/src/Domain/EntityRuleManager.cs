/*
 * Builds the validation rule list for an entity type from two sources. The first is rule records
 * stored in entity metadata, which are skipped in the test runtime. The second is the rule types
 * registered in MetaDataContainer for each type in the hierarchy up to Entity. A stored record
 * that names a registered type by qualified name can only switch that type off. Other activated
 * records are built by CreateRule, which tries a dynamic rule initialised with a property and
 * script first, then falls back to Type.GetType.
 */
using CYVIVO.Logging;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Reflection;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Mda.Metadatas.Domain{
	/// <summary>
	///  实体规则管理器
	/// </summary>
	class EntityRuleManager
	{
		/// <summary>
		/// 获取指定类型实体的规则列表（包含通过管理界面添加的规则和标记为规则的类型的规则）
		/// </summary>
		public static IList<IEntityRule> GetRules(Type entityType)
		{
			var result = new List<IEntityRule>();
			// In the test runtime the record list is empty, so only registered rule types apply.
			var rules = AppRuntime.Location.IsTest ? new EntityList<EntityRule>() : AppRuntime.Service.Resolve<EntityMetadataController>().GetRules(entityType.GetQualifiedName());
			var designRules = new List<Type>();
			var hierarchyTypes = entityType.GetHierarchy(typeof(Entity));
			foreach (var hierarchyType in hierarchyTypes)
			{
				List<Type> subTypes;
				if (MetaDataContainer.Instance.Rules.TryGetValue(hierarchyType, out subTypes))
				{
					designRules.AddRange(subTypes);
				}
			}
			// Keyed by qualified name because stored records hold the rule type as a string.
			var designRuleDic = designRules?.ToDictionary(p => p.GetQualifiedName());
			foreach (var rule in rules)
			{
				Type designRuleType;
				// A record naming a registered type only controls it: inactivated removes it,
				// while activated leaves it to be created once in the final loop.
				if (designRuleDic.TryGetValue(rule.RuleType, out designRuleType))
				{
					if (rule.State == State.Inactivated)
					{
						designRules.Remove(designRuleType);
					}
				}
				else
				{
					// A record that cannot be built, for example because of an empty or unknown
					// property or an unknown type, is logged and skipped so the remaining rules
					// still load.
					try
					{
						if (rule.State == State.Activated)
						{
							result.Add(CreateRule(entityType, rule));
						}
					}
					catch(Exception ex)
					{
						LogManager.Logger.Error(ex);
					}
				}
			}
			// Registered types are created through their parameterless constructor and follow the
			// stored-record rules in the result.
			foreach (var ruleType in designRules)
			{
				result.Add((IEntityRule)Activator.CreateInstance(ruleType));
			}
			return result;
		}

		private static IManagedProperty GetProperty(Type entityType, EntityRule rule)
		{
			// Throws PlatformException carrying the rule Id both when Property is empty and when
			// the entity metadata has no such property.
			if (string.IsNullOrEmpty(rule.Property))
			{
				throw new PlatformException("属性不能为空,规则ID={0}".FormatArgs(rule.Id));
			}
			var entityMeta = CommonModel.Entities.Find(entityType);
			var property = entityMeta.Property(rule.Property);
			if (property == null)
			{
				throw new PlatformException("实体[{0}]找不到属性[{1}],规则ID={2}".FormatArgs(entityType.GetQualifiedName(),rule.Property,rule.Id));
			}
			return property.ManagedProperty;
		}

		/// <summary>
		/// 根据规则的类型名称生成实际的规则
		/// </summary>
		private static IEntityRule CreateRule(Type entityType, EntityRule rule)
		{
			Type ruleType;
			// Dynamic rule names are checked first; only these need a property and script, so
			// GetProperty errors arise only here.
			if (MetaDataContainer.Instance.DynamicRules.TryGetValue(rule.RuleType,out ruleType))
			{
				var r = Activator.CreateInstance(ruleType) as DynamicRule;
				var property = GetProperty(entityType, rule);
				r.Init(property, rule.Script);
				return r;
			}
			// Otherwise the stored string must be a type name that Type.GetType can load.
			ruleType = Type.GetType(rule.RuleType);
			if (ruleType == null)
				throw new PlatformException("找不到规则[{0}]".FormatArgs(rule.RuleType));
			return Activator.CreateInstance(ruleType) as IEntityRule;
		}
	}
}

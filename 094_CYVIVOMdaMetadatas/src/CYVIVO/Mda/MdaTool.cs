/*
 * Keeps stored metadata records in step with the runtime model of entity types.
 * LoadRuleAndEventTypes collects candidate rule and event classes from module assemblies, and
 * UpdateMetadata is then called once per entity with that list. It saves the entity record first,
 * then updates property records, attribute-driven validation rules, and rule/event records, in
 * that order. A failure on a single item goes to the logger with true and does not stop the run.
 * New property and rule records are gathered and bulk-inserted through
 * ControllerMetadataController, while existing ones are saved one at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using CYVIVO.Threading;
using System.Collections.Specialized;
using Newtonsoft.Json;
using CYVIVO.ManagedProperty;
using CYVIVO.Modules;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Reflection;

namespace CYVIVO.Mda
{
	public class MetadataUpdator
	{
		/// <summary>
		/// Abstract types are skipped. Because the interface tests are chained with else-if, a
		/// class implementing several of them is still added only once.
		/// </summary>
		public static List<Type> LoadRuleAndEventTypes(IEnumerable<ModuleAssembly> modules)
		{
			var list = new List<Type>();

			foreach (var module in modules)
			{
				var types = module.Assembly.GetTypesSafely().Where(type => type.IsAbstract == false);
				foreach (var type in types)
				{
					if (typeof(ISubmitted).IsAssignableFrom(type))
						list.Add(type);
					else if (typeof(ISubmitting).IsAssignableFrom(type))
						list.Add(type);
					else if (typeof(IEntityRule).IsAssignableFrom(type))
						list.Add(type);
				}
			}

			return list;
		}

		/// <summary>
		/// meta, ruleAndEvent and logger must be non-null, but metadata may be null, in which case
		/// CreateMetadata builds a fresh record with a generated id. The entity record is saved
		/// before any child record is written. Cancellation is checked here only after that save;
		/// each later step checks the token itself.
		/// </summary>
		public static void UpdateMetadata(EntityMeta meta, Mda.Metadatas.Domain.EntityMetadata metadata, IList<Type> ruleAndEvent, UpdateLogger logger, CancellationToken token)
		{
			Check.NotNull(meta, nameof(meta));
			Check.NotNull(ruleAndEvent, nameof(ruleAndEvent));
			Check.NotNull(logger, nameof(logger));

			logger($"开始更新:{meta.Name}", false);

			var type = meta.EntityType.GetQualifiedName();
			if (metadata == null)
				metadata = CreateMetadata(meta.EntityType);

			// Uses the entity class's Label if present, otherwise the bare class name.
			metadata.Name = meta.EntityType.GetCustomAttribute<LabelAttribute>()?.Label ?? meta.EntityType.Name;
			UpdateTableInfo(metadata, meta);
			RepositoryFactory.Save(metadata);

			if (token.IsCancellationRequested)
				return;

			logger($"开始更新属性:{meta.Name}", false);
			UpdateProperty(metadata, meta, logger, token);

			logger($"开始更新属性动态规则:{meta.Name}", false);
			UpdateDynamicRule(metadata, meta, logger, token);

			logger($"开始更新规则和事件:{meta.Name}", false);
			UpdateRuleAndEvent(metadata, ruleAndEvent, meta.EntityType, logger, token);
		}

		/// <summary>
		/// Each candidate type is tested against every class returned by
		/// GetHierarchy(typeof(Entity)). A rule written for a base entity class is therefore
		/// recorded with that base class as DeclareType. Cancellation is checked once per
		/// candidate, not per hierarchy level.
		/// </summary>
		private static void UpdateRuleAndEvent(Mda.Metadatas.Domain.EntityMetadata m, IList<Type> ruleAndEvent, Type entityType, UpdateLogger logger, CancellationToken token)
		{
			foreach (var type in ruleAndEvent)
			{
				if (token.IsCancellationRequested)
					return;

				foreach (var currentType in entityType.GetHierarchy(typeof(Entity)))
				{
					UpdateRule(m, type, currentType, logger);
					UpdateSubmittingEvent(m, type, currentType, logger);
					UpdateSubmittedEvent(m, type, currentType, logger);
				}
			}
		}

		private static void UpdateSubmittedEvent(Mda.Metadatas.Domain.EntityMetadata m, Type type, Type entityType, UpdateLogger logger)
		{
			// IsSubclassOf against the closed generic matches only the exact type argument. For
			// example, a handler deriving from OnSubmitted<Order> matches when entityType is
			// Order, and it is reached for subclasses of Order through the hierarchy loop in the
			// caller.
			if (type.IsSubclassOf(typeof(OnSubmitted<>).MakeGenericType(entityType)))
			{
				try
				{
					// The record is keyed by the handler's qualified name, so a rerun updates the
					// existing row instead of adding a duplicate. Only new rows get
					// State.Temporality.
					var item = m.SubmittedEventList.FirstOrDefault(p => p.EventType == type.GetQualifiedName());
					if (item == null)
					{
						item = new Mda.Metadatas.Domain.SubmittedEvent
						{
							State = State.Temporality
						};
					}

					item.EntityMetadata = m;
					item.DeclareType = entityType.GetQualifiedName();
					item.EventType = type.GetQualifiedName();
					item.Name = type.GetSingleAttribute<DisplayNameAttribute>()?.DisplayName ?? type.Name;
					// Description becomes null when the attribute is absent, overwriting any
					// earlier value.
					item.Description = type.GetSingleAttribute<DescriptionAttribute>()?.Description;

					RepositoryFactory.Save(item);
				}
				catch (Exception ex)
				{
					// Catching per item means one broken handler type is logged with true and the
					// remaining candidates still run.
					logger($"更新实体[{entityType.GetQualifiedName()}]提交后事件[{type.GetQualifiedName()}]失败:{ex.GetExceptionDetail()}", true);
				}
			}
		}

		private static void UpdateSubmittingEvent(Mda.Metadatas.Domain.EntityMetadata m, Type type, Type entityType, UpdateLogger logger)
		{
			if (type.IsSubclassOf(typeof(OnSubmitting<>).MakeGenericType(entityType)))
			{
				try
				{
					string typeName = type.GetQualifiedName();
					// Same upsert pattern as the submitted-event case, keyed on the qualified
					// name.
					var item = m.SubmittingEventList.FirstOrDefault(p => p.EventType == typeName);
					if (item == null)
					{
						item = new Mda.Metadatas.Domain.SubmittingEvent
						{
							State = State.Temporality
						};
					}

					item.EntityMetadata = m;
					item.DeclareType = entityType.GetQualifiedName();
					item.EventType = typeName;
					item.Name = type.GetSingleAttribute<DisplayNameAttribute>()?.DisplayName ?? type.Name;
					item.Description = type.GetSingleAttribute<DescriptionAttribute>()?.Description;

					RepositoryFactory.Save(item);
				}
				catch (Exception ex)
				{
					logger($"更新实体[{entityType.GetQualifiedName()}]提交前事件[{type.GetQualifiedName()}]失败:{ex.GetExceptionDetail()}", true);
				}
			}
		}

		private static void UpdateRule(Mda.Metadatas.Domain.EntityMetadata m, Type type, Type entityType, UpdateLogger logger)
		{
			if (type.IsSubclassOf(typeof(EntityRule<>).MakeGenericType(entityType)))
			{
				try
				{
					string typeName = type.GetQualifiedName();
					// Entity rules are looked up by RuleType alone, unlike the attribute-driven
					// rules, which also match on Property.
					var item = m.EntityRuleList.FirstOrDefault(p => p.RuleType == typeName);
					if (item == null)
					{
						item = new Mda.Metadatas.Domain.EntityRule
						{
							State = State.Temporality
						};
					}

					item.EntityMetadata = m;
					item.DeclareType = entityType.GetQualifiedName();
					item.RuleType = typeName;
					// The rule is instantiated only to read its Property. A type without a public
					// parameterless constructor throws here, and the exception is caught and
					// logged below.
					item.Property = (Activator.CreateInstance(type) as IEntityRule).Property?.Name;
					item.Name = type.GetSingleAttribute<DisplayNameAttribute>()?.DisplayName ?? type.Name;
					item.Description = type.GetSingleAttribute<DescriptionAttribute>()?.Description;

					RepositoryFactory.Save(item);
				}
				catch (Exception ex)
				{
					logger($"更新实体[{entityType.GetQualifiedName()}]验证规则[{type.GetQualifiedName()}]失败:{ex.GetExceptionDetail()}", true);
				}
			}
		}

		/// <summary>
		/// Reads static fields of any visibility across the entity's hierarchy whose field type
		/// implements IManagedProperty, and gets each value with a null target. Every validation
		/// attribute on a field yields one rule. If cancellation hits mid-loop, the method returns
		/// before BatchInsert, so rules collected so far are not inserted.
		/// </summary>
		private static void UpdateDynamicRule(Mda.Metadatas.Domain.EntityMetadata m, EntityMeta meta, UpdateLogger logger, CancellationToken token)
		{
			var fields = meta.EntityType.GetHierarchy().SelectMany(p => p.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static));

			EntityList<Mda.Metadatas.Domain.EntityRule> list = new EntityList<Mda.Metadatas.Domain.EntityRule>();
			foreach (var fieldInfo in fields.Where(p => typeof(IManagedProperty).IsAssignableFrom(p.FieldType)))
			{
				if (token.IsCancellationRequested)
					return;

				var property = (IManagedProperty)fieldInfo.GetValue(null);

				// The field's Label wins over the property name and is used as the prefix of each
				// rule's display name.
				var name = fieldInfo.GetCustomAttribute<LabelAttribute>()?.Label ?? property.Name;

				EntityList<Mda.Metadatas.Domain.EntityRule> propertyList = new EntityList<Mda.Metadatas.Domain.EntityRule>();
				if (Attribute.IsDefined(fieldInfo, typeof(RequiredAttribute)))
				{
					propertyList.Add(InsertDynamicRule(m, property, "Required", name + "非空验证", null, logger));
				}

				if (Attribute.IsDefined(fieldInfo, typeof(NotDuplicateAttribute)))
				{
					propertyList.Add(InsertDynamicRule(m, property, "NotDuplicate", name + "非重复验证", null, logger));
				}

				// An explicit MaxLength attribute takes precedence. Only without one does a
				// writable, non-view string property mapped to a column with no declared
				// DataTypeLength get a default limit: the config value DefaultFieldMaximumLength,
				// or 80 when it is not set.
				var max = fieldInfo.GetCustomAttribute<MaxLengthAttribute>();
				if (max != null)
				{
					propertyList.Add(InsertDynamicRule(m, property, "MaxLength", name + "最大长度验证", max.MaxLength, logger));
				}
				else if (property.PropertyType == typeof(string) && !property.IsReadOnly && !(property is IViewProperty))
				{
					var pm = meta.Property(property);
					if (pm != null && pm.IsMappingField() && pm.ColumnMeta.DataTypeLength.IsNullOrEmpty())
					{
						max = new MaxLengthAttribute(AppRuntime.Config.Get<int>("DefaultFieldMaximumLength", 80));
						propertyList.Add(InsertDynamicRule(m, property, "MaxLength", name + "默认长度验证", max.MaxLength, logger));
					}
				}

				var min = fieldInfo.GetCustomAttribute<MinLengthAttribute>();
				if (min != null)
				{
					propertyList.Add(InsertDynamicRule(m, property, "MinLength", name + "最小长度验证", min.MinLength, logger));
				}

				var maxV = fieldInfo.GetCustomAttribute<MaxValueAttribute>();
				if (maxV != null)
				{
					propertyList.Add(InsertDynamicRule(m, property, "MaxValue", name + "最大值验证", maxV.MaxValue, logger));
				}

				var minV = fieldInfo.GetCustomAttribute<MinValueAttribute>();
				if (minV != null)
				{
					propertyList.Add(InsertDynamicRule(m, property, "MinValue", name + "最小值验证", minV.MinValue, logger));
				}

				var reg = fieldInfo.GetCustomAttribute<RegularAttribute>();
				if (reg != null)
				{
					propertyList.Add(InsertDynamicRule(m, property, "Regular", name + "正则表达式验证", reg.Pattern, logger));
				}

				// Rules that already existed come back from InsertDynamicRule unchanged and not
				// New, so only newly built ones reach the batch insert.
				list.AddRange(propertyList.Where(p => p.PersistenceStatus == PersistenceStatus.New).ToList());
			}

			if (list.Count > 0)
				AppRuntime.Service.Resolve<Metadatas.Controllers.ControllerMetadataController>().BatchInsert(list);
		}

		/// <summary>
		/// Unlike InsertDynamicRule, this overload saves a missing rule immediately and catches and
		/// logs its own errors. A rule that already exists for the same kind and property is left
		/// untouched.
		/// </summary>
		private static void UpdateDynamicRule(Mda.Metadatas.Domain.EntityMetadata m, IManagedProperty mp, string type, string name, object parameter, UpdateLogger logger)
		{
			try
			{
				var item = m.EntityRuleList.FirstOrDefault(p => p.RuleType == type && p.Property == mp.Name);
				if (item == null)
				{
					item = new Mda.Metadatas.Domain.EntityRule
					{
						State = State.Temporality,
					}; ;
					item.EntityMetadata = m;
					item.RuleType = type;
					item.Property = mp.Name;
					if (parameter != null)
						item.Script = JsonConvert.SerializeObject(new HybridDictionary { { type, parameter } });
					item.Name = name;
					RepositoryFactory.Save(item);
				}
			}
			catch (Exception ex)
			{
				logger($"更新实体[{m.Type}]属性[{mp.Name}]动态规则[{type}]失败：{ex.GetExceptionDetail()}", true);
			}
		}

		/// <summary>
		/// Matches on both rule kind and property name. It returns either the existing record
		/// unchanged or a new unsaved one, and the caller tells them apart by PersistenceStatus.
		/// </summary>
		private static Mda.Metadatas.Domain.EntityRule InsertDynamicRule(Mda.Metadatas.Domain.EntityMetadata m, IManagedProperty mp, string type, string name, object parameter, UpdateLogger logger = null)
		{
			var item = m.EntityRuleList.FirstOrDefault(p => p.RuleType == type && p.Property == mp.Name);
			if (item == null)
			{
				item = new Mda.Metadatas.Domain.EntityRule
				{
					State = State.Temporality,
				}; ;
				item.EntityMetadata = m;
				item.RuleType = type;
				item.Property = mp.Name;
				if (parameter != null)
					item.Script = JsonConvert.SerializeObject(new HybridDictionary { { type, parameter } });
				item.Name = name;
			}
			return item;
		}

		/// <summary>
		/// Runs in two passes. The first deletes stored property records whose property no longer
		/// exists or is excluded by HasProperty. The second upserts a record for each remaining
		/// property in name order. As in the rule update, cancellation during the second pass skips
		/// the batch insert.
		/// </summary>
		private static void UpdateProperty(Mda.Metadatas.Domain.EntityMetadata m, EntityMeta meta, UpdateLogger logger, CancellationToken token)
		{
			foreach (var item in m.EntityPropertyMetadataList)
			{
				if (token.IsCancellationRequested)
					return;

				try
				{
					var property = meta.ManagedProperties.FindProperty(item.Property);
					if (property == null || !HasProperty(property, meta))
					{
						item.PersistenceStatus = PersistenceStatus.Deleted;
						RepositoryFactory.Save(item);
					}
				}
				catch (Exception ex)
				{
					logger($"删除实体[{meta.EntityType.GetQualifiedName()}]属性[{item.Property}]失败:{ex.GetExceptionDetail()}", true);
				}
			}

			EntityList<Mda.Metadatas.Domain.EntityPropertyMetadata> list = new EntityList<Mda.Metadatas.Domain.EntityPropertyMetadata>();
			foreach (var property in meta.ManagedProperties.GetProperties().OrderBy(p => p.Name))
			{
				if (token.IsCancellationRequested)
					return;

				try
				{
					if (HasProperty(property, meta))
					{
						var item = m.EntityPropertyMetadataList.FirstOrDefault(p => p.Property == property.Name);
						if (item == null)
							item = new Mda.Metadatas.Domain.EntityPropertyMetadata();

						item.EntityMetadata = m;
						item.Property = property.Name;
						item.DeclareType = property.DeclareType.GetQualifiedName();
						// The Id property takes its type from meta.IdType instead of the
						// property's declared type.
						if (property == Entity.IdProperty)
							item.Type = GetTypeName(meta.IdType);
						else
							item.Type = GetTypeName(property.PropertyType);

						// Falls back to the child-list meta when the property has no plain
						// property meta. FieldName is filled only for an EntityPropertyMeta mapped
						// to a column.
						var pm = meta.Property(property) ?? meta.ChildrenProperty(property);
						if (pm != null)
						{
							item.Name = pm.Label ?? property.Name;
							if (pm is EntityPropertyMeta && ((EntityPropertyMeta)pm).ColumnMeta != null)
								item.FieldName = ((EntityPropertyMeta)pm).ColumnMeta.ColumnName;
						}

						// New records wait for the batch insert, while existing ones are saved one
						// at a time.
						if (item.PersistenceStatus == PersistenceStatus.New)
							list.Add(item);
						else
							RepositoryFactory.Save(item);
					}
				}
				catch (Exception ex)
				{
					logger($"更新实体[{meta.EntityType.GetQualifiedName()}]属性[{property.Name}]失败:{ex.GetExceptionDetail()}", true);
				}
			}

			if (list.Count > 0)
				AppRuntime.Service.Resolve<Metadatas.Controllers.ControllerMetadataController>().BatchInsert(list);
		}

		/// <summary>
		/// Produces a short display name for a property type. For example, EntityList&lt;Order&gt;
		/// gives "EntityList&lt;Order&gt;", int? gives "Int32?", string gives "String", and a class
		/// with TypeCode.Object gives its qualified name. An enum reports its underlying type code,
		/// such as "Int32".
		/// </summary>
		private static string GetTypeName(Type type)
		{
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(EntityList<>))
			{
				return $"EntityList<{type.GetGenericArguments()[0].Name}>";
			}
			else
			{
				var nType = type.GetGenericType(typeof(Nullable<>));
				if (nType != null)
				{
					return GetTypeName(nType.GetGenericArguments()[0]) + "?";
				}
				else
				{
					var tc = Type.GetTypeCode(type);
					if (Type.GetTypeCode(type) == TypeCode.Object)
						return type.GetQualifiedName();
					else
						return tc.ToString();
				}
			}
		}

		/// <summary>
		/// Excludes the discriminator, phantom, timestamp and INV_ORG_ID properties outright. The
		/// tree parent id is kept only when its property meta has a column.
		/// </summary>
		private static bool HasProperty(IManagedProperty property, EntityMeta meta)
		{
			return property != Common.Discriminator.DiscriminatorExtension.DiscriminatorProperty
				&& property != PhantomEntityExtension.IS_PHANTOMProperty
				&& property != Common.TimeStamp.TimeStampExtension.TIME_STAMPProperty
				&& property != Common.InvOrg.InvOrgIdExtension.INV_ORG_IDProperty
				&& (property != Entity.TreePIdProperty || meta.Property(property).ColumnMeta != null);
		}


		/// <summary>
		/// Entities without table meta keep their stored table name and view SQL unchanged.
		/// </summary>
		private static void UpdateTableInfo(Mda.Metadatas.Domain.EntityMetadata metadata, EntityMeta meta)
		{
			if (meta.TableMeta == null)
				return;

			if (meta.TableMeta.TableName != metadata.TableName)
				metadata.TableName = meta.TableMeta.TableName;

			var viewSql = meta.TableMeta.ViewSql;
			// A view SQL of 4000 characters or more is cut to its first 3900 characters plus
			// "....." (3905 in total). A shorter text is copied as is.
			if (viewSql != null && viewSql.Length >= 4000)
			{
				viewSql = meta.TableMeta.ViewSql.Substring(0, 3900) + ".....";
			}
			if (viewSql != metadata.ViewSql)
				metadata.ViewSql = viewSql;
		}

		/// <summary>
		/// Stores the assembly's simple name and the qualified type name, and assigns an id before
		/// the record is first saved.
		/// </summary>
		private static Mda.Metadatas.Domain.EntityMetadata CreateMetadata(Type entityType)
		{
			Mda.Metadatas.Domain.EntityMetadata meta = new Mda.Metadatas.Domain.EntityMetadata
			{
				Assembly = entityType.Assembly.GetName().Name,
				Type = entityType.GetQualifiedName()
			};

			meta.GenerateId();

			return meta;
		}
	}

	/// <summary>
	/// Installs the rule and submit interceptors of the metadata domain when the module is
	/// initialized.
	/// </summary>
	public class Module : DomainModule
	{
		protected override int SetupLevel => -1;

		public override void Initialize(IApp app)
		{
			Metadatas.Domain.EntityRuleInterceptor.Intercept();
			Metadatas.Domain.EntitySubmitInterceptor.Intercept();
		}

	}
}

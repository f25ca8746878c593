/*
 * Builds and runs the validation rules of entity types. BuildRules collects rules into a
 * ValidationDeclarer from four sources in order: attributes on managed properties, the
 * DeclareRules hook, concrete rule classes found by scanning loaded assemblies, and handlers of
 * the Initialized event. It then sorts them by Priority and caches the result per entity type.
 * Validate walks an entity and, unless it is deleted, the dirty items and deleted items of its
 * loaded child lists. It runs each rule whose scope overlaps the scope derived from the entity's
 * persistence status. ValidationHelper tracks per-type rule versions and clears the cache when a
 * version changes. The helpers supply labels, field lookup and duplicate checks for the rules.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Domain.Validation
{
    /// <summary>
    /// 实体类型的一条规则登记：规则、所属属性、运行范围。
    /// </summary>
    public class RuleRegistration
    {
        public IRule Rule { get; set; }
        public IManagedProperty Property { get; set; }
        public EntityStatusScopes Scope { get; set; }
        /// <summary>
        /// Lower values run first. Rules with equal priority keep the order in which they were
        /// added.
        /// </summary>
        public int Priority { get; set; }
    }

    /// <summary>
    /// 收集一个实体类型的规则。
    /// </summary>
    public class ValidationDeclarer : IValidationDeclarer
    {
        /// <summary>
        /// Order of addition is preserved here, and BuildRules' stable sort relies on it.
        /// </summary>
        private readonly List<RuleRegistration> _rules = new List<RuleRegistration>();

        public ValidationDeclarer(Type entityType) { this.EntityType = entityType; }

        public Type EntityType { get; private set; }

        public IList<RuleRegistration> Rules { get { return _rules; } }

        /// <summary>
        /// A null rule is ignored. Without an explicit property, an IPropertyRule supplies its own.
        /// A Scope in meta overrides the rule's Scope.
        /// </summary>
        private void AddCore(IManagedProperty property, IRule rule, RuleMeta meta)
        {
            if (rule == null) return;
            var pr = rule as IPropertyRule;
            if (property == null && pr != null) property = pr.Property;
            var scope = meta != null && meta.Scope.HasValue ? meta.Scope.Value : rule.Scope;
            // Priority is 0 when no meta is given.
            _rules.Add(new RuleRegistration { Rule = rule, Property = property, Scope = scope, Priority = meta == null ? 0 : meta.Priority });
        }

        /// <summary>
        /// Every Add and AddRule overload funnels into AddCore, and a RuleHandler is wrapped in a
        /// HandlerRule first.
        /// </summary>
        public void Add(RuleHandler handler) { this.AddCore(null, new HandlerRule(handler), null); }
        public void Add(RuleHandler handler, RuleMeta meta) { this.AddCore(null, new HandlerRule(handler), meta); }
        public void Add(IRule rule) { this.AddCore(null, rule, null); }
        public void Add(IRule rule, RuleMeta meta) { this.AddCore(null, rule, meta); }
        public void Add(IManagedProperty property, IRule rule) { this.AddCore(property, rule, null); }
        public void Add(IManagedProperty property, IRule rule, RuleMeta meta) { this.AddCore(property, rule, meta); }
        public void Add(IManagedProperty property, RuleHandler handler) { this.AddCore(property, new HandlerRule(handler), null); }
        public void AddRule(IRule rule) { this.AddCore(null, rule, null); }
        public void AddRule(IRule rule, RuleMeta meta) { this.AddCore(null, rule, meta); }
        public void AddRule(IManagedProperty property, IRule rule) { this.AddCore(property, rule, null); }
        public void AddRule(IManagedProperty property, IRule rule, RuleMeta meta) { this.AddCore(property, rule, meta); }
        public void AddRule(RuleHandler handler) { this.AddCore(null, new HandlerRule(handler), null); }
        public void AddRule(IManagedProperty property, RuleHandler handler) { this.AddCore(property, new HandlerRule(handler), null); }

        /// <summary>
        /// Matches by reference or by name, so a same-named property object from another type is
        /// cleared too. Rules without a property stay.
        /// </summary>
        public void ClearRules(IManagedProperty property)
        {
            _rules.RemoveAll(r => r.Property != null && (r.Property == property || r.Property.Name == property.Name));
        }

        /// <summary>
        /// This also removes attribute-generated rules added earlier in BuildRules.
        /// </summary>
        public void ClearRules() { _rules.Clear(); }
    }

    /// <summary>
    /// 验证实体：运行属性特性（Required、MaxLength、MinValue、MaxValue、NotDuplicate）产生的规则、
    /// 实体配置声明的规则，以及程序中为该实体类型定义的 EntityRule/PropertyRule 等规则类。
    /// </summary>
    public static class EntityValidator
    {
        /// <summary>
        /// Holds the sorted rule list per entity type, filled lazily by GetRules.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, IList<RuleRegistration>> _rulesByType = new ConcurrentDictionary<Type, IList<RuleRegistration>>();
        private static readonly object _scanLock = new object();
        /// <summary>
        /// Stays null until the first scan. The list is then reused, so assemblies loaded later are
        /// not scanned.
        /// </summary>
        private static List<Type> _ruleTypes;

        /// <summary>
        /// 验证实体及其已加载的子列表中需要保存的实体。
        /// </summary>
        public static BrokenRulesCollection Validate(Entity entity)
        {
            var result = new BrokenRulesCollection();
            // The visited set makes each entity validate once, even when it is reachable through
            // several lists.
            ValidateCore(entity, result, new HashSet<Entity>());
            return result;
        }

        /// <summary>
        /// 只按给定范围验证一个实体（不含子列表）。
        /// </summary>
        public static BrokenRulesCollection Validate(Entity entity, EntityStatusScopes scope)
        {
            var result = new BrokenRulesCollection();
            RunRules(entity, scope, result);
            return result;
        }

        private static void ValidateCore(Entity entity, BrokenRulesCollection result, HashSet<Entity> visited)
        {
            // When Add returns false the entity was already seen, which also stops cycles.
            if (entity == null || !visited.Add(entity)) return;
            RunRules(entity, ScopeOf(entity.PersistenceStatus), result);
            // The children of a deleted entity are not traversed.
            if (entity.PersistenceStatus == PersistenceStatus.Deleted) return;
            foreach (var p in ManagedPropertyRepository.GetProperties(entity.GetType()).OfType<IListProperty>())
            {
                if (!entity.IsListLoaded(p)) continue;
                var list = entity.GetList(p);
                // Unchanged children are skipped, but every entry in DeletedList is validated.
                foreach (Entity child in list)
                {
                    if (child.IsDirty) ValidateCore(child, result, visited);
                }
                foreach (var deleted in list.DeletedList) ValidateCore(deleted, result, visited);
            }
        }

        /// <summary>
        /// New maps to Add, Deleted maps to Delete, and every other status maps to Update.
        /// </summary>
        private static EntityStatusScopes ScopeOf(PersistenceStatus status)
        {
            switch (status)
            {
                case PersistenceStatus.New: return EntityStatusScopes.Add;
                case PersistenceStatus.Deleted: return EntityStatusScopes.Delete;
                default: return EntityStatusScopes.Update;
            }
        }

        private static void RunRules(Entity entity, EntityStatusScopes scope, BrokenRulesCollection result)
        {
            foreach (var reg in GetRules(entity.GetType()))
            {
                // Scopes are flags, and a rule runs when any bit is shared. Example: a rule scoped
                // Add|Update runs for a New entity but not for a Deleted one.
                if ((reg.Scope & scope) == 0) continue;
                var args = new RuleArgs(reg.Rule, reg.Property);
                reg.Rule.Check(entity, args);
                if (args.IsBroken) result.Add(new BrokenRule(args.BrokenDescription, reg.Property, reg.Rule, entity));
            }
        }

        /// <summary>
        /// 实体类型的所有规则（缓存）。
        /// </summary>
        public static IList<RuleRegistration> GetRules(Type entityType)
        {
            // Under concurrency GetOrAdd may run BuildRules more than once for a type, and so fire
            // the hooks and the event more than once; only one result is stored.
            return _rulesByType.GetOrAdd(entityType, BuildRules);
        }

        /// <summary>
        /// 清除规则缓存（规则声明变化后）。
        /// </summary>
        public static void Reset()
        {
            _rulesByType.Clear();
        }

        /// <summary>
        /// 清除某实体类型及其子类的规则缓存（下次验证时重新生成）。
        /// </summary>
        public static void Reset(Type entityType)
        {
            // A null type clears the whole cache.
            if (entityType == null) { Reset(); return; }
            // The keys are copied with ToList before removal. The type and every cached subclass
            // of it are evicted.
            foreach (var t in _rulesByType.Keys.ToList())
            {
                if (entityType.IsAssignableFrom(t)) _rulesByType.TryRemove(t, out _);
            }
        }

        /// <summary>
        /// Each entity type is built on its own, so a subclass rescans the attributes of the
        /// properties it inherits.
        /// </summary>
        private static IList<RuleRegistration> BuildRules(Type entityType)
        {
            var declarer = new ValidationDeclarer(entityType);

            // 1. 属性上的特性
            foreach (var p in ManagedPropertyRepository.GetProperties(entityType))
            {
                var clr = FindClrProperty(entityType, p.Name);
                // The Length attribute is read from the CLR property, inherited ones included,
                // before the field lookup, so it applies even when no field is found.
                var length = clr == null ? null : (CYVIVO.ObjectModel.Validation.LengthAttribute)Attribute.GetCustomAttributes(clr, typeof(CYVIVO.ObjectModel.Validation.LengthAttribute), true).FirstOrDefault();
                // A length of zero or less adds no rule.
                if (length != null && length.Length > 0) declarer.AddRule(p, new StringLengthRangeRule { Max = length.Length });
                var field = GetField(p);
                if (field == null) continue;
                // [Required] 只标出必填（094 的 MdaTool 据它生成待启用的动态规则），不成为保存规则：要校验的实体显式声明 RequiredRule
                var max = (MaxLengthAttribute)Attribute.GetCustomAttributes(field, typeof(MaxLengthAttribute), true).FirstOrDefault();
                // When both Length and MaxLength are present, two separate length rules are
                // registered.
                if (max != null && max.Length > 0) declarer.AddRule(p, new StringLengthRangeRule { Max = max.Length });
                var minV = (MinValueAttribute)Attribute.GetCustomAttributes(field, typeof(MinValueAttribute), true).FirstOrDefault();
                var maxV = (MaxValueAttribute)Attribute.GetCustomAttributes(field, typeof(MaxValueAttribute), true).FirstOrDefault();
                var metaRange = p as IPropertyChangedCallbackOwner;
                // Each bound is chosen separately, and the attribute wins over the property's own
                // value. Example: [MinValue(1)] plus a metadata MaxValue of 10 gives the range
                // 1..10.
                var min = minV != null ? minV.Value : metaRange?.MinValue;
                var maxValue = maxV != null ? maxV.Value : metaRange?.MaxValue;
                if (min != null || maxValue != null)
                    declarer.AddRule(p, new NumberRangeRule { Min = min, Max = maxValue });
                // Adds a NotDuplicate rule that covers only this one property.
                if (field.IsDefined(typeof(NotDuplicateAttribute), true))
                {
                    var rule = new NotDuplicateRule();
                    rule.Properties.Add(p);
                    declarer.AddRule(p, rule);
                }
            }

            // 2. 实体配置中声明的规则
            var hook = ValidationDataHooks.DeclareRules;
            // The hook is optional; when it is null this step adds nothing.
            if (hook != null) hook(entityType, declarer);

            // 3. 为该实体类型定义的规则类
            foreach (var ruleType in GetRuleTypes())
            {
                // A rule class applies when its generic target is entityType or one of its bases.
                var target = GetRuleTarget(ruleType);
                if (target == null || !target.IsAssignableFrom(entityType)) continue;
                IRule rule;
                // Non-public constructors are allowed. A failure is logged, and that rule is
                // skipped.
                try { rule = (IRule)Activator.CreateInstance(ruleType, true); }
                catch (Exception ex)
                {
                    AppRuntime.Logger.Warn("无法创建验证规则 " + ruleType.FullName + ": " + ex.Message);
                    continue;
                }
                // Registered without a property, so AddCore takes the property from IPropertyRule
                // when the rule implements it.
                declarer.AddRule(rule);
            }

            // 4. 外部（如按元数据配置的业务规则）追加的规则
            ValidationRulesManager.OnInitialized(entityType, declarer);

            // OrderBy is stable, so rules with equal priority keep source order: attributes, hook,
            // classes, then event. The sorted copy is what gets cached.
            return declarer.Rules.OrderBy(r => r.Priority).ToList();
        }

        /// <summary>
        /// Generic rule bases whose type argument names the entity type a rule class applies to.
        /// </summary>
        private static readonly Type[] _autoRuleBases = { typeof(EntityRule<>), typeof(PropertyRule<>), typeof(NotDuplicateRule<>), typeof(NoReferencedRule<>) };

        private static Type GetRuleTarget(Type ruleType)
        {
            // The nearest listed base wins. Example: class R : EntityRule<Order> gives Order.
            for (var t = ruleType.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && _autoRuleBases.Contains(t.GetGenericTypeDefinition())) return t.GetGenericArguments()[0];
            }
            return null;
        }

        private static IList<Type> GetRuleTypes()
        {
            // Checked again under the lock, so only one thread performs the scan.
            if (_ruleTypes != null) return _ruleTypes;
            lock (_scanLock)
            {
                if (_ruleTypes != null) return _ruleTypes;
                var list = new List<Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (asm.IsDynamic) continue;
                    Type[] types;
                    // On a partial load failure only the types that loaded are used. Any other
                    // failure skips the assembly.
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                    catch { continue; }
                    foreach (var t in types)
                    {
                        // Only concrete, closed IRule types are kept, and only those with a
                        // generic rule base.
                        if (t.IsAbstract || t.ContainsGenericParameters || !typeof(IRule).IsAssignableFrom(t)) continue;
                        if (GetRuleTarget(t) != null) list.Add(t);
                    }
                }
                _ruleTypes = list;
                return list;
            }
        }

        #region 辅助

        /// <summary>
        /// 按名称找 CLR 属性：子类用 new 隐藏了基类同名属性（如 Entity&lt;TKey&gt;.Id）时取最外层的，不抛出歧义异常。
        /// </summary>
        public static PropertyInfo FindClrProperty(Type type, string name)
        {
            // The loop stops before object and includes non-public properties.
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var pi = t.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (pi != null) return pi;
            }
            return null;
        }

        /// <summary>
        /// Caches lookups by property instance. A null result is cached too.
        /// </summary>
        private static readonly ConcurrentDictionary<IManagedProperty, FieldInfo> _fields = new ConcurrentDictionary<IManagedProperty, FieldInfo>();

        /// <summary>
        /// 声明托管属性的静态字段（其上有 Label、Required 等特性）。
        /// </summary>
        public static FieldInfo GetField(IManagedProperty property)
        {
            return _fields.GetOrAdd(property, p =>
            {
                // DeclareType is searched before OwnerType, and each is searched once.
                foreach (var type in new[] { p.DeclareType, p.OwnerType }.Where(t => t != null).Distinct())
                {
                    foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
                    {
                        if (!typeof(IManagedProperty).IsAssignableFrom(f.FieldType)) continue;
                        object v;
                        // A field whose value cannot be read is skipped.
                        try { v = f.GetValue(null); } catch { continue; }
                        // Only a field holding this exact property instance matches.
                        if (object.ReferenceEquals(v, p)) return f;
                    }
                }
                return null;
            });
        }

        /// <summary>
        /// 属性的显示名：字段上的 Label，其次 CLR 属性上的 Label，都没有时为属性名。
        /// </summary>
        public static string GetLabel(IManagedProperty property)
        {
            if (property == null) return null;
            var label = LabelAttribute.GetLabel(GetField(property));
            if (label == null && property.OwnerType != null)
            {
                var pi = FindClrProperty(property.OwnerType, property.Name);
                if (pi != null) label = LabelAttribute.GetLabel(pi);
            }
            // Only a found label is localized. The fallback name is returned as is.
            return label == null ? property.Name : label.L10N();
        }

        /// <summary>
        /// 实体类型的显示名
        /// </summary>
        public static string GetTypeLabel(Type type)
        {
            var label = LabelAttribute.GetLabel(type);
            // Unlabelled types fall back to the type name without localization.
            return label == null ? type.Name : label.L10N();
        }

        /// <summary>读取实体上某属性的值（引用 Id 属性读 Id）</summary>
        public static object GetValue(IEntity entity, IManagedProperty property)
        {
            // For ref id properties the nullable id object is read. A non-Entity IEntity falls
            // back to GetProperty.
            var e = entity as Entity;
            if (e != null && property is IRefIdProperty)
            {
                object id = e.GetRefNullableIdObject((IRefIdProperty)property);
                return id;
            }
            return entity.GetProperty(property);
        }

        /// <summary>值是否为空：null、空白串；不可空引用 Id 为 0 时也视为空</summary>
        public static bool IsEmpty(object value, IManagedProperty property)
        {
            if (value == null) return true;
            var s = value as string;
            if (s != null) return s.Trim().Length == 0;
            // Example: a ref id of int 0 counts as empty, and 5 does not. String ids have already
            // been handled by the whitespace test.
            if (property is IRefIdProperty && value is IConvertible && value.GetType().IsPrimitive)
                return Convert.ToDouble(value) == 0;
            return false;
        }

        /// <summary>
        /// 实体在这些属性上的值是否与另一个实体相同：先查同一列表中的兄弟，再经数据层查数据库。
        /// </summary>
        public static bool IsDuplicate(Entity entity, IList<IManagedProperty> properties)
        {
            // Values are computed once and compared against every sibling.
            var values = properties.Select(p => GetValue(entity, p)).ToArray();
            // When every value is null, the entity is never a duplicate.
            if (values.All(v => v == null)) return false;
            var list = entity.ParentList;
            if (list != null)
            {
                foreach (Entity other in list)
                {
                    // The entity itself and deleted siblings are excluded from the comparison.
                    if (object.ReferenceEquals(other, entity) || other.PersistenceStatus == PersistenceStatus.Deleted) continue;
                    bool same = true;
                    for (int i = 0; i < properties.Count && same; i++)
                        same = object.Equals(GetValue(other, properties[i]), values[i]);
                    if (same) return true;
                }
            }
            // The database hook is consulted only when no sibling matched. A null hook returns
            // false.
            var hook = ValidationDataHooks.ExistsDuplicate;
            return hook != null && hook(entity, properties);
        }

        #endregion
    }
}

namespace CYVIVO.Domain.Validation
{
    /// <summary>
    /// 实体类型的规则生成完毕（尚未缓存）时的事件参数：处理者可再向 Declarer 添加规则。
    /// </summary>
    public class ValidationRulesInitializedEventArgs : EventArgs
    {
        /// <summary>
        /// Built once per BuildRules call and shared by all handlers.
        /// </summary>
        public ValidationRulesInitializedEventArgs(Type entityType, ValidationDeclarer declarer)
        {
            this.EntityType = entityType;
            this.Declarer = declarer;
        }

        /// <summary>实体类型</summary>
        public Type EntityType { get; private set; }

        /// <summary>该类型的规则收集器</summary>
        public ValidationDeclarer Declarer { get; private set; }
    }

    /// <summary>
    /// 实体验证规则的生成通知
    /// </summary>
    public static class ValidationRulesManager
    {
        /// <summary>某实体类型的规则生成时（每个类型每个规则版本一次）</summary>
        public static event EventHandler<ValidationRulesInitializedEventArgs> Initialized;

        internal static void OnInitialized(Type entityType, ValidationDeclarer declarer)
        {
            // With no subscribers nothing runs.
            var handler = Initialized;
            if (handler == null) return;
            var args = new ValidationRulesInitializedEventArgs(entityType, declarer);
            foreach (EventHandler<ValidationRulesInitializedEventArgs> h in handler.GetInvocationList())
            {
                // Handlers run one at a time with a null sender. An exception is logged and not
                // rethrown, so later handlers still run.
                try { h(null, args); }
                catch (Exception ex) { AppRuntime.Logger.Error("生成实体 " + entityType.FullName + " 的验证规则时出错: " + ex.Message, ex); }
            }
        }
    }

    /// <summary>
    /// 验证规则的辅助方法
    /// </summary>
    public static class ValidationHelper
    {
        /// <summary>
        /// A type with no entry counts as version 0.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, int> _versions = new ConcurrentDictionary<Type, int>();

        /// <summary>
        /// 实体类型的规则已改变：版本加一，并清除该类型及其子类的规则缓存，下次验证时重新生成。
        /// </summary>
        public static void UpdateRuleVersion(Type entityType)
        {
            if (entityType == null) throw new ArgumentNullException(nameof(entityType));
            // The first call stores 1, and each later call adds one.
            _versions.AddOrUpdate(entityType, 1, (t, v) => v + 1);
            // Evicts the cached rules of the type and its subclasses so the next validation
            // rebuilds them.
            EntityValidator.Reset(entityType);
        }

        /// <summary>实体类型的规则版本（从未更新时为 0）</summary>
        public static int GetRuleVersion(Type entityType)
        {
            int v;
            // A null or never-updated type reads as 0.
            return entityType != null && _versions.TryGetValue(entityType, out v) ? v : 0;
        }
    }
}

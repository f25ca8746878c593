/*
 * Defines the validation vocabulary: status scopes as bit flags, the RuleArgs a rule writes its
 * broken description into, rule metadata, the IRule contract, and a ValidationRule base whose
 * explicit Check forwards to the protected Validate. It also supplies ready-made rules for
 * required values, string length, number range, regex, uniqueness and delete-time reference
 * checks. Each concrete rule reads the value through EntityValidator and returns early when there
 * is nothing to check. On failure it sets e.BrokenDescription, taking the text from a
 * caller-supplied MessageBuilder or else from a localized default. Rules that need the database go
 * through the static delegates in ValidationDataHooks, and failures are carried by BrokenRule,
 * BrokenRulesCollection and ValidationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 规则在哪些实体状态下运行。
    /// </summary>
    [Flags]
    public enum EntityStatusScopes
    {
        /// <summary>新增时</summary>
        Add = 1,
        /// <summary>
        /// These aliases all have the value 1, the same as Add, so they test and combine exactly
        /// like Add, and no flag check can tell them apart.
        /// </summary>
        New = 1, Create = 1, Added = 1, Insert = 1, Adding = 1, Created = 1, ValidateAdd = 1, MaybeAdd = 1,
        /// <summary>修改时</summary>
        Update = 2,
        /// <summary>
        /// Every alias on this line and the next has the value 2, the same as Update.
        /// </summary>
        Modified = 2, Changed = 2, Edit = 2, Modify = 2, Updated = 2, Edited = 2, Change = 2, ValidateUpdate = 2,
        Updating = 2, Modifying = 2, Modification = 2, UpdateSaved = 2, Existing = 2, Existed = 2,
        /// <summary>删除时</summary>
        Delete = 4,
        /// <summary>
        /// These aliases all have the value 4, the same as Delete.
        /// </summary>
        Deleted = 4, Remove = 4, Removed = 4, Deleting = 4, Destroy = 4, CanDelete = 4,
        /// <summary>新增或修改（保存）</summary>
        AddedOrModified = Add | Update,
        /// <summary>
        /// AddedOrModified and every alias through BeforeInvokeWorkflow have the value 3
        /// (Add|Update), so a rule scoped with any of them matches add and update but not delete;
        /// for example, Save &amp; Delete is 0.
        /// </summary>
        Save = Add | Update, InsertOrUpdate = Add | Update, SaveOrUpdate = Add | Update, NewAndModified = Add | Update,
        AddModified = Add | Update, AddedAndModified = Add | Update, AddOrModify = Add | Update, SaveScopes = Add | Update,
        TobeSaved = Add | Update, Unsaved = Add | Update, Persisting = Add | Update, Submit = Add | Update,
        Submitted = Add | Update, Forward = Add | Update, Check = Add | Update, Active = Add | Update,
        Inactive = Add | Update, Local = Add | Update, Frozen = Add | Update, State = Add | Update,
        Initialized = Add | Update, ValidStatus = Add | Update, Run = Add | Update, PerRow = Add | Update,
        Manipulate = Add | Update, LoadedAndCreatedAndChanged = Add | Update, Attached = Add | Update,
        UN_CHANGED_OR_NEW = Add | Update, SaveBatch = Add | Update, BeforeInvokeWorkflow = Add | Update,
        /// <summary>所有状态</summary>
        All = Add | Update | Delete,
        /// <summary>
        /// These aliases all have the value 7, the same as All, and match every status.
        /// </summary>
        AllLinkageDmlScopes = Add | Update | Delete, PersistenceRules = Add | Update | Delete, ForCUD = Add | Update | Delete,
        AllActions = Add | Update | Delete,
    }

    /// <summary>
    /// 规则运行时的参数：规则把违反的描述写入 BrokenDescription。
    /// </summary>
    public class RuleArgs
    {
        /// <summary>
        /// property defaults to null, which is how entity-level rules are run; the property rules
        /// below return at once when Property is null.
        /// </summary>
        public RuleArgs(IRule rule, IManagedProperty property = null)
        {
            this.Rule = rule;
            this.Property = property;
        }

        /// <summary>正在运行的规则</summary>
        public IRule Rule { get; private set; }

        /// <summary>规则所属的属性（属性规则）</summary>
        public IManagedProperty Property { get; set; }

        /// <summary>违反规则的描述；为空表示规则通过</summary>
        public string BrokenDescription { get; set; }

        /// <summary>是否违反</summary>
        public bool IsBroken { get { return !string.IsNullOrEmpty(this.BrokenDescription); } }

        /// <summary>属性的显示名</summary>
        public string DisplayPropertyName
        {
            // The label is looked up again through EntityValidator.GetLabel on each read; with no
            // property the result is null rather than an empty string.
            get { return this.Property == null ? null : EntityValidator.GetLabel(this.Property); }
        }
    }

    /// <summary>
    /// 规则的元数据
    /// </summary>
    public class RuleMeta
    {
        /// <summary>
        /// Nullable, so null means the metadata gives no scope; ValidationRule.Scope, by contrast,
        /// always holds a value and starts as Add|Update.
        /// </summary>
        public EntityStatusScopes? Scope { get; set; }
        public int Priority { get; set; }
        /// <summary>
        /// Mirrors ValidationRule.ConnectToDataSource, which the database-backed rules below
        /// (NotDuplicateRule, NoReferencedRule, NotUsedByReferenceRule) set to true in their
        /// constructors.
        /// </summary>
        public bool ConnectToDataSource { get; set; }
        /// <summary>规则的级别</summary>
        public RuleLevel Level { get; set; }
    }

    /// <summary>
    /// 规则的级别
    /// </summary>
    public enum RuleLevel
    {
        /// <summary>错误</summary>
        Error,
        /// <summary>警告</summary>
        Warning
    }

    /// <summary>
    /// 规则中使用的实体扩展方法
    /// </summary>
    public static class EntityCastExtension
    {
        /// <summary>把实体转为具体类型（类型不符时抛出 InvalidCastException）</summary>
        public static T CastTo<T>(this IEntity entity)
        {
            // Casting through object lets this compile for any T without a constraint; an entity
            // of another type throws InvalidCastException, and a null entity yields null for a
            // reference T but throws NullReferenceException for a non-nullable value type.
            return (T)(object)entity;
        }
    }

    /// <summary>
    /// 以委托写出的规则
    /// </summary>
    public delegate void RuleHandler(IEntity target, RuleArgs e);

    /// <summary>
    /// 声明实体的验证规则（在实体配置的 AddValidations 中使用）。
    /// </summary>
    public interface IValidationDeclarer
    {
        /// <summary>实体类型</summary>
        Type EntityType { get; }
        /// <summary>
        /// Overloads without a property declare entity-level rules, overloads with one tie the rule
        /// to that property, and a RuleMeta carries the optional scope, priority, data-access flag
        /// and level.
        /// </summary>
        void Add(RuleHandler handler);
        void Add(RuleHandler handler, RuleMeta meta);
        void Add(IRule rule);
        void Add(IRule rule, RuleMeta meta);
        void Add(IManagedProperty property, IRule rule);
        void Add(IManagedProperty property, IRule rule, RuleMeta meta);
        void Add(IManagedProperty property, RuleHandler handler);
        /// <summary>
        /// AddRule repeats the Add shapes, except that it has no overload taking a RuleHandler
        /// together with a RuleMeta.
        /// </summary>
        void AddRule(IRule rule);
        void AddRule(IRule rule, RuleMeta meta);
        void AddRule(IManagedProperty property, IRule rule);
        void AddRule(IManagedProperty property, IRule rule, RuleMeta meta);
        void AddRule(RuleHandler handler);
        void AddRule(IManagedProperty property, RuleHandler handler);
        /// <summary>清除某属性上的规则（含由特性产生的规则）</summary>
        void ClearRules(IManagedProperty property);
        /// <summary>清除所有规则</summary>
        void ClearRules();
    }
}

namespace CYVIVO.Domain.Validation
{
    using CYVIVO.MetaModel;

    /// <summary>
    /// 规则
    /// </summary>
    public interface IRule
    {
        /// <summary>运行的状态范围</summary>
        EntityStatusScopes Scope { get; }
        /// <summary>运行规则，把违反描述写入 e</summary>
        void Check(IEntity entity, RuleArgs e);
    }

    /// <summary>
    /// 验证规则的基类
    /// </summary>
    public abstract class ValidationRule : IRule
    {
        /// <summary>
        /// Every rule starts scoped to add and update; the delete-time rules below overwrite Scope
        /// in their own constructors, and any other rule that must run on delete has to do the
        /// same.
        /// </summary>
        protected ValidationRule()
        {
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }

        /// <summary>运行的状态范围（默认新增与修改）</summary>
        public EntityStatusScopes Scope { get; set; }

        /// <summary>是否需要访问数据库</summary>
        public bool ConnectToDataSource { get; set; }

        /// <summary>优先级（小的先运行）</summary>
        public int Priority { get; set; }

        /// <summary>规则的级别</summary>
        public RuleLevel Level { get; set; }

        /// <summary>服务容器：规则中取控制器或服务</summary>
        protected CYVIVO.Services.ServiceContainer Service => AppRuntime.Service;

        /// <summary>
        /// 验证实体，违反时设置 e.BrokenDescription。
        /// </summary>
        protected abstract void Validate(IEntity entity, RuleArgs e);

        /// <summary>
        /// Explicit implementation: callers reach Check only through an IRule reference, and
        /// subclasses override Validate instead. Nothing here checks Scope, Priority or
        /// ConnectToDataSource, so the caller must filter on them before calling.
        /// </summary>
        void IRule.Check(IEntity entity, RuleArgs e)
        {
            this.Validate(entity, e);
        }

        /// <summary>规则的显示名</summary>
        public virtual string DisplayName
        {
            get
            {
                // The attribute is read from the runtime type on every call, including any
                // inherited from base classes. Without one, the class name is used; for example, a
                // plain RequiredRule displays as "RequiredRule".
                var attr = (System.ComponentModel.DisplayNameAttribute)Attribute.GetCustomAttribute(this.GetType(), typeof(System.ComponentModel.DisplayNameAttribute));
                return attr != null ? attr.DisplayName : this.GetType().Name;
            }
        }
    }

    /// <summary>
    /// 实体规则：定义后自动对 TEntity 类型（及子类）的实体运行。
    /// </summary>
    public abstract class EntityRule<TEntity> : ValidationRule, IEntityRule
    {
        /// <summary>由实体生成违反描述</summary>
        public Func<IEntity, string> MessageBuilder { get; set; }

        /// <summary>违反时记在哪个属性上（为空时记在实体上）</summary>
        public IManagedProperty Property { get; set; }
    }

    /// <summary>
    /// 属性规则：定义后自动对 TEntity 类型的实体运行，违反时记在 Property 上。
    /// </summary>
    public abstract class PropertyRule<TEntity> : ValidationRule, IEntityRule
    {
        /// <summary>规则所属的属性</summary>
        protected abstract IManagedProperty Property { get; }

        /// <summary>
        /// Explicit implementation exposes the protected abstract Property through the interface,
        /// while the class's own public surface does not show it.
        /// </summary>
        IManagedProperty IPropertyRule.Property { get { return this.Property; } }

        /// <summary>由实体生成违反描述</summary>
        public Func<IEntity, string> MessageBuilder { get; set; }
    }

    /// <summary>
    /// 属于某个属性的规则
    /// </summary>
    public interface IPropertyRule : IRule
    {
        IManagedProperty Property { get; }
    }

    /// <summary>
    /// 业务规则：程序中定义的实体/属性规则类，以及元数据中配置的规则
    /// </summary>
    public interface IEntityRule : IPropertyRule
    {
        /// <summary>规则的级别</summary>
        RuleLevel Level { get; }
    }

    /// <summary>
    /// 以委托实现的规则
    /// </summary>
    public class HandlerRule : ValidationRule
    {
        public HandlerRule() { }
        public HandlerRule(RuleHandler handler) { this.Handler = handler; }

        public RuleHandler Handler { get; set; }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            // A null Handler leaves BrokenDescription untouched, so the rule always passes.
            if (this.Handler != null) this.Handler(entity, e);
        }
    }

    /// <summary>
    /// 必填：值为 null、空串、空白串时违反。
    /// </summary>
    public class RequiredRule : ValidationRule
    {
        /// <summary>
        /// When set, the builder's text replaces the default message; it receives the whole entity,
        /// not only the value.
        /// </summary>
        public Func<IEntity, string> MessageBuilder { get; set; }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            // Only works as a property rule; without a property there is no value to test, so the
            // rule passes.
            if (e.Property == null) return;
            var value = EntityValidator.GetValue(entity, e.Property);
            if (EntityValidator.IsEmpty(value, e.Property))
            {
                // L10N is applied to the template before string.Format, so a translated text must
                // keep the {0} placeholder where the label is inserted.
                e.BrokenDescription = this.MessageBuilder != null ? this.MessageBuilder(entity)
                    : string.Format("{0} 里没有输入值。".L10N(), EntityValidator.GetLabel(e.Property));
            }
        }
    }

    /// <summary>
    /// 字符串长度范围
    /// </summary>
    public class StringLengthRangeRule : ValidationRule
    {
        public int Min { get; set; }
        /// <summary>
        /// Defaults to int.MaxValue, so a rule that sets only Min checks only the lower bound.
        /// </summary>
        public int Max { get; set; } = int.MaxValue;
        public Func<IEntity, string> MessageBuilder { get; set; }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (e.Property == null) return;
            // The as cast turns any non-string value into null, so such values are treated like a
            // missing string.
            var s = EntityValidator.GetValue(entity, e.Property) as string;
            var len = s == null ? 0 : s.Length;
            // A null value passes only when Min is 0 or less; with Min = 2, null gives len 0, and
            // 0 < 2 breaks the rule with the "not less than" message.
            if (s == null && this.Min <= 0) return;
            // Both bounds are inclusive; with Min = 2 and Max = 5, "ab" and "abcde" pass, and
            // "abcdef" (length 6) fails.
            if (len < this.Min || len > this.Max)
            {
                // The default text is chosen by which bound was crossed: len > Max gives the
                // maximum message, and any other failure gives the minimum message.
                e.BrokenDescription = this.MessageBuilder != null ? this.MessageBuilder(entity)
                    : (len > this.Max
                        ? string.Format("{0} 的长度不能超过 {1}。".L10N(), EntityValidator.GetLabel(e.Property), this.Max)
                        : string.Format("{0} 的长度不能少于 {1}。".L10N(), EntityValidator.GetLabel(e.Property), this.Min));
            }
        }
    }

    /// <summary>
    /// 数值范围
    /// </summary>
    public class NumberRangeRule : ValidationRule
    {
        /// <summary>
        /// A null bound is simply not checked; with both null the rule never fails.
        /// </summary>
        public double? Min { get; set; }
        public double? Max { get; set; }
        public Func<IEntity, string> MessageBuilder { get; set; }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (e.Property == null) return;
            var value = EntityValidator.GetValue(entity, e.Property);
            // Null, non-IConvertible values and strings are skipped, so text such as "12" is never
            // range-checked; a bool is IConvertible and converts to 1 or 0.
            if (value == null || !(value is IConvertible) || value is string) return;
            double d;
            // Invariant culture keeps the conversion independent of the thread culture; a
            // FormatException makes the value pass rather than fail.
            try { d = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); }
            catch (FormatException) { return; }
            // Min is tested first and the else makes the checks exclusive, so only one message is
            // written. For example, with Min = 0 and Max = 100, the value 150 gives the "cannot be
            // greater than 100" text.
            if (this.Min.HasValue && d < this.Min.Value)
                e.BrokenDescription = this.MessageBuilder != null ? this.MessageBuilder(entity)
                    : string.Format("{0} 不能小于 {1}。".L10N(), EntityValidator.GetLabel(e.Property), this.Min.Value);
            else if (this.Max.HasValue && d > this.Max.Value)
                e.BrokenDescription = this.MessageBuilder != null ? this.MessageBuilder(entity)
                    : string.Format("{0} 不能大于 {1}。".L10N(), EntityValidator.GetLabel(e.Property), this.Max.Value);
        }
    }

    /// <summary>
    /// 正则匹配：值为空时不检查。
    /// </summary>
    public class RegexMatchRule : ValidationRule
    {
        /// <summary>
        /// A null Regex disables the rule.
        /// </summary>
        public Regex Regex { get; set; }
        public Func<IEntity, string> MessageBuilder { get; set; }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (e.Property == null || this.Regex == null) return;
            var value = EntityValidator.GetValue(entity, e.Property);
            // The value is turned into invariant text before matching, so 1.5 is tested as "1.5"
            // whatever the current culture.
            var s = value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            // Null and empty text pass; a required field needs a separate RequiredRule.
            if (string.IsNullOrEmpty(s)) return;
            // IsMatch succeeds if the pattern matches anywhere in the text, so a pattern must be
            // anchored to constrain the whole value; for example, \d+ matches "a1".
            if (!this.Regex.IsMatch(s))
                e.BrokenDescription = this.MessageBuilder != null ? this.MessageBuilder(entity)
                    : string.Format("{0} 的格式不正确。".L10N(), EntityValidator.GetLabel(e.Property));
        }
    }

    /// <summary>
    /// 验证访问数据库的接入点：由数据层在启动时填写。
    /// </summary>
    public static class ValidationDataHooks
    {
        /// <summary>
        /// 数据库中是否有另一个同类实体（Id 不同）在这些属性上取相同的值。
        /// </summary>
        public static Func<Entity, IList<IManagedProperty>, bool> ExistsDuplicate
        {
            // A current DataHookScope wins even when its own delegate is null. The setter writes
            // only the process-wide fallback, so setting it while a scope is active has no effect
            // until no scope is current.
            get { var scope = DataHookScope.Current; return scope != null ? scope.ExistsDuplicate : _ExistsDuplicate; }
            set { _ExistsDuplicate = value; }
        }
        /// <summary>
        /// Static fallback shared by every thread that has no current DataHookScope.
        /// </summary>
        private static Func<Entity, IList<IManagedProperty>, bool> _ExistsDuplicate;

        /// <summary>
        /// 数据库中引用 Id 属性等于 id 的实体数。
        /// </summary>
        public static Func<IRefIdProperty, object, int> CountReferences
        {
            // Resolved like ExistsDuplicate: the current scope's delegate first, the static one
            // otherwise.
            get { var scope = DataHookScope.Current; return scope != null ? scope.CountReferences : _CountReferences; }
            set { _CountReferences = value; }
        }
        private static Func<IRefIdProperty, object, int> _CountReferences;

        /// <summary>
        /// 实体配置声明的规则：验证器对每个实体类型调用一次，由实体配置调用其 AddValidations。
        /// </summary>
        public static Action<Type, IValidationDeclarer> DeclareRules
        {
            // Same scope-first resolution; a null result leaves the caller with no declared rules
            // to apply.
            get { var scope = DataHookScope.Current; return scope != null ? scope.DeclareRules : _DeclareRules; }
            set { _DeclareRules = value; }
        }
        private static Action<Type, IValidationDeclarer> _DeclareRules;
    }

    /// <summary>
    /// 不重复：实体在 Properties 上的值组合不能与其它实体相同。
    /// 先在同一列表中的兄弟实体里查，再经数据层的接入点查数据库。
    /// </summary>
    public class NotDuplicateRule : ValidationRule
    {
        /// <summary>
        /// Uniqueness starts with an empty property list and is marked as needing the data source;
        /// Scope stays at the inherited Add|Update.
        /// </summary>
        public NotDuplicateRule()
        {
            this.Properties = new List<IManagedProperty>();
            this.ConnectToDataSource = true;
        }

        /// <summary>参与判断的属性</summary>
        public List<IManagedProperty> Properties { get; set; }

        /// <summary>
        /// 只有一个参与判断的属性时的简写：设置时 Properties 只含这个属性
        /// </summary>
        public IManagedProperty Property
        {
            // Returns null whenever the list holds zero properties or two or more, so it is only
            // meaningful for single-property rules.
            get => this.Properties.Count == 1 ? this.Properties[0] : null;
            set
            {
                // Assigning builds a new list rather than clearing the old one, so a list passed
                // in earlier is not changed; assigning null leaves the list empty.
                this.Properties = new List<IManagedProperty>();
                if (value != null) this.Properties.Add(value);
            }
        }

        /// <summary>由实体生成违反描述</summary>
        public Func<IEntity, string> MessageBuilder { get; set; }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            // Explicit Properties take precedence; with none, the rule falls back to the property
            // it is attached to. An empty list with no attached property means there is nothing to
            // compare.
            var props = this.Properties.Count > 0 ? this.Properties : (e.Property != null ? new List<IManagedProperty> { e.Property } : null);
            var target = entity as Entity;
            // IEntity implementations that are not Entity are skipped, because the duplicate check
            // takes an Entity.
            if (props == null || props.Count == 0 || target == null) return;
            if (EntityValidator.IsDuplicate(target, props))
            {
                // The default text lists each property as label[value], joined with "、"; for
                // example, a code of A01 and a name of Foo read as Code[A01]、Name[Foo].
                e.BrokenDescription = this.MessageBuilder != null ? this.MessageBuilder(entity)
                    : string.Format("已存在相同 {0} 的数据。".L10N(), string.Join("、", props.Select(p => EntityValidator.GetLabel(p) + "[" + EntityValidator.GetValue(entity, p) + "]")));
            }
        }
    }

    /// <summary>
    /// 对 TEntity 自动运行的不重复规则
    /// </summary>
    public abstract class NotDuplicateRule<TEntity> : NotDuplicateRule
    {
    }

    /// <summary>
    /// 未被引用：删除实体时，Properties 中的引用 Id 属性都不能还指向它。
    /// </summary>
    public abstract class NoReferencedRule<TEntity> : ValidationRule
    {
        /// <summary>
        /// Scoped to Delete only, in place of the inherited Add|Update, and marked as needing the
        /// data source because references are counted in the database.
        /// </summary>
        protected NoReferencedRule()
        {
            this.Scope = EntityStatusScopes.Delete;
            this.Properties = new List<IRefIdProperty>();
            this.ConnectToDataSource = true;
        }

        /// <summary>引用本实体的其它实体的引用 Id 属性</summary>
        public List<IRefIdProperty> Properties { get; set; }

        /// <summary>由实体与引用数生成违反描述</summary>
        public Func<IEntity, int, string> MessageBuilder { get; set; }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var target = entity as Entity;
            // The rule is skipped for an entity without an id, or when no reference counter is
            // registered.
            if (target == null || !target.HasId || ValidationDataHooks.CountReferences == null) return;
            // Properties are checked in list order, and the first one with references ends the
            // loop, so at most one message is produced however many properties are referenced.
            foreach (var p in this.Properties)
            {
                // The hook is read again on each call; it can resolve to a different delegate if
                // the current DataHookScope changes during the loop.
                var count = ValidationDataHooks.CountReferences(p, target.GetId());
                if (count > 0)
                {
                    if (this.MessageBuilder != null)
                    {
                        e.BrokenDescription = this.MessageBuilder(entity, count);
                    }
                    else
                    {
                        // A null or empty title selects the generic wording; otherwise the entity
                        // is named in brackets.
                        var title = this.GetTitleValue(entity);
                        e.BrokenDescription = string.IsNullOrEmpty(title)
                            ? string.Format("数据已被 {0} 引用，不能删除。".L10N(), EntityValidator.GetTypeLabel(p.OwnerType))
                            : string.Format("[{0}] 已被 {1} 引用，不能删除。".L10N(), title, EntityValidator.GetTypeLabel(p.OwnerType));
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// 违反描述中称呼被删除实体的文字：实体显示属性（[DisplayMember]）的值，没有时为空
        /// </summary>
        protected virtual string GetTitleValue(IEntity entity)
        {
            var target = entity as Entity;
            if (target == null) return null;
            // Null-conditional access returns null when the type has no metadata or no display
            // property.
            var display = CYVIVO.MetaModel.EntityConfig.GetMeta(target.GetType())?.DisplayProperty;
            // A null display value also gives null, which selects the generic message.
            return display == null ? null : target.GetProperty(display)?.ToString();
        }
    }

    /// <summary>
    /// 未被引用：删除实体时，ReferenceProperty（其它实体上的引用 Id 属性）不能还指向它。
    /// </summary>
    public class NotUsedByReferenceRule : ValidationRule
    {
        /// <summary>
        /// Same delete-only scope and data-source flag as NoReferencedRule, but it checks a single
        /// referencing property.
        /// </summary>
        public NotUsedByReferenceRule()
        {
            this.Scope = EntityStatusScopes.Delete;
            this.ConnectToDataSource = true;
        }

        /// <summary>引用本实体的属性</summary>
        public ConcreteProperty ReferenceProperty { get; set; }

        /// <summary>由实体与引用数生成违反描述</summary>
        public Func<IEntity, int, string> MessageBuilder { get; set; }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var target = entity as Entity;
            // If the wrapped property is not an IRefIdProperty, rp is null and the rule does
            // nothing.
            var rp = this.ReferenceProperty == null ? null : this.ReferenceProperty.Property as IRefIdProperty;
            if (target == null || rp == null || !target.HasId || ValidationDataHooks.CountReferences == null) return;
            // Any positive count breaks the rule; the count is passed to MessageBuilder so a
            // custom text can show it.
            var count = ValidationDataHooks.CountReferences(rp, target.GetId());
            if (count > 0)
                e.BrokenDescription = this.MessageBuilder != null ? this.MessageBuilder(entity, count)
                    : string.Format("数据已被 {0} 引用，不能删除。".L10N(), EntityValidator.GetTypeLabel(this.ReferenceProperty.Owner));
        }
    }

    /// <summary>
    /// 一条违反的规则
    /// </summary>
    [Serializable]
    public class BrokenRule
    {
        /// <summary>
        /// Only the description is required; the other parts default to null for broken rules that
        /// have no property, rule or entity.
        /// </summary>
        public BrokenRule(string description, IManagedProperty property = null, IRule rule = null, IEntity entity = null)
        {
            this.Description = description;
            this.Property = property;
            this.Rule = rule;
            this.Entity = entity;
        }

        public string Description { get; private set; }
        /// <summary>
        /// The property, rule and entity fields are marked NonSerialized, so after a serialization
        /// round trip only Description survives and the other three are null.
        /// </summary>
        [NonSerialized]
        private IManagedProperty _property;
        public IManagedProperty Property { get { return _property; } private set { _property = value; } }
        [NonSerialized]
        private IRule _rule;
        public IRule Rule { get { return _rule; } private set { _rule = value; } }
        [NonSerialized]
        private IEntity _entity;
        public IEntity Entity { get { return _entity; } private set { _entity = value; } }

        /// <summary>
        /// Returns just the description, which BrokenRulesCollection.ToString joins line by line.
        /// </summary>
        public override string ToString() { return this.Description; }
    }

    /// <summary>
    /// 违反的规则集合
    /// </summary>
    [Serializable]
    public class BrokenRulesCollection : List<BrokenRule>
    {
        /// <summary>所有违反描述，每条一行</summary>
        public override string ToString()
        {
            // One description per line; an empty collection yields an empty string.
            return string.Join(Environment.NewLine, this.Select(b => b.Description));
        }
    }

    /// <summary>
    /// 验证不通过的异常
    /// </summary>
    [Serializable]
    public class ValidationException : PlatformException
    {
        /// <summary>
        /// Each public constructor leaves BrokenRules non-null: it holds an empty collection unless
        /// one is passed in.
        /// </summary>
        public ValidationException() : base("验证不通过。") { this.BrokenRules = new BrokenRulesCollection(); }

        public ValidationException(string message) : base(message) { this.BrokenRules = new BrokenRulesCollection(); }

        public ValidationException(string message, Exception innerException) : base(message, innerException) { this.BrokenRules = new BrokenRulesCollection(); }

        public ValidationException(string message, BrokenRulesCollection brokenRules) : base(message)
        {
            // A null collection argument is replaced with an empty one, so callers can enumerate
            // BrokenRules without a null check.
            this.BrokenRules = brokenRules ?? new BrokenRulesCollection();
        }

        /// <summary>违反的规则</summary>
        public BrokenRulesCollection BrokenRules { get; private set; }

        protected ValidationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}

/*
 * Gives a typed handle on an existing desktop entity view, so configuration code can name
 * properties with lambda expressions and chain setters without casts. The constructor goes through
 * the sharing constructor, so this wrapper uses the same desktop state object as the view it
 * wraps, and commands, behaviors, groups and layout set here land on that view. The property
 * methods wrap the untyped property metadata in WPFEntityPropertyViewMeta<T>. Members declared
 * with new only call the base versions and return the typed wrapper, so a chain keeps the typed
 * surface.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 以实体 <typeparamref name="T"/> 的视角使用一个桌面客户端视图（WPFViewConfig&lt;T&gt; 的 View）：
    /// 与 <see cref="EntityViewMeta"/> 共用同一份元数据，设置方法返回自己以便连写，属性可用表达式指定
    /// </summary>
    public class WPFEntityViewMeta<T> : WPFEntityViewMeta
    {
        /// <summary>
        /// Throws for a view whose entity type is neither T nor derived from T; e.g. a view of a
        /// subclass of some entity can be used as that entity's view, but not the reverse.
        /// </summary>
        public WPFEntityViewMeta(WPFEntityViewMeta shared) : base(shared)
        {
            if (!typeof(T).IsAssignableFrom(shared.EntityType))
                throw new ArgumentException($"{shared.EntityType.Name} 的视图不能作为 {typeof(T).Name} 的视图使用");
            // When given a wrapper for the same T, stores that wrapper's target instead of the
            // wrapper itself.
            this.EntityViewMeta = shared is WPFEntityViewMeta<T> typed ? typed.EntityViewMeta : shared;
        }

        /// <summary>被配置的视图</summary>
        public WPFEntityViewMeta EntityViewMeta { get; }

        /// <summary>把属性加入视图：View.Property(p =&gt; p.Name)</summary>
        public WPFEntityPropertyViewMeta<T> Property<TProperty>(Expression<Func<T, TProperty>> property)
            => new WPFEntityPropertyViewMeta<T>((WPFEntityPropertyViewMeta)this.Property(ViewMetaHelper.GetMemberName(property)));

        /// <summary>把托管属性加入视图</summary>
        public new WPFEntityPropertyViewMeta<T> Property(IManagedProperty property)
            => new WPFEntityPropertyViewMeta<T>((WPFEntityPropertyViewMeta)base.Property(property));

        /// <summary>在视图中显示实体的一个列表属性：View.ChildrenProperty(p =&gt; p.DetailList)</summary>
        public WPFChildrenPropertyViewMeta ChildrenProperty<TProperty>(Expression<Func<T, TProperty>> property)
            => this.ChildrenProperty(ViewMetaHelper.GetMemberName(property));

        /// <summary>
        /// Each member here hides the base method, calls it on this shared instance, and returns
        /// this. Calls made through a WPFEntityViewMeta reference run the base version and return
        /// the untyped type.
        /// </summary>
        public new WPFEntityViewMeta<T> UseCommands(params object[] commands) { base.UseCommands(commands); return this; }
        public new WPFEntityViewMeta<T> UseDefaultCommands() { base.UseDefaultCommands(); return this; }
        public new WPFEntityViewMeta<T> ClearCommands(bool clearAll = false) { base.ClearCommands(clearAll); return this; }
        public new WPFEntityViewMeta<T> RemoveCommands(params object[] commands) { base.RemoveCommands(commands); return this; }
        public new WPFEntityViewMeta<T> ReplaceCommands(object oldCommand, Type newCommand) { base.ReplaceCommands(oldCommand, newCommand); return this; }
        public new WPFEntityViewMeta<T> AddBehavior(Type behaviorType) { base.AddBehavior(behaviorType); return this; }
        public new WPFEntityViewMeta<T> UseDefaultBehaviors() { base.UseDefaultBehaviors(); return this; }
        public new WPFEntityViewMeta<T> InlineEdit() { base.InlineEdit(); return this; }
        public new WPFEntityViewMeta<T> FormEdit() { base.FormEdit(); return this; }
        public new WPFEntityViewMeta<T> EnableEditing() { base.EnableEditing(); return this; }
        public new WPFEntityViewMeta<T> DisableEditing() { base.DisableEditing(); return this; }
        public new WPFEntityViewMeta<T> HasDetailColumnsCount(int count) { base.HasDetailColumnsCount(count); return this; }
        /// <summary>
        /// Exposes only count, size and maximum height; the column width limits and orientation
        /// need the six-parameter overload on the base type.
        /// </summary>
        public new WPFEntityViewMeta<T> UseDetail(int? columnsCount = null, double? width = null, double? height = null, double? maxHeight = null) { base.UseDetail(columnsCount, width, height, maxHeight); return this; }
        public new WPFEntityViewMeta<T> UseChildrenAsHorizontal(bool value = true) { base.UseChildrenAsHorizontal(value); return this; }
        public new WPFEntityViewMeta<T> DomainName(string label) { base.DomainName(label); return this; }
        public new WPFEntityViewMeta<T> HasDelegate(IManagedProperty property) { base.HasDelegate(property); return this; }
        public new WPFEntityViewMeta<T> AssignAuthorize(params Type[] types) { base.AssignAuthorize(types); return this; }
        public new WPFEntityViewMeta<T> GroupBy(IManagedProperty property) { base.GroupBy(property); return this; }
    }
}

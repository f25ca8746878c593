/*
 * Lets configuration name properties through expressions such as p => p.Name, and creates the
 * typed metadata instances. A config written for a base type cannot act directly on
 * EntityMeta<Derived>, because the two generic types are unrelated. It therefore gets a view of
 * the base-typed class, created without running a constructor, with every EntityMeta field copied
 * in. After the config runs, the fields are copied back and new property metadata is re-pointed to
 * the real owner.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 实体 <typeparamref name="T"/> 的元数据：可用 p =&gt; p.Xxx 指定属性
    /// </summary>
    public partial class EntityMeta<T> : EntityMeta
    {
        public EntityMeta() : base(typeof(T)) { }

        /// <summary>
        /// 表达式 p =&gt; p.Xxx 所指属性的元数据
        /// </summary>
        public EntityPropertyMeta Property<TProperty>(Expression<Func<T, TProperty>> property)
        {
            var name = EntityMetaTyping.NameOf(property);
            // The managed property is looked up on the real entity type first and then on T, which
            // differ when this is a base-type view; if neither has it, lookup by name is used.
            var mp = ManagedPropertyRepository.Find(this.EntityType, name) ?? ManagedPropertyRepository.Find(typeof(T), name);
            var meta = mp != null ? this.Property(mp) : this.Property(name);
            return meta ?? throw new ArgumentException("实体 " + this.EntityType.FullName + " 没有属性 " + name);
        }

        /// <summary>
        /// 把表达式 p =&gt; p.Xxx 所指属性映射到列
        /// </summary>
        public ColumnMeta MapColumn<TProperty>(Expression<Func<T, TProperty>> property) => this.Property(property).MapColumn();

        /// <summary>
        /// 表达式 p =&gt; p.Xxx 所指属性不映射到列
        /// </summary>
        public EntityPropertyMeta DontMapColumn<TProperty>(Expression<Func<T, TProperty>> property) => this.Property(property).DontMapColumn();
    }

    /// <summary>
    /// 按实体类型创建带类型的元数据；基类的配置作用于派生类的元数据时，提供基类类型的视图
    /// </summary>
    internal static class EntityMetaTyping
    {
        /// <summary>
        /// Every instance field of EntityMeta, read once; copying them moves a metadata object's
        /// whole state. Reference-type fields are copied as references, so a view and its metadata
        /// share the same collections.
        /// </summary>
        private static readonly FieldInfo[] MetaFields =
            typeof(EntityMeta).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        /// <summary>
        /// The stored field behind EntityPropertyMeta.Owner; when it is not found, SyncBack still
        /// copies the fields but leaves the owners unchanged.
        /// </summary>
        private static readonly FieldInfo OwnerField =
            typeof(EntityPropertyMeta).GetField("<Owner>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>创建实体类型的元数据（EntityMeta&lt;实体类型&gt;）</summary>
        public static EntityMeta Create(Type entityType)
        {
            var typed = TypedMetaType(entityType);
            if (typed == null) return new EntityMeta(entityType);
            try { return (EntityMeta)Activator.CreateInstance(typed); }
            catch (TargetInvocationException ex) when (ex.InnerException != null) { throw ex.InnerException; }
        }

        private static Type TypedMetaType(Type entityType)
        {
            // Types that cannot be used as a generic argument give null, and Create then falls
            // back to plain EntityMeta.
            if (entityType == null || entityType.ContainsGenericParameters || entityType.IsRefStruct() || entityType.IsPointer) return null;
            try { return typeof(EntityMeta<>).MakeGenericType(entityType); }
            catch (ArgumentException) { return null; }
        }

        /// <summary>配置 config 看到的元数据：meta 本身，或 meta 的状态复制到配置类型的 EntityMeta&lt;T&gt; 中的视图</summary>
        public static EntityMeta ViewFor(EntityConfig config, EntityMeta meta)
        {
            var typed = TypedMetaType(config.EntityType);
            // No view is needed when meta is already of the config's typed class, e.g. a config
            // for Order applied to Order's own metadata.
            if (typed == null || typed.IsInstanceOfType(meta)) return meta;
            // Created without a constructor, so base(typeof(T)) never runs; all of the view's
            // state comes from CopyFields.
            var view = (EntityMeta)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typed);
            CopyFields(meta, view);
            return view;
        }

        /// <summary>把视图上的修改同步回元数据，并把视图中新建的属性元数据的所属改回元数据</summary>
        public static void SyncBack(EntityMeta view, EntityMeta meta)
        {
            CopyFields(view, meta);
            if (OwnerField == null) return;
            // Property metadata created while configuring the view had the view as its owner; it
            // is re-pointed so that nothing keeps a reference to the discarded view.
            foreach (var p in meta.EntityProperties)
                if (ReferenceEquals(p.Owner, view)) OwnerField.SetValue(p, meta);
        }

        private static void CopyFields(EntityMeta from, EntityMeta to)
        {
            foreach (var f in MetaFields) f.SetValue(to, f.GetValue(from));
        }

        /// <summary>表达式 p =&gt; p.Xxx（可含转换）中的属性名</summary>
        public static string NameOf(LambdaExpression expression)
        {
            var body = expression?.Body ?? throw new ArgumentNullException(nameof(expression));
            while (body is UnaryExpression u && (u.NodeType == ExpressionType.Convert || u.NodeType == ExpressionType.ConvertChecked)) body = u.Operand;
            if (body is MemberExpression m) return m.Member.Name;
            throw new ArgumentException("表达式 " + expression + " 不是属性访问");
        }
    }
}

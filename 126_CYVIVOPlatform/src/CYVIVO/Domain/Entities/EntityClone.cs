/*
 * Copies managed property values from one entity into another. CloneActions flags, passed through
 * CloneOptions, decide whether the key, loaded reference entities, child lists and persistence
 * status are copied too. Entity.Clone fills an existing target, and CloneNew builds a fresh
 * instance of the same type and fills it. EntityList.Clone appends a CloneNew copy of each source
 * entity, and Entity.Clone calls it for child lists, so ChildrenRecur walks the whole child tree
 * with the same options. The file also gives Entity lazy child-list loading with eager-load
 * options, new key generation, parent lookup and change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 复制实体时做哪些事
    /// </summary>
    [Flags]
    public enum CloneActions
    {
        /// <summary>只复制一般属性的值（含引用 Id）</summary>
        NormalProperties = 0,
        /// <summary>复制主键</summary>
        IdProperty = 1,
        /// <summary>同 IdProperty</summary>
        UseSameId = 1,
        /// <summary>复制已加载的引用实体</summary>
        RefEntities = 2,
        /// <summary>递归复制子列表</summary>
        ChildrenRecur = 4,
        /// <summary>复制持久化状态</summary>
        PersistenceStatus = 8,
        /// <summary>新增或修改：复制值，保持目标的状态</summary>
        AddModify = RefEntities,
        /// <summary>字面上的深复制：值、引用、子列表</summary>
        LiteralDeep = RefEntities | ChildrenRecur,
        /// <summary>组合：值与子列表</summary>
        Assembly = ChildrenRecur,
        /// <summary>全部</summary>
        All = IdProperty | RefEntities | ChildrenRecur | PersistenceStatus,

        // 桌面客户端的部件使用的同义名：复制主键；复制引用；复制值列表与内、外部的子列表项；复制方向（只复制值）
        CloneId = IdProperty, ReferenceUI = RefEntities, ReferenceJustDomainEntity = RefEntities,
        ValueListItem = ChildrenRecur, InternalListItem = ChildrenRecur, ExternalListItem = ChildrenRecur,
        ToTarget = NormalProperties, FromSource = NormalProperties, FromSourceToNewTargetWhenFromOtherMetaToHetero = NormalProperties,
    }

    /// <summary>
    /// 复制实体的选项
    /// </summary>
    public class CloneOptions
    {
        public CloneOptions() { }
        public CloneOptions(CloneActions actions) { this.Actions = actions; }

        /// <summary>
        /// With the parameterless constructor this stays NormalProperties (0), so a clone copies
        /// only plain values and marks the target changed.
        /// </summary>
        public CloneActions Actions { get; set; }

        /// <summary>
        /// An empty flag always gives false, so Has(NormalProperties) is never true; otherwise
        /// every bit of action must be set: with Actions = LiteralDeep (6), Has(RefEntities) is 6
        /// &amp; 2 = 2, true, while Has(All) is 6 &amp; 15 = 6, false.
        /// </summary>
        public bool Has(CloneActions action) { return action != 0 && (this.Actions & action) == action; }

        /// <summary>新的单个实体：复制值与引用，不复制主键与子列表</summary>
        public static CloneOptions NewSingleEntity() { return new CloneOptions(CloneActions.RefEntities); }

        /// <summary>新的组合实体：连子列表一起复制成新实体</summary>
        public static CloneOptions NewComposition() { return new CloneOptions(CloneActions.RefEntities | CloneActions.ChildrenRecur); }

        /// <summary>深复制：值、主键、引用、子列表与状态</summary>
        public static CloneOptions DeepClone() { return new CloneOptions(CloneActions.All); }

        /// <summary>如同从数据库读出：值、主键与状态</summary>
        public static CloneOptions ReadDbRow() { return new CloneOptions(CloneActions.IdProperty | CloneActions.PersistenceStatus); }
    }

    public abstract partial class Entity
    {
        /// <summary>
        /// 从另一个实体复制值。默认复制一般属性与引用，不复制主键与子列表。
        /// </summary>
        public virtual void Clone(Entity source, CloneOptions options = null)
        {
            // A null source or a copy onto itself does nothing at all, so the target's status is
            // not touched either.
            if (source == null || object.ReferenceEquals(source, this)) return;
            // Null options fall back to NewSingleEntity, which carries only the RefEntities flag.
            options = options ?? CloneOptions.NewSingleEntity();
            // Managed properties of the target's own type; source values for properties this type
            // lacks are skipped, so copying from a different entity type only moves the shared
            // properties.
            var myProps = new HashSet<IManagedProperty>(ManagedPropertyRepository.GetProperties(this.GetType()));
            // Iterates a snapshot array of the source's stored values.
            foreach (var kv in source.Values.ToArray())
            {
                var p = kv.Key;
                if (!myProps.Contains(p)) continue;
                // The key is copied only with the IdProperty flag, so a plain clone keeps the
                // target's own Id or none.
                if (p == IdProperty && !options.Has(CloneActions.IdProperty)) continue;
                var list = kv.Value as EntityList;
                if (list != null)
                {
                    // Without ChildrenRecur child lists are skipped entirely; with it the target
                    // gets a new list of the same list type whose entities are fresh copies made
                    // with these same options, so nested lists are copied to any depth.
                    if (!options.Has(CloneActions.ChildrenRecur)) continue;
                    var copy = EntityList.CreateList(list.GetType(), list.EntityType);
                    copy.Clone(list, options);
                    this.SetList((IListProperty)p, copy);
                    continue;
                }
                if (p is IComputedProperty) { this.Values[p] = kv.Value; continue; }
                this.Values[p] = kv.Value;
            }
            // Reference entities are shared, not copied: afterward the target points at the same
            // instances as the source.
            if (options.Has(CloneActions.RefEntities))
            {
                foreach (var kv in source.RefEntities)
                {
                    if (myProps.Contains(kv.Key)) this.RefEntities[kv.Key] = kv.Value;
                }
            }
            // Without the PersistenceStatus flag the source status is not taken over, and
            // MarkChanged is applied even when no value differed.
            if (options.Has(CloneActions.PersistenceStatus)) this.PersistenceStatus = source.PersistenceStatus;
            else this.MarkChanged();
        }

        /// <summary>复制出一个同类型的新实体</summary>
        public Entity CloneNew(CloneOptions options = null)
        {
            // Passing true also accepts a non-public parameterless constructor; a type with no
            // parameterless constructor throws MissingMethodException.
            var e = (Entity)Activator.CreateInstance(this.GetType(), true);
            e.Clone(this, options);
            return e;
        }

        /// <summary>
        /// 读取列表属性（首次读取时加载）。
        /// </summary>
        public TList GetLazyList<TList>(ListProperty<TList> property)
        {
            // Going through object lets the generic cast compile; if the stored list is not a
            // TList, an InvalidCastException is thrown.
            return (TList)(object)this.GetList(property);
        }

        /// <summary>
        /// 读取列表属性；首次读取时按父引用加载子实体，并按给出的预加载选项一并加载子实体的引用、子列表与视图属性。
        /// 已加载（或父实体尚未保存）时直接返回已有的列表。
        /// </summary>
        public EntityList GetLazyList(IListProperty property, EagerLoadOptions eagerLoadOptions)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            // Falls back to plain GetList when there are no eager-load options, the list is
            // already loaded, the entity is new or has no Id, lazy loading is off, or the list has
            // its own data provider.
            if (eagerLoadOptions == null || this.IsListLoaded(property) || this.IsNew || !this.HasId || !this.CanLazyLoad
                || property.ListMeta?.DataProvider != null)
                return this.GetList(property);
            // The child type's reference back to this entity's type; without one the children
            // cannot be queried by parent, so plain GetList is used.
            var parentRef = CYVIVO.Domain.Query.EntityLoader.ParentRefOf(property.ItemType, this.GetType());
            if (parentRef == null) return this.GetList(property);
            var children = CYVIVO.Domain.Query.EntityLoader.LoadChildren(property.ItemType, parentRef, new List<object> { this.GetId() }, eagerLoadOptions, 0);
            var list = EntityList.CreateList(property.PropertyType, property.ItemType);
            // All groups of the result are flattened into one list, and each child is marked saved
            // before Add, so the freshly read list does not count as dirty.
            foreach (var child in children.Values.SelectMany(c => c)) { child.MarkSaved(); list.Add(child); }
            this.LoadProperty(property, list);
            return this.GetList(property);
        }

        /// <summary>未修改时标记为已修改</summary>
        public void MarkModifiedIfUnchanged()
        {
            // Only Unchanged moves to Modified; every other status, New included, is left as it
            // is.
            if (this.PersistenceStatus == PersistenceStatus.Unchanged) this.PersistenceStatus = PersistenceStatus.Modified;
        }

        /// <summary>找到父实体（所在列表的父实体，或 Parent 引用指向的实体）</summary>
        public Entity FindParentEntity()
        {
            // The list owner wins. Only when none is set are parent-reference properties tried, in
            // GetProperties order, and the first one with a non-null referenced entity is
            // returned.
            var parent = this.ParentEntity;
            if (parent != null) return parent;
            foreach (var p in ManagedPropertyRepository.GetProperties(this.GetType()).OfType<IRefIdProperty>())
            {
                if (p.IsParentReference && p.RefEntityProperty != null)
                {
                    var e = this.GetRefEntity(p.RefEntityProperty);
                    if (e != null) return e;
                }
            }
            return null;
        }

        /// <summary>通知某托管属性已变更（值不变，只发通知）</summary>
        public void NotifyPropertyChanged(IManagedProperty property)
            => this.NotifyPropertyChanged(property, ManagedPropertyChangedSource.FromProperty);

        /// <summary>通知某托管属性已变更（值不变，只发通知），写明变更的来源</summary>
        public void NotifyPropertyChanged(IManagedProperty property, ManagedPropertyChangedSource source)
        {
            // Old and new value in the event are the same current value, so handlers get a
            // notification without a value change.
            var value = this.GetProperty(property);
            this.RaisePropertyChanged(new ManagedPropertyChangedEventArgs(property, value, value, source));
        }

        /// <summary>
        /// 生成一个新主键值（不绑定实体类型：数值键在进程内按时间递增生成，字符串键为 Guid）。
        /// </summary>
        public static TKey New<TKey>()
        {
            object id;
            // String keys are 32 hexadecimal characters (Guid format N, no hyphens), and Guid keys
            // are fresh Guids. Every other key type takes NextLocalId, converted to TKey by
            // ConvertValue.
            if (typeof(TKey) == typeof(string)) id = Guid.NewGuid().ToString("N");
            else if (typeof(TKey) == typeof(Guid)) id = Guid.NewGuid();
            else id = EntityDataHooks.NextLocalId();
            return ConvertValue<TKey>(id);
        }

        /// <summary>树形实体的父节点 Id</summary>
        public object GetTreePId()
        {
            return this.GetRefNullableIdObject(TreePIdProperty);
        }

        /// <summary>实体类型是否配置为树形（实体配置中 SupportTree）</summary>
        [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public bool SupportTree
        {
            // Looked up from the type's metadata on every access; JsonIgnore keeps it out of both
            // JSON serializers.
            get { return CYVIVO.MetaModel.EntityConfig.GetMeta(this.GetType()).IsTreeEntity; }
        }

        /// <summary>类型上的所有托管属性</summary>
        public IReadOnlyList<IManagedProperty> GetProperties()
        {
            return ManagedPropertyRepository.GetProperties(this.GetType());
        }
    }

    public abstract partial class EntityList
    {
        /// <summary>
        /// 把源列表中的实体复制为新实体加入本列表。
        /// </summary>
        public void Clone(EntityList source, CloneOptions options = null)
        {
            // A null source adds nothing. Existing entities stay and the copies are appended after
            // them; null options make each copy a NewSingleEntity copy, without key or child
            // lists.
            if (source == null) return;
            foreach (Entity e in source)
            {
                var copy = e.CloneNew(options);
                this.Add(copy);
            }
        }
    }

    /// <summary>
    /// 实体与实体列表的扩展方法
    /// </summary>
    public static class EntityListExtension
    {

        /// <summary>复制列表中的实体为新实体列表（默认如 CloneOptions.NewComposition：值、引用与子列表，不复制主键）</summary>
        public static EntityList<T> Clone<T>(this EntityList<T> source, CloneActions actions = CloneActions.RefEntities | CloneActions.ChildrenRecur) where T : Entity
        {
            // The default flags equal CloneOptions.NewComposition; the new list has no parent, so
            // the copies get no parent entity until SetParent is called.
            var result = new EntityList<T>();
            result.Clone(source, new CloneOptions(actions));
            return result;
        }
    }
}

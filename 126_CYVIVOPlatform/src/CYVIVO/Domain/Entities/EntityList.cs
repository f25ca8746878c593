/*
 * Defines the entity list used for child collections. The abstract EntityList holds the parent,
 * deletion tracking and notification logic over an abstract Items collection, and EntityList<T>
 * supplies that storage plus typed members. Every add path goes through InsertItem, which checks
 * the type, attaches the entity to this list and its parent, and cancels a pending deletion. Every
 * remove path goes through RemoveItem, which detaches the entity and queues saved ones in the
 * deleted list. IsDirty and MarkSaved read and reset that deleted list together with the items'
 * own state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体列表：保存子实体并知道所属的父实体；移除的已保存实体记入删除列表，保存时一并删除。
    /// </summary>
    [Serializable]
    public abstract partial class EntityList : IList, INotifyCollectionChanged
    {
        /// <summary>
        /// Not serialized, so a deserialized list has no parent until SetParent is called; the
        /// deleted list, by contrast, is serialized with it.
        /// </summary>
        [NonSerialized]
        private Entity _parent;
        /// <summary>
        /// Saved entities removed from the list and awaiting deletion; cleared by MarkSaved and
        /// trimmed when an entity is added back.
        /// </summary>
        private readonly List<Entity> _deleted = new List<Entity>();

        /// <summary>
        /// The field: target keeps the handler delegates out of serialization, so subscribers are
        /// not carried along.
        /// </summary>
        [field: NonSerialized]
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>内部的实体集合</summary>
        internal abstract IList<Entity> Items { get; }

        /// <summary>列表中实体的类型</summary>
        public abstract Type EntityType { get; }

        /// <summary>所属的父实体</summary>
        public Entity Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// 设置父实体：列表中的每个实体都指向它（并设置其 Parent 引用）。
        /// </summary>
        public void SetParent(Entity parent)
        {
            // A null parent only clears the reference, and entities keep the parent they were
            // given. A non-null parent is attached to each existing entity; later additions get it
            // through Attach.
            _parent = parent;
            if (parent == null) return;
            foreach (var e in this.Items) this.Attach(e);
        }

        /// <summary>分页查询时的总行数（调用方把它赋给 int 字段、与 int 累加，故为 int）</summary>
        public int TotalCount { get; set; }

        /// <summary>设置分页查询时的总行数</summary>
        public void SetTotalCount(int count) { this.TotalCount = count; }

        /// <summary>设置分页查询时的总行数（超出 int 范围时取 int.MaxValue）</summary>
        public void SetTotalCount(long count) { this.TotalCount = count > int.MaxValue ? int.MaxValue : (int)count; }

        /// <summary>已从列表移除、需要在保存时删除的实体</summary>
        public IList<Entity> DeletedList { get { return _deleted; } }

        /// <summary>已从列表移除、需要在保存时删除的实体（同 DeletedList）</summary>
        public IList<Entity> Deleted { get { return _deleted; } }

        /// <summary>保存列表中的实体与已移除的实体（先验证）</summary>
        public void Save()
        {
            RepositoryFactory.Save((object)this);
        }

        /// <summary>取列表实体类型的仓库（由数据层提供）</summary>
        public IRepository GetRepository()
        {
            // Null when no data layer has set the GetRepository hook, or when what it returns is
            // not an IRepository.
            return EntityDataHooks.GetRepository != null ? EntityDataHooks.GetRepository(this.EntityType) as IRepository : null;
        }

        /// <summary>列表中是否有需要保存的实体</summary>
        public bool IsDirty
        {
            // A pending deletion alone makes the list dirty, for example after removing its only
            // saved entity even though no remaining item changed.
            get { return _deleted.Count > 0 || this.Items.Any(e => e.IsDirty); }
        }

        /// <summary>标记所有实体为已保存，清空删除列表</summary>
        public void MarkSaved()
        {
            // Only bookkeeping changes here and nothing is deleted, so calling it before saving
            // drops the pending deletions.
            _deleted.Clear();
            foreach (var e in this.Items) e.MarkSaved();
        }

        public int Count { get { return this.Items.Count; } }

        public Entity this[int index]
        {
            get { return this.Items[index]; }
            set { this.SetItem(index, value); }
        }

        internal void Attach(Entity entity)
        {
            // ParentList is always set to this list; the parent entity is set only when the list
            // already has one.
            entity.ParentList = this;
            if (_parent != null) entity.SetParentEntity(_parent);
        }

        internal void InsertItem(int index, Entity entity)
        {
            if (entity == null) throw new ArgumentNullException("entity");
            if (!this.EntityType.IsInstanceOfType(entity))
                throw new ArgumentException(string.Format("列表只能添加 {0} 类型的实体。", this.EntityType.Name));
            // Adding back an entity that was removed earlier takes it out of the deleted list, so
            // saving does not delete it.
            _deleted.Remove(entity);
            this.Items.Insert(index, entity);
            this.Attach(entity);
            // Raised after Attach, so handlers already see the entity linked to this list.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, entity, index));
        }

        internal void RemoveItem(int index)
        {
            var entity = this.Items[index];
            this.Items.RemoveAt(index);
            // Cleared only while it still points here, since the entity may already belong to
            // another list.
            if (object.ReferenceEquals(entity.ParentList, this)) entity.ParentList = null;
            // New (unsaved) entities are simply dropped; the others are marked deleted and queued
            // for the next save.
            if (!entity.IsNew)
            {
                entity.MarkDeleted();
                _deleted.Add(entity);
            }
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, entity, index));
        }

        internal void SetItem(int index, Entity entity)
        {
            // A replace is a remove followed by an insert, so listeners get Remove and Add rather
            // than Replace, and a replaced saved entity is queued for deletion.
            this.RemoveItem(index);
            this.InsertItem(index, entity);
        }

        /// <summary>添加实体</summary>
        public void Add(Entity entity) { this.InsertItem(this.Items.Count, entity); }

        /// <summary>移除实体（已保存的实体记入删除列表）</summary>
        public bool Remove(Entity entity)
        {
            var i = this.Items.IndexOf(entity);
            if (i < 0) return false;
            this.RemoveItem(i);
            return true;
        }

        /// <summary>移除指定位置的实体</summary>
        public void RemoveAt(int index) { this.RemoveItem(index); }

        /// <summary>移除所有实体（已保存的实体记入删除列表）</summary>
        public void Clear()
        {
            // Removes from the end so the remaining indices stay valid; listeners get one Remove
            // per entity, not a Reset.
            for (int i = this.Items.Count - 1; i >= 0; i--) this.RemoveItem(i);
        }

        public int IndexOf(Entity entity) { return this.Items.IndexOf(entity); }
        public bool Contains(Entity entity) { return this.Items.Contains(entity); }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // The local copy means a handler that unsubscribes between the check and the call
            // cannot cause a call on null.
            var h = this.CollectionChanged;
            if (h != null) h(this, e);
        }

        /// <summary>
        /// 由列表类型（如 EntityList&lt;T&gt; 或其子类）取其中实体的类型。
        /// </summary>
        public static Type GetItemType(Type listType)
        {
            // Walks base types for a closed EntityList<>, so class BookList : EntityList<Book>
            // yields Book. Failing that, a generic type with exactly one Entity-derived argument
            // yields that argument; otherwise the result is Entity.
            for (var t = listType; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(EntityList<>)) return t.GetGenericArguments()[0];
            }
            if (listType.IsGenericType)
            {
                var args = listType.GetGenericArguments();
                if (args.Length == 1 && typeof(Entity).IsAssignableFrom(args[0])) return args[0];
            }
            return typeof(Entity);
        }

        /// <summary>
        /// 创建列表：listType 为具体列表类型时创建该类型，否则创建 EntityList&lt;itemType&gt;。
        /// </summary>
        public static EntityList CreateList(Type listType, Type itemType)
        {
            // A concrete list type is created as is, non-public constructor allowed, and itemType
            // is ignored. CreateList(typeof(EntityList), typeof(Book)) hits the abstract case and
            // builds EntityList<Book>.
            if (listType != null && !listType.IsAbstract && !listType.IsInterface && typeof(EntityList).IsAssignableFrom(listType))
                return (EntityList)Activator.CreateInstance(listType, true);
            // With both arguments null the item type is Entity, giving EntityList<Entity>.
            itemType = itemType ?? (listType == null ? typeof(Entity) : GetItemType(listType));
            if (itemType.IsAbstract && itemType == typeof(Entity)) itemType = typeof(Entity);
            return (EntityList)Activator.CreateInstance(typeof(EntityList<>).MakeGenericType(itemType));
        }

        /// <summary>
        /// 为实体类型创建空列表
        /// </summary>
        public static EntityList CreateList(Type entityType)
        {
            return CreateList(null, entityType);
        }

        #region IList

        bool IList.IsFixedSize { get { return false; } }
        bool IList.IsReadOnly { get { return false; } }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        /// <summary>
        /// The setter, Add and Insert cast directly, so a non-Entity value throws
        /// InvalidCastException, while Contains, IndexOf and Remove quietly accept other values.
        /// </summary>
        object IList.this[int index] { get { return this.Items[index]; } set { this.SetItem(index, (Entity)value); } }
        /// <summary>
        /// Add always appends, so the new entity's index is Count - 1.
        /// </summary>
        int IList.Add(object value) { this.Add((Entity)value); return this.Items.Count - 1; }
        bool IList.Contains(object value) { return value is Entity && this.Items.Contains((Entity)value); }
        int IList.IndexOf(object value) { return value is Entity ? this.Items.IndexOf((Entity)value) : -1; }
        void IList.Insert(int index, object value) { this.InsertItem(index, (Entity)value); }
        void IList.Remove(object value) { if (value is Entity) this.Remove((Entity)value); }
        void ICollection.CopyTo(Array array, int index) { foreach (var e in this.Items) array.SetValue(e, index++); }
        IEnumerator IEnumerable.GetEnumerator() { return this.Items.GetEnumerator(); }

        #endregion
    }

    /// <summary>
    /// 强类型的实体列表
    /// </summary>
    [Serializable]
    public class EntityList<T> : EntityList, IList<T>, IReadOnlyList<T> where T : Entity
    {
        /// <summary>
        /// Holds only T instances because InsertItem checks the type; the casts in the typed
        /// members rely on this.
        /// </summary>
        private readonly List<Entity> _items = new List<Entity>();

        public EntityList() { }

        public EntityList(IEnumerable<T> items)
        {
            // Each item goes through Add, so it is type-checked and attached to this list.
            if (items != null) foreach (var e in items) this.Add(e);
        }

        internal override IList<Entity> Items { get { return _items; } }

        /// <summary>由普通列表得到实体列表</summary>
        public static implicit operator EntityList<T>(List<T> list)
        {
            // Builds a new list, so each entity's ParentList switches to that new EntityList.
            return list == null ? null : new EntityList<T>(list);
        }

        /// <summary>由实体列表得到含同样实体的普通列表</summary>
        public static implicit operator List<T>(EntityList<T> list)
        {
            // Returns a separate copy, so later changes to either list do not affect the other.
            return list == null ? null : new List<T>(list);
        }

        public override Type EntityType { get { return typeof(T); } }

        /// <summary>已从列表移除、需要在保存时删除的实体（强类型的副本）</summary>
        public new List<T> Deleted { get { return this.DeletedList.Cast<T>().ToList(); } }

        public new T this[int index]
        {
            get { return (T)_items[index]; }
            set { this.SetItem(index, value); }
        }

        public void Add(T item) { base.Add(item); }

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null) return;
            // Takes a snapshot first, so passing this list itself appends its current entities
            // instead of changing the list while enumerating it.
            foreach (var e in items.ToArray()) this.Add(e);
        }

        public void Insert(int index, T item) { this.InsertItem(index, item); }

        public bool Remove(T item) { return base.Remove(item); }

        public int RemoveAll(Predicate<T> match)
        {
            // Matches are collected before any removal; each then goes through Remove, so saved
            // entities are queued for deletion and each raises a Remove event.
            var toRemove = _items.Cast<T>().Where(e => match(e)).ToList();
            foreach (var e in toRemove) this.Remove(e);
            return toRemove.Count;
        }

        public bool Contains(T item) { return _items.Contains(item); }

        public int IndexOf(T item) { return _items.IndexOf(item); }

        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (var e in _items) array[arrayIndex++] = (T)e;
        }

        public T Find(Predicate<T> match)
        {
            foreach (T e in _items) if (match(e)) return e;
            return null;
        }

        public List<T> FindAll(Predicate<T> match)
        {
            return _items.Cast<T>().Where(e => match(e)).ToList();
        }

        public int FindIndex(Predicate<T> match)
        {
            for (int i = 0; i < _items.Count; i++) if (match((T)_items[i])) return i;
            return -1;
        }

        public bool Exists(Predicate<T> match) { return this.FindIndex(match) >= 0; }

        public bool TrueForAll(Predicate<T> match) { return _items.Cast<T>().All(e => match(e)); }

        public void ForEach(Action<T> action)
        {
            // Runs over a snapshot, so the action may add or remove entities.
            foreach (T e in _items.ToArray()) action(e);
        }

        public void Sort(Comparison<T> comparison)
        {
            // Reorders _items in place without RemoveItem/InsertItem, so nothing is queued or
            // reattached and no CollectionChanged event is raised.
            var sorted = _items.Cast<T>().ToList();
            sorted.Sort(comparison);
            _items.Clear();
            _items.AddRange(sorted);
        }

        public void Sort(IComparer<T> comparer)
        {
            this.Sort(comparer.Compare);
        }

        /// <summary>按 Id 查找</summary>
        public T FindById(object id)
        {
            if (id == null) return null;
            foreach (T e in _items)
            {
                var eid = e.GetId();
                // Falls back to string forms, so an int key 5 matches a long 5 or the string "5".
                if (object.Equals(eid, id) || (eid != null && eid.ToString() == id.ToString())) return e;
            }
            return null;
        }

        public T[] ToArray() { return _items.Cast<T>().ToArray(); }

        public List<T> ToList() { return _items.Cast<T>().ToList(); }

        bool ICollection<T>.IsReadOnly { get { return false; } }

        public IEnumerator<T> GetEnumerator()
        {
            // Yields lazily from _items, so adding or removing during enumeration makes the
            // underlying List throw InvalidOperationException.
            foreach (var e in _items) yield return (T)e;
        }

        IEnumerator IEnumerable.GetEnumerator() { return this.GetEnumerator(); }
    }
}

/*
 * Inserts and reorders entities without recording them as deletions. A batch of moves can be
 * grouped so listeners get one Reset at the end instead of one Move event each.
 */
using System;
using System.Collections.Specialized;

namespace CYVIVO.Domain
{
    public abstract partial class EntityList
    {
        /// <summary>
        /// Count of open MovingItems scopes; while it is nonzero, Move raises no per-move event.
        /// </summary>
        private int _movingItems;

        /// <summary>在 <paramref name="index"/> 处插入实体</summary>
        public void Insert(int index, Entity entity) => this.InsertItem(index, entity);

        /// <summary>把 <paramref name="oldIndex"/> 处的实体移到 <paramref name="newIndex"/> 处（实体留在列表中，不记为删除）</summary>
        public void Move(int oldIndex, int newIndex)
        {
            var entity = this.Items[oldIndex];
            // Works on Items directly rather than through RemoveItem/InsertItem, so the entity is
            // neither queued for deletion nor attached again.
            this.Items.RemoveAt(oldIndex);
            this.Items.Insert(newIndex, entity);
            if (_movingItems == 0) this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, entity, newIndex, oldIndex));
        }

        /// <summary>是否正在移动实体（MovingItems 之内）</summary>
        public bool IsMovingItems => _movingItems > 0;

        /// <summary>移动实体：之内的移动不逐个通知，结束时列表通知一次重排</summary>
        public IDisposable MovingItems()
        {
            // Scopes nest: with two open the count is 2, and only disposing the last brings it to
            // 0 and raises Reset.
            _movingItems++;
            return new MovingScope(this);
        }

        private sealed class MovingScope : IDisposable
        {
            private EntityList _list;

            public MovingScope(EntityList list) { _list = list; }

            public void Dispose()
            {
                // A second Dispose does nothing, because the first one clears the list reference.
                if (_list == null) return;
                if (--_list._movingItems == 0) _list.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                _list = null;
            }
        }
    }
}

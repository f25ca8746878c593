/*
 * Records every change to a view's data as undoable steps. It listens for property changes on
 * watched entities and for additions and removals in the view's entity list. Each change becomes a
 * Change with undo and redo actions. Changes gather in _current and are pushed onto the undo stack
 * as a step: at once, or when the outermost MultipleStep is disposed. Undo and Redo replay a step
 * with recording turned off, and replacing the view's data clears all history.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Wpf.Behaviors
{
    /// <summary>
    /// 视图的操作步骤记录：视图数据中的每个改动（实体的属性值、列表中加入或移除的实体）是一步；MultipleStep 之内的改动
    /// （如排序命令的移动与保存）合为一步。撤销（Undo）按步恢复改动之前的值，重做（Redo）再做撤销的一步。
    /// </summary>
    public class MementoViewBehavior : ViewBehavior
    {
        /// <summary>
        /// This is the nesting depth of MultipleStep scopes. Steps are recorded only when it is 0.
        /// </summary>
        private int _multipleStep;
        /// <summary>
        /// This is true while a step is replayed, so the changes a replay causes are not recorded
        /// again.
        /// </summary>
        private bool _replaying;
        /// <summary>
        /// Holds the changes of the step still being built. It is null when there are none.
        /// </summary>
        private List<Change> _current;
        private readonly Stack<List<Change>> _undo = new Stack<List<Change>>();
        private readonly Stack<List<Change>> _redo = new Stack<List<Change>>();
        private EntityList _list;
        /// <summary>
        /// Tracks which entities already have the handler, so no entity is subscribed twice.
        /// </summary>
        private readonly List<Entity> _watched = new List<Entity>();

        /// <summary>记录的步数</summary>
        public int StepsCount { get; private set; }

        /// <summary>是否在合并的一步之中</summary>
        public bool IsInMultipleStep => _multipleStep > 0;

        /// <summary>是否有可以撤销的一步</summary>
        public bool CanUndo => _undo.Count > 0;

        /// <summary>是否有可以重做的一步</summary>
        public bool CanRedo => _redo.Count > 0;

        /// <summary>记录一步（合并的一步之内只在结束时记一次）</summary>
        public void RecordStep()
        {
            // Inside a MultipleStep nothing is recorded yet. The outermost Step's Dispose calls
            // this again at depth 0.
            if (_multipleStep > 0) return;
            // The count rises on every call made outside a MultipleStep, even one that pushes
            // nothing.
            this.StepsCount++;
            if (_current != null && _current.Count > 0)
            {
                _undo.Push(_current);
                // A newly recorded step makes the undone steps impossible to redo, so the redo
                // stack is cleared.
                _redo.Clear();
            }
            _current = null;
        }

        /// <summary>开始合并的一步，释放时结束并记录</summary>
        public IDisposable MultipleStep()
        {
            _multipleStep++;
            return new Step(this);
        }

        /// <summary>撤销最近的一步</summary>
        public void Undo()
        {
            if (!this.CanUndo) return;
            var step = _undo.Pop();
            // Changes are reverted newest first. Example: setting A then B is undone by restoring
            // B, then A.
            this.Replay(() => { for (int i = step.Count - 1; i >= 0; i--) step[i].Undo(); });
            _redo.Push(step);
        }

        /// <summary>重做最近撤销的一步</summary>
        public void Redo()
        {
            if (!this.CanRedo) return;
            var step = _redo.Pop();
            // Redo reapplies the changes in their original order.
            this.Replay(() => step.ForEach(c => c.Redo()));
            _undo.Push(step);
        }

        protected override void OnAttach()
        {
            base.OnAttach();
            // When the view's data is replaced, watching moves to the new data and the old history
            // is dropped.
            this.View.DataChanged += (s, e) => this.Watch(this.View.Data);
            this.Watch(this.View.Data);
        }

        private void Replay(Action action)
        {
            _replaying = true;
            try { action(); }
            finally { _replaying = false; }
            // The control is refreshed once after the whole step, not after each change.
            this.View.RefreshControl();
        }

        /// <summary>记录视图的新数据（实体列表或实体）中的改动；换数据时清空记录</summary>
        private void Watch(object data)
        {
            // Unsubscribing first stops the old list and its entities from adding steps after the
            // data changes.
            if (_list != null) _list.CollectionChanged -= this.List_CollectionChanged;
            _watched.ForEach(e => e.ManagedPropertyChanged -= this.Entity_ManagedPropertyChanged);
            _watched.Clear();
            _undo.Clear();
            _redo.Clear();
            _current = null;
            _list = data as EntityList;
            if (_list != null)
            {
                _list.CollectionChanged += this.List_CollectionChanged;
                foreach (Entity entity in _list.OfType<Entity>()) this.WatchEntity(entity);
            }
            else if (data is Entity entity) this.WatchEntity(entity);
        }

        private void WatchEntity(Entity entity)
        {
            if (_watched.Contains(entity)) return;
            entity.ManagedPropertyChanged += this.Entity_ManagedPropertyChanged;
            _watched.Add(entity);
        }

        private void Entity_ManagedPropertyChanged(object sender, ManagedPropertyChangedEventArgs e)
        {
            // Changes caused by a replay are not recorded, and neither are events from a sender
            // that is not an Entity.
            if (_replaying || !(sender is Entity entity)) return;
            // The old and new values are captured in the closures. Undo writes the old value back
            // and Redo writes the new one.
            this.Add(new Change(() => entity.SetProperty(e.Property, e.OldValue), () => entity.SetProperty(e.Property, e.NewValue)));
        }

        private void List_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // New items are subscribed even during a replay, so an entity brought back by Undo
            // keeps being tracked.
            if (e.NewItems != null) foreach (Entity entity in e.NewItems.OfType<Entity>()) this.WatchEntity(entity);
            if (_replaying) return;
            // The list is captured so each closure acts on the list that changed, even after _list
            // is replaced.
            var list = _list;
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
                foreach (Entity entity in e.NewItems.OfType<Entity>())
                    this.Add(new Change(() => list.Remove(entity), () => list.Add(entity)));
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                var index = e.OldStartingIndex;
                foreach (Entity entity in e.OldItems.OfType<Entity>())
                {
                    // Each removed item gets its own index, counting up from the starting index of
                    // the removal.
                    var at = index++;
                    // The original index is clamped to the list's current size. Example: an item
                    // removed at index 5 goes back at index 3 if only 3 items remain.
                    this.Add(new Change(() => list.Insert(Math.Max(0, Math.Min(at, list.Count)), entity), () => list.Remove(entity)));
                }
            }
        }

        private void Add(Change change)
        {
            (_current ?? (_current = new List<Change>())).Add(change);
            // Outside a MultipleStep each change becomes its own step at once. Inside one, changes
            // keep gathering in _current.
            this.RecordStep();
        }

        private sealed class Change
        {
            public Change(Action undo, Action redo) { this.Undo = undo; this.Redo = redo; }

            public Action Undo { get; }

            public Action Redo { get; }
        }

        private sealed class Step : IDisposable
        {
            private MementoViewBehavior _owner;

            public Step(MementoViewBehavior owner) { _owner = owner; }

            public void Dispose()
            {
                // Clearing _owner after the first Dispose makes later calls do nothing, so the
                // depth counter is never decremented twice.
                if (_owner == null) return;
                // Only the outermost scope, when depth returns to 0, records the combined step.
                if (--_owner._multipleStep == 0) _owner.RecordStep();
                _owner = null;
            }
        }
    }
}

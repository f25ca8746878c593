/*
 * Defines the read-only switch and the base of every client view. ReadOnly and Readwrite override
 * the metadata, while None defers to NotAllowEdit. A view is built from view metadata and creates
 * its control lazily on first access. It holds its data, current entity, commands and behaviors,
 * and links to its parent, child and related views. Setting Data or Current runs the subclass hook
 * and then raises the public event, and does nothing when the same reference is set again.
 * Subclasses supply CreateControl and may override the hooks and DefaultDataLoader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 视图是否只读
    /// </summary>
    public enum ReadOnlyStatus
    {
        /// <summary>按元数据（NotAllowEdit、属性的只读）</summary>
        None = 0,
        /// <summary>只读</summary>
        ReadOnly = 1,
        /// <summary>可编辑</summary>
        Readwrite = 2,

        // 调用方使用的同义名
        NotSet = None, Writable = Readwrite,
    }

    /// <summary>
    /// 逻辑视图：一个实体类型在一个视图组中的界面（列表、明细、查询），按视图元数据（<see cref="WPFEntityViewMeta"/>）生成控件，
    /// 持有数据、当前实体、命令与行为，并与父视图、子视图、关联视图相连。命令在视图上执行（ClientCommand.Execute(view)）。
    /// </summary>
    public abstract partial class LogicalView
    {
        /// <summary>
        /// Backing fields for Data, Current and Control. Writing through the properties is what
        /// runs the change hooks.
        /// </summary>
        private object _data;
        private Entity _current;
        private FrameworkElement _control;

        protected LogicalView(WPFEntityViewMeta meta)
        {
            // A null meta throws here, because EntityType, Title and ToString all read it.
            this.Meta = meta ?? throw new ArgumentNullException(nameof(meta));
            this.Relations = new RelationViewCollection();
            // The loader receives this view before any subclass constructor has run.
            this.DataLoader = new ViewDataLoader(this);
        }

        /// <summary>视图元数据</summary>
        public WPFEntityViewMeta Meta { get; }

        /// <summary>实体类型</summary>
        public Type EntityType => this.Meta.EntityType;

        /// <summary>标题</summary>
        public string Title => this.Meta.Label;

        /// <summary>所在模块（菜单项）的键；权限按它检查</summary>
        public string ModuleKey { get; set; }

        /// <summary>视图的控件（第一次取时生成）</summary>
        public FrameworkElement Control
        {
            get
            {
                // The control is created once. OnControlCreated runs right after creation and not
                // on later reads.
                if (_control == null)
                {
                    _control = this.CreateControl();
                    this.OnControlCreated(_control);
                }
                return _control;
            }
        }

        /// <summary>视图的数据：列表视图为实体列表，明细视图为实体</summary>
        public object Data
        {
            get => _data;
            set
            {
                // Reference check: setting the same object again raises nothing, even if its
                // contents changed.
                if (ReferenceEquals(_data, value)) return;
                _data = value;
                // The hook runs before outside handlers, so handlers see the subclass's reaction
                // already done.
                this.OnDataChanged();
                this.DataChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>数据改变之后</summary>
        public event EventHandler DataChanged;

        /// <summary>当前实体</summary>
        public Entity Current
        {
            get => _current;
            set
            {
                // Same rule as Data: an equal reference runs no hook and raises no event.
                if (ReferenceEquals(_current, value)) return;
                _current = value;
                this.OnCurrentChanged();
                this.CurrentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>当前实体改变之后</summary>
        public event EventHandler CurrentChanged;

        /// <summary>是否只读</summary>
        public ReadOnlyStatus IsReadOnly { get; set; }

        /// <summary>按只读设置与元数据，视图中的数据是否不能编辑</summary>
        public bool IsReadOnlyView => this.IsReadOnly == ReadOnlyStatus.ReadOnly || this.IsReadOnly == ReadOnlyStatus.None && this.Meta.NotAllowEdit;

        /// <summary>父视图（子列表的视图、查询视图的结果视图…）</summary>
        public LogicalView Parent { get; internal set; }

        /// <summary>子视图</summary>
        public List<LogicalView> ChildrenViews { get; } = new List<LogicalView>();

        /// <summary>关联的视图（按类型名找：Relations.Find("mainView")）</summary>
        public RelationViewCollection Relations { get; }

        /// <summary>视图上的命令（按元数据创建）</summary>
        public List<ClientCommand> Commands { get; } = new List<ClientCommand>();

        /// <summary>视图的行为</summary>
        public List<ViewBehavior> Behaviors { get; } = new List<ViewBehavior>();

        /// <summary>加载数据</summary>
        public ViewDataLoader DataLoader { get; }

        /// <summary>列表视图的查询视图，没有时为空</summary>
        public QueryLogicalView QueryView { get; internal set; }

        /// <summary>加入子视图</summary>
        public void AddChildView(LogicalView child)
        {
            // Sets the back link that GetParentView walks.
            child.Parent = this;
            this.ChildrenViews.Add(child);
        }

        /// <summary>附加行为</summary>
        public void AttachBehavior(ViewBehavior behavior)
        {
            // View is assigned before Attach, so the behavior can reach the view while it
            // attaches.
            behavior.View = this;
            this.Behaviors.Add(behavior);
            behavior.Attach();
        }

        /// <summary>某种行为，没有时为空</summary>
        public T FindBehavior<T>() where T : ViewBehavior => this.Behaviors.OfType<T>().FirstOrDefault();

        /// <summary>父视图中实体类型为 <paramref name="entityType"/> 的最近一个，没有时为空</summary>
        public LogicalView GetParentView(Type entityType)
        {
            // Walks up through Parent. A subtype of entityType also matches, and the nearest
            // ancestor wins.
            for (var view = this.Parent; view != null; view = view.Parent)
                if (entityType.IsAssignableFrom(view.EntityType)) return view;
            return null;
        }

        /// <summary>按数据重新显示控件</summary>
        public virtual void RefreshControl() { }

        /// <summary>视图默认的取数方法（DataLoader 没有给出加载方法时用），没有时为空</summary>
        protected internal virtual Func<object> DefaultDataLoader() => null;

        /// <summary>生成视图的控件</summary>
        protected abstract FrameworkElement CreateControl();

        /// <summary>控件生成之后</summary>
        protected virtual void OnControlCreated(FrameworkElement control) { }

        /// <summary>数据改变之后</summary>
        protected virtual void OnDataChanged() { }

        /// <summary>当前实体改变之后</summary>
        protected virtual void OnCurrentChanged() { }

        /// <summary>
        /// For example, a ListLogicalView of entity Book in view group Detail prints
        /// ListLogicalView&lt;Book.Detail&gt;.
        /// </summary>
        public override string ToString() => this.GetType().Name + "<" + this.EntityType.Name + "." + this.Meta.ViewGroup + ">";
    }
}

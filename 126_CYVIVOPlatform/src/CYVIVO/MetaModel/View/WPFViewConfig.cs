/*
 * Binds a view configuration to entity type T on the WPF platform and gives subclasses a typed
 * View over the view that the base ViewConfig is currently configuring. The View getter wraps a
 * non-generic WPFEntityViewMeta in a WPFEntityViewMeta<T>, and it reuses that wrapper while the
 * same source view stays current. ConfigOtherView sends the query and selection groups to their
 * own virtual hooks, so a subclass overrides only the groups it needs.
 */
using System;
using CYVIVO.MetaModel.View;

namespace CYVIVO
{
    /// <summary>
    /// 桌面客户端的视图配置（元数据在本库中，不依赖 WPF）：在 ConfigView 与各视图组的 ConfigXxxView 中
    /// 用 View.Property(p =&gt; p.Xxx).Show(...)/HasLabel(...)/Readonly() 声明实体 <typeparamref name="T"/> 在视图中的属性，
    /// 用 View.UseCommands/ClearCommands/AddBehavior/InlineEdit/ChildrenProperty... 声明视图的命令、行为、编辑方式与子列表。
    /// 只有声明过的属性出现在视图中，子列表默认都显示；实体类型没有自己的配置时使用基类的配置。
    /// </summary>
    public abstract class WPFViewConfig<T> : ViewConfig
    {
        public override Type EntityType => typeof(T);

        public override ViewPlatform Platform => ViewPlatform.WPF;

        /// <summary>列表视图组</summary>
        public const string ListView = ListViewGroup;

        /// <summary>明细视图组</summary>
        public const string DetailsView = DetailsViewGroup;

        /// <summary>查询视图组</summary>
        public const string QueryView = WPFEntityViewMeta.QueryViewGroup;

        /// <summary>选择视图组</summary>
        public const string SelectionView = WPFEntityViewMeta.SelectionViewGroup;

        /// <summary>列表视图默认的命令（名称）</summary>
        protected const string ListAdd = WPFCommandNames.ListAdd, ListEdit = WPFCommandNames.ListEdit,
            ListDelete = WPFCommandNames.ListDelete, ListSave = WPFCommandNames.ListSave;

        /// <summary>
        /// 正在配置的视图
        /// </summary>
        protected WPFEntityViewMeta<T> View
        {
            get
            {
                // Fails at once when no view is current or the current view is not a WPF view,
                // because the cast gives null in both cases.
                var current = this.CurrentView as WPFEntityViewMeta ?? throw new InvalidOperationException("只能在配置桌面客户端的视图时使用 View");
                if (current is WPFEntityViewMeta<T> typed) return typed;
                // The cached wrapper is rebuilt whenever CurrentView is a different object, so a
                // wrapper is never served for a view other than the one it was built from.
                if (_view == null || !ReferenceEquals(_viewSource, current))
                {
                    _view = new WPFEntityViewMeta<T>(current);
                    _viewSource = current;
                }
                return _view;
            }
        }

        /// <summary>
        /// The cached wrapper and the source view it was built from are always assigned together.
        /// </summary>
        private WPFEntityViewMeta<T> _view;
        private EntityViewMeta _viewSource;

        /// <summary>查询视图的配置</summary>
        protected virtual void ConfigQueryView() { }

        /// <summary>选择视图的配置</summary>
        protected virtual void ConfigSelectionView() { }

        protected override void ConfigOtherView()
        {
            // ViewGroup is compared with ordinal string equality; any other group does nothing
            // here.
            if (this.ViewGroup == QueryView) this.ConfigQueryView();
            else if (this.ViewGroup == SelectionView) this.ConfigSelectionView();
        }
    }
}

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// UI 模板：按实体类型与视图组的视图元数据（UIModel.Views）生成界面（ControlResult：控件与主视图），
    /// 主视图带上元数据中的命令（工具栏）与行为。派生类决定主视图的种类与界面的布局。
    /// </summary>
    public abstract class UITemplate
    {
        protected UITemplate(Type entityType, string viewGroup, string moduleKey = null)
        {
            this.EntityType = entityType ?? throw new ArgumentNullException(nameof(entityType));
            this.ViewGroup = viewGroup;
            this.ModuleKey = moduleKey;
        }

        /// <summary>实体类型</summary>
        public Type EntityType { get; }

        /// <summary>视图组</summary>
        public string ViewGroup { get; set; }

        /// <summary>所在模块（菜单项）的键</summary>
        public string ModuleKey { get; set; }

        /// <summary>
        /// 生成界面
        /// </summary>
        public ControlResult CreateUI()
        {
            var meta = CreateViewMeta(this.EntityType, this.ViewGroup);
            var view = this.CreateMainView(meta);
            view.ModuleKey = this.ModuleKey;
            ViewSetup.AttachBehaviors(view);
            var ui = new ControlResult(this.Layout(view), view);
            this.OnUIGenerated(ui);
            return ui;
        }

        /// <summary>
        /// 客户端的视图元数据（每次新建，视图可以各自修改）
        /// </summary>
        public static WPFEntityViewMeta CreateViewMeta(Type entityType, string viewGroup)
            => (WPFEntityViewMeta)UIModel.Views.Create(entityType, viewGroup, ViewPlatform.WPF);

        /// <summary>创建主视图</summary>
        protected abstract LogicalView CreateMainView(WPFEntityViewMeta meta);

        /// <summary>界面的布局：上方为命令的工具栏，下方为视图的控件</summary>
        protected virtual FrameworkElement Layout(LogicalView view)
        {
            var dock = new DockPanel();
            var toolBar = ViewSetup.CreateToolBar(view);
            if (toolBar != null)
            {
                DockPanel.SetDock(toolBar, System.Windows.Controls.Dock.Top);
                dock.Children.Add(toolBar);
            }
            dock.Children.Add(view.Control);
            return dock;
        }

        /// <summary>界面生成之后</summary>
        protected virtual void OnUIGenerated(ControlResult ui) { }
    }

    /// <summary>
    /// 明细界面：主视图为明细视图
    /// </summary>
    public class DetailsUITemplate : UITemplate
    {
        public DetailsUITemplate(Type entityType, string viewGroup = ViewConfig.DetailsViewGroup, string moduleKey = null)
            : base(entityType, viewGroup ?? ViewConfig.DetailsViewGroup, moduleKey) { }

        protected override LogicalView CreateMainView(WPFEntityViewMeta meta) => new DetailLogicalView(meta);
    }

    /// <summary>
    /// 列表界面：主视图为列表视图，上方为它的查询视图（视图配置了查询视图中的属性时），
    /// 下方为子列表（视图元数据的 ChildrenProperties，随当前实体加载）
    /// </summary>
    public class ListUITemplate : UITemplate
    {
        public ListUITemplate(Type entityType, string viewGroup = ViewConfig.ListViewGroup, string moduleKey = null)
            : base(entityType, viewGroup ?? ViewConfig.ListViewGroup, moduleKey) { }

        protected override LogicalView CreateMainView(WPFEntityViewMeta meta)
        {
            var list = new ListLogicalView(meta);
            var queryMeta = CreateViewMeta(meta.EntityType, WPFEntityViewMeta.QueryViewGroup);
            if (queryMeta.EntityProperties.Count > 0)
            {
                var query = new QueryLogicalView(queryMeta) { ModuleKey = this.ModuleKey, ResultView = list };
                list.QueryView = query;
                list.AddChildView(query);
                list.Relations.Add(new RelationView("queryView", query));
                query.Relations.Add(new RelationView("mainView", list));
            }
            foreach (var child in meta.ChildrenProperties.OfType<WPFChildrenPropertyViewMeta>().Where(c => c.IsVisible && c.ChildType != null && (c.ShowInWhere & ChildShowInWhere.List) != 0).OrderBy(c => c.OrderNo))
                list.AddChildView(ViewSetup.CreateChildView(list, child));
            return list;
        }

        protected override FrameworkElement Layout(LogicalView view)
        {
            var list = (ListLogicalView)view;
            var dock = new DockPanel();
            if (list.QueryView != null)
            {
                var queryPanel = new DockPanel { Margin = new Thickness(0, 0, 0, 4) };
                var queryBar = ViewSetup.CreateToolBar(list.QueryView);
                if (queryBar != null)
                {
                    DockPanel.SetDock(queryBar, System.Windows.Controls.Dock.Right);
                    queryPanel.Children.Add(queryBar);
                }
                queryPanel.Children.Add(list.QueryView.Control);
                DockPanel.SetDock(queryPanel, System.Windows.Controls.Dock.Top);
                dock.Children.Add(queryPanel);
            }
            var toolBar = ViewSetup.CreateToolBar(list);
            if (toolBar != null)
            {
                DockPanel.SetDock(toolBar, System.Windows.Controls.Dock.Top);
                dock.Children.Add(toolBar);
            }
            var children = list.ChildrenViews.Where(c => c != list.QueryView).ToList();
            if (children.Count > 0)
            {
                var tabs = new TabControl { Height = 240 };
                foreach (var child in children)
                {
                    var childDock = new DockPanel();
                    var childBar = ViewSetup.CreateToolBar(child);
                    if (childBar != null)
                    {
                        DockPanel.SetDock(childBar, System.Windows.Controls.Dock.Top);
                        childDock.Children.Add(childBar);
                    }
                    childDock.Children.Add(child.Control);
                    tabs.Items.Add(new TabItem { Header = child.Title.L10N(), Content = childDock });
                }
                DockPanel.SetDock(tabs, System.Windows.Controls.Dock.Bottom);
                dock.Children.Add(tabs);
            }
            dock.Children.Add(list.Control);
            return dock;
        }
    }
}

/*
 * Builds a WPF page from an entity type and view group: Create picks a constructor by reflection
 * and fills unset settings, and CreateUI defines the blocks, raises BlocksDefined, then builds
 * views recursively. For each aggregate the main view comes first, surrounders are built without a
 * parent and related both ways, children are built under the main view, then the toolbar, and a
 * custom layout or the default DockPanel arranges the parts. DetailsUITemplate and ListUITemplate,
 * declared here, differ only in default view group and main block kind.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// UI 模板：先定义界面的聚合块（DefineBlocks：主块、子块、查询条件与其它环绕块、布局），定义之后发出 BlocksDefined
    /// （处理者可以改动这些块），再按块与视图元数据（UIModel.Views）生成各视图（主视图带上元数据中的命令与行为，子视图随
    /// 主视图的当前实体加载，环绕视图与主视图互相关联），由布局（LayoutMeta 的 ILayoutControl，否则默认布局）排放成界面。
    /// </summary>
    public abstract class UITemplate
    {
        /// <summary>没有参数的构造：实体类型与视图组由派生类或创建者设置</summary>
        protected UITemplate() { }

        /// <summary>
        /// The entity type is required here; a null view group or module key may later be filled by
        /// Create.
        /// </summary>
        protected UITemplate(Type entityType, string viewGroup, string moduleKey = null)
        {
            this.EntityType = entityType ?? throw new ArgumentNullException(nameof(entityType));
            this.ViewGroup = viewGroup;
            this.ModuleKey = moduleKey;
        }

        /// <summary>实体类型</summary>
        public Type EntityType { get; set; }

        /// <summary>视图组</summary>
        public string ViewGroup { get; set; }

        /// <summary>所在模块（菜单项）的键</summary>
        public string ModuleKey { get; set; }

        /// <summary>聚合块定义之后、界面生成之前</summary>
        public event EventHandler<CodeBlocksDefinedEventArgs> BlocksDefined;

        /// <summary>
        /// 按模板类型创建模块的模板：构造函数按参数（实体类型、视图组、模块键）取最全的一个，模板没有自己设定的由模块补上
        /// </summary>
        public static UITemplate Create(Type templateType, Type entityType, string viewGroup, string moduleKey)
        {
            // Candidates of any visibility have at most three parameters, a Type first and strings
            // after, and the longest wins; a parameterless one qualifies since All over no
            // parameters is true, while DetailsUITemplate<T>'s (string) constructor fails because
            // its first parameter isn't Type.
            var ctor = templateType.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(c => c.GetParameters().Length <= 3 && c.GetParameters().Select((p, i) => p.ParameterType == (i == 0 ? typeof(Type) : typeof(string))).All(ok => ok))
                .OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? throw new InvalidOperationException("模板 {0} 没有可用的构造函数".FormatArgs(templateType.FullName));
            // Arguments are cut to the constructor's length in fixed order, so two parameters get
            // (entityType, viewGroup).
            var args = new object[] { entityType, viewGroup, moduleKey }.Take(ctor.GetParameters().Length).ToArray();
            var template = (UITemplate)ctor.Invoke(args);
            // Only values the constructor left null are filled, so ListUITemplate(type, null)
            // keeps its list group while SearchTemplate, built empty, gets all three here.
            if (template.EntityType == null) template.EntityType = entityType;
            if (template.ViewGroup == null) template.ViewGroup = viewGroup;
            if (template.ModuleKey == null) template.ModuleKey = moduleKey;
            return template;
        }

        /// <summary>
        /// 生成界面
        /// </summary>
        public ControlResult CreateUI()
        {
            // A template made through the parameterless constructor has no entity type until one
            // is set.
            if (this.EntityType == null) throw new InvalidOperationException("模板 {0} 没有实体类型".FormatArgs(this.GetType().Name));
            var blocks = this.DefineBlocks();
            // Handlers change the same AggtBlocks instance that CreateUI reads next; OnUIGenerated
            // runs only after the layout exists.
            this.BlocksDefined?.Invoke(this, new CodeBlocksDefinedEventArgs(blocks));
            // The top-level main block gets no parent, so it's never built as a child list.
            var ui = this.CreateUI(blocks, null);
            this.OnUIGenerated(ui);
            return ui;
        }

        /// <summary>
        /// 客户端的视图元数据（每次新建，视图可以各自修改）
        /// </summary>
        public static WPFEntityViewMeta CreateViewMeta(Type entityType, string viewGroup)
            => (WPFEntityViewMeta)UIModel.Views.Create(entityType, viewGroup, ViewPlatform.WPF);

        /// <summary>定义界面的聚合块：主块与它的子块、查询块</summary>
        protected virtual AggtBlocks DefineBlocks() => this.DefineAggtBlocks(CommonModel.Entities.Get(this.EntityType), this.DefineMainBlock());

        /// <summary>主块：模板的实体类型与视图组（明细视图组为明细块，否则为列表块）</summary>
        protected virtual Block DefineMainBlock()
            => new Block(this.EntityType, this.ViewGroup) { BlockType = this.ViewGroup == ViewConfig.DetailsViewGroup ? BlockType.Detail : BlockType.List };

        /// <summary>以 <paramref name="mainBlock"/> 为主块的聚合块，按需定义它的子块与查询块</summary>
        protected AggtBlocks DefineAggtBlocks(EntityMeta entityMeta, Block mainBlock, bool defineChildren = true, bool defineQuery = true)
        {
            var blocks = new AggtBlocks(mainBlock);
            // The flags only allow a step; each step still checks the main block's kind before
            // adding anything.
            if (defineChildren) this.DefineChildBlocks(entityMeta, blocks);
            if (defineQuery) this.DefineQueryBlocks(entityMeta, blocks);
            return blocks;
        }

        /// <summary>子块：主块视图元数据中在该种视图显示的子列表，按顺序</summary>
        protected virtual void DefineChildBlocks(EntityMeta entityMeta, AggtBlocks blocks)
        {
            var main = blocks.MainBlock;
            if (main.BlockType == BlockType.Condition) return;
            // Detail pages take children flagged Details or Tab, others those flagged List;
            // sharing any flag is enough, so a Details|List child shows on both.
            var showIn = main.BlockType == BlockType.Detail ? ChildShowInWhere.Details | ChildShowInWhere.Tab : ChildShowInWhere.List;
            var meta = CreateViewMeta(main.EntityType, main.ViewGroup);
            // Visible children with a ChildType, ordered by OrderNo; each block keeps its
            // ChildrenProperty so CreateView can load it from the parent's current entity.
            foreach (var child in meta.ChildrenProperties.OfType<WPFChildrenPropertyViewMeta>().Where(c => c.IsVisible && c.ChildType != null && (c.ShowInWhere & showIn) != 0).OrderBy(c => c.OrderNo))
                blocks.Children.Add(new Block(child.ChildType, child.ViewGroup ?? ViewConfig.ListViewGroup) { ChildrenProperty = child, BlockType = child.IsDetail ? BlockType.Detail : BlockType.List });
        }

        /// <summary>
        /// 查询块：列表块的实体声明的查询条件类型（[ConditionQueryType]，它的 Fetch 在服务器查询），没有声明时为实体自己；
        /// 它在查询视图中有属性时，为它的查询条件块
        /// </summary>
        protected virtual void DefineQueryBlocks(EntityMeta entityMeta, AggtBlocks blocks)
        {
            var main = blocks.MainBlock;
            if (main.BlockType != BlockType.List) return;
            // The query type comes from ConditionQueryTypeAttribute, inherited ones included,
            // first if several; without it the entity type itself is queried.
            var queryType = main.EntityType.GetCustomAttributes(typeof(CYVIVO.MetaModel.ConditionQueryTypeAttribute), true).Cast<CYVIVO.MetaModel.ConditionQueryTypeAttribute>().FirstOrDefault()?.QueryType ?? main.EntityType;
            // A condition block is added only when that type's query view group shows at least one
            // entity property.
            if (CreateViewMeta(queryType, WPFEntityViewMeta.QueryViewGroup).EntityProperties.Count > 0)
                blocks.Surrounders.Add(new ConditionBlock(queryType, WPFEntityViewMeta.QueryViewGroup));
        }

        /// <summary>
        /// 按聚合块生成界面：主视图（子块为父视图的子列表），命令栏，子块与环绕块的界面（各自按块生成），由布局排放
        /// </summary>
        protected virtual ControlResult CreateUI(AggtBlocks blocks, LogicalView parent)
        {
            // The main view is made first because surrounders relate to it and children use it as
            // their parent.
            var main = this.CreateView(blocks.MainBlock, parent);
            var components = new UIComponents(new ControlResult(main.Control, main));
            foreach (var surrounder in blocks.Surrounders)
            {
                // A surrounder is its own aggregate built without a parent, then linked to this
                // main view by Relate.
                var ui = this.CreateUI(surrounder, null);
                this.Relate(main, ui.MainView, surrounder.MainBlock);
                components.Surrounders.Add(ui);
            }
            foreach (var child in blocks.Children)
            {
                var ui = this.CreateUI(child, main);
                // CreateView doesn't call AddChildView, so the child is attached here unless it
                // already has a parent; an existing "mainView" relation is kept.
                if (ui.MainView.Parent == null) main.AddChildView(ui.MainView);
                if (ui.MainView.Relations.Find("mainView") == null) ui.MainView.Relations.Add(new RelationView("mainView", main));
                components.Children.Add(ui);
            }
            // CreateToolBar rebuilds main.Commands and returns null when there are none, leaving
            // CommandsContainer null for layouts to skip.
            var toolBar = ViewSetup.CreateToolBar(main);
            if (toolBar != null) components.CommandsContainer = new ControlResult(toolBar, main);
            main.CommandsContainer = toolBar;

            FrameworkElement control;
            if (blocks.Layout != null)
            {
                // The layout type needs a parameterless constructor, public or not, and must be
                // both ILayoutControl and FrameworkElement or a cast throws.
                var layout = (ILayoutControl)Activator.CreateInstance(blocks.Layout.LayoutControlType, true);
                layout.Arrange(components);
                control = (FrameworkElement)layout;
            }
            else control = this.Layout(components);
            return new ControlResult(control, main);
        }

        /// <summary>块的视图：子列表随父视图的当前实体加载；其它按块的种类生成并附加元数据中的行为</summary>
        protected virtual LogicalView CreateView(Block block, LogicalView parent)
        {
            LogicalView view;
            // A child list with a parent goes to ViewSetup.CreateChildView, which attaches
            // behaviors and subscribes itself; a child detail block subscribes below instead.
            if (block.ChildrenProperty != null && parent != null && block.BlockType == BlockType.List)
                view = ViewSetup.CreateChildView(parent, block.ChildrenProperty);
            else
            {
                var meta = CreateViewMeta(block.EntityType, block.ViewGroup);
                // Any kind other than Detail or Condition gives a ListLogicalView.
                view = block.BlockType == BlockType.Detail ? new DetailLogicalView(meta)
                    : block.BlockType == BlockType.Condition ? new QueryLogicalView(meta)
                    : (LogicalView)new ListLogicalView(meta);
                // Set before behaviors attach so their OnAttach can read it.
                view.ModuleKey = this.ModuleKey;
                ViewSetup.AttachBehaviors(view);
                if (block.ChildrenProperty != null && parent != null)
                {
                    var child = block.ChildrenProperty;
                    // Each change of the parent's current entity reloads: no current clears Data,
                    // a DataLoader runs in the background with ChildDataArgs carrying only the
                    // parent, otherwise the property is read from the parent entity.
                    parent.CurrentChanged += (s, e) =>
                    {
                        var current = parent.Current;
                        if (current == null) view.Data = null;
                        else if (child.DataLoader != null) view.DataLoader.LoadDataAsync(() => child.DataLoader(new ChildDataArgs { Parent = current }));
                        else if (child.PropertyMeta != null) view.Data = current.GetProperty(child.PropertyMeta.ManagedProperty);
                    };
                }
            }
            // Also covers CreateChildView views, replacing the parent's copied module key with the
            // template's, even when that is null.
            view.ModuleKey = this.ModuleKey;
            return view;
        }

        /// <summary>
        /// 关联主视图与环绕视图：主视图按关联类型名找到环绕视图，环绕视图按 "mainView" 找到主视图；
        /// 查询条件视图为列表主视图的查询视图，条件是 Criteria 时由它取数
        /// </summary>
        protected virtual void Relate(LogicalView main, LogicalView surrounder, Block block)
        {
            // The main view finds the surrounder by SurrounderType, or by the entity type name for
            // a plain block, e.g. "queryView" for a ConditionBlock.
            main.Relations.Add(new RelationView((block as SurrounderBlock)?.SurrounderType ?? block.EntityType.Name, surrounder));
            surrounder.Relations.Add(new RelationView("mainView", main));
            // Only a condition view beside a list becomes its query: they point at each other, the
            // query becomes the list's child view, and a Criteria current at this moment gets
            // GetList as data provider.
            if (surrounder is QueryLogicalView query && main is ListLogicalView list)
            {
                query.ResultView = list;
                list.QueryView = query;
                list.AddChildView(query);
                if (query.Current is Criteria) query.DataProvider = c => ((Criteria)c).GetList();
            }
        }

        /// <summary>
        /// 默认布局：查询条件在上，其它环绕视图在左，主视图的命令栏在它上方，子视图在下方的页签中
        /// </summary>
        protected virtual FrameworkElement Layout(UIComponents components)
        {
            // DockPanel docks children in order and lets the last fill the rest, so surrounders
            // precede the toolbar, putting the query above it, and the main control goes last.
            var dock = new DockPanel();
            foreach (var surrounder in components.Surrounders)
            {
                var isQuery = surrounder.MainView is QueryLogicalView;
                if (!isQuery) surrounder.Control.Width = 300;
                surrounder.Control.Margin = isQuery ? new Thickness(0, 0, 0, 4) : new Thickness(0, 0, 4, 0);
                DockPanel.SetDock(surrounder.Control, isQuery ? System.Windows.Controls.Dock.Top : System.Windows.Controls.Dock.Left);
                dock.Children.Add(surrounder.Control);
            }
            if (components.CommandsContainer != null)
            {
                DockPanel.SetDock(components.CommandsContainer.Control, System.Windows.Controls.Dock.Top);
                dock.Children.Add(components.CommandsContainer.Control);
            }
            if (components.Children.Count > 0)
            {
                // Children share one bottom tab strip of fixed height 240, one tab per child in
                // block order.
                var tabs = new TabControl { Height = 240 };
                foreach (var child in components.Children)
                    tabs.Items.Add(new TabItem { Header = child.MainView.Title.L10N(), Content = child.Control });
                DockPanel.SetDock(tabs, System.Windows.Controls.Dock.Bottom);
                dock.Children.Add(tabs);
            }
            dock.Children.Add(components.Main.Control);
            return dock;
        }

        /// <summary>界面生成之后</summary>
        protected virtual void OnUIGenerated(ControlResult ui) { }
    }

    /// <summary>
    /// 明细界面：主块为明细块
    /// </summary>
    public class DetailsUITemplate : UITemplate
    {
        /// <summary>
        /// Even an explicit null view group becomes the details group; the main block is always a
        /// detail block.
        /// </summary>
        public DetailsUITemplate(Type entityType, string viewGroup = ViewConfig.DetailsViewGroup, string moduleKey = null)
            : base(entityType, viewGroup ?? ViewConfig.DetailsViewGroup, moduleKey) { }

        protected override Block DefineMainBlock() => new Block(this.EntityType, this.ViewGroup) { BlockType = BlockType.Detail };
    }

    /// <summary>
    /// 列表界面：主块为列表块，上方为它的查询条件（视图配置了查询视图中的属性时），下方为子列表（视图元数据的
    /// ChildrenProperties，随当前实体加载）
    /// </summary>
    public class ListUITemplate : UITemplate
    {
        /// <summary>
        /// Same as DetailsUITemplate with the list group and a list main block, which lets
        /// DefineQueryBlocks add a condition block.
        /// </summary>
        public ListUITemplate(Type entityType, string viewGroup = ViewConfig.ListViewGroup, string moduleKey = null)
            : base(entityType, viewGroup ?? ViewConfig.ListViewGroup, moduleKey) { }

        protected override Block DefineMainBlock() => new Block(this.EntityType, this.ViewGroup) { BlockType = BlockType.List };
    }
}

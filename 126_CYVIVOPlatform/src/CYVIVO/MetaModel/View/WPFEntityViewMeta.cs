/*
 * Holds the desktop client's metadata for one entity view on top of the base view metadata:
 * commands, behaviors, detail groups, list grouping, edit mode, detail layout and child lists. All
 * of this lives in one private WPFState object, which the typed wrapper shares by reference, so a
 * change through either object shows in both. The constructor seeds default commands from the view
 * group; later configuration adds, removes or replaces commands by type or by registered name
 * through ResolveCommands. DeclareGroup sets a current group that OnPropertyAdded reads, so
 * properties added while its scope is open join that group. Methods with a TEntity parameter act
 * only when the view's entity type matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 桌面客户端的实体视图：视图元数据加上视图上的命令、行为、明细的分组与布局、子列表。
    /// 只是元数据（类型、名称、数值），不依赖 WPF；桌面客户端按它生成界面。
    /// 列表视图、明细视图、查询视图创建时带上各自的默认命令（<see cref="WPFCommandNames"/>），视图配置再增删。
    /// </summary>
    public partial class WPFEntityViewMeta : EntityViewMeta
    {
        /// <summary>查询视图组</summary>
        public const string QueryViewGroup = "QueryView";

        /// <summary>选择视图组（下拉选择、查找对话框中的列表）</summary>
        public const string SelectionViewGroup = "SelectionView";

        /// <summary>
        /// UseDefaultBehaviors 加入的视图行为类型（客户端启动时登记）
        /// </summary>
        public static List<Type> DefaultBehaviors { get; } = new List<Type>();

        /// <summary>
        /// Bundles all desktop-specific mutable state in one object, so a second view instance can
        /// share it by reference instead of copying each field.
        /// </summary>
        private sealed class WPFState
        {
            public readonly List<WPFCommand> Commands = new List<WPFCommand>();
            public readonly List<Type> Behaviors = new List<Type>();
            public readonly List<WPFDetailPropertyGroup> DetailGroups = new List<WPFDetailPropertyGroup>();
            public readonly List<IManagedProperty> GroupBy = new List<IManagedProperty>();
            public EditMode EditMode;
            public bool NotAllowEdit;
            public int DetailColumnsCount;
            public double? DetailColumnMaxWidth, DetailColumnMinWidth, DetailWidth, DetailHeight, DetailMaxHeight, DetailPadding;
            public bool IsLayoutChildrenHorizonal;
            public IManagedProperty DelegateProperty;
            public WPFDetailPropertyGroup CurrentGroup;
        }

        /// <summary>
        /// Assigned once in a constructor; after that the lists inside it are mutated but never
        /// replaced.
        /// </summary>
        private readonly WPFState _wpf;

        public WPFEntityViewMeta(Type entityType, string viewGroup) : base(entityType, viewGroup)
        {
            // The state has to exist before UseDefaultCommands runs, because that call adds to its
            // command list.
            _wpf = new WPFState();
            // Defaults depend on the view group: a list view starts with add, edit, delete and
            // save, a detail view with form save, a query view with the registered query commands,
            // and other groups with none. Names that are not yet registered resolve to nothing and
            // are skipped.
            this.UseDefaultCommands();
        }

        /// <summary>
        /// 与另一个视图共用同一份元数据（类型化的 <see cref="WPFEntityViewMeta{T}"/> 用它）
        /// </summary>
        protected WPFEntityViewMeta(WPFEntityViewMeta shared) : base(shared)
        {
            // Shares rather than copies, so commands, groups and settings set through either
            // instance are the same objects.
            _wpf = shared._wpf;
        }

        /// <summary>视图上的命令</summary>
        public List<WPFCommand> Commands => _wpf.Commands;

        /// <summary>视图的行为（ViewBehavior 的类型），视图创建时依次附加</summary>
        public List<Type> Behaviors => _wpf.Behaviors;

        /// <summary>明细视图中属性的分组</summary>
        public List<WPFDetailPropertyGroup> DetailGroups => _wpf.DetailGroups;

        /// <summary>列表按这些属性分组显示</summary>
        public List<IManagedProperty> GroupByProperties => _wpf.GroupBy;

        /// <summary>编辑方式：在表单中编辑，或在列表中直接编辑</summary>
        public EditMode EditMode { get => _wpf.EditMode; set => _wpf.EditMode = value; }

        /// <summary>是否不允许编辑</summary>
        public bool NotAllowEdit { get => _wpf.NotAllowEdit; set => _wpf.NotAllowEdit = value; }

        /// <summary>明细视图的列数（0 为默认）</summary>
        public int DetailColumnsCount { get => _wpf.DetailColumnsCount; set => _wpf.DetailColumnsCount = value; }

        /// <summary>明细视图每列的最大宽度</summary>
        public double? DetailColumnMaxWidth { get => _wpf.DetailColumnMaxWidth; set => _wpf.DetailColumnMaxWidth = value; }

        /// <summary>明细视图每列的最小宽度</summary>
        public double? DetailColumnMinWidth { get => _wpf.DetailColumnMinWidth; set => _wpf.DetailColumnMinWidth = value; }

        /// <summary>明细视图（对话框）的宽度</summary>
        public double? DetailWidth { get => _wpf.DetailWidth; set => _wpf.DetailWidth = value; }

        /// <summary>明细视图（对话框）的高度</summary>
        public double? DetailHeight { get => _wpf.DetailHeight; set => _wpf.DetailHeight = value; }

        /// <summary>明细视图（对话框）的最大高度</summary>
        public double? DetailMaxHeight { get => _wpf.DetailMaxHeight; set => _wpf.DetailMaxHeight = value; }

        /// <summary>明细视图的内边距</summary>
        public double? DetailPadding { get => _wpf.DetailPadding; set => _wpf.DetailPadding = value; }

        /// <summary>子列表是否横向排放</summary>
        public bool IsLayoutChildrenHorizonal { get => _wpf.IsLayoutChildrenHorizonal; set => _wpf.IsLayoutChildrenHorizonal = value; }

        /// <summary>代表实体的属性（标题、页签等处显示它的值）</summary>
        public IManagedProperty DelegateProperty { get => _wpf.DelegateProperty; set => _wpf.DelegateProperty = value; }

        /// <summary>视图中的属性（桌面客户端的属性元数据）</summary>
        public IEnumerable<WPFEntityPropertyViewMeta> WPFProperties => this.EntityProperties.OfType<WPFEntityPropertyViewMeta>();

        /// <summary>按名称找视图中的属性，找不到时为空</summary>
        public new WPFEntityPropertyViewMeta FindProperty(string name) => base.FindProperty(name) as WPFEntityPropertyViewMeta;

        /// <summary>
        /// Every property the base view creates becomes a desktop property, which lets FindProperty
        /// and the typed Property methods cast the result.
        /// </summary>
        protected override EntityPropertyViewMeta CreatePropertyViewMeta(string name, IManagedProperty property, Type propertyType, string label)
            => new WPFEntityPropertyViewMeta(this, name, property, propertyType, label);

        protected override void OnPropertyAdded(EntityPropertyViewMeta property)
        {
            // CurrentGroup is non-null only while a DeclareGroup scope is open; properties added
            // outside one belong to no group.
            var group = _wpf.CurrentGroup;
            if (group != null && property is WPFEntityPropertyViewMeta wpf)
            {
                // Records the group on the property and appends to both group lists, so names and
                // metadata stay at matching indices.
                wpf.DetailGroup = group;
                group.PropertyNames.Add(wpf.Name);
                group.Properties.Add(wpf);
            }
        }

        #region 命令

        /// <summary>
        /// 加入命令：命令类型，或登记过的命令的名称（<see cref="WPFCommandNames"/>）；已有的不重复加入，没有登记的名称略过
        /// </summary>
        public WPFEntityViewMeta UseCommands(params object[] commands)
        {
            // ResolveCommands drops entries it cannot resolve, and a type already on the view is
            // skipped, so passing the same command twice adds it once.
            foreach (var type in ResolveCommands(commands))
                if (!this.Commands.Any(c => c.RuntimeType == type))
                    this.Commands.Add(WPFCommandNames.CreateCommand(type));
            return this;
        }

        /// <summary>
        /// 加入本视图组的默认命令：列表视图、明细视图的默认命令，查询视图的查询命令
        /// </summary>
        public WPFEntityViewMeta UseDefaultCommands()
        {
            // Compares the view group with three known groups, and any other group, such as the
            // selection view group, gets no defaults. The query branch passes types, which
            // ResolveCommands accepts as they are.
            if (this.ViewGroup == ViewConfig.ListViewGroup) this.UseCommands(WPFCommandNames.ListViewCommands.Cast<object>().ToArray());
            else if (this.ViewGroup == ViewConfig.DetailsViewGroup) this.UseCommands(WPFCommandNames.DetailsViewCommands.Cast<object>().ToArray());
            else if (this.ViewGroup == QueryViewGroup) this.UseCommands(WPFCommandNames.QueryCommands.Cast<object>().ToArray());
            return this;
        }

        /// <summary>
        /// 去掉视图上的命令；<paramref name="clearAll"/> 为假时留下查询命令
        /// </summary>
        public WPFEntityViewMeta ClearCommands(bool clearAll = false)
        {
            // With clearAll false, commands whose runtime type is a registered query command
            // survive; e.g. a query view keeps its query commands while the others go.
            this.Commands.RemoveAll(c => clearAll || !WPFCommandNames.QueryCommands.Contains(c.RuntimeType));
            return this;
        }

        /// <summary>
        /// 去掉指定的命令（类型或名称）；没有指定时去掉全部命令
        /// </summary>
        public WPFEntityViewMeta RemoveCommands(params object[] commands)
        {
            // A null or empty argument list removes everything, including query commands.
            if (commands == null || commands.Length == 0) return this.ClearCommands(true);
            // Both the types resolved from names and the raw strings are kept. A string therefore
            // removes the command of its registered type, or any command whose Name equals it
            // exactly, such as a full type name.
            var types = ResolveCommands(commands).ToList();
            var names = commands.OfType<string>().ToList();
            this.Commands.RemoveAll(c => types.Contains(c.RuntimeType) || names.Contains(c.Name));
            return this;
        }

        /// <summary>
        /// 用另一个命令替换视图上的命令，位置不变；视图上没有被替换的命令时加在最后
        /// </summary>
        public WPFEntityViewMeta ReplaceCommands(object oldCommand, Type newCommand)
        {
            var oldType = ResolveCommands(new[] { oldCommand }).FirstOrDefault();
            // Matches by resolved type or by Name equal to the argument as given; only the first
            // match is replaced.
            var index = this.Commands.FindIndex(c => c.RuntimeType == oldType || Equals(c.Name, oldCommand));
            var created = WPFCommandNames.CreateCommand(newCommand);
            // The replacement keeps the old position. When nothing matches it is appended without
            // the duplicate check that UseCommands makes.
            if (index >= 0) this.Commands[index] = created;
            else this.Commands.Add(created);
            return this;
        }

        /// <summary>视图上某个类型的命令，没有时为空</summary>
        public WPFCommand FindCommand(Type commandType) => this.Commands.FirstOrDefault(c => c.RuntimeType == commandType);

        /// <summary>
        /// Lazily turns a mix of Types and names into Types. Types pass through and strings go to
        /// WPFCommandNames.Find; anything else, an unknown name, or a null entry is dropped.
        /// </summary>
        private static IEnumerable<Type> ResolveCommands(IEnumerable<object> commands)
        {
            // A null sequence yields nothing.
            foreach (var command in commands ?? Enumerable.Empty<object>())
            {
                var type = command as Type ?? WPFCommandNames.Find(command as string);
                if (type != null) yield return type;
            }
        }

        #endregion

        #region 行为、编辑方式与布局

        /// <summary>附加视图行为（ViewBehavior 的类型）</summary>
        public WPFEntityViewMeta AddBehavior(Type behaviorType)
        {
            // Ignores null and duplicates and keeps each type at its first position; this list
            // order is the order in which behaviors are attached.
            if (behaviorType != null && !this.Behaviors.Contains(behaviorType)) this.Behaviors.Add(behaviorType);
            return this;
        }

        /// <summary>附加默认的视图行为（<see cref="DefaultBehaviors"/>）</summary>
        public WPFEntityViewMeta UseDefaultBehaviors()
        {
            // Reads the static list at call time, so only behaviors registered before this call
            // are added.
            foreach (var type in DefaultBehaviors) this.AddBehavior(type);
            return this;
        }

        /// <summary>在列表中直接编辑</summary>
        public WPFEntityViewMeta InlineEdit()
        {
            this.EditMode = EditMode.Directly;
            return this;
        }

        /// <summary>在表单（明细视图）中编辑</summary>
        public WPFEntityViewMeta FormEdit()
        {
            this.EditMode = EditMode.YesEdit;
            return this;
        }

        /// <summary>允许编辑</summary>
        public WPFEntityViewMeta EnableEditing()
        {
            this.NotAllowEdit = false;
            return this;
        }

        /// <summary>不允许编辑</summary>
        public WPFEntityViewMeta DisableEditing()
        {
            this.NotAllowEdit = true;
            return this;
        }

        /// <summary>明细视图的列数</summary>
        public WPFEntityViewMeta HasDetailColumnsCount(int count)
        {
            this.DetailColumnsCount = count;
            return this;
        }

        /// <summary>明细视图的列数与（对话框中的）大小</summary>
        public WPFEntityViewMeta UseDetail(int? columnsCount = null, double? width = null, double? height = null, double? maxHeight = null)
        {
            // Only supplied values are written; e.g. UseDetail(width: 600) changes only the width
            // and leaves the column count and heights as they were.
            if (columnsCount.HasValue) this.DetailColumnsCount = columnsCount.Value;
            if (width.HasValue) this.DetailWidth = width;
            if (height.HasValue) this.DetailHeight = height;
            if (maxHeight.HasValue) this.DetailMaxHeight = maxHeight;
            return this;
        }

        /// <summary>子列表横向排放</summary>
        public WPFEntityViewMeta UseChildrenAsHorizontal(bool value = true)
        {
            this.IsLayoutChildrenHorizonal = value;
            return this;
        }

        /// <summary>视图（实体）在界面上的名称</summary>
        public WPFEntityViewMeta DomainName(string label)
        {
            this.Label = label;
            return this;
        }

        /// <summary>代表实体的属性</summary>
        public WPFEntityViewMeta HasDelegate(IManagedProperty property)
        {
            this.DelegateProperty = property;
            return this;
        }

        /// <summary>授权时随本视图一起授权的界面（实体或视图模型的类型）</summary>
        public WPFEntityViewMeta AssignAuthorize(params Type[] types)
        {
            // A null array adds nothing, and types already listed are skipped.
            foreach (var type in types ?? new Type[0])
                if (!this.AuthorizeNodes.Contains(type)) this.AuthorizeNodes.Add(type);
            return this;
        }

        /// <summary>列表按属性分组显示</summary>
        public WPFEntityViewMeta GroupBy(IManagedProperty property)
        {
            // Null and duplicate properties are ignored, so grouping follows the order of the
            // first calls.
            if (property != null && !this.GroupByProperties.Contains(property)) this.GroupByProperties.Add(property);
            return this;
        }

        /// <summary>
        /// 声明明细视图的一个属性分组：using 块内加入视图的属性都在这一组
        /// </summary>
        public IDisposable DeclareGroup(string label, int? columnsCount = null, bool collapsable = false)
        {
            // Reuses a group with the same label, so two scopes with one label fill a single
            // group; the later call's columnsCount and collapsable are then ignored.
            var group = this.DetailGroups.FirstOrDefault(g => g.GroupLabel == label);
            if (group == null)
            {
                group = new WPFDetailPropertyGroup { GroupLabel = label, DetailColumnCount = columnsCount, Collapsable = collapsable };
                this.DetailGroups.Add(group);
            }
            // Saves the enclosing group so that a nested scope restores the outer one when
            // disposed.
            var previous = _wpf.CurrentGroup;
            _wpf.CurrentGroup = group;
            // Disposing restores the saved group, so scopes must be disposed innermost first, as
            // nested using blocks do; otherwise a stale group is restored.
            return new GroupScope(() => _wpf.CurrentGroup = previous);
        }

        /// <summary>
        /// 声明可以折叠（或不可折叠）的属性分组，列数取视图的
        /// </summary>
        public IDisposable DeclareGroup(string label, bool collapsable) => this.DeclareGroup(label, null, collapsable);

        private sealed class GroupScope : IDisposable
        {
            private Action _end;
            public GroupScope(Action end) { _end = end; }
            /// <summary>
            /// Clears the action after running it, so a second Dispose does nothing.
            /// </summary>
            public void Dispose() { _end?.Invoke(); _end = null; }
        }

        #endregion

        #region 子列表

        /// <summary>
        /// 在视图中显示实体的一个列表属性（子列表）
        /// </summary>
        public WPFChildrenPropertyViewMeta ChildrenProperty(string propertyName)
        {
            // Returns an existing child with the same name, so repeated calls configure one child
            // list.
            var found = this.ChildrenProperties.OfType<WPFChildrenPropertyViewMeta>().FirstOrDefault(c => c.Name == propertyName);
            if (found != null) return found;
            // Needs entity metadata with a list property of this name; a missing EntityMeta, an
            // unknown name or a non-list property throws.
            var meta = this.EntityMeta?.EntityProperties.FirstOrDefault(p => p.Name == propertyName && p.ManagedProperty is IListProperty)
                ?? throw new InvalidOperationException($"实体 {this.EntityType.FullName} 没有列表属性 {propertyName}");
            var child = new WPFChildrenPropertyViewMeta
            {
                Name = propertyName,
                PropertyMeta = meta,
                ChildType = ((IListProperty)meta.ManagedProperty).ItemType,
                Label = meta.Label
            };
            // Child lists are kept in the order of these calls.
            this.ChildrenProperties.Add(child);
            return child;
        }

        /// <summary>
        /// 在视图中附加显示另一种实体的列表：数据由 <paramref name="dataLoader"/> 按当前实体加载
        /// （<paramref name="paging"/> 为真时参数是 ChildPagingDataArgs，按页加载）
        /// </summary>
        public WPFChildrenPropertyViewMeta AttachChildrenProperty(Type childType, Func<ChildDataArgs, object> dataLoader, string viewGroup = null, bool paging = false)
        {
            // Attached lists have no PropertyMeta and get their data from the loader. There is no
            // lookup by name here, so attaching the same type twice adds two entries. The label is
            // the registered entity's label, or the type name when none is found.
            var child = new WPFChildrenPropertyViewMeta
            {
                Name = childType.Name,
                ChildType = childType,
                DataLoader = dataLoader,
                ViewGroup = viewGroup,
                IsPaging = paging,
                Label = CommonModel.Entities.Find(childType)?.Label ?? childType.Name
            };
            this.ChildrenProperties.Add(child);
            return child;
        }

        /// <summary>
        /// 在视图中附加显示另一种实体的明细视图：数据（一个实体）由 <paramref name="dataLoader"/> 按当前实体加载
        /// </summary>
        public WPFChildrenPropertyViewMeta AttachDetailChildrenProperty(Type childType, Func<ChildDataArgs, object> dataLoader, string viewGroup = null)
        {
            // A null view group becomes the details view group. IsDetail is set after the child
            // has already been added to the view.
            var child = this.AttachChildrenProperty(childType, dataLoader, viewGroup ?? ViewConfig.DetailsViewGroup);
            child.IsDetail = true;
            return child;
        }

        #endregion

        #region 只对某种实体的视图生效的设置

        /// <summary>视图的实体是 <typeparamref name="TEntity"/>（或其子类）时才执行设置</summary>
        private WPFEntityViewMeta For<TEntity>(Action action)
        {
            // Accepts TEntity itself and its subclasses; e.g. a setting for a base entity also
            // applies to views of entities derived from it.
            if (typeof(TEntity).IsAssignableFrom(this.EntityType)) action();
            return this;
        }

        /// <summary>
        /// Each wrapper runs its untyped counterpart only when the entity type matches; otherwise
        /// it returns the view unchanged.
        /// </summary>
        public WPFEntityViewMeta RemoveCommands<TEntity>(params object[] commands) => this.For<TEntity>(() => this.RemoveCommands(commands));
        public WPFEntityViewMeta ReplaceCommands<TEntity>(object oldCommand, Type newCommand) => this.For<TEntity>(() => this.ReplaceCommands(oldCommand, newCommand));
        public WPFEntityViewMeta UseDefaultCommands<TEntity>() => this.For<TEntity>(() => this.UseDefaultCommands());
        public WPFEntityViewMeta UseDefaultBehaviors<TEntity>() => this.For<TEntity>(() => this.UseDefaultBehaviors());
        public WPFEntityViewMeta AddBehavior<TEntity>(Type behaviorType) => this.For<TEntity>(() => this.AddBehavior(behaviorType));
        public WPFEntityViewMeta HasDelegate<TEntity>(IManagedProperty property) => this.For<TEntity>(() => this.HasDelegate(property));
        public WPFEntityViewMeta AssignAuthorize<TEntity>(params Type[] types) => this.For<TEntity>(() => this.AssignAuthorize(types));
        public WPFEntityViewMeta FormEdit<TEntity>() => this.For<TEntity>(() => this.FormEdit());
        public WPFEntityViewMeta InlineEdit<TEntity>() => this.For<TEntity>(() => this.InlineEdit());
        public WPFEntityViewMeta GroupBy<TEntity>(IManagedProperty property) => this.For<TEntity>(() => this.GroupBy(property));

        /// <summary>视图的实体是 <typeparamref name="TEntity"/> 时附加子列表（否则返回的子列表不加入视图）</summary>
        public WPFChildrenPropertyViewMeta AttachChildrenProperty<TEntity>(Type childType, Func<ChildDataArgs, object> dataLoader, string viewGroup = null, bool paging = false)
            => typeof(TEntity).IsAssignableFrom(this.EntityType)
                ? this.AttachChildrenProperty(childType, dataLoader, viewGroup, paging)
                : new WPFChildrenPropertyViewMeta { Name = childType.Name, ChildType = childType, DataLoader = dataLoader, ViewGroup = viewGroup, IsPaging = paging };

        #endregion
    }
}

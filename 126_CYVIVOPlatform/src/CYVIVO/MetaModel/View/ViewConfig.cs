/*
 * Turns view-config classes found by reflection into cached view metadata. The factory scans
 * loaded assemblies once for concrete ViewConfig subclasses that have a parameterless constructor.
 * On each request it instantiates them, keeps those for the requested platform, and picks the
 * configs for the requested type or else for its nearest configured base type. Create builds an
 * empty view of the platform's class, adds the child lists on the desktop, runs each chosen
 * config, then raises the creation events. Get caches the result per type, group and platform.
 * Configure holds CurrentView only while one config runs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 视图配置所针对的界面
    /// </summary>
    public enum ViewPlatform
    {
        /// <summary>
        /// Web 界面
        /// </summary>
        Web = 0,

        /// <summary>
        /// 桌面客户端
        /// </summary>
        WPF = 1
    }

    /// <summary>
    /// 视图配置的基类。派生类（如 WebViewConfig&lt;T&gt;）在 ConfigView/ConfigListView/ConfigDetailsView 中
    /// 通过 View 声明实体在各视图组中的属性；<see cref="UIModel.Views"/> 据此生成 <see cref="EntityViewMeta"/>。
    /// 对每个视图组：先调用 ConfigView，再按组调用 ConfigListView（列表视图）或 ConfigDetailsView（明细视图）。
    /// </summary>
    public abstract class ViewConfig
    {
        /// <summary>
        /// 列表视图组
        /// </summary>
        public const string ListViewGroup = "ListView";

        /// <summary>
        /// 明细视图组
        /// </summary>
        public const string DetailsViewGroup = "DetailsView";

        /// <summary>
        /// 每个实体都有的视图组
        /// </summary>
        public static readonly IReadOnlyList<string> DefaultViewGroups = new[] { ListViewGroup, DetailsViewGroup };

        /// <summary>
        /// 配置的实体类型
        /// </summary>
        public abstract Type EntityType { get; }

        /// <summary>
        /// 配置所针对的界面
        /// </summary>
        public abstract ViewPlatform Platform { get; }

        /// <summary>
        /// 正在生成的视图组
        /// </summary>
        public string ViewGroup => this.CurrentView?.ViewGroup;

        /// <summary>
        /// 正在配置的视图
        /// </summary>
        protected internal EntityViewMeta CurrentView { get; private set; }

        /// <summary>
        /// 每个视图组都会调用的配置
        /// </summary>
        protected virtual void ConfigView() { }

        /// <summary>
        /// 列表视图的配置
        /// </summary>
        protected virtual void ConfigListView() { }

        /// <summary>
        /// 明细视图的配置
        /// </summary>
        protected virtual void ConfigDetailsView() { }

        /// <summary>
        /// 其他视图组（如桌面客户端的查询视图、选择视图）的配置
        /// </summary>
        protected virtual void ConfigOtherView() { }

        /// <summary>
        /// 用本配置配置一个视图
        /// </summary>
        public void Configure(EntityViewMeta view)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            // The config's entity may be the view's entity or a base of it, which matches
            // FindConfigs falling back to base-type configs.
            if (!this.EntityType.IsAssignableFrom(view.EntityType))
                throw new ArgumentException($"视图配置 {this.GetType().Name} 不能配置 {view.EntityType.Name} 的视图");
            // CurrentView is a single slot that is cleared in finally, even when a hook throws.
            // ViewGroup is therefore null outside a run, and one instance configures one view at a
            // time.
            this.CurrentView = view;
            try
            {
                this.ConfigView();
                // ConfigView runs first in every case. Group names then compare by ordinal
                // equality: ListView goes to ConfigListView, DetailsView to ConfigDetailsView, and
                // every other group, including extension groups, to ConfigOtherView.
                if (view.ViewGroup == ListViewGroup) this.ConfigListView();
                else if (view.ViewGroup == DetailsViewGroup) this.ConfigDetailsView();
                else this.ConfigOtherView();
            }
            finally
            {
                this.CurrentView = null;
            }
        }
    }

    /// <summary>
    /// 界面模型：按实体类型与视图组生成的视图元数据
    /// </summary>
    public static class UIModel
    {
        /// <summary>
        /// 视图元数据
        /// </summary>
        public static ViewMetaFactory Views { get; } = new ViewMetaFactory();
    }

    /// <summary>
    /// 从视图配置生成视图元数据。一个实体类型有自己的视图配置时只用它自己的配置；
    /// 没有时用最近的、有配置的基类的配置。生成的元数据按（实体类型、视图组、界面）缓存。
    /// </summary>
    public class ViewMetaFactory
    {
        private readonly object _scanLock = new object();
        /// <summary>
        /// This is null until the first scan and again after Reset; it is written only under
        /// _scanLock.
        /// </summary>
        private List<Type> _configTypes;
        /// <summary>
        /// The key includes the platform, so Web and desktop metadata for the same type and group
        /// are cached separately.
        /// </summary>
        private readonly ConcurrentDictionary<(Type, string, ViewPlatform), EntityViewMeta> _cache = new ConcurrentDictionary<(Type, string, ViewPlatform), EntityViewMeta>();

        /// <summary>
        /// 实体类型在视图组中的视图元数据（缓存）
        /// </summary>
        public EntityViewMeta Get(Type entityType, string viewGroup = ViewConfig.ListViewGroup, ViewPlatform platform = ViewPlatform.Web)
            => _cache.GetOrAdd((entityType, viewGroup ?? ViewConfig.ListViewGroup, platform), k => this.Create(k.Item1, k.Item2, k.Item3));

        /// <summary>
        /// 重新生成实体类型在视图组中的视图元数据
        /// </summary>
        public EntityViewMeta Create(Type entityType, string viewGroup = ViewConfig.ListViewGroup, ViewPlatform platform = ViewPlatform.Web)
        {
            if (entityType == null) throw new ArgumentNullException(nameof(entityType));
            // A null group becomes ListView, the same default that Get uses.
            viewGroup = viewGroup ?? ViewConfig.ListViewGroup;
            // Web views are built through reflection as EntityViewMeta<T> closed over the runtime
            // entity type; desktop views use WPFEntityViewMeta.
            var view = platform == ViewPlatform.WPF
                ? new WPFEntityViewMeta(entityType, viewGroup)
                : (EntityViewMeta)Activator.CreateInstance(typeof(EntityViewMeta<>).MakeGenericType(entityType), viewGroup);
            // 桌面客户端的视图默认显示实体的每个子列表（配置可用 ChildrenProperty(...).IsVisible = false 隐藏）
            if (view is WPFEntityViewMeta wpf && wpf.EntityMeta != null)
                foreach (var list in wpf.EntityMeta.EntityProperties.Where(p => p.ManagedProperty is CYVIVO.Domain.IListProperty).ToList())
                    wpf.ChildrenProperty(list.Name);
            // Configs run in FindConfigs order, which is ordinal by class full name. Because
            // Property returns the existing meta, a later config can override labels or visibility
            // that an earlier one set for the same property.
            foreach (var config in this.FindConfigs(entityType, platform))
                config.Configure(view);
            // The events fire on every Create call, including cache fills made by Get.
            EntityViewMetaFactory.OnCreated(view);
            return view;
        }

        /// <summary>
        /// 实体类型的全部视图元数据：默认视图组与配置声明的扩展视图组
        /// </summary>
        public IReadOnlyList<EntityViewMeta> CreateAll(Type entityType, ViewPlatform platform = ViewPlatform.Web)
        {
            // The list grows during the loop, and Count is read on each pass. Extension groups
            // declared by any view, including an extension view itself, are therefore built too.
            // For example, a ListView that declares Query adds Query as the third group, and
            // repeats are skipped. None of these views enter the cache.
            var groups = new List<string>(ViewConfig.DefaultViewGroups);
            var result = new List<EntityViewMeta>();
            for (int i = 0; i < groups.Count; i++)
            {
                var view = this.Create(entityType, groups[i], platform);
                foreach (var extend in view.ExtendsionViewGroups)
                    if (!groups.Contains(extend)) groups.Add(extend);
                result.Add(view);
            }
            return result;
        }

        /// <summary>
        /// 清除缓存并在下次使用时重新扫描配置
        /// </summary>
        public void Reset()
        {
            // The next FindConfigs or Get rescans the assemblies, so assemblies loaded since the
            // last scan are picked up.
            lock (_scanLock) _configTypes = null;
            _cache.Clear();
        }

        /// <summary>
        /// 生成实体类型视图时使用的视图配置实例：该类型自己的配置，没有时为最近的有配置的基类的配置
        /// </summary>
        public IReadOnlyList<ViewConfig> FindConfigs(Type entityType, ViewPlatform platform = ViewPlatform.Web)
        {
            // New config instances are made on every call, including through non-public
            // parameterless constructors, so configs carry no state between views. Configs of
            // every platform are instantiated before the filter.
            var configs = this.GetConfigTypes()
                .Select(t => (ViewConfig)Activator.CreateInstance(t, true))
                .Where(c => c.Platform == platform)
                .ToList();
            // The first level that has at least one config wins, and configs further up are not
            // used. For example, if B derives from A and only A has configs, A's are returned;
            // once B has one, only B's are.
            for (var type = entityType; type != null; type = type.BaseType)
            {
                var own = configs.Where(c => c.EntityType == type)
                    .OrderBy(c => c.GetType().FullName, StringComparer.Ordinal)
                    .ToList();
                if (own.Count > 0) return own;
            }
            // With no config at any level, the list is empty and Create returns the bare view.
            return new ViewConfig[0];
        }

        private List<Type> GetConfigTypes()
        {
            // An unlocked read returns an already finished list; the check inside the lock lets
            // only the first caller scan.
            var types = _configTypes;
            if (types != null) return types;
            lock (_scanLock)
            {
                if (_configTypes != null) return _configTypes;
                var platform = typeof(ViewConfig).Assembly;
                var platformName = platform.GetName().Name;
                var list = new List<Type>();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // Dynamic assemblies are skipped. So is any assembly that is neither this
                    // platform assembly nor references it by simple name, since only those can
                    // contain ViewConfig subclasses.
                    if (assembly.IsDynamic) continue;
                    if (assembly != platform && !assembly.GetReferencedAssemblies().Any(a => a.Name == platformName)) continue;
                    Type[] all;
                    all = assembly.GetTypesSafely().ToArray();
                    // Kept types are concrete, closed classes deriving from ViewConfig with a
                    // parameterless constructor of any visibility, which matches the Activator
                    // call in FindConfigs.
                    list.AddRange(all.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters &&
                                                 typeof(ViewConfig).IsAssignableFrom(t) &&
                                                 t.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null));
                }
                // The list is published only after the whole scan, so readers never see a partial
                // list.
                return _configTypes = list;
            }
        }
    }
}

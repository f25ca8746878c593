/*
 * Describes UI modules as a tree and keeps the registered roots in ModuleMetaRepository. A
 * module's Key is either set explicitly or computed on each read from its entity type or label.
 * Registration replaces a root with the same key, and lookups walk the whole tree depth-first and
 * return the first match. The WPF and Web subclasses add presentation settings, and the parameter
 * variant lets several modules for one entity type carry different keys and their own parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 界面模块（菜单项）的元数据：模块打开哪个实体的视图
    /// </summary>
    public class ModuleMeta
    {
        private string _key;

        /// <summary>
        /// 模块的键，默认为实体类型的限定名称，否则为标签
        /// </summary>
        public string Key
        {
            // Unless set, the key is computed on each read: the entity type's qualified name, else
            // the label. Changing EntityType or Label therefore changes the key, and a module with
            // neither has a null key.
            get => _key ?? (this.EntityType != null ? this.EntityType.GetQualifiedName() : this.Label);
            set => _key = value;
        }

        /// <summary>
        /// 标签
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 模块显示的实体类型
        /// </summary>
        public Type EntityType { get; set; }

        /// <summary>
        /// 是否只有管理员可用
        /// </summary>
        public bool IsOnlyAdmin { get; set; }

        /// <summary>
        /// 是否使用自定义界面
        /// </summary>
        public bool IsCustomUI { get; set; }

        /// <summary>
        /// 模块的自定义操作
        /// </summary>
        public List<ModuleOperation> CustomOpertions { get; } = new List<ModuleOperation>();

        /// <summary>
        /// 子模块
        /// </summary>
        public List<ModuleMeta> Children { get; } = new List<ModuleMeta>();

        public override string ToString() => this.Label ?? this.Key;
    }

    /// <summary>
    /// Web 界面的模块
    /// </summary>
    public class WebModuleMeta : ModuleMeta
    {
        /// <summary>
        /// 自定义界面的地址
        /// </summary>
        public string Url { get; set; }
    }

    /// <summary>
    /// 桌面客户端的模块
    /// </summary>
    public class WPFModuleMeta : ModuleMeta
    {
        /// <summary>
        /// 自定义界面的类型
        /// </summary>
        public Type CustomUI { get; set; }

        /// <summary>
        /// 聚合块的名称
        /// </summary>
        public string AggtBlocksName { get; set; }

        /// <summary>
        /// 聚合块的模板类型
        /// </summary>
        public Type BlocksTemplate { get; set; }

        /// <summary>
        /// 是否全屏打开
        /// </summary>
        public bool IsFullScreen { get; set; }

        /// <summary>
        /// 打开时是否自动加载数据（默认加载）
        /// </summary>
        public bool TryAutoLoadData { get; set; } = true;

        /// <summary>
        /// 使用的视图组
        /// </summary>
        public string ViewGroup { get; set; }

        /// <summary>
        /// 菜单上的名称（模块由菜单打开时，页的标题用它）
        /// </summary>
        public string MenuLabel { get; set; }
    }

    /// <summary>
    /// 带参数的桌面客户端模块：同一实体类型的界面以不同的键（键中带参数，如 "#PDA菜单.名称"）各登记一个模块
    /// </summary>
    public class WPFParameterModuleMeta : WPFModuleMeta
    {
        /// <summary>
        /// 模块的参数（自定义界面按模块的键找到模块，取它的参数，如看板菜单的 "Module"）
        /// </summary>
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();
    }

    /// <summary>
    /// 模块的一个自定义操作
    /// </summary>
    public class ModuleOperation
    {
        public string Name { get; set; }

        public string Label { get; set; }

        /// <summary>
        /// 是否只有管理员可用
        /// </summary>
        public bool IsOnlyAdmin { get; set; }
    }

    /// <summary>
    /// 已登记的模块（CommonModel.Modules）
    /// </summary>
    public class ModuleMetaRepository
    {
        private readonly object _lock = new object();
        private readonly List<ModuleMeta> _roots = new List<ModuleMeta>();

        /// <summary>
        /// 根模块（界面模块可以直接加入、移除）
        /// </summary>
        public IList<ModuleMeta> Roots => _roots;

        /// <summary>
        /// 登记模块（同键的模块被替换）
        /// </summary>
        public void AddModules(params ModuleMeta[] modules)
        {
            // A null array is ignored, and null entries inside it are skipped below.
            if (modules == null) return;
            // The lock covers registrations only; Roots and GetAllModules read the list without
            // it.
            lock (_lock)
            {
                foreach (var module in modules.Where(m => m != null))
                {
                    // Replacement compares the keys of roots only, not children. The new module
                    // goes to the end, so a replaced root loses its position, and within one call
                    // a later module with a repeated key wins.
                    _roots.RemoveAll(m => m.Key == module.Key);
                    _roots.Add(module);
                }
            }
        }

        /// <summary>
        /// 登记模块
        /// </summary>
        public void AddModules(IEnumerable<ModuleMeta> modules) => this.AddModules(modules?.ToArray());

        /// <summary>
        /// 全部模块（含子模块）
        /// </summary>
        public IEnumerable<ModuleMeta> GetAllModules()
        {
            // Pre-order depth-first walk: roots are pushed in reverse and children last-to-first,
            // so modules come out in list order. Roots A (children A1, A2) and B yield A, A1, A2,
            // B. The walk is lazy, so FindModule stops at the first match.
            var stack = new Stack<ModuleMeta>(this.Roots.Reverse());
            while (stack.Count > 0)
            {
                var module = stack.Pop();
                yield return module;
                for (int i = module.Children.Count - 1; i >= 0; i--) stack.Push(module.Children[i]);
            }
        }

        /// <summary>
        /// 按键找模块（含子模块），找不到时为空
        /// </summary>
        public ModuleMeta FindModule(string key)
            => key.IsNullOrEmpty() ? null : this.GetAllModules().FirstOrDefault(m => m.Key == key);

        /// <summary>
        /// 按实体类型找模块（含子模块），找不到时为空
        /// </summary>
        public ModuleMeta FindModule(Type entityType)
            => entityType == null ? null : this.GetAllModules().FirstOrDefault(m => m.EntityType == entityType);
    }
}

/*
 * Supports the role permission editor. The ModuleModelFactory part keeps an open-view counter,
 * builds the module tree for the current user and clears its cached menus. ModuleModel and
 * BlockModel form that tree, and their check state flows only downward. Unlike the APP tree,
 * disabled modules and pages are skipped, and these classes write nothing to a role's permission
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Roles;
using CYVIVO.Services;

namespace CYVIVO.Wpf.Rbac.Roles.Models
{
    public partial class ModuleModelFactory
    {
        /// <summary>
        /// 打开中的角色界面（编辑权限的界面）的个数
        /// </summary>
        public static int ShowViewCount { get; set; }

        /// <summary>
        /// 当前用户可见的模块树（管理员可编辑全部模块）
        /// </summary>
        public IList<ModuleModel> GetModels()
            => this.GetModels(AppRuntime.Service.Resolve<RoleController>().IsAdmin(AppRuntime.Identity.UserId));

        /// <summary>
        /// 清除缓存的菜单与模块配置，下次取模块树时重新加载
        /// </summary>
        public void ClearInfo()
        {
            // Only the two cache fields are reset; ShowViewCount and any tree objects already
            // handed out are left as they are.
            _menus = null;
            _moduleconfig = null;
        }
    }

    /// <summary>
    /// 权限树中的模块（菜单项）：子模块、页面（视图）与它们的操作；勾选模块即勾选其下全部页面与子模块
    /// </summary>
    public class ModuleModel : ObservableObject
    {
        public string Label { get => GetProperty<string>(); set => SetProperty(value); }
        public string ModuleKey { get => GetProperty<string>(); set => SetProperty(value); }
        /// <summary>
        /// IsEnabled gates propagation: a disabled module or page keeps its own state when its
        /// parent is checked or unchecked.
        /// </summary>
        public bool IsEnabled { get => GetProperty<bool>(); set => SetProperty(value); }

        /// <summary>是否为菜单（有子模块的模块）</summary>
        public bool IsMenu { get => GetProperty<bool>(); set => SetProperty(value); }

        /// <summary>勾选状态：部分勾选时为空</summary>
        public bool? IsChecked { get => GetProperty<bool?>(); set => SetProperty(value); }

        /// <summary>在搜索中是否显示</summary>
        public Visibility Visibility { get => GetProperty<Visibility>(); set => SetProperty(value); }

        public ModuleModel Parent { get; set; }

        public List<ModuleModel> Modules { get; } = new List<ModuleModel>();

        public List<BlockModel> Blocks { get; } = new List<BlockModel>();

        /// <summary>标签的拼音（小写）</summary>
        public string Pinyin => (this.Label ?? string.Empty).ToPinyin().ToLower();

        /// <summary>标签的拼音首字母（小写）</summary>
        public string PinyinInitials => (this.Label ?? string.Empty).ToPinyinInitials().ToLower();

        /// <summary>本模块与其下的全部模块</summary>
        public List<ModuleModel> GetAllModules()
        {
            // Builds a pre-order list: this module, then each child's subtree in Modules order.
            var list = new List<ModuleModel> { this };
            foreach (var child in this.Modules) list.AddRange(child.GetAllModules());
            return list;
        }

        /// <summary>本模块与其下全部模块的页面中的全部操作</summary>
        public List<OperationModel> GetAllOperations()
            => this.GetAllModules().SelectMany(m => m.Blocks).SelectMany(b => b.Operations).ToList();

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // 勾选或取消时带上其下可编辑的页面与子模块；部分勾选（空）不向下传
            if (propertyName == nameof(IsChecked) && this.IsChecked.HasValue)
            {
                // Pages are updated first, then child modules. IsEnabled is read at the moment of
                // the change.
                foreach (var block in this.Blocks.Where(b => b.IsEnabled)) block.IsChecked = this.IsChecked;
                foreach (var module in this.Modules.Where(m => m.IsEnabled)) module.IsChecked = this.IsChecked;
            }
        }
    }

    /// <summary>
    /// 权限树中的页面（模块的一个视图）与它的操作；勾选页面即勾选其下全部可编辑的操作
    /// </summary>
    public class BlockModel : ObservableObject
    {
        public string Label { get => GetProperty<string>(); set => SetProperty(value); }
        public bool IsEnabled { get => GetProperty<bool>(); set => SetProperty(value); }

        /// <summary>勾选状态：部分勾选时为空</summary>
        public bool? IsChecked { get => GetProperty<bool?>(); set => SetProperty(value); }

        public ModuleModel Module { get; set; }

        public List<OperationModel> Operations { get; } = new List<OperationModel>();

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(IsChecked) && this.IsChecked.HasValue)
            {
                // An operation is changed only when CanEdit is true or it has no Role, and only
                // when its value differs. For example, checking a page whose operations are one
                // with CanEdit true and one with CanEdit false and a Role set checks only the
                // first.
                foreach (var operation in this.Operations.Where(o => o.CanEdit || o.Role == null))
                    if (operation.IsChecked != this.IsChecked.Value) operation.IsChecked = this.IsChecked.Value;
            }
        }
    }
}

/*
 * Models one role's APP menu permission tree: AppModule nodes hold child modules and AppBlock
 * pages, and each page holds AppOperation leaves. Checking or unchecking a node sets the same
 * state on the nodes below it. The change handlers add or remove matching AppMenuPermission
 * entries in the role's AppMenuPermissionList. A change to an operation also recomputes its page's
 * state (checked, unchecked, or null for mixed), but modules are never recomputed from their
 * children. Entries change only on modules and operations whose Role is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Roles;

namespace CYVIVO.Wpf.Rbac.Roles.Models
{
    /// <summary>
    /// APP 菜单权限树中的模块（APP 或它的子菜单）：子模块与页面（子菜单的操作）；没有页面的模块勾选时，
    /// 角色得到以它的键（KeyLabel）为模块的 APP 菜单权限
    /// </summary>
    public class AppModule : ObservableObject
    {
        /// <summary>
        /// These back Pinyin and PinyinInitials. Each is filled on first read and then kept, so a
        /// Label changed afterwards is not reflected.
        /// </summary>
        private string _pinyin, _pinyinInitials;

        public string Label { get => GetProperty<string>(); set => SetProperty(value); }

        /// <summary>模块的键（APP 或子菜单的编码）</summary>
        public string KeyLabel { get => GetProperty<string>(); set => SetProperty(value); }

        /// <summary>所在 APP 的编码</summary>
        public string ScopeKey { get => GetProperty<string>(); set => SetProperty(value); }

        /// <summary>勾选状态：部分勾选时为空</summary>
        public bool? IsChecked { get => GetProperty<bool?>(); set => SetProperty(value); }

        /// <summary>在搜索中是否显示</summary>
        public Visibility Visibility { get => GetProperty<Visibility>(); set => SetProperty(value); }

        /// <summary>编辑权限的角色</summary>
        public Role Role { get; set; }

        public AppModule Parent { get; set; }

        public List<AppModule> Modules { get; } = new List<AppModule>();

        public List<AppBlock> Blocks { get; } = new List<AppBlock>();

        /// <summary>标签的拼音（小写）</summary>
        public string Pinyin => _pinyin ?? (_pinyin = (this.Label ?? string.Empty).ToPinyin().ToLower());

        /// <summary>标签的拼音首字母（小写）</summary>
        public string PinyinInitials => _pinyinInitials ?? (_pinyinInitials = (this.Label ?? string.Empty).ToPinyinInitials().ToLower());

        /// <summary>本模块与其下的全部模块</summary>
        public List<AppModule> GetAllModules()
        {
            // Builds a pre-order list: this module first, then each child's subtree in Modules
            // order. For example, A with children B (holding C) and D gives A, B, C, D.
            var list = new List<AppModule> { this };
            foreach (var child in this.Modules) list.AddRange(child.GetAllModules());
            return list;
        }

        /// <summary>本模块与其下全部模块的页面</summary>
        public List<AppBlock> GetAllBlocks() => this.GetAllModules().SelectMany(m => m.Blocks).ToList();

        /// <summary>本模块与其下全部模块的页面中的全部操作</summary>
        public List<AppOperation> GetAllOperations() => this.GetAllBlocks().SelectMany(b => b.Operations).ToList();

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName != nameof(IsChecked)) return;
            // 勾选或取消时带上其下的页面与子模块；部分勾选（空）不向下传
            if (this.IsChecked.HasValue)
            {
                // A null state is never pushed down, so children keep their own mix. True or false
                // is copied to every page and child module regardless of their current state.
                foreach (var block in this.Blocks) block.IsChecked = this.IsChecked;
                foreach (var module in this.Modules) module.IsChecked = this.IsChecked;
            }
            // 没有页面的模块本身是一项权限
            if (this.Role != null && this.Blocks.Count == 0)
            {
                // The module-level permission is the entry with this module's key and scope and a
                // null OperationKey. Entries that carry an OperationKey belong to operations and
                // are left alone here.
                var existing = this.Role.AppMenuPermissionList.Where(p => p.ModuleKey == this.KeyLabel && p.ScopeKey == this.ScopeKey && p.OperationKey == null).ToList();
                // An entry is added only when none exists, which avoids duplicates. False removes
                // every matching entry, and null (mixed) leaves the list unchanged.
                if (this.IsChecked == true && existing.Count == 0)
                    this.Role.AppMenuPermissionList.Add(new AppMenuPermission { ModuleKey = this.KeyLabel, ScopeKey = this.ScopeKey });
                else if (this.IsChecked == false)
                    existing.ForEach(p => this.Role.AppMenuPermissionList.Remove(p));
            }
        }
    }

    /// <summary>
    /// APP 菜单权限树中的页面（子菜单的操作的集合）
    /// </summary>
    public class AppBlock : ObservableObject
    {
        public string Label { get => GetProperty<string>(); set => SetProperty(value); }

        /// <summary>勾选状态：部分勾选时为空</summary>
        public bool? IsChecked { get => GetProperty<bool?>(); set => SetProperty(value); }

        public AppModule Module { get; set; }

        public List<AppOperation> Operations { get; } = new List<AppOperation>();

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // The new state is read once before the loop. Each operation's handler can reset this
            // page's IsChecked to null while its siblings still differ, and the last operation to
            // be set brings it back.
            var isChecked = this.IsChecked;
            if (propertyName == nameof(IsChecked) && isChecked.HasValue)
                foreach (var operation in this.Operations) operation.IsChecked = isChecked.Value;
        }
    }

    /// <summary>
    /// APP 菜单权限树中的操作：勾选时角色得到它的 APP 菜单权限（模块为子菜单的编码，范围为 APP 的编码），取消时去掉
    /// </summary>
    public class AppOperation : ObservableObject
    {
        public string OperationKey { get => GetProperty<string>(); set => SetProperty(value); }

        public string Label { get => GetProperty<string>(); set => SetProperty(value); }

        public string ScopeKey { get => GetProperty<string>(); set => SetProperty(value); }

        public bool IsChecked { get => GetProperty<bool>(); set => SetProperty(value); }

        public AppBlock Block { get; set; }

        /// <summary>所在模块的键</summary>
        public string ModuleKey => this.Block?.Module?.KeyLabel;

        /// <summary>编辑权限的角色</summary>
        public Role Role { get; set; }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName != nameof(IsChecked)) return;
            if (this.Role != null)
            {
                // ModuleKey comes from Block.Module.KeyLabel, so it stays null until the operation
                // is attached to a page whose Module is set.
                var existing = this.Role.AppMenuPermissionList.Where(p => p.ModuleKey == this.ModuleKey && p.ScopeKey == this.ScopeKey && p.OperationKey == this.OperationKey).ToList();
                // The entry is added only if no entry with the same module, scope and operation
                // key exists. Unchecking removes all such entries.
                if (this.IsChecked && existing.Count == 0)
                    this.Role.AppMenuPermissionList.Add(new AppMenuPermission { ModuleKey = this.ModuleKey, ScopeKey = this.ScopeKey, OperationKey = this.OperationKey });
                else if (!this.IsChecked)
                    existing.ForEach(p => this.Role.AppMenuPermissionList.Remove(p));
            }
            // 页面的勾选：全部操作一致时为它们的状态，否则为部分勾选
            if (this.Block != null)
                this.Block.IsChecked = this.Block.Operations.All(p => p.IsChecked == this.IsChecked) ? this.IsChecked : (bool?)null;
        }
    }
}

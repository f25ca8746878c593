/*
 * Builds a checkable permission tree for editing roles and keeps a role's allowed permissions in
 * step with it. ModuleModelFactory loads the menus and module configurations once and walks the
 * menus from the roots down by parent id. Each menu becomes a module whose blocks come from its
 * view configurations, and each block holds a Read operation plus one operation per view command.
 * When an OperationModel's IsChecked changes, it updates its block's tri-state check and, if a
 * Role is attached, adds or removes the matching Wpf PermissionAllow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac.Menus;
using CYVIVO.Rbac.Roles;
using CYVIVO.Security;
using CYVIVO.MetaModel;
using CYVIVO.Mda.Metadatas.Modules;

namespace CYVIVO.Wpf.Rbac.Roles.Models
{
    public partial class ModuleModelFactory
    {
        /// <summary>
        /// A single shared instance, so the cached menus and configs below are reused by every
        /// later GetModels call; nothing here clears them.
        /// </summary>
        public static ModuleModelFactory Current { get; } = new ModuleModelFactory();

        private EntityList<Menu> _menus;

        /// <summary>
        /// Loaded from MenuController on first access and then kept, so menus added after that load
        /// are not picked up by this instance.
        /// </summary>
        private EntityList<Menu> Menus
        {
            get
            {
                if (_menus == null)
                {
                    _menus = AppRuntime.Service.Resolve<MenuController>().GetAllMenu();
                }
                return _menus;
            }
        }
        private EntityList<ModuleConfig> _moduleconfig;

        /// <summary>
        /// Cached the same way as Menus, on first access.
        /// </summary>
        private EntityList<ModuleConfig> Moduleconfig
        {
            get
            {
                if (_moduleconfig == null)
                {
                    _moduleconfig = AppRuntime.Service.Resolve<ModuleConfigController>().GetAllModuleConfig();
                }
                return _moduleconfig;
            }
        }
        /// <summary>
        /// Set by GetModels(bool) before the tree is built; GetModule reads it so an admin can edit
        /// every module, including admin-only ones.
        /// </summary>
        public bool IsAdmin { get; set; }

        private IList<ModuleModel> models { get; set; }

        /// <summary>
        /// Starts a fresh list on each call, so repeated calls return independent trees. Only
        /// top-level items with at least one child module get IsMenu; nested items are left
        /// unchanged.
        /// </summary>
        public IList<ModuleModel> GetModels(bool isAdmin)
        {
            models = new List<ModuleModel>();
            this.IsAdmin = isAdmin;
            GetModels(models);

            foreach (var item in models)
            {
                if (item.Modules.Count > 0)
                {
                    item.IsMenu = true;
                }
            }
            return models;
        }


        /// <summary>
        /// Recursive and depth-first. With no parentId the roots are menus whose TreePId is null or
        /// 0; otherwise only the direct children of parentId are taken. A menu whose TreePId
        /// matches no reached id is never added.
        /// </summary>
        private void GetModels(IList<ModuleModel> models, double? parentId = null)
        {
            List<Menu> menus = null;
            if (parentId == null)
            {
                menus = Menus.Where(p => p.TreePId == parentId || p.TreePId == 0).ToList();
            }
            else
            {
                menus = Menus.Where(p => p.TreePId == parentId).ToList();
            }

            foreach (var menu in menus)
            {
                var module = GetModule(menu);
                // Replaces any label from the module config: menu label Users on platform Wpf
                // gives "Users[Wpf]", and a null Platform gives "Users[]".
                module.Label = $"{menu.Label}[{menu.Platform?.ToString()}]";

                GetModels(module.Modules, menu.Id);
                // Parent is set only after the child list has been filled by the recursive call.
                module.Modules.ForEach(p => p.Parent = module);

                models.Add(module);
            }
        }

        private ModuleModel GetModule(Menu menu)
        {
            // Matches on both key and platform and takes the first hit. A menu with no matching
            // config still appears, as an empty unchecked module with no blocks.
            var moduleconfig = Moduleconfig.Where(p => p.Key == menu.ModuleKey && p.Platform == menu.Platform).FirstOrDefault();
            if (moduleconfig == null)
            {
                return new ModuleModel()
                {
                    IsChecked = false
                };
            }
            return GetModule(moduleconfig, moduleconfig.IsOnlyAdmin ?? false);
        }


        /// <summary>
        /// Adds nothing when the config has no views. Otherwise adds one block with a localized
        /// label, holding one unchecked operation per view, keyed by the view key but scoped to the
        /// module key.
        /// </summary>
        void AddCustomOpertions(ModuleConfig moduleconfig, ModuleModel module)
        {
            if (moduleconfig.ModuleViewConfigList.Count == 0)
            {
                return;
            }
            var moduleblock = new BlockModel()
            {
                Label = "自定义操作".L10N(),
                Module = module,
                IsChecked = false,
            };
            module.Blocks.Add(moduleblock);
            foreach (var item in moduleconfig.ModuleViewConfigList)
            {
                var operation = new OperationModel()
                {
                    OperationKey = item.Key,
                    Label = item.Label,
                    ScopeKey = module.ModuleKey,
                    Block = moduleblock,
                    IsChecked = false,
                };
                moduleblock.Operations.Add(operation);
            }
        }

        private ModuleModel GetModule(ModuleConfig moduleconfig, bool isOnlyAdmin = false)
        {
            // Admins may edit everything. For other users only IsOnlyAdmin == true locks the
            // module, so null and false both allow editing.
            var canEdit = false;
            if (IsAdmin)
            {
                canEdit = true;
            }
            else
            {
                canEdit = !(moduleconfig.IsOnlyAdmin == true);
            }

            var module = new ModuleModel()
            {
                IsChecked = false,
                Label = moduleconfig.Label,
                ModuleKey = moduleconfig.Key,
                IsEnabled = canEdit,
            };
            foreach (var item in moduleconfig.ModuleViewConfigList)
            {
                var block = GetBlock(item);
                block.Module = module;
                // A locked module disables each of its blocks and marks every operation in them
                // admin-only, so OperationModel.CanEdit is true there only for an admin role.
                if (!module.IsEnabled)
                {
                    block.IsEnabled = module.IsEnabled;
                    block.Operations.ForEach(p => p.IsOnlyAdmin = !module.IsEnabled);
                }
                module.Blocks.Add(block);
            }
            return module;
        }
        private BlockModel GetBlock(ModuleViewConfig moduleviewconfig)
        {
            var block = new BlockModel()
            {
                Label = moduleviewconfig.Label,
                IsChecked = false,
                IsEnabled = true,
            };

            // Read always comes first in a block and is scoped to the view key.
            var read = new OperationModel()
            {
                OperationKey = SystemOperationKeys.Read,
                Label = SystemOperationKeys.Read,
                ScopeKey = moduleviewconfig.Key,
                Block = block,
                IsChecked = false,
            };
            block.Operations.Add(read);
            var operations = GenerateOperations(moduleviewconfig);
            foreach (var item in operations)
            {
                // Skips a command whose label equals Read's, so a view that also lists a Read
                // command still has only one Read operation.
                if (read.Label == item.Label)
                {
                    continue;
                }
                item.Block = block;
                item.IsChecked = false;
                block.Operations.Add(item);
            }
            return block;
        }
        /// <summary>
        /// Lazy iterator: operations are created while GetBlock enumerates them and have no Block
        /// until GetBlock sets one. A command's label serves as both key and label, and a null
        /// IsOnlyAdmin becomes false.
        /// </summary>
        private IEnumerable<OperationModel> GenerateOperations(ModuleViewConfig moduleviewconfig)
        {
            foreach (var item in moduleviewconfig.CmdConfigList)
            {
                var operation = new OperationModel()
                {
                    OperationKey = item.Label,
                    Label = item.Label,
                    ScopeKey = moduleviewconfig.Key,
                    IsOnlyAdmin = item.IsOnlyAdmin ?? false,
                };
                yield return operation;
            }
        }
    }

    public class OperationModel : ObservableObject
    {
        private string _scopeKey;
        /// <summary>
        /// When no scope key was set, falls back to OwnerEntityType's qualified name and caches it,
        /// so a later change to OwnerEntityType does not alter a value that was already computed.
        /// </summary>
        public string ScopeKey
        {
            get
            {
                if (this._scopeKey == null)
                {
                    this._scopeKey = OwnerEntityType.GetQualifiedName();
                }
                return this._scopeKey;
            }
            set { this._scopeKey = value; }
        }

        /// <summary>
        /// Derived on each read: null while there is no block, or the block has no module.
        /// </summary>
        public string ModuleKey => Block?.Module?.ModuleKey;

        public Type OwnerEntityType { get => GetProperty<Type>(); set => SetProperty(value); }
        public string OperationKey { get => GetProperty<string>(); set => SetProperty(value); }
        public string Label { get => GetProperty<string>(); set => SetProperty(value); }
        public bool IsChecked { get => GetProperty<bool>(); set => SetProperty(value); }
        public BlockModel Block { get => GetProperty<BlockModel>(); set => SetProperty(value); }
        public bool IsOnlyAdmin { get => GetProperty<bool>(); set => SetProperty(value); }

        /// <summary>
        /// False when there is no role. An ordinary operation is editable by any role; an
        /// admin-only one only by an admin role, so IsOnlyAdmin true with Role.IsAdmin false gives
        /// false.
        /// </summary>
        public bool CanEdit => this.Role != null && ((this.IsOnlyAdmin && this.Role.IsAdmin) || !this.IsOnlyAdmin);
        /// <summary>
        /// 非ORM属性，展示角色权限时赋值
        /// </summary>
        public CYVIVO.Rbac.Roles.Role Role { get => GetProperty<CYVIVO.Rbac.Roles.Role>(); set => SetProperty(value); }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(IsChecked))
            {
                // Any change that disagrees with a definite block state makes the block
                // indeterminate (null). For example, in a block that is false with three unchecked
                // operations, checking one operation sets the block to null.
                if (Block != null && Block.IsChecked != null && IsChecked != Block.IsChecked)
                {
                    Block.IsChecked = null;
                }
            }

            // With a role attached, checking adds a Wpf PermissionAllow for this module, scope and
            // operation; unchecking removes every entry that matches all four.
            if (propertyName == nameof(IsChecked) && Role != null)
            {
                if (this.IsChecked)
                {
                    this.Role.PermissionAllowList.Add(
                        new PermissionAllow() { ModuleKey = this.ModuleKey, ScopeKey = this.ScopeKey, OperationKey = this.OperationKey, Platform = CYVIVO.Common.Platform.Platform.Wpf }
                    );
                }
                else
                {
                    // ToList copies the matches first, so they can be removed from the list being
                    // searched.
                    this.Role.PermissionAllowList.Where(
                        p => p.ModuleKey == this.ModuleKey && p.ScopeKey == this.ScopeKey && p.OperationKey == this.OperationKey && p.Platform == CYVIVO.Common.Platform.Platform.Wpf
                    ).ToList().ForEach(p => { Role.PermissionAllowList.Remove(p); });
                }
            }

            if (propertyName == nameof(IsChecked) && Block != null)
            {
                // Runs after the step above, so it can settle an indeterminate block once every
                // operation agrees. Continuing the example, checking the third operation sets the
                // block to true.
                if (!Block.Operations.Any(p => p.IsChecked != this.IsChecked))
                {
                    Block.IsChecked = this.IsChecked;
                }
            }
        }
    }

    /// <summary>
    /// 模块操作
    /// </summary>
    [LabelAttribute("模块操作")]
    [RootEntityAttribute]
    public class OperationModuleViewModel : ViewModel
    {
        /// <summary>
        /// Chains to the parameterless constructor, so a wrapped row also gets its own new Id.
        /// </summary>
        public OperationModuleViewModel(OperationModel core)
                : this()
        {
            this.Core = core;
        }

        public OperationModuleViewModel()
        {
            // A fresh Guid string per row; child rows store it in TreePId.
            Id = Guid.NewGuid().ToString();
        }


        [LabelAttribute("名称")]
        public static readonly Property<string> NameProperty = P<OperationModuleViewModel>.Register(e => e.Name);

        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }

        public OperationModel Core { get; private set; }

        /// <summary>上级行的 Id（行的 Id 是 Guid 文本）</summary>
        public new string TreePId { get; set; }
    }

    /// <summary>
    /// Enables tree support for OperationModuleViewModel. Its own settings are applied before the
    /// base configuration runs.
    /// </summary>
    internal class OperationModuleViewModelConfig : CYVIVO.MetaModel.EntityConfig<OperationModuleViewModel>
    {
        protected override void ConfigMeta()
        {
            Meta.SupportTree();
            Meta.DisableInvOrg();
            base.ConfigMeta();
        }
    }
}

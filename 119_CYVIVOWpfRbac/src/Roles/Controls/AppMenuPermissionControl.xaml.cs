/*
 * Builds a checkable permission tree for the Role held in DataContext. LoadData asks the app menu
 * controller for all apps and turns each app and its submenus into AppModule, AppBlock and
 * AppOperation nodes. It then checks the nodes that match the role's AppMenuPermissionList entries
 * and binds the tree to treeView on the dispatcher. The first load runs on Loaded, and each later
 * DataContext change clears the search and rebuilds the tree. Search text hides or shows modules
 * by pinyin, pinyin initials or label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CYVIVO.Wpf.Rbac.Roles.Models;

namespace CYVIVO.Wpf.Rbac.Roles.Controls
{
    /// <summary>
    /// Interaction logic for AppMenuPermissionControl.xaml
    /// </summary>
    public partial class AppMenuPermissionControl : UserControl
    {
        /// <summary>
        /// Stops Loaded from running a second load; it becomes true right after the dispatcher work
        /// is queued, and a DataContext change before load resets it.
        /// </summary>
        private bool isLoaded;
        private CYVIVO.Rbac.Roles.Role Role;
        public List<AppModule> Modules { get; private set; }
        public AppMenuPermissionControl()
        {
            this.InitializeComponent();
            this.Loaded += AppMenuPermissionControl_Loaded;
            this.DataContextChanged += AppMenuPermissionControl_DataContextChanged;
        }

        /// <summary>
        /// While WPF's IsLoaded is false, only the flag is reset so that the Loaded handler does
        /// the load; after that, the old search text and modules are dropped and the tree is
        /// rebuilt for the new role.
        /// </summary>
        private void AppMenuPermissionControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!this.IsLoaded)
            {
                this.isLoaded = false;
                return;
            }
            this.searchEdit.EditValue = string.Empty;
            if (this.Modules != null)
            {
                this.Modules.Clear();
            }
            this.LoadData();
        }

        private void AppMenuPermissionControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (isLoaded)
            {
                return;
            }
            this.LoadData();
           
        }
        private void LoadData()
        {
            // A DataContext that is not a Role leaves the control as it was, with no tree and no
            // change to the loading panels.
            this.Role = DataContext as CYVIVO.Rbac.Roles.Role;
            if (Role == null)
            {
                return;
            }
            try
            {
                var apps = AppRuntime.Service.Resolve<CYVIVO.Rbac.APPMenus.AppsMenuController>().GetAllApps();
                GenerateModulesFromApps(apps);

                var operationModels = new List<AppOperation>();
                var appModules = new List<AppModule>();
                // dbModules holds every operation in the tree, and props holds the modules with no
                // blocks; each permission then picks operations by module key and operation key,
                // and block-less modules whose KeyLabel equals its module key.
                var dbModules = Modules.SelectMany(p => p.GetAllOperations()).ToList();
                var props = Modules.SelectMany(p => p.GetAllModules()).Where(p => p.GetAllBlocks().Count() == 0).ToList();
                foreach (var permissionAllow in Role.AppMenuPermissionList)
                {
                    var items = dbModules.Where(p => p.ModuleKey == permissionAllow.ModuleKey && p.OperationKey == permissionAllow.OperationKey).ToList();
                    operationModels.AddRange(items);

                    var datas = props.Where(p => p.KeyLabel == permissionAllow.ModuleKey).ToList();
                    appModules.AddRange(datas);
                }

                // Checking the matched nodes, giving every node the role and binding the tree all
                // run on the UI dispatcher at Send priority; isLoaded is set once this is queued,
                // not once it has run.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                {
                    appModules.ForEach(p => p.IsChecked = true);
                    operationModels.ForEach(p => p.IsChecked = true);
                    foreach (var item in this.Modules)
                    {
                        item.Role = this.Role;
                        item.GetAllModules().ForEach(p => { p.Role = this.Role; });
                        item.GetAllOperations().ForEach(p => { p.Role = this.Role; });
                    }
                    this.ItemsSource = this.Modules;

                    // When the role's status is anything but Unchanged after the tree is set up,
                    // MarkSaved is called on it.
                    if (this.Role.PersistenceStatus != CYVIVO.Domain.PersistenceStatus.Unchanged)
                    {
                        this.Role.MarkSaved();
                    }
                    this.loaded.Visibility = Visibility.Visible;
                    this.loading.Visibility = Visibility.Collapsed;

                }));
                isLoaded = true;

            }
            catch (Exception ex)
            {
                // A failure before isLoaded is set leaves the flag false, so a later Loaded event
                // tries the load again.
                ex.Alert();
            }
        }


        /// <summary>
        /// Passes straight through to treeView, so reading it returns whatever the tree is bound
        /// to.
        /// </summary>
        public System.Collections.IEnumerable ItemsSource
        {
            get
            {
                return treeView.ItemsSource;
            }
            set
            {
                treeView.ItemsSource = value;
            }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            Filter();
        }
        private void Filter()
        {
            // The text is lowercased; a null EditValue gives null, which SearchModule treats as no
            // filter and so shows everything.
            var text = this.searchEdit.EditValue?.ToString().ToLower();
          
            if (this.Modules!=null)
            {
                this.Modules.ForEach(p => {
                    SearchModule(p, text);
                });
            }
        }
        /// <summary>
        /// When there is no text or the module itself matches, the module and everything from its
        /// GetAllModules are shown and recursion stops. Otherwise the module stays visible only if
        /// one of those modules matches, and each direct child is searched in turn, so a matching
        /// grandchild keeps its ancestors shown.
        /// </summary>
        private void  SearchModule(AppModule module ,string text)
        {
         
            if (string.IsNullOrWhiteSpace(text) || SearchText(module, text))
            {
                module.Visibility = Visibility.Visible;
                module.GetAllModules().ForEach(p =>
                {
                    p.Visibility = Visibility.Visible;
                });
                return;
            }
            module.Visibility = IsVisibilityModule(module, text);
            module.Modules.ForEach(p =>
            {
                SearchModule(p, text);
            });
        }
        /// <summary>
        /// Pinyin and PinyinInitials are compared as stored, and only Label is lowercased before
        /// the substring test.
        /// </summary>
        private bool SearchText(AppModule module, string text)
        {
            if (module.Pinyin.Contains(text))
                return true;
            else if (module.PinyinInitials.Contains(text))
                return true;
            else if (module.Label.ToLower().Contains(text))
                return true;
            return false;
        }
          
        private Visibility IsVisibilityModule(AppModule module, string text)
        {

            if (string.IsNullOrWhiteSpace(text))
                return Visibility.Visible;
             if (module.GetAllModules().Any(p => SearchText(p, text)))
                return Visibility.Visible;
            return Visibility.Collapsed;
        }

        private void searchEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                Filter();
            }
        }

        /// <summary>
        /// Modules is replaced with a new list on each call, so a null apps array leaves an empty
        /// tree.
        /// </summary>
        private void GenerateModulesFromApps(CYVIVO.Rbac.APPMenus.AppMenu[] apps)
        {
            this.Modules = new List<AppModule>();
            if (apps != null)
            {
                apps.ForEach(app => {
                    GenerateModules(this.Modules, app);
                });
            }
        }
        #region CreateAppsPermissionItems
        /// <summary>
        /// Each app becomes a root module whose key and scope are its Code. Only submenus with no
        /// TreePId that belong to this app start the recursive build.
        /// </summary>
        private void GenerateModules(IList<AppModule> models, CYVIVO.Rbac.APPMenus.AppMenu appMenu)
        {
            AppModule module = new AppModule();
            module.Label = appMenu.Label;
            module.KeyLabel = appMenu.Code;
            module.ScopeKey = appMenu.Code;
            module.Parent = null;
            module.IsChecked = false;
            var subList = this.GetAppSublist(appMenu.Id);
            var mms = subList?.Where(m => !m.TreePId.HasValue && m.AppMenuId == appMenu.Id);

            mms?.ForEach(subMenu =>
            {
                GenerateSubMenus(subMenu, module, appMenu, subList);
            });

            // Sets the app module as the Parent of each of its direct children.
            module.Modules.ForEach(p =>
            {
                p.Parent = module;
            });
            models.Add(module);
        }
        private void GenerateSubMenus(CYVIVO.Rbac.APPMenus.AppSubMenu subMenu, AppModule parent, CYVIVO.Rbac.APPMenus.AppMenu appMenu, CYVIVO.Domain.EntityList<CYVIVO.Rbac.APPMenus.AppSubMenu> appSubMenuList)
        {
            AppModule module = null;
            // A top-level submenu whose Code equals the app's Code is merged into the app module
            // instead of becoming a child, so its operations hang directly under the app.
            if (!subMenu.TreePId.HasValue && subMenu.Code == appMenu.Code)
            {
                module = parent;
            }
            else
            {
                module = new AppModule();
                module.Label = subMenu.Name;
                module.KeyLabel = subMenu.Code;
                module.ScopeKey = appMenu.Code;
                module.IsChecked = false;
                module.Parent = parent;
                parent.Modules.Add(module);
            }

            if (!string.IsNullOrEmpty(subMenu.Operations))
            {
                AppBlock block = new AppBlock() { Label = subMenu.Name, Module = module, IsChecked = false };
                module.Blocks.Add(block);
                // Operations is a comma list, and each piece becomes an operation whose key and
                // label are that text; for example "Add,Edit" gives two operations under one block
                // named after the submenu.
                subMenu.Operations.Split(',').ForEach(op =>
                {
                    AppOperation operation = new AppOperation() { OperationKey = op, Label = op, Block = block, IsChecked = false, ScopeKey = appMenu.Code };
                    block.Operations.Add(operation);
                });
            }

            // Children are the submenus whose TreePId is this submenu's Id within the same app;
            // they attach to the node chosen above, which is the app module when this submenu was
            // merged into it.
            var items = appSubMenuList?.Where(p => p.TreePId == subMenu.Id && p.AppMenuId == appMenu.Id);
            items?.ForEach(menu =>
            {
                GenerateSubMenus(menu, module, appMenu, appSubMenuList);
            });
        }
        #endregion
        private CYVIVO.Domain.EntityList<CYVIVO.Rbac.APPMenus.AppSubMenu> GetAppSublist(double parentId)
        {
            CYVIVO.Domain.EntityList<CYVIVO.Rbac.APPMenus.AppSubMenu> appSubMenus = AppRuntime.Service.Resolve<CYVIVO.Rbac.APPMenus.AppsMenuController>().GetAppMenusByParentId(parentId);
            return appSubMenus;
        }
    }
}

/*
 * Shows a searchable tree of modules and operations for the role in DataContext, with operations
 * checked where the role already has a grant. Loading happens on a background task and is
 * published back on the UI thread. A version counter lets only the newest load write its result,
 * so rapid DataContext changes cannot leave an older role's tree on screen. The search box and the
 * menu check box both call Filter, which sets Visibility on each ModuleModel. The tree item
 * template selector binds item visibility to that property, so filtering works through it.
 */
using DevExpress.Xpf.LayoutControl;
using CYVIVO.Rbac.Roles;
using CYVIVO.Wpf.Rbac.Roles.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using CYVIVO.Rbac;
using CYVIVO;
using CYVIVO.Domain;
namespace CYVIVO.Wpf.Rbac.Roles.Controls
{
    /// <summary>
    /// PermissionsControl.xaml 的交互逻辑
    /// </summary>
    public partial class PermissionsControl : UserControl
    {
        /// <summary>
        /// 角色
        /// 可能为空
        /// </summary>
        private Role Role;

        /// <summary>
        /// Set once a load has run, so the Loaded event does not start a second one; cleared when
        /// DataContext changes while the control is not loaded.
        /// </summary>
        private bool _IsLoad;

        /// <summary>
        /// Bumped on each load; only the latest load may publish its result.
        /// </summary>
        private int _LoadVersion;

        /// <summary>
        /// 所有模块
        /// </summary>
        public List<ModuleModel> Modules { get; private set; }

        public PermissionsControl()
        {
            InitializeComponent();
            this.Loaded += PermissionsControl_Loaded;
            // If the control is not loaded yet, loading is put off until Loaded; otherwise the
            // search text and module list are cleared and the new role is loaded at once.
            this.DataContextChanged += (o, ee) =>
            {
                if (!this.IsLoaded)
                {
                    this._IsLoad = false;
                    return;
                }
                this.searchEdit.EditValue = string.Empty;
                if (this.Modules!=null)
                    this.Modules.Clear();
                this.LoadData();
            };
        }

        /// <summary>
        /// Runs the first load unless a DataContext change has already loaded data.
        /// </summary>
        private void PermissionsControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this._IsLoad) return;
            this.LoadData();
        }

        private void LoadData()
        {
            this.Role = this.DataContext as Role;
            // The version is bumped before the null check, so switching to a null DataContext
            // still stops any pending load from publishing.
            var version = ++this._LoadVersion;
            var role = this.Role;
            if (role == null) return;
            Task.Run(() =>
            {
                try
                {
                    // This runs on a worker thread and builds a new module tree for the role;
                    // nothing here touches controls.
                    var modules = ModuleModelFactory.Current.GetModels(role.IsAdmin).ToList();
                    // Modules with no operations are pruned first, so the tree never shows empty
                    // branches.
                    this.ClearNoneOperationModule(modules);
                    var appOperations = new List<OperationModel>();
                    var list = modules.SelectMany(p => p.GetAllOperations()).ToList();
                    // Grants are matched on module, scope and operation keys joined with '|', for
                    // example "M|S|O". Duplicates are removed first because ToDictionary throws on
                    // a repeated key.
                    var allows = role.PermissionAllowList.Distinct((x, y) => x.ModuleKey == y.ModuleKey && x.ScopeKey == y.ScopeKey && x.OperationKey == y.OperationKey).ToDictionary(p => p.ModuleKey + "|" + p.ScopeKey + "|" + p.OperationKey, p => p);
                    var result = list.Where(p => allows.ContainsKey(p.ModuleKey + "|" + p.ScopeKey + "|" + p.OperationKey)).ToList();
                    appOperations.AddRange(result);
                    // Only operations whose key triple appears in the role's grants start checked;
                    // all others keep their default.
                    appOperations.ForEach(p => { p.IsChecked = true; });
                    foreach (var m in modules)
                    {
                        // Each operation is given the role.
                        m.GetAllOperations().ForEach(p => { p.Role = role; });
                    }
                    // UI work is sent to the dispatcher because ItemsSource and the loading
                    // indicators belong to the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                    {
                        // Example: load 1 starts, DataContext changes and load 2 starts; when load
                        // 1's callback runs, version 1 differs from 2 and it returns without
                        // touching the tree.
                        if (version != this._LoadVersion) return;
                        this.Modules = modules;
                        this.ItemsSource = modules;
                        // An existing role is marked saved once the tree is shown; a new role
                        // keeps its New status.
                        if (role.PersistenceStatus != PersistenceStatus.New)
                            role.MarkSaved();
                        loaded.Visibility = Visibility.Visible;
                        loading.Visibility = Visibility.Hidden;
                        // The current search and menu settings are applied again to the newly
                        // loaded tree.
                        Filter();
                    }));
                    this._IsLoad = true;
                }
                catch (Exception e)
                {
                    // Failures are reported through Alert and nothing is published, so the loading
                    // indicator stays visible.
                    e.Alert();
                }
            });
        }

        /// <summary>
        /// 清除不包含任何操作的模块
        /// </summary>
        private void ClearNoneOperationModule(List<ModuleModel> modules)
        {
            // The list is built with ToList before any removal, so the module collections are not
            // changed while still being enumerated.
            var list = modules.SelectMany(p => p.GetAllModules()).Where(p => p.GetAllOperations().Count() == 0).ToList();
            foreach (var app in list)
            {
                var parent = app.Parent;
                if (parent != null && parent.Modules.Contains(app))
                    parent.Modules.Remove(app);
                if (parent == null && modules.Contains(app))
                    modules.Remove(app);
            }
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            try {
                var logicalParent = DiagramClientExtension.GetLogicalParent<LayoutControl>(this);
                // Example: a parent layout 500 high gives this control a height of 460; parents 40
                // or lower leave the height as it is.
                if (logicalParent != null && logicalParent.ActualHeight > 40)
                {
                    this.Height = logicalParent.ActualHeight - 40;
                }
                // An empty tree resets ItemsSource to null, and the role save command reads that
                // as not loaded.
                if (this.treeView.Items.Count == 0)
                {
                    this.ItemsSource = null;
                }
                return base.ArrangeOverride(arrangeBounds);
            }
            catch (Exception e) {
                throw new Exception(e.ToString());
            }
        }
        public System.Collections.IEnumerable ItemsSource
        {
            get { return this.treeView.ItemsSource; }
            set { this.treeView.ItemsSource = value; }
        }
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.Filter();
        }
        /// <summary>
        /// Decides a module's own visibility when it does not match itself. A set menu filter hides
        /// it if IsMenu differs; empty text shows it; otherwise it stays visible only if some
        /// module in GetAllModules matches the text.
        /// </summary>
        private Visibility IsVisibilityModule(ModuleModel module, string text, bool? showMenu)
        {
            if (showMenu != null)
            {
                if (module.IsMenu != showMenu) return Visibility.Collapsed;
            }
            if (text.IsNullOrWhiteSpace()) return Visibility.Visible;
            if (module.GetAllModules().Any(p => this.SearchText(p, text)))
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }
        private void Filter()
        {
            // Text is lowercased once here; a null edit value leaves text null, which the search
            // treats as empty.
            var text = this.searchEdit.EditValue?.ToString().ToLower();
            this.Modules?.ForEach(p =>
            {
                // The check box is three-state: null means no menu filter, true or false keeps
                // only modules whose IsMenu equals it.
                this.SearchModule(p, text, showMenuCheck.IsChecked);
            });
        }
        private void SearchModule(ModuleModel module, string text, bool? showMenu)
        {
            // A match, or empty text, shows the module and its whole subtree without testing
            // descendants, as long as the menu filter passes. Example: "sys" matches the label
            // "System", so that module and all its children stay visible.
            if (text.IsNullOrWhiteSpace() || this.SearchText(module, text))
            {
                if (showMenu == null || module.IsMenu == showMenu)
                {
                    module.Visibility = Visibility.Visible;
                    module.GetAllModules().ForEach(p =>
                    {
                        p.Visibility = Visibility.Visible;
                    });
                    return;
                }
            }
            // Without a direct match the module is shown only when its modules match, and each
            // child is then searched in the same way.
            module.Visibility = this.IsVisibilityModule(module, text, showMenu);
            module.Modules.ForEach(p =>
            {
                this.SearchModule(p, text, showMenu);
            });
        }
        /// <summary>
        /// 搜索文本
        /// </summary>
        /// <param name="module"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        private bool SearchText(ModuleModel module, string text)
        {
            // The pinyin fields are compared as stored, while the label is lowercased to match the
            // lowercased search text.
            if (module.Pinyin.Contains(text)) return true;
            if (module.PinyinInitials.Contains(text)) return true;
            if (module.Label.ToLower().Contains(text)) return true;
            return false;
        }
        private void searchEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.Filter();
            }
        }

        /// <summary>
        /// The filter reruns right away on check box changes and on every edit of the search text,
        /// as well as on Return or the search button.
        /// </summary>
        private void showMenuCheck_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            this.Filter();
        }

        private void searchEdit_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            this.Filter();
        }
    }
}

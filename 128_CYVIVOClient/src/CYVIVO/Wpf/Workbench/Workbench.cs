/*
 * Keeps the main window's tabs as DocumentPages keyed by ViewId. OpenModule builds a module's UI
 * through CreateModuleUI, either inside a page that ShowView reuses by key or in a separate dialog
 * or window. Close asks the page through OnClosing, removes it, then notifies its main view.
 * ShowDialog wraps content in a DialogContent and returns the index of the button that was
 * pressed. CreateKey produces the keys that tie each view to one page.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.Workbench
{
    /// <summary>
    /// 工作台：主窗口的页签（DocumentPage）按键打开、切换与关闭；打开模块时按模块元数据生成界面
    /// （自定义界面、UI 模板，或实体的列表界面 ListUITemplate），对话框为 DialogContent
    /// </summary>
    public partial class Workbench : IWorkbench
    {
        public Workbench(Window mainWindow, TabControl documents)
        {
            this.MainWindow = mainWindow;
            this.Documents = documents;
        }

        public Window MainWindow { get; }

        /// <summary>页签</summary>
        public TabControl Documents { get; }

        public IViewContent OpenModule(WPFModuleMeta module, ViewTarget target = ViewTarget.Default)
        {
            // A menu item whose module key was not found arrives here as null.
            if (module == null) throw new ArgumentNullException(nameof(module), "菜单项没有对应的模块".L10N());
            // Dialogs and separate windows are not tracked as pages, so each call builds a new UI
            // and returns null.
            if (target != ViewTarget.Default)
            {
                var ui = CreateModuleUI(module, out _);
                if (target == ViewTarget.Dialog)
                    this.ShowDialog(module.Key, ui, w => { w.Title = module.Label.L10N(); w.Width = 1000; w.Height = 700; });
                else
                    new Window { Title = module.Label.L10N(), Content = ui, Owner = this.MainWindow, Width = 1000, Height = 700 }.Show();
                return null;
            }
            // Only when no page exists for module.Key is this callback run; otherwise the existing
            // page is just selected.
            return this.ShowView(module.Key, page =>
            {
                // MenuLabel, when set, is preferred over Label for the tab title.
                page.Title = (module.MenuLabel ?? module.Label).L10N();
                var ui = CreateModuleUI(module, out var mainView);
                ((DocumentPage)page).MainView = mainView;
                return ui;
            });
        }

        /// <summary>
        /// 模块的界面：自定义界面（CustomUI：控件或 UI 模板），模块的 UI 模板（BlocksTemplate），否则为实体的列表界面；
        /// 模块要求时打开后自动加载数据
        /// </summary>
        public static FrameworkElement CreateModuleUI(WPFModuleMeta module, out LogicalView mainView)
        {
            // Precedence: a CustomUI that is itself a control, then a UITemplate from
            // BlocksTemplate (or else from CustomUI), then a list template for EntityType,
            // otherwise an exception. For example, a CustomUI that derives from UITemplate, with
            // no BlocksTemplate set, is built through UITemplate.Create.
            mainView = null;
            if (module.CustomUI != null && typeof(FrameworkElement).IsAssignableFrom(module.CustomUI))
                return (FrameworkElement)Activator.CreateInstance(module.CustomUI);
            UITemplate template;
            var templateType = module.BlocksTemplate ?? module.CustomUI;
            if (templateType != null && typeof(UITemplate).IsAssignableFrom(templateType))
                template = UITemplate.Create(templateType, module.EntityType, module.ViewGroup ?? ViewConfig.ListViewGroup, module.Key);
            else if (module.EntityType != null)
                template = new ListUITemplate(module.EntityType, module.ViewGroup ?? ViewConfig.ListViewGroup, module.Key);
            else
                throw new InvalidOperationException("模块 {0} 没有界面".L10nFormat(module.Label));
            var ui = template.CreateUI();
            mainView = ui.MainView;
            // The load is started but not awaited, so the control is returned while data may still
            // be loading.
            if (module.TryAutoLoadData) ui.MainView.DataLoader.LoadDataAsync();
            return ui.Control;
        }

        public IViewContent ShowView(string key, Func<IViewContent, object> createView)
        {
            // The cast holds because GetViewContent only returns DocumentPages.
            var page = (DocumentPage)this.GetViewContent(key);
            if (page == null)
            {
                page = new DocumentPage(key, this);
                var content = createView(page);
                // A FrameworkElement is used as is, a ControlResult gives its Control, and
                // anything else, including null, is wrapped in a ContentControl.
                page.Content = content as FrameworkElement ?? (content as ControlResult)?.Control ?? new ContentControl { Content = content };
                if (content is ControlResult result) page.MainView = result.MainView;
                this.Documents.Items.Add(page);
            }
            this.Documents.SelectedItem = page;
            return page;
        }

        /// <summary>
        /// Returns the first page whose ViewId equals the key, or null.
        /// </summary>
        public IViewContent GetViewContent(string key) => this.Documents.Items.OfType<DocumentPage>().FirstOrDefault(p => p.ViewId == key);

        public void Close(string viewId)
        {
            var page = this.GetViewContent(viewId) as DocumentPage;
            // Does nothing for an unknown id or when a Closing handler cancels.
            if (page == null || !page.OnClosing()) return;
            this.Documents.Items.Remove(page);
            // The main view is notified only after the page has left the tabs.
            page.MainView?.OnClosed();
        }

        /// <summary>
        /// Removes every tab at once, without raising Closing or calling OnClosed.
        /// </summary>
        public void CloseAll() => this.Documents.Items.Clear();

        public int ShowDialog(string key, FrameworkElement content, Action<IDialogContent> config = null)
        {
            var dialog = new DialogContent(content);
            // The main window becomes the owner only while it is visible; otherwise the dialog is
            // centred on the screen.
            if (this.MainWindow != null && this.MainWindow.IsVisible) dialog.Owner = this.MainWindow;
            else dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The callback runs before the dialog loads, so changes it makes to Commands, Width or
            // Title are in place when the buttons are built.
            config?.Invoke(dialog);
            dialog.ShowDialog();
            return dialog.Result;
        }

        public string CreateKey(string viewGroup, Type entityType, object entity = null)
        {
            // An Entity contributes its id; any other object is used as the id itself, as is an
            // Entity whose GetId returns null.
            var id = (entity as CYVIVO.Domain.Entity)?.GetId() ?? entity;
            // For example, group "List" and entity type A.B give "List:A.B" with no entity and
            // "List:A.B:5" for an entity with id 5.
            return id == null ? $"{viewGroup}:{entityType?.FullName}" : $"{viewGroup}:{entityType?.FullName}:{id}";
        }
    }
}

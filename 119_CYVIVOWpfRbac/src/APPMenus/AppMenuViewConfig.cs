/*
 * Configures the app-menu views: a details form with a custom save command and an attached
 * sub-menu list, a list view that edits through that form, and query and selection views. Label is
 * registered as the delegate property before the base view configuration runs. The details form
 * loads its sub-menus on demand through AppsMenuController, using the parent menu's Id.
 */
using CYVIVO.Domain;
using DevExpress.Xpf.Grid;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.APPMenus;
using System;

namespace CYVIVO.Wpf.Rbac.APPMenus
{
    [CompiledPropertyDeclarer]
    class AppMenuViewConfig : WPFViewConfig<AppMenu>
    {
        protected override void ConfigView()
        {
            // The delegate is registered ahead of base.ConfigView(), so it is already set when the
            // shared configuration is applied.
            this.View.HasDelegate<AppMenu>(AppMenu.LabelProperty);

            base.ConfigView();
        }
        protected override void ConfigDetailsView()
        {
            this.View.UseDefaultCommands<AppMenu>();
            // Code can be edited only while the menu is new. Any other persistence status makes it
            // read-only, so a saved menu keeps its code.
            this.View.Property(f => f.Code).Readonly(f => f.PersistenceStatus != PersistenceStatus.New);
            // The default form save is swapped for AppMenuSaveCommand, which reloads the view's
            // data after a save.
            this.View.ReplaceCommands<AppMenu>(WPFCommandNames.FormSave, typeof(CYVIVO.Wpf.Rbac.APPMenus.Command.AppMenuSaveCommand));

            this.View.Property(f => f.Code).HasLabel("编码");
            this.View.Property(f => f.Label).HasLabel("名称");
            this.View.Property(f => f.AppCategory);
            this.View.Property(f => f.ModuleKey).HasLabel("模块");
            this.View.Property(f => f.Version);
            // AppHisId and IsLeaf are display-only in this form. In the list view, AppHisId is
            // labelled as the package name.
            this.View.Property(f => f.AppHisId).Readonly();
            this.View.Property(f => f.AppType);
            this.View.Property(f => f.PlatForm);
            this.View.Property(f => f.Target).HasLabel("目标");
            this.View.Property(f => f.Theme).HasLabel("主题");
            // The icon is edited with an image editor that spans three form rows.
            this.View.Property(p => p.Icon).HasLabel("图标").UseImageEditor().UseFormSetting(p => p.RowSpan = 3);
            this.View.Property(f => f.Sort).HasLabel("顺序");
            this.View.Property(f => f.MainActivity).HasLabel("启动页面");
            this.View.Property(f => f.IsLeaf).HasLabel("功能").Readonly();

            this.View.ChildrenProperty(p => p.AppDoc);
            // Sub-menus come from the controller rather than from a child collection. The lambda
            // casts the view's parent to AppMenu, queries by its Id, and the result is shown in a
            // list editor.
            this.View.AttachChildrenProperty<AppMenu>(typeof(AppSubMenu), w => AppRuntime.Service.Resolve<AppsMenuController>().GetAppMenusByParentId((w.Parent as AppMenu).Id), null, false).Show(ChildShowInWhere.ListEditor);
        }
        protected override void ConfigListView()
        {
            // List rows are edited through the details form configured above.
            this.View.FormEdit<AppMenu>();
            this.View.UseDefaultCommands<AppMenu>();
            this.View.UseDefaultBehaviors<AppMenu>();

            this.View.Property(f => f.Code).HasLabel("编码");
            this.View.Property(f => f.Label).HasLabel("名称");
            this.View.Property(f => f.AppCategory);
            this.View.Property(f => f.ModuleKey).HasLabel("模块");
            this.View.Property(f => f.Version).HasLabel("版本号");
            this.View.Property(f => f.AppHisId).HasLabel("包名").Readonly();
            this.View.Property(f => f.AppType);
            this.View.Property(f => f.PlatForm);
            this.View.Property(f => f.Target).HasLabel("目标");
            this.View.Property(f => f.Theme).HasLabel("主题");
            this.View.Property(f => f.Sort).HasLabel("顺序");
            this.View.Property(f => f.IsLeaf).HasLabel("功能").Readonly();
            this.View.Property(f => f.MainActivity).HasLabel("启动页面");
            this.View.Property(p => p.Icon).HasLabel("图标").UseImageEditor();


            this.View.Property(p => p.CreateByName).Show();
            this.View.Property(p => p.UpdateByName).Show();
            this.View.Property(p => p.CreateDate).Show();
            this.View.Property(p => p.UpdateDate).Show();

            // Unlike the details form, the list view explicitly shows the document children.
            this.View.ChildrenProperty(p => p.AppDoc).Show();
        }

        protected override void ConfigQueryView()
        {
            this.View.Property(p => p.Code).HasLabel("编码");
            this.View.Property(p => p.Label).HasLabel("名称");
            this.View.Property(f => f.AppCategory);
            this.View.Property(f => f.AppType);
            this.View.Property(f => f.PlatForm);
        }

        protected override void ConfigSelectionView()
        {
            this.View.Property(p => p.Code);
            this.View.Property(p => p.Label);
        }
    }
}

/*
 * Configures how GlobalConfig appears in three views. The list view is read-only and offers the
 * edit command. The details view edits the value through ConfigValueEditor. The
 * EntityTypeConfigView group, used for category configs, is the only view that shows the detail
 * list.
 */
using CYVIVO.Common.Configs.Global;
using CYVIVO.Wpf.Common.Configs.Global;

namespace CYVIVO.Wpf.Common.Configs {
  class GlobalConfigViewConfig : WPFViewConfig<GlobalConfig> {
    public const string EntityTypeConfigView = "EntityTypeConfigView";
    protected override void ConfigView() {
      base.ConfigView();
      // Declares EntityTypeConfigView as an extra view group; when that group is the one being
      // configured, the category layout is added on top of the base configuration.
      View.DeclareExtendViewGroup(EntityTypeConfigView);
      if (ViewGroup == EntityTypeConfigView) {
        ConfigEntityTypeConfigView();
      }
    }
    protected override void ConfigListView() {
      View.UseCommands(typeof(GlobalConfigEditCommand));
      View.Property(p => p.Name).Readonly();
      View.Property(p => p.Description).Readonly();
      View.Property(p => p.DefaultValue).Readonly();
      View.Property(p => p.TypeName).Readonly();
      View.Property(p => p.DisplayValue).Readonly().UseListSetting(p => {
        p.ListGridWidth = 300;
      });
      // The detail list is hidden here and in the details view.
      View.ChildrenProperty(p => p.DetailList).IsVisible = false;
    }
    protected override void ConfigDetailsView() {
      View.UseCommands(typeof(GlobalConfigEditSaveCommand));
      View.Property(p => p.Name).Readonly();
      View.Property(p => p.Description).Readonly();
      View.Property(p => p.DefaultValue).Readonly();
      View.Property(p => p.TypeName).Readonly();
      View.Property(p => p.DisplayValue).UseEditor("ConfigValueEditor").Readonly(false);
      View.ChildrenProperty(p => p.DetailList).IsVisible = false;
    }

    private void ConfigEntityTypeConfigView() {
      View.UseCommands(typeof(GlobalCategoryConfigEditSaveCommand));
      using (View.OrderProperties()) {
        using (View.DeclareGroup("配置项信息", 2)) {
          View.Property(p => p.Name).ShowInDetail().Readonly(true);
          View.Property(p => p.Description).ShowInDetail().Readonly(true);
          View.Property(p => p.DefaultValue).ShowInDetail().Readonly(true);
          View.Property(p => p.TypeName).ShowInDetail().Readonly(true);
          View.ChildrenProperty(p => p.DetailList).IsVisible = true;
        }
      }
    }
  }
}

/*
 * Makes GlobalConfigDetail rows editable in place, with add and delete commands. The category
 * column uses ConfigCategoryEditor and the value column uses CategoryConfigValueEditor, and both
 * are writable.
 */
using CYVIVO.Common.Configs.Global;

namespace CYVIVO.Wpf.Common.Configs {
  class GlobalConfigDetailViewConfig : WPFViewConfig<GlobalConfigDetail> {
    protected override void ConfigView() {
      View.InlineEdit();
      View.UseCommands(WPFCommandNames.ListAdd, WPFCommandNames.ListDelete);
      using (View.OrderProperties()) {
        View.Property(p => p.CategoryKey).HasLabel("类型").UseEditor("ConfigCategoryEditor").ShowInList(120).Readonly(false);
        View.Property(p => p.DisplayValue).HasLabel("值").UseEditor("CategoryConfigValueEditor").ShowInList(360).Readonly(false);
      }
    }
  }
}

/*
 * Sets up the views for ModuleConfig, the module list shown beside the menu tree. It adds a
 * computed PlatformIcon property like the one on Menu and uses Label as the delegate property. The
 * list view gets DragModuleBehavior, a labelled module name column of width 220, a read-only
 * platform icon column and hidden audit fields. The query view relabels Label and Key.
 */
using CYVIVO.Common.Platform;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Mda.Metadatas.Modules;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Rbac.Menus.Behavior;
using static CYVIVO.Wpf.Rbac.Menus.MenuViewConfig;

namespace CYVIVO.Wpf.Rbac.Menus
{
    [CompiledPropertyDeclarer]
    public class ModuleConfigViewConfig : WPFViewConfig<ModuleConfig>
    {
        #region PlatformIcon
        [Label("平台图标")]
        public static readonly Property<string> PlatformIconProperty = P<ModuleConfig>.RegisterExtensionReadOnly("PlatformIcon",
            typeof(ModuleConfigViewConfig), GetPlatformIcon, ModuleConfig.PlatformProperty);

        public static string GetPlatformIcon(ModuleConfig me)
        {
            if (me.Platform == CYVIVO.Common.Platform.Platform.Windows)
            {
                return "Windows";
            }
            else
            {
                return me.Platform.ToString();
            }
        }
        #endregion
        protected override void ConfigView()
        {
            // Unlike MenuViewConfig, this override does not call base.ConfigView.
            View.HasDelegate(ModuleConfig.LabelProperty);
        }


        protected override void ConfigListView()
        {
            View.AddBehavior(typeof(DragModuleBehavior));

            View.Property(p => p.Label).HasLabel("模块名称").ShowInList(220);

            View.Property(PlatformIconProperty).UseIconEditor(c => {
                c.Sources.Add(global::Resources.IconPacks.PackIconKind.Cellphone);
                c.Sources.Add(global::Resources.IconPacks.PackIconKind.Laptop);
                c.Sources.Add(global::Resources.IconPacks.PackIconKind.GooglePlay);
            }).Readonly();
  
            // The created and updated audit fields are hidden everywhere with ShowInWhere.None.
            View.Property(p => p.CreateBy).Show(ShowInWhere.None);
            View.Property(p => p.CreateByName).Show(ShowInWhere.None);
            View.Property(p => p.CreateDate).Show(ShowInWhere.None);
            View.Property(p => p.UpdateBy).Show(ShowInWhere.None);
            View.Property(p => p.UpdateByName).Show(ShowInWhere.None);
            View.Property(p => p.UpdateDate).Show(ShowInWhere.None);
        }

        protected override void ConfigQueryView()
        {
            // In the query view only Label and Key get their own captions.
            View.Property(p => p.Label).HasLabel("显示名称");
            View.Property(p => p.Key).HasLabel("模块键");
        }
    }
}

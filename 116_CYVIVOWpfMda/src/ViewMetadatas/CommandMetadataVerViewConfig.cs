/*
 * Sets up the detail form for command metadata records. Fields are declared inside an ordering
 * scope that starts at 1, and some are hidden or read-only.
 */
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas.Views;
using CYVIVO.MetaModel;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Mda.ViewMetadatas
{
    /// <summary>
    /// 命令元数据视图配置
    /// </summary>
   public class CommandMetadataVerViewConfig : WPFViewConfig<CommandMetadataVer>
    {
        protected override void ConfigView()
        {
            using (View.OrderProperties(1))
            {
                // The name is picked from the CommandMetadataVer.Commands list. It becomes
                // read-only once the record is no longer transient.
                View.Property(p => p.Name).Show().UseDropDownEditor(() => CommandMetadataVer.Commands).Readonly(p => p.PersistenceStatus != PersistenceStatus.Transient);
                View.Property(p => p.Label).Show();
                View.Property(p => p.ToolTip).Show(); //提示信息
                View.Property(p => p.ImageName).Show().UseIconEditor();
                View.Property(p => p.Gestures).Show(); //手势
                View.Property(p => p.DisplayMode).Show();
                View.Property(p => p.GroupAlgorithmType).Hide();
                View.Property(p => p.Hierarchy).Hide(); //菜单路径
                // The group type is chosen from the CommandMetadataVer.CommandsGroupType list.
                View.Property(p => p.GroupType).Show().UseDropDownEditor(() => CommandMetadataVer.CommandsGroupType);
                // AllowNullInput is false, so the enum editor does not accept an empty location.
                View.Property(p => p.Location).Show().UseEnumEditor(p => p.AllowNullInput = false);
                View.Property(p => p.IsVisible).Show();
                View.Property(p => p.Scope).Hide();
                // These two flags are shown for information only and cannot be edited.
                View.Property(p => p.IsCustomOperation).Show().Readonly();
                View.Property(p => p.RuntimeType).Show().Readonly();
                View.Property(p => p.OrderNo).Show();
                View.Property(p => p.IsOnlyAdmin).Show();
                View.Property(p => p.Extension).Hide();

            }
        }

    }
}
